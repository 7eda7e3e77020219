/*
 * Shows one level entry. InitPick writes the level and texts and tints the image white when the
 * level is at most the current rebirth level plus one, and black otherwise; at rebirth level 2,
 * levels up to 3 are white.
 */
using UnityEngine;
using UnityEngine.UI;
using CALMENO;

public class ScrollItemLvPick : MonoBehaviour {
	public RectTransform rt;

	public Text txtLv;
	public Image img;
	public Text txtTitle;
	public Text txtDesc;

	public int nLv = -1;

	public void InitPick(int _nLv, string strTitle, string strDesc) {
		nLv = _nLv;
		txtLv.text = "Lv." + nLv;
		img.color = (nLv <= GC.GetMWRebirthData(GC.current.eMawang).nRebirthLv + 1) ? Color.white : Color.black;
		txtTitle.text = strTitle;
		txtDesc.text = strDesc;

		gameObject.SetActive(true);
	}

}
