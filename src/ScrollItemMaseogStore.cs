/*
 * Shows one pack in the rebirth store and handles its selection. InitItem stores the pack data and
 * counts how many of its detail items were already bought. It then shows the price either in
 * maseog or as a store product price, while bBuyAble decides whether the button is enabled and
 * whether the thumbnail is white or gray. A click deselects every other active selected item in
 * PopupRebirthStore.single.listItem, then toggles this one. The isClick setter animates the image
 * scale and tells the popup which key is selected.
 */
using UnityEngine;
using UnityEngine.UI;
using CALMENO;
using System.Collections;

public class ScrollItemMaseogStore : FontMgr {
	private bool bClick;
	private Coroutine cr;

	public RectTransform rtImage;
	public Image imgItemThumb;
	public Image imgThumb;
	public Text textPrice;
	public Text textDetail;
	public Text textName;
	public Text textCnt;
	public Button btn;
	public Image imgPriceIcon;
	public GameObject goNew;

	public GameObject goPackLock;
	public Text textPackNeedOpen;

	private int nTotalItem;
	private int nNowBuyItem;

	[HideInInspector]
	public ValueKey eKey;

	public bool isClick {
		get { return bClick; }
		set {
			// Any running scale animation is stopped first, and a new one starts only when the
			// value changes; the popup is still told about the selection on every assignment.
			if (cr != null) StopCoroutine(cr);

			if (value != bClick)
				cr = StartCoroutine(ClickAni(value));
			
			bClick = value;

			if (bClick == true) {
				PopupRebirthStore.single.SelectItem(eKey);
			}
			else {
				PopupRebirthStore.single.SelectItem(ValueKey.eNone);
			}
		}
	}

	private RebirthStorePackData data;

	/// <summary>
	/// Checks run in order and the first match returns false. Some keys are blocked once a related
	/// item has reached its buy limit or has been bought, and one pack is blocked by an unlock and
	/// skin check. Only after that does the category decide.
	/// </summary>
	private bool bBuyAble {
		get {
			if (eKey == ValueKey.eOriInheritMonster && GC.GetRebirthStoreTotalBuyCnt(ValueKey.eSuccessionMon) >= BData.GetRebirthStore(ValueKey.eSuccessionMon).nMax) {
				return false;
			}
			if (eKey == ValueKey.eAwkMonContainer && GC.GetRebirthStoreTotalBuyCnt(ValueKey.eMonsterContainer) >= BData.GetRebirthStore(ValueKey.eMonsterContainer).nMax) {
				return false;
			}
			if (eKey == ValueKey.eAwkRoomContainer && GC.GetRebirthStoreTotalBuyCnt(ValueKey.eRoomContainer) >= BData.GetRebirthStore(ValueKey.eRoomContainer).nMax) {
				return false;
			}
			if (eKey == ValueKey.eOriTania && GC.CheckBuyRebirthStoreItem(ValueKey.eMWIfrit)) {
				return false;
			}
			if (eKey == ValueKey.eOriEmma && GC.CheckBuyRebirthStoreItem(ValueKey.eMWMino)) {
				return false;
			}
			if (eKey == ValueKey.eOriRebecca && GC.CheckBuyRebirthStoreItem(ValueKey.eMWRich)) {
				return false;
			}
			if (eKey == ValueKey.eOriFloria && GC.CheckBuyRebirthStoreItem(ValueKey.eMWNymph)) {
				return false;
			}
			if (eKey == ValueKey.eOriMeriel && GC.CheckBuyRebirthStoreItem(ValueKey.eMWMermaid)) {
				return false;
			}

			if (eKey == ValueKey.eAwkIreaPack && BData.listUnlockMawang.Contains(BData.GetUnit(1008)) && GC.current.listUnlockUnitSkin.Contains(UnitSkinKey.eIreaWake)) {
				return false;
			}

			// Maseog packs stay buyable while fewer items are bought than the pack holds and
			// enough packs have been opened overall. For example, 3 of 5 bought gives true and 5
			// of 5 gives false.
			if (data.eCategory == RebirthStoreCategory.eMaseog) {
				return nTotalItem > nNowBuyItem && GC.nTotalPackOpen >= data.nNeedOpen;
			}
			else if (data.eCategory == RebirthStoreCategory.eForbidden || data.eCategory == RebirthStoreCategory.eSkinPack) {
				// Forbidden and skin packs map their key name to the ShopID of the same name and
				// stay buyable until that product is purchased; Enum.Parse throws if no such name
				// exists.
				return !GC.CheckShopPurchase((ShopID)System.Enum.Parse(typeof(ShopID), data.eKey.ToString()));
			}

			// Any other category is never buyable.
			return false;
		}
	}

