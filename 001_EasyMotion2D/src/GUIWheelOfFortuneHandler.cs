/*
 * Runs the fortune wheel screen. Awake asks the server for the wheel contents.
 * DataBaseRequestHandler fills eight slots, lets the wheel collider block and fades out a hint
 * hand. StartSpin begins an endless linear spin and at once requests the result.
 * DataBaseLuckyHandler then swaps in an easing-out tween that stops on the slot index sent back,
 * OnRotationFinish pauses, and ShowResult opens one of three outcome windows. Every wheel tween
 * reports its value to SetValue(float), which turns the wheel about z.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

class GUIWheelOfFortuneHandler : BaseScreenHandler
{
    public Transform wheel;

    public FortuneWheelHandler wheelHandler;

    public Transform[] elements;
    public Transform hand;

    public static float maxTime = 1f;
    private float speed;
    private float secondsPerFullCycle;
    private Dictionary<string, object> result;
    public static bool IsActive;
    private WheelOfFortuneData wheelData;
    public static bool wheelIsStarted;
    /// <summary>
    /// Winning slot index, 8 until the server's "key" arrives; slots sit 45 degrees apart.
    /// </summary>
    private int dropIdx = 8;
    private bool leftRotate = true;

    protected override void Start()
    {
        
        base.Start();
    }

    void Awake()
    {
        wheelIsStarted = false;
        IsActive = true;
        Packet pack = new WheelInitPacket();
        ServerHandler.QueuePacket(pack, DataBaseRequestHandler);
        if (PlayerPrefs.HasKey("WheelFortuneDissmiss"))
        {
            PlayerPrefs.DeleteKey("WheelFortuneDissmiss");
            PlayerPrefs.Save();
        }

    }

    void OnDestroy()
    {
        IsActive = false;
        wheelIsStarted = false;
    }

    private void DataBaseRequestHandler(object sender, EventArgs e)
    {
        if (this == null)
            return;

        // Any reply that is not wheel data sends the player back a screen.
        if (sender == null || !(sender is WheelOfFortuneData))
        {
            World.GoBackScreen();
            return;
        }

        wheelData = (WheelOfFortuneData)sender;

        SetElement(0,wheelData.Reward1);
        SetElement(1,wheelData.Reward2);
        SetElement(2,wheelData.Reward3);
        SetElement(3,wheelData.Reward4);
        SetElement(4,wheelData.Reward5);
        SetElement(5,wheelData.Reward6);
        SetElement(6,wheelData.Reward7);
        SetElement(7,wheelData.Reward8);
        wheelHandler.wheelCollider.isTrigger = false;
        World.SetTransitionVisible(false);
        // A one-second tween used as a timer before the hand fades.
        TweenValue t = TweenValue.Begin(hand.gameObject, 1, 2);
        t.eventReceiver = gameObject;
        t.callWhenFinished = "OnEndHandTimer";
    }

    void OnEndHandTimer()
    {
        UITexture[] textures = hand.GetComponentsInChildren<UITexture>();
        for (int i = 0; i < textures.Length; i++)
        {
            TweenColor t = TweenColor.Begin(textures[i].gameObject, 1, new Color(1, 1, 1, 0));
            // All fades last one second, so the first texture's callback alone destroys the hand;
            // with no textures the hand stays.
            if (i == 0)
            {
                t.eventReceiver = gameObject;
                t.callWhenFinished = "DestroyHand";
            }
        }
    }

    void DestroyHand()
    {
        Destroy(hand.gameObject);
    }

    void SetElement(int idx, object obj)
    {
        Transform baseElement = elements[idx];

        // A string reward, or a dictionary with "key", is an icon name. Otherwise money amounts
        // fill the label, and a later money key overwrites an earlier one.
        if (obj is string)
        {            
            SetTexture(obj.ToString(), baseElement);
            return;
        }

        Dictionary<string, object> dictobj = (Dictionary<string, object>)obj;

        if (dictobj.ContainsKey("key"))
        {
            SetTexture(dictobj["key"].ToString(), baseElement);
            return;
        }
        if (dictobj.ContainsKey("money1"))
        {
            SetValue("i_gold", dictobj["money1"].ToString(), baseElement);
        }
        
        if (dictobj.ContainsKey("money2"))
        {
            SetValue("i_shroo", dictobj["money2"].ToString(), baseElement);
        }
        if (dictobj.ContainsKey("money4"))
        {
            SetValue("i_token", dictobj["money4"].ToString(), baseElement);
        }
    }

    internal void HideHand()
    {
        if (hand != null)
        {
            Destroy(hand.gameObject);
        }
    }


    void SetTexture(string textureName, Transform trans)
    {
        UILabel label = trans.GetComponentInChildren<UILabel>();
        UISprite sprite = trans.GetComponentInChildren<UISprite>();
        UITexture texture = trans.GetComponentInChildren<UITexture>();

        // Each slot ends with either an icon or an amount: SetTexture removes the label and
        // sprite, and SetValue removes the texture, so a slot can be filled only once.
        Destroy(label.gameObject);
        Destroy(sprite.gameObject);
        texture.useMaxHeight = true;
        texture.maxHeight = 54;
        texture.TextureName = World.GetIconResourceName(textureName, false);
    }

    void SetValue(string spriteName, string text, Transform trans)
    {
        UILabel label = trans.GetComponentInChildren<UILabel>();
        UISprite sprite = trans.GetComponentInChildren<UISprite>();
        UITexture texture = trans.GetComponentInChildren<UITexture>();

        Destroy(texture.gameObject);
        label.text = text;
        sprite.color = Color.white;
        sprite.spriteName = spriteName;
    }

    internal void StartSpin(float angle, float time, bool _leftRotate)
    {
        wheelIsStarted = true;
        leftRotate = _leftRotate;
        // Right spins use the complementary angle, and any angle under 16 degrees is raised to 16.
        if (!leftRotate)
            angle = 360 - angle;
        if (angle < 16) 
        {
            angle = 16;
        }
        // Example: an angle of 90 over 0.5 seconds gives 180 degrees per second and a 2 second
        // cycle, looping linearly from -90 to -450.
        speed = angle / time;
        secondsPerFullCycle = 360/ speed;

        TweenValue t = TweenValue.Begin(gameObject, secondsPerFullCycle, -360 - angle);
        t.from = -angle;
        t.method = UITweener.Method.Linear;
        t.style = UITweener.Style.Loop;
        t.target = transform;
        t.eventReceiver = gameObject;

        Packet pack = new WheelResultPacket();
        ServerHandler.QueuePacket(pack, DataBaseLuckyHandler);

        // Stays false until ShowResult restores it.
        World.GetCharacter().deisSpin = false;
    }

    private void DataBaseLuckyHandler(object sender, EventArgs e)
    {
        if (this == null)
            return;

        if (sender == null)
        {
            return;
        }
        if (!(sender is Dictionary<string, object>))
        {
            return;
        }
        result = (Dictionary<string, object>)sender;
        if (result.ContainsKey("key"))
        {
            dropIdx = (int)result["key"];
        }

        // A dictionary "result" also triggers a refresh of the player's items.
        if (result.ContainsKey("result") && result["result"] is Dictionary<string, object>)
        {
            Packet pack = new CurrentItemsPacket();
            ServerHandler.QueuePacket(pack);
        }

        if (leftRotate)
        {
            // alpha restates the current angle so the tween starts where the loop is: z = 300
            // gives alpha 60, and SetValue(60) sets z to -60, the same pose. The end point is
            // whole turns for about three seconds at the current speed, plus 45 degrees per slot,
            // plus -6 to 29 degrees of jitter (integer Range excludes its maximum). Example: speed
            // 180 gives one turn, and slot 2 with jitter 10 gives a target of 460, so the wheel
            // stops at z = 100.
            float alpha = 360 - wheel.transform.localEulerAngles.z;
            float target = 360 * Mathf.FloorToInt(speed * 3 / 360) + dropIdx * 45 + UnityEngine.Random.Range(-6, 30);
            secondsPerFullCycle = (360 + alpha + target) / speed;
            
            TweenValue t1 = TweenValue.Begin(gameObject, secondsPerFullCycle, -target);
            t1.from = alpha;
            t1.style = UITweener.Style.Once;
            t1.method = UITweener.Method.EaseOut;
            t1.target = transform;
            t1.eventReceiver = gameObject;
            t1.callWhenFinished = "OnRotationFinish";
        }
        else
        {
            // Right spins count up from the current angle plus extra turns and ease down to the
            // slot angle plus -30 to 5 degrees; for example, slot 2 with jitter -10 stops the
            // wheel at z = 80.
            float alpha = 360 + 360 * Mathf.FloorToInt(speed * 3 / 360) + wheel.transform.localEulerAngles.z;
            float target = dropIdx * 45 + UnityEngine.Random.Range(-30, 6);
            secondsPerFullCycle = (alpha + target) / speed;

            TweenValue t1 = TweenValue.Begin(gameObject, secondsPerFullCycle, target);
            t1.from = alpha;
            t1.style = UITweener.Style.Once;
            t1.method = UITweener.Method.EaseOut;
            t1.target = transform;
            t1.eventReceiver = gameObject;
            t1.callWhenFinished = "OnRotationFinish";
        }
    }

    void OnTestTimer()
    {
        if (World.UseDebugLog)
        {
            Debug.LogWarning(wheel.transform.localEulerAngles.z);
        }
    }

    void SetValue(float val)
    {
        wheel.localEulerAngles = new Vector3(0, 0, leftRotate ? -val : val);
    }

    private void OnRotationFinish()
    {
        // With target null, this 0.8 second tween moves nothing and only delays ShowResult.
        TweenValue t = TweenValue.Begin(gameObject, 0.8f, 10);
        t.target = null;
        t.eventReceiver = gameObject;
        t.callWhenFinished = "ShowResult";
    }

    void ShowResult()
    {
        // The outcome defaults to a win; only a boolean "result" of false changes it.
        bool luckyResult = true;
        if (result.ContainsKey("result") && result["result"] is bool)
        {
            luckyResult = (bool)result["result"];
        }
        WheelOfFortuneResult luckyPrize = wheelData.GetWin(dropIdx);


        // The "i_000" icon is checked first and gets its own dialog even when result is true.
        if (luckyPrize.textureName == "i_000")
        {
            DialogManager.ShowDialogWindowNGUI(new WrapWndParams(1904)
            {
                Caption = Locale.GetText(1656),
                text = Locale.GetText(1904),
                sound = EDialogSound.ui_neudacha,
                NoticeId = "ib_fairgirl",
                Style = EBClickPV,
            });
        }
        else if (!luckyResult)
        {
            DialogManager.ShowDialogWindowNGUI(new WrapWndParams(1895)
            {
                Caption = Locale.GetText(1894),
                text = Locale.GetText(1895),
                sound = EDialogSound.ui_neudacha,
                NoticeId = "ib_fairgirl",
                Style = EBClickPV,
            });
        }
        else
        {
            GameObject win = World.LoadGuiObjectWithSnap("GUIInterface/GUIFortuneDebriefing", PanelNames.GetFreePanel(), true, true);
            GUIFortuneDebriefingHandler winhandler = win.GetComponent<GUIFortuneDebriefingHandler>();
            winhandler.Init(luckyPrize, EBClickPV);
        }

        // Restores deisSpin and refreshes the battle button after every outcome.
        World.GetCharacter().deisSpin = true;
        World.GetCharacter().RefreshBattleButton();
    }

    private bool EBClickPV(object sender, EButton bt)
    {
        World.GoBackScreen();
        return true;
    }
}
