/*
 * Fills one row of a guild war list from a GuildMember: the name, a heart coloured by life
 * percentage, and "c_gre" backgrounds when the member is the current user. For opponent rows with
 * a positive extraFlags, that value is used as a count of seconds. setState swaps the attack
 * button for a timer label, Update counts down in mm:ss each frame, and at zero setState brings
 * the button back. The info and potion clicks open other dialogs for this member's id.
 */
using System;
using UnityEngine;

public class GuildMemberWarLineHandler : MonoBehaviour
{
	internal void Init(GuildMember _member, bool is_opponent)
	{
		this.member = _member;
		this.labelName.text = this.member.name;
		this.isOpponent = is_opponent;
		this.setBackground();
		this.setHealth();
		// When extraFlags is zero or the row is not an opponent, any timer state already on this
		// row is left as it was.
		if (this.isOpponent && this.member.extraFlags > 0)
		{
			this.potionTime = this.member.extraFlags;
			this.setState(true);
		}
	}

	private void setBackground()
	{
		if (this.member.id == World.GetCharacter().m_UserID_int)
		{
			if (this.bg1 != null)
			{
				this.bg1.spriteName = "c_gre";
			}
			if (this.bg2 != null)
			{
				this.bg2.spriteName = "c_gre";
			}
		}
	}

	private void Update()
	{
		if (this.isActive && this.potionTime > 0f)
		{
			// Clamping at zero makes the last tick show 00:00 and lets the equality check below
			// fire. For example, 65.4 seconds truncates to TimeSpan(0,0,65) and shows "01:05".
			this.potionTime -= Time.deltaTime;
			if (this.potionTime < 0f)
			{
				this.potionTime = 0f;
			}
			TimeSpan timeSpan = new TimeSpan(0, 0, (int)this.potionTime);
			this.labelTimer.text = timeSpan.Minutes.ToString().PadLeft(2, '0') + ":" + timeSpan.Seconds.ToString().PadLeft(2, '0');
			if ((double)this.potionTime == 0.0)
			{
				this.setState(false);
			}
		}
	}

	private void setState(bool _enable)
	{
		// Enabling shows "00:00" until the next Update writes the real remaining time.
		this.labelTimer.text = (!_enable) ? string.Empty : "00:00";
		TransformTools.SetActiveRecursively(this.attackButton.gameObject, !_enable);
		TransformTools.SetActiveRecursively(this.labelTimer.gameObject, _enable);
		this.isActive = _enable;
	}

	private void OnInfoClick()
	{
		CharacterInfo.Init(this.member.id, false, true, false);
	}

	private void OnPotionClick()
	{
		GameObject gameObject = World.LoadGuiObjectWithSnap("GUIGuildUsePotionDialog", PanelNames.GetCurrentScreenDlg(), true, true);
		if (gameObject == null)
		{
			return;
		}
		GUIGuildUsePotionDialogHandler component = gameObject.GetComponent<GUIGuildUsePotionDialogHandler>();
		if (component == null)
		{
			return;
		}
		component.Init(this.member.id, this.member.name);
	}

	private void OnAttackClick()
	{
	}

	private void setHealth()
	{
		// Life as a percentage of maxLife. For example, 45 of 100 gives 45, which is below 60 but
		// at least 30, so the heart turns yellow. Zero or below gives gray.
		float num = (float)this.member.life / (float)this.member.maxLife * 100f;
		if ((double)num >= 60.0)
		{
			this.spriteHeart.color = Color.green;
		}
		else if ((double)num >= 30.0)
		{
			this.spriteHeart.color = Color.yellow;
		}
		else if ((double)num > 0.0)
		{
			this.spriteHeart.color = Color.red;
		}
		else
		{
			this.spriteHeart.color = Color.gray;
		}
	}

	public UISlicedSprite bg1;

	public UISlicedSprite bg2;

	public UISprite spriteHeart;

	public UILabel labelName;

	public UISprite potionButton;

	public UISprite infoButton;

	public UISprite attackButton;

	public UILabel labelTimer;

	private bool isOpponent = false;

	private float potionTime = 0f;

	private bool isActive = false;

	private GuildMember member = null;
}
