/*
 * Shows a preview of the guild arena opponent the player selects. Start creates one animation view
 * and loads a blank hero clip. Each selection updates the name label and skill list, then dresses
 * that same clip with the opponent's atlas and bone textures. Once the atlas is ready, the view is
 * initialized and played.
 */
using UnityEngine;

public class GUIGuildArenaHandler : BaseScreenHandler
{
    public UITexture textureBg;
    public UILabel labelCurrentOpponent;
    public SkillHandlerArena skillsArena;
    public GuildArenaOpponentHandler[] opponentsList;
    public GuildFlag guildFlag;
    public UILabel labelGuildName;
    public UIButtonColored buttonAttack;
    public Transform opponentBlankItem;
    public UIGrid opponentsGrid;

    GUIJalrizo.AnimationsGUI opponent;
    SpriteAnimationClip clip;
    CharacterInfo currOpponent;

    protected override void Start()
    {
        base.Start();
        opponent = new GUIJalrizo.AnimationsGUI(transform);
        clip = SpriteAnimationUtility.LoadClipFromFile("hero_blank", false);
    }

    private void OnSelectOpponent(CharacterInfo opponent)
    {
        labelCurrentOpponent.text = opponent.GetLocale();
        skillsArena.InitList(opponent);
      
        currOpponent = opponent;
        SetClips();
       

    }

    private void OnAttackClick()
    {
    }

    private void SetClips()
    {
        if (currOpponent == null)
            return;

        // Start loads the hero clip that every opponent's atlas and bone textures dress.
        if (clip == null)
            return;

        clip.SetAtlas(currOpponent.GetAtlasName());
        clip.SetTextures(currOpponent.GetBoneItems());
       
        // Deferred to Loaded when the atlas is not ready; otherwise the view is set up at once,
        // with Play running after its Init.
        if (clip.atlas == null)
            clip.Loaded = LoadedOpponent;
        else
            LoadedOpponent(null, null);
    }

    private void LoadedOpponent(object sender, System.EventArgs e)
    {
        if (this == null) return;
        opponent.SpriteClip = clip;
        opponent.Init(transform, new System.EventHandler(Play));
    }

    private void Play(object sender, System.EventArgs e)
    {
        opponent.Start(0);
        opponent.Visible = true;
        opponent.Enable = true;
    }

 }
