/*
 * Tutorial step that ends when a scene object is clicked. Init may place a guide arrow, chosen by
 * the element's arrow target name, then hooks the click and disables the character. A click only
 * raises openBuilding and m_Stop. ResetLocks undoes the hook, the depth changes and the character
 * lock; Stop runs it, may open the element's building screen, destroys the arrow and notifies.
 * Init must place the arrow before EnableSceneObjectClick(true), because the click target is read
 * from the arrow's parent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal partial class ClickSceneObjectAction : TBaseAction
{
    /// <summary>
    /// Set by a click on the target and cleared by ResetLocks.
    /// </summary>
    private bool openBuilding;

    private GameObject arrow;

    /// <summary>
    /// Object whose click ends the step while EnableSceneObjectClick holds it.
    /// </summary>
    private GameObject clickTarget;

    /// <summary>
    /// Shared by every instance and built once, on the first Init that has a non-empty arrow
    /// target. It maps each known target name to a case of the switch below.
    /// </summary>
    private static Dictionary<string, int> targetIndices;

    public ClickSceneObjectAction()
        : base()
    {
    }

    protected override void Init(ElementTutorial et)
    {
        // These defaults are the prefab, a zero offset, the step's own transform as parent and z
        // of -2. They stay as they are for unknown names and for tower, wall, road and landscape;
        // treasury changes only z, to -3.
        float arrowZ = -2f;
        if (!string.IsNullOrEmpty(et.m_GUIArrowTarget))
        {
            string arrowPrefab = "GUIInterface/GUITutorArrowMerch";
            Vector3 offset = Vector3.zero;
            Transform parent = base.transform;
            string target = et.m_GUIArrowTarget;
            if (target != null)
            {
                if (ClickSceneObjectAction.targetIndices == null)
                {
                    Dictionary<string, int> targets = new Dictionary<string, int>(7);
                    targets.Add("arena", 0);
                    targets.Add("merchant", 1);
                    targets.Add("tower", 2);
                    targets.Add("treasury", 3);
                    targets.Add("wall", 4);
                    targets.Add("road", 5);
                    targets.Add("landscape", 6);
                    ClickSceneObjectAction.targetIndices = targets;
                }
                int index = 0;
                if (ClickSceneObjectAction.targetIndices.TryGetValue(target, out index))
                {
                    // Cases 0 and 1 reparent the arrow to the scene objects tutor_arena and
                    // tutor_merch. GameObject.Find returns null when no such object exists, and
                    // reading .transform would then throw, so these objects must be present for
                    // those targets.
                    switch (index)
                    {
                        case 0:
                            {
                                arrowPrefab = "GUIInterface/GUITutorArrowMerch";
                                offset.x = 130f;
                                offset.y = -6f;
                                parent = GameObject.Find("tutor_arena").transform;
                                break;
                            }
                        case 1:
                            {
                                arrowPrefab = "GUIInterface/GUITutorArrowMerch";
                                offset.x = 130f;
                                offset.y = 0f;
                                parent = GameObject.Find("tutor_merch").transform;
                                break;
                            }
                        case 2:
                            {
                                arrowPrefab = "GUIInterface/GUITutorArrowMerch";
                                break;
                            }
                        case 3:
                            {
                                arrowPrefab = "GUIInterface/GUITutorArrowMerch";
                                arrowZ = -3f;
                                break;
                            }
                        case 4:
                            {
                                arrowPrefab = "GUIInterface/GUITutorArrowMerch";
                                break;
                            }
                        case 5:
                            {
                                arrowPrefab = "GUIInterface/GUITutorArrowMerch";
                                break;
                            }
                        case 6:
                            {
                                arrowPrefab = "GUIInterface/GUITutorArrowMerch";
                                break;
                            }
                    }
                }
            }
            if (this.m_et.m_GUIArrowTarget != string.Empty)
            {
                // The arrow is loaded only for a non-empty target, so arrow stays null when the
                // element names none.
                this.arrow = World.LoadGuiObject(arrowPrefab, "Arrow", false);
                this.arrow.BroadcastMessage("UpdateDirection", base.m_et.m_ArrowToObject);
                this.arrow.transform.parent = parent;
                this.arrow.transform.localScale = Vector3.one;
                // The local position is replaced on all three axes. For example, "arena" gives
                // (130, -6, -2) under tutor_arena, and "treasury" gives (0, 0, -3) under the step
                // itself.
                Vector3 position = this.arrow.transform.localPosition;
                position.z = arrowZ;
                position.x = offset.x;
                position.y = offset.y;
                this.arrow.transform.localPosition = position;
            }
        }
        // This must come after the arrow is parented, since EnableSceneObjectClick takes the
        // arrow's parent as the object to listen on.
        this.EnableSceneObjectClick(true);
        if (World.GetCharacter() != null)
        {
            StringListInfo info = new StringListInfo();
            info.Enabled = false;
            // Unlike the re-enabling call in ResetLocks, this send tolerates a character that has
            // no SetEnable receiver.
            World.GetCharacter().SendMessage("SetEnable", info, SendMessageOptions.DontRequireReceiver);
        }
    }

    protected override void Stop()
    {
        World.AddLock("tutorial");
        this.ResetLocks();
        if (base.m_et.m_building != 0 && this.openBuilding)
        {
            World.ShowScreenWithData(World.ScreenFromBuilding(base.m_et.m_building), new ScreenSaveData());
        }
        UnityEngine.Object.Destroy(this.arrow);
        this.Notify(null, null);
    }

    /// <summary>
    /// Undoes what Init set up: restores depth order, re-enables the character, calls EnableSceneObjectClick(false),
    /// and marks the step stopped.
    /// </summary>
    internal override void ResetLocks()
    {
        World.GetUiRoot().BroadcastMessage("TutorialReset_Z", SendMessageOptions.DontRequireReceiver);
        if (World.GetCharacter() != null)
        {
            StringListInfo info = new StringListInfo();
            info.Enabled = true;
            World.GetCharacter().SendMessage("SetEnable", info);
        }
        this.EnableSceneObjectClick(false);
        World.GetUiRoot().BroadcastMessage("ReSetZorderMerchArena");
        base.m_Stop = true;
        this.openBuilding = false;
        UnityEngine.Object.Destroy(this.arrow);
    }

    /// <summary>
    /// With on, the scene's colliders come in front of the tutorial blocker (to the step's zOrder)
    /// and a click on the object the arrow stands on (on the blocker itself when the arrow has no
    /// scene object) ends the step; the step then reports its start. With off, the click is let go.
    /// ResetLocks puts the colliders back.
    /// </summary>
    private void EnableSceneObjectClick(bool on)
    {
        if (on)
        {
            World.GetUiRoot().BroadcastMessage("TutorialSet_ZOrderCollider", base.m_et.zOrder, SendMessageOptions.DontRequireReceiver);
            // For "arena" the click target is tutor_arena. For an unknown name the arrow's parent
            // is the step's own transform, so the step's own object is hooked, the same as when
            // there is no arrow.
            this.clickTarget = (this.arrow != null && this.arrow.transform.parent != null) ? this.arrow.transform.parent.gameObject : base.gameObject;
            UIEventListener.Get(this.clickTarget).onClick += this.OnSceneObjectClick;
            this.StartDone();
        }
        else if (this.clickTarget != null)
        {
            // The handler is removed from the same object it was added to. Clearing clickTarget
            // makes any later call with off do nothing.
            UIEventListener.Get(this.clickTarget).onClick -= this.OnSceneObjectClick;
            this.clickTarget = null;
        }
    }

    /// <summary>
    /// Only raises flags; nothing is torn down or unhooked here.
    /// </summary>
    private void OnSceneObjectClick(GameObject go)
    {
        this.openBuilding = true;
        base.m_Stop = true;
    }
}
