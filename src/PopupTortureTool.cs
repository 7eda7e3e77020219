/*
 * Lists torture tools: the basic ones from BData plus those the player has unlocked. Tools with a
 * current torture come first and receive its data, and the others receive null. Rows are reused
 * from listItem, and more are cloned when needed. The static single points at the last instance
 * that ran Awake.
 */
using System; using System.Collections; using System.Linq; using System.Collections.Generic; using System.Collections.Specialized; using System.Text.RegularExpressions; using UnityEngine; using UnityEngine.EventSystems; using UnityEngine.Events; using UnityEngine.UI;using CALMENO;
using CodeStage.AntiCheat.ObscuredTypes;


public class PopupTortureTool : UIPage {
    public static PopupTortureTool single;
    public RectTransform rtBoard, rtPopup;
    public Text textTitle;
    public List<ScrollItemTortureTool> listItem;

    
    /// <summary>
    /// Returns the first inactive row, or clones listItem[0] under the same parent and adds the
    /// clone to the pool. listItem must therefore hold at least one row. This getter does not
    /// activate the row it returns.
    /// </summary>
    public ScrollItemTortureTool nextItem {
        get {
            for (int i = 0; i < listItem.Count; i++) {
                if (listItem[i].gameObject.activeSelf == false) {
                    return listItem[i];
                }
            }

            var obj = Instantiate(listItem[0].gameObject);
            RectTransform rt = obj.transform as RectTransform;
            obj.transform.SetParent(listItem[0].transform.parent, false);
            obj.transform.localScale = new Vector2(1, 1);
            obj.transform.localPosition = listItem[0].transform.localPosition;
            var item = obj.GetComponent<ScrollItemTortureTool>();
            listItem.Add(item);
            return item;
        }
    }


    protected override void Awake() {
        base.Awake();
        single = this;

        textTitle.text = BData.GetStrings("ui_torturetool");
    }
    protected override void Start() {
        base.Start();
        Refresh(); 
    }
    protected override void Update() {
        base.Update();
        if (Input.GetKeyDown(KeyCode.Escape)) {
            // Escape closes the popup only when it is the focused page, so a popup stacked above
            // it is not closed by mistake.
            if (UIMgr.focused == this)
                this.OnClose();
        }
    }
    void Refresh() {
        // All rows are hidden first so nextItem can hand them out again from the start.
        for (int i = 0; i < listItem.Count; i++) {
            listItem[i].gameObject.SetActive(false);
        }

        var listTortureKey = new List<TortureToolKey>();
        listTortureKey.AddRange(BData.listBasicTortureTool);
        listTortureKey.AddRange(GC.current.listUnlockTortureTool);
        var dictTorture = new Dictionary<TortureToolKey, PlayerTortureData>();
        var listTorture = new List<PlayerTortureData>(GC.current.dictTorture.Values);
        for (int i = 0; i < listTorture.Count; i++) {
            // Dictionary.Add throws if two current tortures use the same tool key.
            dictTorture.Add(listTorture[i].eTortureKey, listTorture[i]);
        }
        // Comparing y to x puts keys with a current torture (true) before the others. List.Sort is
        // unstable, so order within each group may change.
        listTortureKey.Sort((x, y) => dictTorture.ContainsKey(y).CompareTo(dictTorture.ContainsKey(x)));
        for (int i = 0; i < listTortureKey.Count; i++) {
            nextItem.Init(listTortureKey[i], dictTorture.ContainsKey(listTortureKey[i]) ? dictTorture[listTortureKey[i]] : null);
        }
    }
    public void ShowTooltip(string strName, string strDesc, RectTransform rtItem) {
        GC.SetSimpleTooltip(strName, strDesc, rtItem, this.rtPopup);
    }

    public void OnClose() {
        UIMgr.RemoveTop();
    }
}
