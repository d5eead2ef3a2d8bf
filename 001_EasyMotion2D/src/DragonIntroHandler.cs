/*
 * Plays a 17-second intro cutscene. Awake hides the HUD, sets the static active flags and builds
 * keyframe curves. Start clears audio objects and starts the cutscene track. Update pans the
 * Textures panel, pulses the frames' alpha and plays a sound whenever the frame curve's integer
 * value changes, then destroys the object at the end or on Escape. OnDestroy restores the HUD and
 * may open dialog 247. The static OnDialogResult handles that dialog's answer, which either opens
 * the dragon game screen or clears DragonMapHandler.IsActive.
 */
using System;
using UnityEngine;

public class DragonIntroHandler : MonoBehaviour
{
    /// <summary>
    /// The curves use seconds since start as time. X and Y give the panel offset, Alpha the frame
    /// opacity, and Frame the 1–5 shot index.
    /// </summary>
    private AnimationCurve curveX;
    private AnimationCurve curveY;
    private AnimationCurve curveAlpha;
    private AnimationCurve curveFrame;
    public UITexture[] frames;
    private float elapsed;
    private Vector3 texturesPos = Vector3.zero;
    private int currentFrame;
    public static bool isActive = false;
    public Transform Textures;
    /// <summary>
    /// Holds the HUD mode seen in Awake. OnDestroy only checks whether it was everythinghide.
    /// </summary>
    private ViewVisibilityMode prevViewMode = ViewVisibilityMode.everythinghide;

    private void Start()
    {
        base.transform.localPosition = new Vector3( 0f, 0f, -150f );
        // Destroys every object tagged "audio" before the cutscene track starts, so only that
        // track plays.
        GameObject[] array = GameObject.FindGameObjectsWithTag( "audio" );
        for ( int i = 0; i < array.Length; i++ )
        {
            UnityEngine.Object.Destroy( array[i] );
        }
        World.PlayMusicWithVolume( "track_dragon_attack_cutscene", false, false, false, 1f );
    }

    private void OnSkipClick( int p )
    {
        // Stops the cutscene track by finding its object by name. Destroying this object then runs
        // OnDestroy, which does the rest.
        GameObject musicObject = GameObject.Find( "Audio: track_dragon_attack_cutscene" );
        if ( musicObject != null )
        {
            UnityEngine.Object.Destroy( musicObject );
        }
        BaseScreenHandler.RefreshMusicStatic();
        UnityEngine.Object.Destroy( base.gameObject );
    }

    private void Awake()
    {
        World.Instance.m_UIAnchor.SendMessage( "ResetOffsetIPone" );
        prevViewMode = World.GetCharacter().curr_hud;
        World.GetCharacter().SetHudState( ViewVisibilityMode.everythinghide );
        DragonMapHandler.IsActive = true;
        DragonIntroHandler.isActive = true;
        texturesPos = Textures.localPosition;
        // The constructor used here gives flat tangents, so values hold steady between equal keys
        // and ease between different ones. Together with curveY, the panel steps through (0,0),
        // (-800,0), (-800,-480), (0,-480) and (0,-960), one position per frame index.
        curveX = new AnimationCurve( new Keyframe[]
        {
            new Keyframe(0f, 0f),
            new Keyframe(2f, 0f),
            new Keyframe(3f, -800f),
            new Keyframe(5f, -800f),
            new Keyframe(6f, -800f),
            new Keyframe(8f, -800f),
            new Keyframe(9f, 0f),
            new Keyframe(11f, 0f),
            new Keyframe(12f, 0f),
            new Keyframe(17f, 0f)
        } );
        curveY = new AnimationCurve( new Keyframe[]
        {
            new Keyframe(0f, 0f),
            new Keyframe(2f, 0f),
            new Keyframe(3f, 0f),
            new Keyframe(5f, 0f),
            new Keyframe(6f, -480f),
            new Keyframe(8f, -480f),
            new Keyframe(9f, -480f),
            new Keyframe(11f, -480f),
            new Keyframe(12f, -960f),
            new Keyframe(17f, -960f)
        } );
        // The (int) cast in Update truncates, so the index reaches 2, 3, 4 and 5 only at 3, 6, 9
        // and 12 s. Index 1 is hit on the first frame because currentFrame starts at 0. Past 17 s
        // the curve holds at 5.
        curveFrame = new AnimationCurve( new Keyframe[]
        {
            new Keyframe(0f, 1f),
            new Keyframe(2f, 1f),
            new Keyframe(3f, 2f),
            new Keyframe(5f, 2f),
            new Keyframe(6f, 3f),
            new Keyframe(8f, 3f),
            new Keyframe(9f, 4f),
            new Keyframe(11f, 4f),
            new Keyframe(12f, 5f),
            new Keyframe(17f, 5f)
        } );
        // Opacity dips to 0.5 around each pan, then returns to 1.
        curveAlpha = new AnimationCurve( new Keyframe[]
        {
            new Keyframe(0f, 1f),
            new Keyframe(1f, 0.5f),
            new Keyframe(2f, 0.5f),
            new Keyframe(3f, 1f),
            new Keyframe(5f, 1f),
            new Keyframe(6f, 0.5f),
            new Keyframe(8f, 1f),
            new Keyframe(9f, 0.5f),
            new Keyframe(11f, 1f),
            new Keyframe(12f, 0.5f),
            new Keyframe(17f, 1f)
        } );
    }

