/*
 * Shows or hides the left and right page arrows of a draggable panel, based on the current screen
 * index and the bounds of the active world screen. It also saves, moves and restores the arrows' z
 * depth for the tutorial. The whole object starts inactive in both Awake and OnEnable, so other
 * code must activate it.
 */
using UnityEngine;

public class WebArrowHandler : MonoBehaviour
{
    private float m_ZR;
    private float m_ZL;
    [SerializeField]
    private UIDraggablePanel m_Panel;
    [SerializeField]
    private UITexture m_Left;
    [SerializeField]
    private UITexture m_Right;

    private void Awake()
    {
        TransformTools.SetActiveRecursively(base.gameObject, false);
    }

    private void OnEnable()
    {
        TransformTools.SetActiveRecursively(base.gameObject, false);
    }

    /// <summary>
    /// prm 0 steps down from the shared current screen index, and any other value steps up.
    /// </summary>
    private void OnWebArrow(int prm)
    {
        int mCurrentScreen = UIDraggablePanel.mCurrentScreen;
        if (prm == 0)
        {
            mCurrentScreen--;
        }
        else
        {
            mCurrentScreen++;
        }
        this.SetCurrentScreen(mCurrentScreen);
    }

    private void SetCurrentScreen(int curr)
    {
        // The arrows are updated before the panel moves, so they follow the target index rather
        // than the old one.
        this.ActiveArrowCloseToSpaceThings(curr);
        this.m_Panel.SetCurrentScreen(curr);
    }

    /// <summary>
    /// num is the upper bound and num2 the lower bound. The village allows 1 to -1, the mansion 0
    /// to -1, and any other screen leaves both at 0, which hides both arrows at index 0.
    /// </summary>
    private void ActiveArrowCloseToSpaceThings(int curr)
    {
        EScreenID currScreenID = World.GetCurrentScreen();
        int num = 0;
        int num2 = 0;
        if (currScreenID == EScreenID.village)
        {
            num = 1;
            num2 = -1;
        }
        if (currScreenID == EScreenID.mansion)
        {
            num = 0;
            num2 = -1;
        }
        if (curr >= num)
        {
            TransformTools.SetActiveRecursively(this.m_Left.gameObject, false);
            // curr is a local copy, so this clamp only affects the right-arrow check below. For
            // example, in the village an index of 1 hides the left arrow and keeps the right one
            // visible.
            curr = num;
        }
        else if (!this.m_Left.gameObject.active)
        {
            TransformTools.SetActiveRecursively(this.m_Left.gameObject, true);
        }
        if (curr <= num2)
        {
            TransformTools.SetActiveRecursively(this.m_Right.gameObject, false);
            curr = num2;
        }
        else if (!this.m_Right.gameObject.active)
        {
            TransformTools.SetActiveRecursively(this.m_Right.gameObject, true);
        }
    }

    private void Start()
    {
    }

    private void OnDestroy()
    {
    }

    private void OnPageChanged(int curr)
    {
        this.ActiveArrowCloseToSpaceThings(curr);
    }

    private void ReinitWebArrows()
    {
    }

    /// <summary>
    /// m_ZR holds the left parent's z and m_ZL the right's, and each is written back to its own
    /// side. The value is capped at -18, so a saved z of -10 comes back as -18.
    /// </summary>
    private void TutorialReset_Z()
    {
        Vector3 localPosition = this.m_Left.transform.parent.localPosition;
        localPosition.z = (this.m_ZR > -18f) ? -18f : this.m_ZR;
        this.m_Left.transform.parent.localPosition = localPosition;
        localPosition = this.m_Right.transform.parent.localPosition;
        localPosition.z = (this.m_ZL > -18f) ? -18f : this.m_ZL;
        this.m_Right.transform.parent.localPosition = localPosition;
    }

    private void TutorialSet_ZOrderColliderArrow(float z)
    {
        // The current depths must be saved before they are overwritten, because TutorialReset_Z
        // reads these fields.
        this.m_ZR = this.m_Left.transform.parent.localPosition.z;
        this.m_ZL = this.m_Right.transform.parent.localPosition.z;
        this.m_Left.transform.parent.localPosition = new Vector3(this.m_Left.transform.parent.localPosition.x, this.m_Left.transform.parent.localPosition.y, z);
        this.m_Right.transform.parent.localPosition = new Vector3(this.m_Right.transform.parent.localPosition.x, this.m_Right.transform.parent.localPosition.y, z);
    }
}
