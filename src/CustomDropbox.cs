/*
 * Drives a custom dropdown for choosing a sort type. A main label shows the current choice, and a
 * scroll list holds one pooled DropBoxItem row per option. Callers clear the dropdown and add
 * options. A row click comes back through SelectOption, which passes the option's object to the
 * SortMgr.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CALMENO;

public class CustomDropbox : MonoBehaviour {
	[HideInInspector]
	public SortMgr mgr;
	[Header("Main Label")]
    public DropBoxItem itemMain;

    [Header("List Label")]
    public ScrollRect srList;
	public List<DropBoxItem> listItems;

	public bool isItemsOpen => srList.gameObject.activeSelf;

	/// <summary>
	/// Reuses the first hidden row. When every row is shown, it clones listItems[0] under the same
	/// parent and adds the clone to the pool, so listItems needs at least one entry.
	/// </summary>
	DropBoxItem nextItem {
		get {
			for (int i=0; i < listItems.Count; i++) {
				if (!listItems[i].gameObject.activeSelf) {
					return listItems[i];
				}
			}

			GameObject obj = Instantiate(listItems[0].gameObject);
			RectTransform dropRect = obj.transform as RectTransform;
			obj.transform.SetParent(listItems[0].transform.parent, false);
			obj.transform.localScale = Vector2.one;
			obj.transform.localPosition = listItems[0].transform.localPosition;

			DropBoxItem drop = obj.GetComponent<DropBoxItem>();
			listItems.Add(drop);

			return drop;
		}
	}

	public void Awake() {
        itemMain.data = null;
        CloseOptions();
	}

    public void ClearOption() {
        itemMain.data = null;
        for (int i = 0; i < listItems.Count; i++) {
            listItems[i].gameObject.SetActive(false);
        }
    }

	public void AddOption(DropBoxItem.OptionData data, bool isMain) {
		data.parent = this;
		nextItem.Init(data, this);
        // After a clear, the first option added becomes the main label, and any later option
        // flagged isMain replaces it.
        if (isMain || itemMain.data == null) {
            itemMain.Init(data, this, true);
        }
	}

	public void OpenOptions() {
        if (srList.gameObject.activeSelf) {
            srList.gameObject.SetActive(false);
        } else {
            srList.gameObject.SetActive(true);
        }
        // A normalized position of 1 scrolls the list back to its top every time it is toggled.
        srList.verticalNormalizedPosition = 1;
	}

	public void CloseOptions() {
		srList.gameObject.SetActive(false);
	}

	public void SelectOption(DropBoxItem.OptionData data) {
		if (data == null) return;

        // Options shown here must carry a SortMgr.SortType in obj for this cast to succeed.
        mgr.Next((SortMgr.SortType)data.obj);
		itemMain.Init(data, this, true);
        CloseOptions();
	}
}
