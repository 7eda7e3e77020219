/*
 * Shows one mawang entry: InitItem keeps the key, uses the given skin's icon as the thumbnail and
 * shows the lock image when bLock is set.
 */
using UnityEngine;
using UnityEngine.UI;
using CALMENO;

public class ScrollItemMawang : MonoBehaviour {
	public Image imgThumb;


	[HideInInspector]
	public MawangKey eKey;

	public Image imgBG;
	public Image imgLock;
	
	
	#region Event
	public void InitItem(MawangKey _eKey, bool bLock, UnitSkinKey eSkinKey) {
		eKey = _eKey;
		imgThumb.sprite = BData.GetUnitSkinData(eSkinKey).imgIcon;
		imgLock.gameObject.SetActive(bLock);
		base.gameObject.SetActive(true);
	}
	#endregion
}
