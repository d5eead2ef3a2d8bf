/*
 * Shows the result window after a battle with a boss or a regular opponent. It chooses win or loss
 * texts and sounds, and on a win fills a reward row. Init must run first, because it stores the
 * battle log and the closing delegate that OnOkClick later invokes before destroying the window.
 * On a win, the money-style rewards are placed into a template sprite and label, then cloned for
 * every further reward. Won and not-won items are cloned from a blank texture template into the
 * same row. The row is asked to reposition after each change, including when an item texture
 * finishes loading and its width is corrected.
 */
using UnityEngine;

public class QuestDebriefingHandler : MonoBehaviour
{
    public UILabel header;
    public UILabel wintext;
    public UILabel loosetext;
    public UILabel rewardText;
    public UISlicedSprite spriteFrame;
    private ButtonResultHandler m_DelegateClosing;
    public UIButtonsGroup RewardGroup;
    public UISprite rewardSprite;
    public Transform blankItem;
    private BattleLog m_Log;
    /// <summary>
    /// Starts at 2 and is incremented before every use, so the first cloned object is prefixed 003.
    /// Names are never reused.
    /// </summary>
    private int _counter = 2;

    internal void Init(BattleLog log, string _revardStr, ButtonResultHandler _closeDelegate)
    {
        m_Log = log;
        m_DelegateClosing = _closeDelegate;        
        // The boss and regular branches differ only in their locale ids (1011/1012 vs 1641/1642)
        // and name placeholder, and the regular branch also sets the header's LocaleID from the
        // winner value. On a loss, the blank item template is hidden because no items are listed.
        if (log.Opponent_info.CurrRace == ERace.boss)
        {
            if (log.winner == EWinner.user)
            {  
                DisableWindow(true);
                World.PlayFx(EDialogSound.ui_uspeh.ToString());    
                header.text = Locale.GetText(1009);
                wintext.text = Locale.GetText(1011).Replace("&boss_name", log.Opponent_info.GetName());
                SetRevardMoney(log);
                SetRevardItemInfo(log);
            }            
            else
            {                
                DisableWindow(false);
                World.PlayFx(EDialogSound.ui_neudacha.ToString());
                header.text = Locale.GetText(1010);
                loosetext.text = Locale.GetText(1012).Replace("&boss_name", log.Opponent_info.GetName());
                TransformTools.SetActiveRecursively(blankItem.gameObject, false);
            }
        }
        else
        {            
            header.LocaleID = (int)log.winner;
            if (log.winner == EWinner.user)
            {
                DisableWindow(true);
                World.PlayFx(EDialogSound.ui_uspeh.ToString());    
                header.text = Locale.GetText(1009);
                wintext.text = Locale.GetText(1641).Replace("&zombie_name", log.Opponent_info.GetName());                
                SetRevardMoney(log);
                SetRevardItemInfo(log);
            }
            else
            {             
                DisableWindow(false);
                World.PlayFx(EDialogSound.ui_neudacha.ToString());
                header.text = Locale.GetText(1010);
                loosetext.text = Locale.GetText(1642).Replace("&zombie_name", log.Opponent_info.GetName());                
                TransformTools.SetActiveRecursively(blankItem.gameObject, false);
            }            
        }
    }

    /// <summary>
    /// Win shows the win text, reward row and frame, and loss shows only the loss text.
    /// </summary>
    private void DisableWindow(bool _win)
    {
        TransformTools.SetActiveRecursively(wintext.gameObject, _win);
        TransformTools.SetActiveRecursively(RewardGroup.gameObject, _win);
        TransformTools.SetActiveRecursively(loosetext.gameObject, !_win);
        TransformTools.SetActiveRecursively(spriteFrame.gameObject, _win);
    }

    /// <summary>
    /// The back button and any global key end up here as well, so every way out reports Ok to the
    /// caller and then destroys the window.
    /// </summary>
    private void OnOkClick()
    {
        if (m_DelegateClosing != null)
            m_DelegateClosing.Invoke(null, EButton.Ok);

        Destroy(gameObject);
    }

    private void OnGlobalBackClick()
    {
        OnOkClick();
    }

    private void OnGlobalKeyClick(KeyCode key)
    {
        OnOkClick();
    }

    private void SetRevardMoney(BattleLog log)
    {
        FightResult _LogResult = log.fResult;
        string _addstring = string.Empty;
        // On a win, negative amounts are flipped to positive so they display. For example, a gold
        // of -50 is shown as 50.
        if (log.winner == EWinner.user)
        {
            if (_LogResult.gold < 0)
                _LogResult.gold *= -1;
            if (_LogResult.shrooms < 0)
                _LogResult.shrooms *= -1;
            if (_LogResult.minions < 0)
                _LogResult.minions *= -1;
            if (_LogResult.money4 < 0)
                _LogResult.money4 *= -1;
        }
        // _addstring works only as a flag. While it is empty, the next reward reuses the template
        // sprite and label, and after that each reward is cloned. The order is fixed: gold,
        // shrooms, tokens, minions, karma, experience.
        if (_LogResult.gold > 0)
        {
            SpawnRewardItem("i_gold", World.GetText(_LogResult.gold), ColorManager.GetColor(EColor.gold), _addstring != string.Empty);
            _addstring += "1";
        }
        if (_LogResult.shrooms > 0)
        {
            SpawnRewardItem("i_shroo", World.GetText(_LogResult.shrooms), ColorManager.GetColor(EColor.shrooms), _addstring != string.Empty);
            _addstring += "1";
        }
        if (_LogResult.money4 > 0)
        {
            SpawnRewardItem("i_token", World.GetText(_LogResult.money4), ColorManager.GetColor(EColor.gold), _addstring != string.Empty);
            _addstring += "1";
        }
        if (_LogResult.minions > 0)
        {
            SpawnRewardItem("i_minions", World.GetText(_LogResult.minions), ColorManager.GetColor(EColor.minions), _addstring != string.Empty);
            _addstring += "1";
        }
        // Karma is listed whenever it is non-zero and always gets a "+" prefix. Experience is
        // listed only when the opponent did not win.
        if (_LogResult.karma != 0)
        {
            SpawnRewardItem("i_karma", "+" + World.GetText(_LogResult.karma), ColorManager.GetColor(EColor.karma), _addstring != string.Empty);
            _addstring += "1";
        }
        if (_LogResult.exp > 0 && log.winner != EWinner.opponent)
        {
            SpawnRewardItem("i_exper", World.GetText(_LogResult.exp), ColorManager.GetColor(EColor.white), _addstring != string.Empty);
            _addstring += "1";
        }
    }

