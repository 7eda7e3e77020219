/*
 * Shows one store row holding either a prisoner card or a monster card, with its price formatted
 * with thousands separators. Either InitStoreItem overload stores the card command and data,
 * clears the selection through OnUnClick and shows the row. OnClick then toggles the selection and
 * reports it to pageDefence.obj, passing true as a second argument when deselecting.
 */
using UnityEngine;
using UnityEngine.UI;
using CALMENO;

public class ScrollItemDarkStore : MonoBehaviour {
	private long uPrice;

	public ScrollItemCard itemCard;
	public Text txtPrice;


	[HideInInspector]
	public bool isClick;

	public PlayerPrisonerData dataPrisoner;
	public PlayerMonsterData dataMonster;

	protected bool bCanBeEquip;
	
	#region Mon/Pri

	#region UserData
	protected CardCmd cmd;

	#endregion

	public void InitStoreItem(CardCmd cardcmd, PlayerPrisonerData data, long uPrice) {
		cmd = cardcmd;
		this.uPrice = uPrice;
		dataPrisoner = data;
		itemCard.InitPrisonerCard(cardcmd, data.sID, data.uID, 0.8f, data.isTorture);
		txtPrice.text = this.uPrice.ToString ("N0");

		bCanBeEquip = true;

		OnUnClick();

		gameObject.SetActive(true);
	}
	public void InitStoreItem(CardCmd cardcmd, PlayerMonsterData data, long uPrice) {
		cmd = cardcmd;
		this.uPrice = uPrice;
		dataMonster = data;
		itemCard.InitUnitCard(cardcmd, data, null, false, 0, 0, 0, 0, -1f, 0.8f);
		txtPrice.text = this.uPrice.ToString ("N0");

		// Prisoners are always marked equippable; a monster takes the flag from its unit data, and
		// OnClick reads it.
		bCanBeEquip = BData.GetUnit (data.sID).bBeEquip;

		OnUnClick();

		gameObject.SetActive(true);
	}


	#endregion

	#region Event

	public void OnClick() {
		// Under eMonConsciousness a monster that cannot be equipped only shows a message, and the
		// selection stays as it was.
		if (cmd == CardCmd.eMonConsciousness && !bCanBeEquip) {
			UIMgr.SetMsg(BData.GetStrings("ui_cant_make_to_equip"), true);
			return ;
		}
		
		isClick = !isClick;
		itemCard.isClick = isClick;

		if (isClick) {
			pageDefence.obj.SelectDarkDealerItem(this);
			GC.SetTooltip(itemCard.strTooltip, itemCard.rtTransform, pageDefence.obj.rtTopBoard);
		}
		else {
			pageDefence.obj.SelectDarkDealerItem(this, true);
		}
	}

	public void OnUnClick() {
		isClick = false;
		if (itemCard.isClick) {
			itemCard.isClick = false;
		}

	}
	#endregion
}