    private void Update()
    {
        this.elapsed += Time.deltaTime;
        this.texturesPos.x = this.curveX.Evaluate( this.elapsed );
        this.texturesPos.y = this.curveY.Evaluate( this.elapsed );
        // Only a change in this truncated value triggers a sound, so each shot's sound plays once.
        int num = ( int )this.curveFrame.Evaluate( this.elapsed );
        if ( num != this.currentFrame )
        {
            this.currentFrame = num;
            this.PlaySound( this.currentFrame );
        }
        this.Textures.localPosition = this.texturesPos;
        float alpha = this.curveAlpha.Evaluate( this.elapsed );
        for ( int i = 0; i < this.frames.Length; i++ )
        {
            this.frames[i].alpha = alpha;
        }
        // Ends the cutscene on the first frame past 17 s.
        if ( this.elapsed > 17f )
        {
            UnityEngine.Object.Destroy( base.gameObject );
        }
        if ( Input.GetKeyUp( KeyCode.Escape ) )
        {
            this.OnSkipClick( 0 );
        }
    }

    private void PlaySound( int snd )
    {
        // curveFrame yields only 1–5, so every value that gets this far has a name in the switch.
        // Indices 2 and 4 use the overload with two extra arguments.
        if ( snd != 0 )
        {
            string pFxName = string.Empty;
            switch ( snd )
            {
                case 1:
                    pFxName = "cut_sfx_dragon_1";
                    break;
                case 2:
                    pFxName = "cut_sfx_dragon_2";
                    break;
                case 3:
                    pFxName = "cut_sfx_dragon_3";
                    break;
                case 4:
                    pFxName = "cut_sfx_dragon_4";
                    break;
                case 5:
                    pFxName = "cut_sfx_dragon_5";
                    break;
            }
            if ( snd == 2 || snd == 4 )
            {
                World.PlayFx( pFxName, 1f, 1f );
            }
            else
            {
                World.PlayFx( pFxName );
            }
        }
    }

    private void OnDestroy()
    {
        WarningKind invalid = WarningKind.invalid;
        // When launch is allowed, DragonMapHandler.IsActive stays true while dialog 247 is open
        // and is cleared later by OnDialogResult. Otherwise it is cleared here.
        if ( DragonMapHandler.CheckLaunchAllowed( out invalid ) )
        {
            GameObject gameObject = DialogManager.ShowDialogWindowNGUI( 247, new ButtonResultHandler( OnDialogResult ) );
            gameObject.AddComponent<DragonTimerChecker>();
        }
        else
        {
            DragonMapHandler.IsActive = false;
        }
        DragonIntroHandler.isActive = false;
        if ( World.GetCharacter() != null )
        {
            // The mode saved in Awake is never restored as it was. If it was everythinghide and
            // the HUD has since changed, the current mode is kept. In every other case avatar is
            // used.
            if ( this.prevViewMode == ViewVisibilityMode.everythinghide && World.GetCharacter().curr_hud != ViewVisibilityMode.everythinghide )
            {
                this.prevViewMode = World.GetCharacter().curr_hud;
            }
            else
            {
                this.prevViewMode = ViewVisibilityMode.avatar;
            }
            World.GetCharacter().SetHudState( this.prevViewMode );
            World.GetCharacter().Reinit();
        }
        World.Instance.m_UIAnchor.SendMessage( "SetOffsetIPone" );
    }

    private static bool OnDialogResult( object prm, EButton bt )
    {
        // On FightDragon, a timer still below its limit cancels and clears IsActive; otherwise the
        // dragon game screen opens. Any other button restores music and clears IsActive. Every
        // path returns true.
        if ( bt == EButton.FightDragon )
        {
            if ( World.IsDragonTimerBelowLimit() )
            {
                DragonMapHandler.IsActive = false;
                return true;
            }
            World.ShowScreenWithData( EScreenID.game_dragon, new ScreenSaveData() );
        }
        else
        {
            BaseScreenHandler.RefreshMusicStatic();
            DragonMapHandler.IsActive = false;
        }
        return true;
    }
}
