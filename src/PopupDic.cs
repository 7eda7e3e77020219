/*
 * Fills a reusable set of DicItem rows with one entry per record of the chosen table, and shows a
 * detail panel for a single entry. ShowTab hides the detail and every row, then walks the matching
 * BData table and hands each record to the next row's Init method. The rows reach this page
 * through the static obj to call the Show...Detail methods, which all end in ShowDetail. Escape
 * first closes an open detail and only then the page.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CALMENO;

/// <summary>
/// The encyclopedia: a tab of monsters, heroes, relics or equipment as DicItems (locked ones
/// blind). A click on an item shows its detail.
/// </summary>
public class PopupDic : UIPage
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy only if it still points at this page, so a newer
    /// page's reference survives an older one's destruction.
    /// </summary>
    public static PopupDic obj;

    public Text textTitle;
    public List<DicItem> listItem;

    [HeaderAttribute("Detail")]
    public GameObject goDetail;
    public Image imgDetail;
    public Text textDetailName;
    public Text textDetailDesc;

    DicItem nextItem
    {
        get { return UIMgr.NextItem(listItem); }
    }

    protected override void Awake()
    {
        base.Awake();
        obj = this;

        textTitle.text = BData.GetStrings("ui_dic");
    }

    protected override void Start()
    {
        base.Start();
        // Monsters are the opening tab.
        ShowTab((int)DicKinds.eMonster);
    }

    protected override void Update()
    {
        base.Update();

        if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
        {
            if (goDetail.activeSelf)
                CloseDetail();
            else
                OnClose();
        }
    }

    /// <summary>
    /// The tab button passes its DicKinds as an int.
    /// </summary>
    public void ShowTab(int nKind)
    {
        DicKinds eKind = (DicKinds)nKind;
        goDetail.SetActive(false);
        for (int i = 0; i < listItem.Count; i++)
            listItem[i].gameObject.SetActive(false);

        // A DicKinds value with no case leaves every row hidden.
        switch (eKind)
        {
            case DicKinds.eMonster:
            case DicKinds.eHero:
                // Monster and hero tabs share one pass over the unit table, keeping only records
                // whose isMonster or isHero flag matches the tab; a unit with both flags appears
                // on both tabs.
                foreach (UnitData data in BData.dictUnit.Values)
                {
                    if (eKind == DicKinds.eMonster && data.isMonster)
                        nextItem.InitMonster(eKind, data);
                    else if (eKind == DicKinds.eHero && data.isHero)
                        nextItem.InitHero(eKind, data);
                }
                break;
            case DicKinds.eRelic:
                // Relics are walked by key and fetched through GetRelic.
                foreach (RelicKey eKey in BData.dictRelic.Keys)
                    nextItem.InitRelic(eKind, BData.GetRelic(eKey));
                break;
            case DicKinds.eRoom:
                foreach (RoomData data in BData.dictRoomKind.Values)
                    nextItem.InitRoom(eKind, data);
                break;
            case DicKinds.eEquipment:
                foreach (EquipmentData data in BData.dictEquipment.Values)
                    nextItem.InitEquipment(eKind, data);
                break;
        }
    }

    public void ShowUnitDetail(UnitData data)
    {
        // Units have no description, so the description text is cleared.
        ShowDetail(data.imgIcon, data.strName, string.Empty);
    }

    public void ShowRelicDetail(RelicData data)
    {
        ShowDetail(data.sprite, data.strName, GC.GetRelicDesc(data.eKey));
    }

    public void ShowRoomDetail(RoomData data)
    {
        ShowDetail(data.imgRoom, data.strName, GC.GetRoomDesc(data.eRoomKey));
    }

    public void ShowEquipmentDetail(EquipmentData data)
    {
        // Example: nHP 1200, nAttack 35, nDefence 10 gives "HP 1,200 / ATK 35 / DEF 10", with
        // group separators from the current culture.
        ShowDetail(data.sprite, data.strName, "HP " + data.nHP.ToString("N0") + " / ATK " + data.nAttack.ToString("N0") + " / DEF " + data.nDefence.ToString("N0"));
    }

    void ShowDetail(Sprite sprite, string strName, string strDesc)
    {
        imgDetail.sprite = sprite;
        textDetailName.text = strName;
        textDetailDesc.text = strDesc;
        goDetail.SetActive(true);
        UIMgr.PlaySoundOneShot("DropBones01_selectCard");
    }

    public void CloseDetail()
    {
        // Only the panel is hidden; the rows and the current tab stay as they were.
        goDetail.SetActive(false);
    }

    public void OnClose()
    {
        UIMgr.RemoveTop();
    }

    void OnDestroy()
    {
        if (obj == this)
            obj = null;
    }
}
