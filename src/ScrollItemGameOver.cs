/*
 * One score row: Start registers both texts in the inherited listText before FontConvert, and
 * InitItem fills them and shows the row.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollItemGameOver : FontMgr {
	public Text txtDesc;
	public Text txtPt;


	// Use this for initialization
	public void Start () {
		listText.Add(txtDesc);
		listText.Add(txtPt);

		FontConvert();
	}

	public void InitItem(string strDesc, long nPt) {
		txtDesc.text = strDesc;
		txtPt.text = nPt.ToString();

		gameObject.SetActive(true);
	}
}