	/// <summary>
	/// Returns the image to its unscaled size.
	/// </summary>
	public void Reset() {
		rtImage.localScale = new Vector2(1, 1);
	}

	public void InitItem(RebirthStorePackData data) {
		this.data = data;

		eKey = data.eKey;
		textDetail.text = BData.GetStrings("UI0229");

		textName.text = data.strName;

		goPackLock.SetActive(false);

		if (data.eCategory == RebirthStoreCategory.eMaseog) {
			nTotalItem = data.nTotalCnt;
			nNowBuyItem = 0;
			// The bought count sums purchases across every key in listDetail, which the label then
			// shows as, for example, "(3/5)".
			for (int i = 0; i < data.listDetail.Count; i++) {
				nNowBuyItem += GC.GetRebirthStoreTotalBuyCnt(data.listDetail[i]);
			}

			// The lock overlay shows the required number of total pack openings while
			// GC.nTotalPackOpen is still below it.
			if (GC.nTotalPackOpen < data.nNeedOpen) {
				goPackLock.SetActive(true);
				textPackNeedOpen.text = data.nNeedOpen.ToString();
			}

			textCnt.text = "(" + nNowBuyItem + "/" + nTotalItem + ")";
			textCnt.gameObject.SetActive(true);
		}
		else if (data.eCategory == RebirthStoreCategory.eForbidden || data.eCategory == RebirthStoreCategory.eSkinPack) {
			textCnt.gameObject.SetActive(false);
		}

		// bBuyAble is read only after nTotalItem and nNowBuyItem are set, because the maseog check
		// depends on them.
		btn.interactable = bBuyAble;

		imgItemThumb.sprite = data.icon;
		imgItemThumb.color = bBuyAble ? Color.white : Color.gray;

		if (data.eCategory == RebirthStoreCategory.eMaseog) {
			imgPriceIcon.sprite = ResourceMgr.GetEtcSprite("maseog");
			textPrice.text = data.nCost.ToString("N0");

			imgPriceIcon.gameObject.SetActive(true);
			textPrice.rectTransform.offsetMin = new Vector2(40, 0);
		}
		else if (data.eCategory == RebirthStoreCategory.eForbidden || data.eCategory == RebirthStoreCategory.eSkinPack) {
			imgPriceIcon.gameObject.SetActive(false);
			textPrice.rectTransform.offsetMin = Vector2.zero;

			// Uses the same name mapping as bBuyAble; the displayed price string comes from
			// Purchaser.
			ShopID E = (ShopID)System.Enum.Parse(typeof(ShopID), data.eKey.ToString());
			textPrice.text = Purchaser.single.GetProductPrice(E);
		}

		goNew.SetActive(data.bNew);

		base.gameObject.SetActive(true);

		rtImage.localScale = Vector2.one;
		// Writes the field directly instead of through isClick, so no animation runs and the popup
		// is not notified.
		bClick = false;
	}

	public void OnClick() {
		for (int i = 0; i < PopupRebirthStore.single.listItem.Count; ++i) {
			if (PopupRebirthStore.single.listItem[i].gameObject.activeSelf && PopupRebirthStore.single.listItem[i].isClick && this != PopupRebirthStore.single.listItem[i]) {
				PopupRebirthStore.single.listItem[i].isClick = false;
			}
		}

		isClick = isClick ? false : true;
	}

	/// <summary>
	/// Scales linearly between 1 and 1.1 over about 0.2 unscaled seconds; the last assignment sets
	/// the exact end size.
	/// </summary>
	public IEnumerator ClickAni(bool bClick) {
		float fTime = 0;
		float fSize = 0;
		float fPlus = 0.1f;
		while (true) {
			fTime = Mathf.Min(1, fTime + Time.unscaledDeltaTime * 5f);
			if (bClick)
				fSize = 1f + fTime * fPlus;
			else
				fSize = (1 + fPlus) - fTime * fPlus;

			rtImage.localScale = Vector2.one * fSize;

			if (fTime >= 1f) break;
			yield return null;
		}
		if (bClick)
			rtImage.localScale = Vector2.one * (1f + fPlus);
		else
			rtImage.localScale = Vector2.one;
	}
}
