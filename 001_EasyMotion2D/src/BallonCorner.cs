/*
 * Shows a short-lived speech balloon. Init puts a background sprite and a black text label on a
 * new child object, adds a corner sprite to the balloon itself, then places that corner with
 * LateEvent_OnSetAtlas. The balloon destroys itself when Update's timer passes time_live or when
 * the tween started in Init calls HideExPopup, whichever comes first. Init has to run before
 * LateEvent_OnSetAtlas, because that method reads m_Background and m_Align.
 */
using UnityEngine;

public class BallonCorner : MonoBehaviour
{
    public enum ECornerAlign
    {
        left,
        right,
        centr
    }

    private UISlicedSprite m_Background;
    private UILabel m_TextLabel;//текст сообщения
    /// <summary>
    /// Init applies this tint to the background sprite, so it must be set before Init runs; it is
    /// white by default.
    /// </summary>
    internal Color tintColor;
    private UISprite m_Corner;
    [SerializeField] private ECornerAlign m_Align = ECornerAlign.centr;

    /// <summary>
    /// Lifetime in seconds, checked against timer in Update. Even if Init never runs, the
    /// one-second default still destroys the object.
    /// </summary>
    private float time_live = 1;
    private float timer;

    public BallonCorner()
    {
        tintColor = Color.white;
        m_Align = ECornerAlign.centr;
        time_live = 1f;
    }

    public void Init(ECornerAlign Align, string locale, float deltaY, string name, Vector3 scale, float time_live)
    {
        m_Align = Align;
        this.time_live = time_live;
        GameObject go = new GameObject();
        go.transform.parent = transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        //этот обязательно нужно добавлять иначе при скрытии гдф кто-нибудь может получить вылет
        gameObject.AddComponent<UIPanel>();
        transform.localPosition = new Vector3(0, deltaY, -5);

        m_Background = NGUITools.AddWidget<UISlicedSprite>(go);
        m_Background.atlas = World.GetWindowAtlas();
        m_Background.transform.localScale = scale;
        m_Background.spriteName = name;
        m_Background.color = tintColor;
        m_Corner = NGUITools.AddWidget<UISprite>(gameObject);
        m_Corner.atlas = World.GetWindowAtlas();
        m_Corner.spriteName = "dragon_frame_02";
        m_Corner.transform.localScale = 8 * Vector3.one;
        m_Corner.pivot = UIWidget.Pivot.Top;
        m_TextLabel = NGUITools.AddWidget<UILabel>(go);
        m_TextLabel.transform.localScale = new Vector3(18f, 18f, 0);
        m_TextLabel.transform.localPosition = new Vector3(0, 0, -6);
        m_TextLabel.font = World.GetFontComponent();
        m_TextLabel.color = Color.black;
        m_TextLabel.text = locale;
        //скрываем
        TweenValue tweenValue = TweenValue.Begin(gameObject, 100.5f, 1f);
        tweenValue.callWhenFinished = "HideExPopup";
        tweenValue.eventReceiver = this.gameObject;
        //устанавливаем угол
        LateEvent_OnSetAtlas(null, null);
    }

    private void HideExPopup()
    {
        Destroy(gameObject);
    }

    private void LateEvent_OnSetAtlas(object sender, System.EventArgs e)
    {
        // Puts the corner at the background's bottom edge: half the background height is
        // subtracted, then outerUV.yMax is added. For left or right alignment x moves by a quarter
        // of the width, so a width of 200 gives sizeX 100 and a shift of 50.
        Vector3 newpos = m_Background.transform.position;
        newpos.y -= m_Background.transform.localScale.y / 2f;
        newpos.y += m_Background.outerUV.yMax;
        float sizeX = m_Background.transform.localScale.x / 2f;
        if (m_Align == ECornerAlign.left)
        {
            newpos.x -= sizeX / 2f;
        }
        if (m_Align == ECornerAlign.right)
        {
            newpos.x += sizeX / 2f;
        }

        if (m_Corner != null)
            m_Corner.transform.localPosition = newpos;
    }

    void Update()
    {
        timer += Time.deltaTime;
        if (timer > time_live)
        {
            Destroy(gameObject);
        }
    }
}
