/*
 * Lists every rebirth store pack, shows the contents of the selected one and sells it. Refresh
 * recomputes GC.nTotalPackOpen, rebuilds the rows and clears the selection. Rows call SelectItem,
 * and the buy button calls OnBuy, which either hands a paid pack to Purchaser under the ShopID of
 * the same name or spends maseog on a random item of the pack. The static single lets other code
 * refresh the page.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CALMENO;

/// <summary>
/// The rebirth store: maseog packs give one random item of the pack each buy; paid packs go
/// through the store (Purchaser), which grants them when paid.
/// </summary>
public class PopupRebirthStore : UIPage
{
    public static PopupRebirthStore single;

    public Text textTitle;
    public Text textMaseog;
    public Text textName;
    public Text textDesc;
    public Button btnBuy;
    public List<ScrollItemMaseogStore> listItem;

    /// <summary>
    /// eNone means nothing is chosen: the buy button is hidden and OnBuy returns at once.
    /// </summary>
    ValueKey eSelect = ValueKey.eNone;

    ScrollItemMaseogStore nextItem
    {
        get { return UIMgr.NextItem(listItem); }
    }

    protected override void Awake()
    {
        base.Awake();
        single = this;

        textTitle.text = BData.GetStrings("ui_rebirth_store");
    }

    protected override void Start()
    {
        base.Start();
        Refresh();
    }

    protected override void Update()
    {
        base.Update();

        if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
        {
            OnClose();
        }
    }

    public void Refresh()
    {
        for (int i = 0; i < listItem.Count; i++)
            listItem[i].gameObject.SetActive(false);

        // Packs opened so far (maseog packs bought), which unlock the packs that need them (nNeedOpen).
        GC.nTotalPackOpen = 0;
        // Rebuilt from zero on every refresh by summing nBuyCnt over the maseog packs the player
        // has a record for; packs never bought add 0. Example: maseog packs bought 3 and 2 times
        // give 5.
        foreach (RebirthStorePackData data in BData.GetRebirthStorePackByCategory(RebirthStoreCategory.eMaseog))
            GC.nTotalPackOpen += GC.GetPlayerRebirthStoreData(data.eKey) != null ? GC.GetPlayerRebirthStoreData(data.eKey).nBuyCnt : 0;

        foreach (ValueKey eKey in BData.dictRebirthStorePack.Keys)
            nextItem.InitItem(BData.GetRebirthStorePackData(eKey));

        textMaseog.text = GC.uMaseog.ToString("N0");
        // Every refresh, including the one after a purchase, drops the selection and hides the buy
        // button.
        SelectItem(ValueKey.eNone);
    }

    public void SelectItem(ValueKey eKey)
    {
        eSelect = eKey;
        btnBuy.gameObject.SetActive(eKey != ValueKey.eNone);
        if (eKey == ValueKey.eNone)
        {
            textName.text = string.Empty;
            textDesc.text = string.Empty;
            return;
        }

        RebirthStorePackData data = BData.GetRebirthStorePackData(eKey);
        textName.text = data.strName;
        List<string> listName = new List<string>();
        // The description lists the names of the pack's items, one per line.
        for (int i = 0; i < data.listDetail.Count; i++)
            listName.Add(BData.GetRebirthStore(data.listDetail[i]).strName);
        textDesc.text = string.Join("\n", listName);
    }

    public void OnBuy()
    {
        if (eSelect == ValueKey.eNone)
            return;

        RebirthStorePackData data = BData.GetRebirthStorePackData(eSelect);
        if (data.eCategory != RebirthStoreCategory.eMaseog)
        {
            // Needs a ShopID member whose name matches the pack's ValueKey name; Enum.Parse throws
            // if there is none. This page is not refreshed here.
            Purchaser.single.BuyProduct((ShopID)Enum.Parse(typeof(ShopID), data.eKey.ToString()));
            return;
        }

        // Only maseog packs reach this point, and they are checked against the pack's nCost.
        if (GC.uMaseog < data.nCost)
        {
            UIMgr.SetMsg(BData.GetStrings("ui_lack_maseog"), true);
            return;
        }

        // One item of the pack, among those still below their cap.
        List<ValueKey> listCan = new List<ValueKey>();
        for (int i = 0; i < data.listDetail.Count; i++)
        {
            // An item stays eligible while the player's total buys of it are below its nMax.
            if (GC.GetRebirthStoreTotalBuyCnt(data.listDetail[i]) < BData.GetRebirthStore(data.listDetail[i]).nMax)
                listCan.Add(data.listDetail[i]);
        }
        // When every item is at its cap the click does nothing: no purchase, no message.
        if (listCan.Count == 0)
            return;

        // Range with int arguments excludes the upper bound, so each eligible index is equally
        // likely; with 3 items each has a chance of 1/3.
        ValueKey eItem = listCan[UnityEngine.Random.Range(0, listCan.Count)];
        // Records one pack bought, then unlocks the picked item for that pack.
        GC.BuyRebirthStore(data.eKey, 1);
        GC.UnlockRebirthStoreItem(data.eKey, eItem, true, true);
        UIMgr.SetMsg(BData.GetStrings("UI0332") + " : " + BData.GetRebirthStore(eItem).strName, true);
        UIMgr.PlaySoundOneShot("PowerUp68_getReward");
        // Refresh recounts nTotalPackOpen to include this buy and updates the maseog text.
        Refresh();
    }

    public void OnClose()
    {
        UIMgr.RemoveTop();
    }

    void OnDestroy()
    {
        if (single == this)
            single = null;
    }
}
