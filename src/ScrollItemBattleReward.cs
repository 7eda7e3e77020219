using UnityEngine;
using UnityEngine.UI;
using CALMENO;

/// <summary>
/// A row of the defence page's battle reward list (listBattleRewardItem): one entry of
/// GC.listBattleReward, claimed by a click.
/// </summary>
public class ScrollItemBattleReward : MonoBehaviour
{
    public Image imgIcon;
    public Text textDesc;

    public ItemType eType;
    public RelicKey eRelicKey = RelicKey.eNone;

    public void Init(ItemType eType, int nIdx)
    {
        this.eType = eType;
        switch (eType)
        {
            case ItemType.eGold:
                imgIcon.sprite = ResourceMgr.GetEtcSprite("gold_icon");
                textDesc.text = "+" + pageDefence.obj.nBattleGold.ToString("N0");
                break;
            case ItemType.eSoul:
                imgIcon.sprite = ResourceMgr.GetEtcSprite("soul_icon");
                textDesc.text = BData.GetStrings("ui_soul") + " +" + pageDefence.obj.uBattleSoul.ToString("N0");
                break;
            case ItemType.eBattleReward:
                imgIcon.sprite = ResourceMgr.GetEtcSprite("MonsterDeck");
                textDesc.text = BData.GetStrings("UI0240");
                break;
            case ItemType.eRelicOne:
                // Each relic row draws from its own seed, so the offer stays the same after a reload.
                GC.SetRandomSeed(RandomKey.eBattleRewardRelicOne, nIdx);
                eRelicKey = GC.listRandomRelic[0];
                imgIcon.sprite = BData.GetRelic(eRelicKey).sprite;
                textDesc.text = BData.GetStrings("UI0010") + " <" + BData.GetRelic(eRelicKey).strName + ">";
                break;
            case ItemType.eRareRelics:
                imgIcon.sprite = ResourceMgr.GetEtcSprite("box_icon");
                textDesc.text = BData.GetStrings("UI0032");
                break;
        }
    }

    /// <summary>
    /// Gold and soul are added at once; the card reward and the boss relics open the card selector;
    /// a single relic is shown to be taken or given up (pageDefence.GetBattleRewardRelic).
    /// </summary>
    public void OnClick()
    {
        UIMgr.PlaySoundOneShot("Pickup&Clicks114_btClick");
        gameObject.SetActive(false);
        switch (eType)
        {
            case ItemType.eGold:
                pageDefence.obj.AddGold(pageDefence.obj.nBattleGold);
                break;
            case ItemType.eSoul:
                pageDefence.obj.AddSoul((int)pageDefence.obj.uBattleSoul);
                break;
            case ItemType.eBattleReward:
                GC.SetRandomSeed(RandomKey.eBattleReward);
                GC.listCardSelector.Add(CardCmd.eBattleReward + ",3");
                break;
            case ItemType.eRareRelics:
                GC.SetRandomSeed(RandomKey.eBattleRewardBossRelic);
                GC.listCardSelector.Add(CardCmd.eRareRelic + ",3");
                break;
            case ItemType.eRelicOne:
                pageDefence.obj.SelectBattleRewardRelic(eRelicKey);
                return;
        }
        GC.listBattleReward.Remove(eType);
        if (GC.listCardSelector.Count > 0) pageDefence.obj.SettingUI(UIActionType.eCardSelector);
        else if (GC.listBattleReward.Count == 0) pageDefence.obj.NextScene();
    }
}