    private void SpawnRewardItem(string icon, string text, Color color, bool _create)
    {
        if (_create == false)
        {
            rewardSprite.spriteName = icon;
            rewardText.text = text;
            rewardText.color = color;
            RewardGroup.GetComponent<UIButtonsGroup>().repositionNow = true;
        }
        else
        {
            GameObject _clone = Instantiate(rewardSprite.gameObject) as GameObject;
            // The clones are parented under the reward group at a fixed icon scale of 40 and text
            // scale of 18. The zero-padded counter keeps their names distinct and rising in spawn
            // order.
            _clone.name = (++_counter).ToString().PadLeft(3, '0') + _clone.name;
            _clone.GetComponent<UISprite>().spriteName = icon;
            _clone.transform.parent = RewardGroup.transform;
            _clone.transform.localScale = new Vector3(40f, 40f, 0.0f);
            _clone.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

            GameObject _clonetext = Instantiate(rewardText.gameObject) as GameObject;
            _clonetext.name = (++_counter).ToString().PadLeft(3, '0') + _clonetext.name;
            _clonetext.transform.parent = RewardGroup.transform;
            _clonetext.transform.localScale = new Vector3(18f, 18f, 0.0f);
            _clonetext.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
            _clonetext.GetComponent<UILabel>().text = text;
            _clonetext.GetComponent<UILabel>().color = color;
            RewardGroup.GetComponent<UIButtonsGroup>().repositionNow = true;
        }
    }

    private void SetRevardItemInfo(BattleLog log)
    {
        foreach (Item _item in log.won_items)
        {            
            GameObject _clone = Instantiate(blankItem.gameObject) as GameObject;
            _clone.name = (++_counter).ToString() + _clone.name;
            UITexture _ut = _clone.GetComponent<UITexture>();
            // Each won item's texture handler is attached before TextureName is set, so the load
            // event that follows can find it.
            _ut.m_EventTextureLoad += new System.EventHandler(OnTextureLoad);
            _clone.transform.parent = RewardGroup.transform;
            _clone.transform.localScale = new Vector3(40f, 40f, 0.0f);
            _clone.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
            _ut.TextureName = _item.key;            
        }
        SetFailedRevardItemInfo(log);
    }

    /// <summary>
    /// Runs once per item, since it detaches itself. It widens the icon to the texture's aspect
    /// ratio. For example, an 80×40 texture turns a 40×40 icon into 80×40.
    /// </summary>
    private void OnTextureLoad(object sender, System.EventArgs e)
    {
        UITexture _ut = (UITexture)sender;
        if (_ut != null)
        {
            _ut.m_EventTextureLoad -= OnTextureLoad;
            float _aspect = (float)_ut.mainTexture.width / _ut.mainTexture.height;
            Vector3 _scale = _ut.transform.localScale;
            _scale.x *= _aspect;
            _ut.transform.localScale = _scale;
        }
        RewardGroup.GetComponent<UIButtonsGroup>().repositionNow = true;
    }

    private void SetFailedRevardItemInfo(BattleLog log)
    {
        string items_name = string.Empty;
        foreach (Item _item in log.not_won_items)
        {
            GameObject _clone = Instantiate(blankItem.gameObject) as GameObject;
            _clone.name = (++_counter).ToString() + _clone.name;
            UITexture _ut = _clone.GetComponent<UITexture>();
            _clone.transform.parent = RewardGroup.transform;
            _clone.transform.localScale = new Vector3(40f, 40f, 0.0f);
            _clone.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
            // Items that were not won are capped at 40 pixels high and sized pixel-perfect,
            // instead of being rescaled on load.
            _ut.maxHeight = 40f;
            _ut.useMaxHeight = true;
            _ut.m_UseAutoPixelPerfect = true;
            _ut.TextureName = _item.key;
            // Titles are joined with ", " and highlighted inside locale text 1643 in place of its
            // &ingredient placeholder.
            items_name += (items_name == string.Empty ? string.Empty : ", ") + _item.BuildTitle();
        }
        if (log.not_won_items.Count > 0)
        {
            if (World.GetCharacter().GetItemCountInLocation(ItemHolders.bag) == 15){            
                wintext.text +=
                    "\n" + Locale.GetText(1643).Replace("&ingredient", "[FEA388]" + items_name + "[-]");
                }
                else{
                  wintext.text +=
                    "\n" + Locale.GetText(1643).Replace("&ingredient", "[FEA388]" + items_name + "[-]");
                }
        }
        // The template is hidden only after all clones are made from it, so the clones keep an
        // active copy.
        TransformTools.SetActiveRecursively(blankItem.gameObject, false);
        RewardGroup.GetComponent<UIButtonsGroup>().repositionNow = true;
    }
}
