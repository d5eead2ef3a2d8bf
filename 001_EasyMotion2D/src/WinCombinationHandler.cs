/*
 * Represents one payout row of a slot machine. Its coefficient times the bet is the shown sum.
 * When the winning combination equals this GameObject's name, the row glows with a looping color
 * tween and plays a sound effect. A click hides other popups and can open a localized popup.
 */
using UnityEngine;

public class WinCombinationHandler : MonoBehaviour
{
    public int coeff;
    public UISprite glowSprite;
    public int sum;
    public int popupLocaleId;
    private TweenColor glowTween;

    private void Start()
    {
        // An existing TweenColor is reused, so calling Start again does not add duplicates.
        this.glowTween = this.glowSprite.GetComponent<TweenColor>();
        if (this.glowTween == null)
        {
            this.glowTween = this.glowSprite.gameObject.AddComponent<TweenColor>();
        }
        // The tween loops from transparent white to white over 0.3 seconds but stays off until a
        // win. The sprite starts at the transparent end.
        this.glowTween.from = new Color(1f, 1f, 1f, 0f);
        this.glowTween.to = Color.white;
        this.glowTween.method = UITweener.Method.EaseInOut;
        this.glowTween.style = UITweener.Style.Loop;
        this.glowTween.duration = 0.3f;
        this.glowTween.enabled = false;
        this.glowSprite.color = this.glowTween.from;
    }

    private void OnEnable()
    {
        // Each re-enable resets the glow to off. On first activation Unity also calls Start
        // itself, so setup runs twice with the same result.
        this.Start();
    }

    internal void SetCoeff(int _coeff)
    {
        this.coeff = _coeff;
    }

    internal void SetBet(int _bet)
    {
        // coeff is read at call time, so SetCoeff must come first. For example, coeff 5 and bet 20
        // give 100, written to the first UILabel found.
        this.sum = this.coeff * _bet;
        UILabel componentInChildren = base.gameObject.GetComponentInChildren<UILabel>();
        if (componentInChildren != null)
        {
            componentInChildren.text = World.GetText(this.sum);
        }
    }

    internal void SetWinCombination(string win_comb)
    {
        // Each row reacts only to its own name, so a caller can send the same combination to every
        // row.
        if (win_comb == base.name)
        {
            this.glowTween.enabled = true;
            this.PlayAnimWinCombitation(win_comb);
        }
    }

    internal void ResetWinCombination()
    {
        // The color is restored only if the tween was running, so the sprite does not stay
        // mid-fade.
        if (this.glowTween.enabled)
        {
            this.glowTween.enabled = false;
            this.glowSprite.color = this.glowTween.from;
        }
    }

    private void PlayAnimWinCombitation(string comb_name)
    {
        // Names are matched exactly. Any name not listed plays no effect.
        switch (comb_name)
        {
            case "comb_11":
                World.PlayFx("01_1shovel");
                break;

            case "comb_10":
                World.PlayFx("02_2shovels");
                break;

            case "comb_09":
                World.PlayFx("03_3shovels");
                break;

            case "comb_08":
                World.PlayFx("04_3minions");
                break;

            case "comb_07":
                World.PlayFx("05_3eyes");
                break;

            case "comb_06":
                World.PlayFx("06_2artifacts");
                break;

            case "comb_05":
                World.PlayFx("07_3horseshoe");
                break;

            case "comb_04":
                World.PlayFx("08_3clovers");
                break;

            case "comb_03":
                World.PlayFx("09_3gold");
                break;

            case "comb_02":
                World.PlayFx("10_3mushes");
                break;

            case "comb_01":
                World.PlayFx("11_3artifacts");
                break;
        }
    }

    private void OnClick()
    {
        // HideExPopup goes to every object under the parent, including this row, before the new
        // popup is made.
        base.transform.parent.BroadcastMessage("HideExPopup");
        // A popupLocaleId of 0 means the row has no popup.
        if (this.popupLocaleId != 0)
        {
            GameObject go = new GameObject("popup");
            go.transform.parent = base.transform;
            go.transform.localScale = Vector3.one;
            SlotMashinePopup popup = go.AddComponent<SlotMashinePopup>();
            popup.SlotMashinePopupInit(this.popupLocaleId);
        }
    }
}
