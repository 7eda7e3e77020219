/*
 * Keeps the defence page's power buttons in step with the current mawang and its rebirth level,
 * and moves the page on to the next card or event step. RefreshPowerAuto records the clicked power
 * in both the page and GC so the auto flag follows it. ReturnToDungeonCardSelector and
 * OnSelectEventDist clear or lock the current choice, then hand control to the next UI step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CALMENO;

public partial class pageDefence : UIMgr
{
	public void RefreshPowerAuto(PowerKey eKey)
	{
		eLastClickPower = eKey;
		GC.eLastPower = eLastClickPower;
		for(int i=0 ; i<listPower.Count ; ++i)
		{
			if( !listPower[i].gameObject.activeSelf || !listPower[i].gameObject.activeInHierarchy)
				continue;

			// Only the clicked power gets the auto flag, and only while bMWAutoAtk is set; hidden
			// buttons are skipped and keep their old flag.
			listPower[i].SetAuto( bMWAutoAtk && listPower[i].eID == eLastClickPower );
		}
	}

	public void RefreshPower()
	{
		MawangData tMW = BData.GetMawang(GC.current.eMawang);
		for(int i=0 ; i<listPower.Count ; ++i)
		{
			// A slot within the power count still ends up hidden when the rebirth level is below
			// that power's nMinLevel.
			listPower[i].gameObject.SetActive( i < tMW.listPower.Count );
			if( i < tMW.listPower.Count)
			{
				if( (int)GC.GetMWRebirthData(tMW.eID).nRebirthLv >= BData.GetPower(tMW.listPower[i]).nMinLevel)
				{
					listPower[i].SetPower( tMW.listPower[i], true );	
				}
				else
				{
					listPower[i].gameObject.SetActive(false);
				}
			}
		}
		// Only the first button moves: x is -90 for a single power and -20 otherwise. listPower
		// must not be empty.
		RectTransform tRT = listPower[0].gameObject.transform as RectTransform;
		if( tMW.listPower.Count == 1)
		{
			tRT.anchoredPosition = new Vector2(-90, 0f);
		}
		else
		{
			tRT.anchoredPosition = new Vector2(-20f, 0f);	
		}
	}

	public void ReturnToDungeonCardSelector()
	{
		SettingLeftCard(ItemType.eRoom, null);
		SettingRightCard(ItemType.eRoom, null);
		SetSelectItem(ItemType.eNone, null, true);
		
		if(!bDarkDealerEnd)
		{
			SettingUI(UIActionType.eDarkDealer, true, string.Empty);
			SetDarkDealerAction();
		}
		else
		{
			// This queues the single selector entry "eDungeon,3".
			int nCount = 3;
			GC.listCardSelector.Clear();
			GC.listCardSelector.Add( "eDungeon," + nCount.ToString() );
			SettingUI(UIActionType.eCardSelector, true, string.Empty);
		}
		UIMgr.PlaySoundOneShot("Pickup&Clicks114_btClick");
	}

	EventDistItem GetActionEventItem()
	{
		for(int i=0 ; i<listEventItem.Count ; ++i)
		{
			// The first item with an inactive goItem is reused; if none is free, the first item is
			// cloned under the same parent and added to the pool.
			if(!listEventItem[i].goItem.activeSelf)
				return listEventItem[i];
		}
		GameObject goTemp = GameObject.Instantiate(listEventItem[0].gameObject);
		RectTransform rt = goTemp.transform as RectTransform;
		rt.SetParent( listEventItem[0].transform.parent);
		rt.transform.localPosition = Vector2.zero;
		rt.transform.localScale = Vector2.one;
		EventDistItem item = goTemp.GetComponent<EventDistItem>();
		listEventItem.Add( item );
		return item;
	}

	public void OnSelectEventDist(EventKey[] _eSubDist, string[] _aryCmd)
	{

		for(int i=0 ; i<listEventItem.Count ; ++i)
		{
			if( listEventItem[i].gameObject.activeSelf )
				listEventItem[i].btnDist.interactable = false;
		}
		aryNextEventKeys = _eSubDist;
		// Only the first sub-key is used here, so _eSubDist must not be empty.
		eNextEventKey = aryNextEventKeys[0];

		// A null command array leaves the earlier listAfterEventCmd in place.
		if( _aryCmd != null)
			listAfterEventCmd = new List<string>(_aryCmd);

		isInitEvent = false;
		NextScene(true);
	}
}
