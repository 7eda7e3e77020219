/*
 * Runs the dark dealer's card picking and the three actions it confirms (consciousness on a
 * monster, decadence that turns a prisoner into a monster, and sacrifice of prisoners for soul),
 * and also shows dungeon detail panels and plays a set of card coroutines driven by unscaled time.
 * SelectDarkDealerItem fills the listSelectDarkDealerItemMonster and
 * listSelectDarkDealerItemPrisoner dictionaries according to eNowDarkDealerAction and turns
 * btnDarkDealerSelect on or off. OnConfirmDarkDealerItem reads those dictionaries and dispatches
 * to OnConsciousness, OnDecadence or OnSacrifice. OnDecadence and OnSacrifice clear both
 * dictionaries once they finish. The coroutines share goShowCardBG and the isCardAnimationPlay
 * flag.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public partial class pageDefence : UIMgr
{
	public void SelectDarkDealerItem(ScrollItemDarkStore item, bool bNull = false)
	{
		// The button is switched off first, so every early return below leaves it disabled until a
		// valid pick switches it back on.
		btnDarkDealerSelect.interactable = false;

		// Consciousness and decadence allow a single pick: the dictionary is emptied and then
		// holds at most this one item, and bNull acts as a plain deselect.
		if (eNowDarkDealerAction == CALMENO.CardCmd.eMonConsciousness)
		{
			listSelectDarkDealerItemMonster.Clear ();
			if (bNull)
				return;
			listSelectDarkDealerItemMonster.Add (item.dataMonster.uID, item.dataMonster);

			// Un-highlights every visible card except the one just picked. Inactive pooled cards
			// are skipped because they hold stale data.
			for (int i = 0; i < listDarkStoreCard.Count; ++i) {
				if (!listDarkStoreCard [i].gameObject.activeSelf)
					continue;
				
				if (!listSelectDarkDealerItemMonster.ContainsKey (listDarkStoreCard [i].dataMonster.uID))
					listDarkStoreCard [i].OnUnClick ();
			}

			int nMonsterPrice = 0;
			if (listSelectDarkDealerItemMonster.ContainsKey (item.dataMonster.uID))
				nMonsterPrice = GC.GetConsciousnessPrice (listSelectDarkDealerItemMonster[item.dataMonster.uID].sID);

			// Enabled only when the pick is held and it is affordable; for example, GC.uSoul 50
			// against a price of 80 leaves the button off.
			btnDarkDealerSelect.interactable =
				listSelectDarkDealerItemMonster.ContainsKey(item.dataMonster.uID) &&
				!(GC.uSoul < nMonsterPrice);
		}
		else if (eNowDarkDealerAction == CALMENO.CardCmd.ePrisonerDeca)
		{
			listSelectDarkDealerItemPrisoner.Clear ();
			if (bNull)
				return;
			listSelectDarkDealerItemPrisoner.Add (item.dataPrisoner.uID, item.dataPrisoner);

			for (int i = 0; i < listDarkStoreCard.Count; ++i) {
				if (!listDarkStoreCard [i].gameObject.activeSelf)
					continue;
				
				if (!listSelectDarkDealerItemPrisoner.ContainsKey (listDarkStoreCard [i].dataPrisoner.uID))
					listDarkStoreCard [i].OnUnClick ();
			}

			int nMonsterPrice = 0;
			if (listSelectDarkDealerItemPrisoner.ContainsKey (item.dataPrisoner.uID))
				nMonsterPrice = GC.GetDecadencePrice (listSelectDarkDealerItemPrisoner[item.dataPrisoner.uID].sID);

			btnDarkDealerSelect.interactable =
				listSelectDarkDealerItemPrisoner.ContainsKey(item.dataPrisoner.uID) &&
				!(GC.uSoul < nMonsterPrice);
		}
		else if (eNowDarkDealerAction == CALMENO.CardCmd.ePrisonerSacrifice)
		{
			// Sacrifice allows several picks: each call adds or removes one prisoner.
			// Dictionary.Add throws if the same uID is added twice without a removal in between.
			if (bNull)
				listSelectDarkDealerItemPrisoner.Remove (item.dataPrisoner.uID);
			else
				listSelectDarkDealerItemPrisoner.Add (item.dataPrisoner.uID, item.dataPrisoner);

			btnDarkDealerSelect.interactable =
				listSelectDarkDealerItemPrisoner.Count > 0;
		}
	}

	public void OnConfirmDarkDealerItem()
	{
		// The button stays off until a later SelectDarkDealerItem call switches it back on.
		btnDarkDealerSelect.interactable = false;

		if (eNowDarkDealerAction == CALMENO.CardCmd.eMonConsciousness)
		{
			// The values are copied into a list only so the first entry can be indexed. For
			// single-pick actions that entry is the only one.
			List<CALMENO.PlayerMonsterData> listTemp = new List<CALMENO.PlayerMonsterData> (listSelectDarkDealerItemMonster.Values);

			if (listTemp.Count == 0)
				return;

			OnConsciousness (listTemp[0]);
		}
		else if (eNowDarkDealerAction == CALMENO.CardCmd.ePrisonerDeca)
		{
			List<CALMENO.PlayerPrisonerData> listTemp = new List<CALMENO.PlayerPrisonerData> (listSelectDarkDealerItemPrisoner.Values);

			if (listTemp.Count == 0)
				return;

			OnDecadence (listTemp[0]);
		}
		else if (eNowDarkDealerAction == CALMENO.CardCmd.ePrisonerSacrifice)
		{
			List<CALMENO.PlayerPrisonerData> listTemp = new List<CALMENO.PlayerPrisonerData> (listSelectDarkDealerItemPrisoner.Values);

			if (listTemp.Count == 0)
				return;

			// OnSacrifice reads the selection dictionary itself, so the count check here only
			// stops it running on an empty selection.
			OnSacrifice ();
		}
	}

	/// <summary>
	/// isNow skips both the price check and the roll and forces the direct conversion.
	/// bFreeDecadence only skips the payment.
	/// </summary>
	public void OnDecadence(CALMENO.PlayerPrisonerData data, bool isNow = false, bool bFreeDecadence = false)
	{
		// Affordability is checked against GC.uRefSoul, while the payment further down is taken
		// from GC.uSoul.
		if (!isNow && GC.uRefSoul < GC.GetDecadencePrice(data.sID))
		{
			SetMsg ("ui_scarce_soul");
			return;
		}

		float fRandom = 0;

		if (!isNow)
		{
			// GC's random source is seeded with the decadence key before the roll, so this draw
			// comes from that keyed sequence.
			GC.SetRandomSeed (CALMENO.RandomKey.eDecadence);

			fRandom = GC.GetRandom (0.0f, 1.0f);
		}

		short sMonsterID = 0;
		// The threshold is 1 - fMentalPer. For example, with fMentalPer 0.3 a roll of 0.65
		// converts the prisoner directly, while a roll of 0.8 takes the random-monster branch.
		if (isNow || (1.0f - data.fMentalPer) >= fRandom)
		{
			// The monster ID is the prisoner ID plus 10000, so 123 becomes 10123. The cast to
			// short wraps if the sum passes 32767.
			sMonsterID = (short)(data.sID + 10000);
		}
		else
		{
			// Looks for monsters at the prisoner's grade and steps the grade down each time the
			// list comes back empty.
			int nMaxGrade = BData.GetUnit(data.sID).byGrade;
			List<CALMENO.UnitData>	list = BData.GetMonsterByGrade((byte)nMaxGrade, BData.GetUnit(data.sID).byGrade);
			// Below grade 0 (all of those grades banned) the monster is drawn as any other.
			while (list.Count == 0)
			{
				nMaxGrade--;
				// The ternary never casts a negative grade to byte, where -1 would wrap to 255.
				list = nMaxGrade < 0 ? GC.listRandomMonster : BData.GetMonsterByGrade((byte)nMaxGrade, BData.GetUnit(data.sID).byGrade);
			}
			sMonsterID = list[GC.GetRandom (0, list.Count)].sID;
		}

		long nMonUID = GC.CreateNewPlayerMonster (GC.GetNewPlayerMonsterData(sMonsterID)).uID;

		// temp is read after the prisoner is removed from GC, for its grade and for the change
		// display, so it is taken before the removal.
		CALMENO.PlayerPrisonerData temp = data.copy;

		GC.RemovePlayerPrisoner (data.uID);

		if (!bFreeDecadence)
			GC.uSoul -= GC.GetDecadencePrice(data.sID);

		// Adds grade + 1, so a grade 0 hero still counts 1 and a grade 2 hero adds 3.
		GC.nTotalFalledHeroGrade += BData.GetUnit (temp.sID).byGrade + 1;

		// The new monster becomes the selected batch monster before SettingUI opens the
		// eMonsterSet view.
		nSelectBatchMonsterUID = nMonUID;

		ShowChangeMonsterFromPrisoner (temp, GC.GetPlayerMonster (nMonUID), true);

		listSelectDarkDealerItemMonster.Clear ();
		listSelectDarkDealerItemPrisoner.Clear ();
		RefreshDungeon (false);
		SettingUI (CALMENO.UIActionType.eMonsterSet, true);
	}

	public void OnSacrifice(bool bSkip = false)
	{
		long oldSoul = 0;
		// Sums the sacrifice price of every selected prisoner to get the soul that would be
		// gained.
		List<CALMENO.PlayerPrisonerData> list = new List<CALMENO.PlayerPrisonerData> (listSelectDarkDealerItemPrisoner.Values);
		for (int i = 0; i < list.Count; ++i)
			oldSoul += GC.GetSacrificePrice(list[i].sID);

		// When the gain would pass the dungeon soul cap, the player is asked through the
		// "EnoughSoul" dialog instead, unless bSkip is set. For example, with a cap of 1000,
		// uRefSoul 900 and a gain of 250, the dialog shows 100 as usable and 150 as the excess.
		if (!bSkip && oldSoul + GC.uRefSoul > GC.nDungeonMaxSoul)
		{
			// Clamped to 0 when uRefSoul is already above the cap, so the message never shows
			// negative room.
			long nNowSoul = ((GC.nDungeonMaxSoul - GC.uRefSoul) < 0) ? 0 : (GC.nDungeonMaxSoul - GC.uRefSoul);
			SetYesOrNo("EnoughSoul", BData.GetStrings("ui_enough_soul_msg").Replace("[V1]", "<color=yellow>" + nNowSoul.ToString("N0") + "</color>").Replace("[V2]", "<color=red>" + (oldSoul - nNowSoul).ToString() + "</color>"));
			return;
		}

		List<CALMENO.PlayerPrisonerData> listPrisoner = new List<CALMENO.PlayerPrisonerData> ();

		// Copies are collected before each prisoner leaves GC, because the removal animation needs
		// their data afterwards.
		for (int i = 0; i < list.Count; ++i)
		{
			listPrisoner.Add (list[i].copy);
			GC.RemovePlayerPrisoner (list[i].uID);
		}

		// The long total is cast to int for AddSoul and for the goods animation.
		AddSoul ((int)oldSoul);

		PopupCardAnimation page = (PopupCardAnimation)AddPage ("PopupCardAnimation");
		page.StartRemoveCardAni (listPrisoner);
		page.StartGetGoodsAni (CALMENO.ItemType.eSoul, (int)oldSoul, 2f);
		page.ExitPopup(4.0f);

		// The scene change is queued at 4.1 s, just after the popup's 4.0 s exit.
		WaitAndActionEnter (4.1f, "NextScene");

		// The selections are cleared at once; the animation works only from the copies taken
		// above.
		listSelectDarkDealerItemMonster.Clear ();
		listSelectDarkDealerItemPrisoner.Clear ();
	}

	/// <summary>
	/// Does nothing when the area is null or has no room, which leaves the panel in its current
	/// state.
	/// </summary>
	public void ShowDungeonInfo(CALMENO.PlayerAreaData dataArea, List<CALMENO.PlayerMonsterData> listBatchMon = null)
	{
		if (dataArea == null || dataArea.eRoomID == CALMENO.RoomKey.eNone)
			return;

		// Hides every pooled monster slot first, so slots from an earlier panel do not linger.
		for (int i = 0; i < listDungeonInfoMonsters.Count; ++i)
		{
			listDungeonInfoMonsters [i].gameObject.SetActive (false);
		}
		
		goDungeonInfoDetail.SetActive (true);
	    itemDungeonInfoMainArea.InitRoomCard(CALMENO.CardCmd.eRoomDetail, dataArea, false);

		if (listBatchMon != null)
		{
			for (int i = 0; i < listBatchMon.Count; ++i)
				itemDungeonInfoMonster.InitUnitCard(CALMENO.CardCmd.eUnitDetail, listBatchMon[i], null, false, 0, 0, 0, 0, -1f, 0.75f);
		}
	}

	/// <summary>
	/// Shows a monster in the main slot instead of a room. Unlike the area overload, this one has
	/// no null guard, and it passes 1f where the batch cards get 0.75f.
	/// </summary>
	public void ShowDungeonInfo(CALMENO.PlayerMonsterData dataMW, List<CALMENO.PlayerMonsterData> listBatchMon = null)
	{
		for (int i = 0; i < listDungeonInfoMonsters.Count; ++i)
		{
			listDungeonInfoMonsters[i].gameObject.SetActive (false);
		}

		goDungeonInfoDetail.SetActive (true);
	    itemDungeonInfoMainArea.InitUnitCard(CALMENO.CardCmd.eUnitDetail, dataMW, null, false, 0, 0, 0, 0, -1f, 1f);
		if (listBatchMon != null)
		{
			for (int i = 0; i < listBatchMon.Count; ++i)
				itemDungeonInfoMonster.InitUnitCard(CALMENO.CardCmd.eUnitDetail, listBatchMon[i], null, false, 0, 0, 0, 0, -1f, 0.75f);
		}
	}

	/// <summary>
	/// Slides rtDungeonInfo from y 150 down to 0 over about 1/3 s of real time, with an exponential
	/// ease-out. It then sets 0 exactly so the last frame cannot stop short.
	/// </summary>
	IEnumerator DungeonInfoAnimation()
	{
		rtDungeonInfo.anchoredPosition = new Vector2 (0, 150);
		float fTime = 0;
		float fRate = 0;

		while (fTime < 1)
		{
			fTime = Mathf.Min(fTime + Time.unscaledDeltaTime * 3, 1);
			fRate = Easing.Exponential.Out(fTime);
			rtDungeonInfo.anchoredPosition = new Vector2 (0, 150 * (1-fRate));
			yield return null;
		}
		rtDungeonInfo.anchoredPosition = new Vector2 (0, 0);
	}

	public void CloseDungeonInfoDetail()
	{
		goDungeonInfoDetail.SetActive (false);
	}

	/// <summary>
	/// Plays the leave effects on the "before" cards and then resets the "after" cards to hidden
	/// (alpha 0, scale 0) at the centre for later code to reveal.
	/// </summary>
	IEnumerator ChangeCardAnimation(List<RectTransform> rtBefore, List<RectTransform> rtAfter, bool bShowBG = false)
	{
		goShowCardBG.SetActive (bShowBG);

		Drop[]	arrayDrop = new Drop[rtBefore.Count];

		for (int i = 0; i < rtBefore.Count; ++i)
		{
			// Raycasts are blocked so cards on their way out cannot be clicked.
			CanvasGroup cg = rtBefore [i].GetComponent<CanvasGroup> ();
			if (cg != null)
			{
				cg.blocksRaycasts = false;
				cg.interactable = false;
			}

			arrayDrop [i] = rtBefore[i].GetComponent<Drop>();
			arrayDrop[i].MoveInit();
			arrayDrop[i].MoveTo(new Vector2(rtBefore[i].anchoredPosition.x, 750), true);

			if (arrayDrop [i] != null)
				StartCoroutine (arrayDrop [i].MoveAndDrop ());

			Ghost rtGhost = rtBefore[i].GetComponent<Ghost>();
			StartCoroutine (rtGhost.ToDrop());
			StartCoroutine (rtGhost.ToSetColor(0));
		}

		float fTime = 0;
		float fRate = 0;

		// fTime rises at twice real time up to 2, so the loop lasts 1 s. fRate is capped at fTime
		// 1, so the motion ends at 0.5 s and the rest is a hold.
		while (fTime < 2)
		{
			fTime = Mathf.Min(fTime + Time.unscaledDeltaTime * 2, 2);
			fRate = Easing.Exponential.Out(Mathf.Min(fTime, 1));

			for (int i = 0; i < rtBefore.Count; ++i)
			{
				// The scale 1 - 3·fRate passes zero once fRate exceeds 1/3 and turns negative
				// after that.
				rtBefore [i].transform.localScale = Vector3.one * (1 - fRate*3);
				rtBefore [i].anchoredPosition = new Vector2(0,75) + new Vector2(0,0) * fRate;
			}
			yield return null;
		}

		for (int i = 0; i < rtBefore.Count; ++i)
		{
			rtBefore[i].gameObject.SetActive (false);
		}

		for (int i = 0; i < rtAfter.Count; ++i)
		{
			CanvasGroup cg = rtAfter [i].GetComponent<CanvasGroup> ();
			if (cg != null)
			{
				cg.blocksRaycasts = false;
				cg.interactable = false;
				cg.alpha = 0.0f;
			}

			rtAfter[i].anchoredPosition = Vector2.zero;
			rtAfter[i].transform.localScale = new Vector2 (0, 0);

			// arrayDrop is sized by rtBefore, so rtAfter must not hold more cards than rtBefore.
			arrayDrop[i] = rtAfter[i].GetComponent<Drop>();
		}

		yield return 0;
	}

	/// <summary>
	/// Sets isCardAnimationPlay, starts the card at the dungeon top-bar button and drifts it toward
	/// the lower left by a random offset while it shrinks in and fades.
	/// </summary>
	IEnumerator DisappearCardAnimaion(RectTransform rt)
	{
		isCardAnimationPlay = true;

		RectTransform rtStart = btnTopBarDungeon.transform as RectTransform;
		Vector2 vStart = rtStart.anchoredPosition;
		rt.anchoredPosition = vStart;

		Vector2 vMovePos = new Vector2(-100 - GC.GetRandom(0, 200), -250 - GC.GetRandom(0, 150));

		CanvasGroup cg = rt.GetComponent<CanvasGroup>();
		// A CanvasGroup is added when missing so the fade has an alpha to drive.
		if (cg == null)
		{
			cg = rt.gameObject.AddComponent<CanvasGroup>();
			cg.blocksRaycasts = false;
			cg.interactable = false;
		}

		rt.pivot = Vector2.one * 0.5f;
		cg.alpha = 1;

		float fTime = 0;
		float fRate = 0;

		while (true)
		{
			// At 0.7 times real time, the linear fade and the move last about 1.43 s before the
			// card is hidden.
			fTime += Time.unscaledDeltaTime*0.7f;
			fRate = Easing.Exponential.Out(fTime);

			cg.alpha = 1 - fTime;
			rt.transform.localScale = Vector3.one * 0.8f * fRate;
			rt.anchoredPosition = vStart + vMovePos * fRate;

			if (fTime >= 1)
			{
				rt.gameObject.SetActive(false);
				break;
			}

			yield return null;
		}
	}

	/// <summary>
	/// Pops the cards from scale 0 to 1 over 0.5 s, holds them for 1 s of real time, then fades
	/// them over 1 s and hides them.
	/// </summary>
	IEnumerator UpgradeAnimation(List<RectTransform> listRT)
	{
		isCardAnimationPlay = true;

		UIMgr.PlaySoundOneShot ("se_110_lvup");

		List<CanvasGroup> listCG = new List<CanvasGroup>();
		for (int i = 0; i < listRT.Count; ++i)
		{
			// Only cards that have a CanvasGroup take part in the fade and are hidden at the end;
			// the others stay visible at full scale.
			CanvasGroup cg = listRT[i].GetComponent<CanvasGroup> ();
			if (cg != null) {
				cg.blocksRaycasts = false;
				cg.interactable = false;
				cg.alpha = 1;
				listCG.Add (cg);
			}

			listRT[i].transform.localScale = Vector3.zero;

			ShowUpgradeParticle(listRT[i].anchoredPosition);
		}

		float fTime = 0;
		float fRate = 0;
		while (true)
		{
			fTime += Time.unscaledDeltaTime*2;
			fRate = Easing.Exponential.Out(fTime);

			for (int i = 0; i < listRT.Count; ++i)
			{
				listRT[i].transform.localScale = Vector3.one * fRate;
			}

			if (fTime >= 1)
			{
				break;
			}

			yield return null;
		}

		yield return new WaitForSecondsRealtime(1.0f);

		fTime = 0;
		for (int i = 0; i < listCG.Count; ++i)
		{
			listCG[i].alpha = 1;
		}

		while (true)
		{
			fTime += Time.unscaledDeltaTime;
			
			for (int i = 0; i < listCG.Count; ++i)
			{
				listCG[i].alpha = 1 - fTime;
				if (fTime >= 1)
				{
					listCG[i].gameObject.SetActive(false);
				}
			}

			if (fTime >= 1)
			{
				break;
			}

			yield return null;
		}
	}

	/// <summary>
	/// Spreads the source cards out, slides them together into the centre, then spins and fades in
	/// the result card. The list must not be empty and rtAfterCard needs a CanvasGroup.
	/// </summary>
	IEnumerator CombineAnimation(List<RectTransform> listRectTransform, RectTransform rtAfterCard, bool OnBG = false)
	{
		isCardAnimationPlay = true;

		goShowCardBG.SetActive (OnBG);
		rtAfterCard.gameObject.SetActive (false);

		List<float> fX = new List<float> ();
		List<float> fY = new List<float> ();

		for (int i = 0; i < listRectTransform.Count; ++i)
		{
			CanvasGroup cg = listRectTransform [i].GetComponent<CanvasGroup> ();
			if (cg != null)
			{
				cg.blocksRaycasts = false;
				cg.interactable = false;
				cg.alpha = 1;
			}

			// Cards are centred 300 apart, so three cards sit at x -300, 0 and 300. A single card
			// keeps its own position.
			if (listRectTransform.Count > 1)
				listRectTransform [i].anchoredPosition = new Vector2(-150 * (listRectTransform.Count - 1) + (300) * i, 0);

			listRectTransform [i].transform.localScale = Vector3.one;
			fX.Add (listRectTransform [i].anchoredPosition.x);
			fY.Add (listRectTransform [i].anchoredPosition.y);
			listRectTransform [i].gameObject.SetActive (true);
		}

		float fTime = 0;
		float fRate = 0;

		while (true)
		{
			fTime += Time.unscaledDeltaTime*1f;
			// An ease-in over 1 s makes the cards pull together slowly at first and meet fast at x
			// 0.
			fRate = Easing.Exponential.In(fTime);

			for (int i = 0; i < listRectTransform.Count; ++i)
			{
				listRectTransform[i].anchoredPosition = new Vector2((1 - fRate) * fX[i], fY[i]);
			}

			if (fTime >= 1)
			{
				break;
			}

			yield return null;
		}

		for (int i = 0; i < listRectTransform.Count; ++i)
		{
			listRectTransform[i].gameObject.SetActive(false);
		}

		rtAfterCard.gameObject.SetActive(true);

		ShowUpgradeParticle (listRectTransform [0].anchoredPosition);

		// Two full turns around Y over 1 s with a quartic ease-out.
		float fMaxRoY = 360 * 2;

		fTime = 0;

		CanvasGroup cgAfter = rtAfterCard.GetComponent<CanvasGroup> ();
		cgAfter.alpha = 1;

		ParticleMgr.Play("UICardSelect", rtAfterCard.transform.position);
		while (true) {
			fTime = Mathf.Min (fTime + Time.unscaledDeltaTime, 1);
			fRate = Easing.Quartic.Out (fTime);

			rtAfterCard.localRotation = Quaternion.Euler (0, fMaxRoY * fRate, 0);

			if (fRate == 1)
				break;

			yield return null;
		}

		// This pause uses scaled time, unlike the rest of the coroutine, so Time.timeScale affects
		// it.
		yield return new WaitForSeconds (0.5f);

		fTime = 0;
		while (true)
		{
			fTime += Time.unscaledDeltaTime * 2;

			cgAfter.alpha = 1 - fTime;

			if (fTime >= 1)
			{
				rtAfterCard.gameObject.SetActive(false);

				goShowCardBG.SetActive(false);
				
				break;
			}

			yield return null;
		}
	}

	/// <summary>
	/// Returns the Coroutine so a caller can yield on the whole pulse.
	/// </summary>
	public Coroutine ToBigAnimation(RectTransform rt, float fMinScale, float fMaxScale, float fSpeed)
	{
		return StartCoroutine (ToBigAnimationThread(rt, fMinScale, fMaxScale, fSpeed));
	}

	/// <summary>
	/// Grows rt from fMinScale to fMaxScale and back, each half taking 1/fSpeed seconds, then
	/// clears isCardAnimationPlay. fSpeed must be positive or fTime never reaches 1 and the loops
	/// never end.
	/// </summary>
	IEnumerator ToBigAnimationThread(RectTransform rt, float fMinScale, float fMaxScale, float fSpeed)
	{
		isCardAnimationPlay = true;

		float fDefSize = fMinScale;
		float fDifSize = fMaxScale - fDefSize;

		float fTime = 0;
		float fRate = 0;

		rt.transform.localScale = new Vector2 (fDefSize, fDefSize);

		while (true)
		{
			fTime = Mathf.Min(fTime + Time.unscaledDeltaTime * fSpeed, 1);
			fRate = Easing.Cubic.Out(fTime);

			float fTempSize = fDefSize + fDifSize * (fRate);

			// The loop breaks before applying the final frame; the exact end scale is set just
			// after it.
			if (fTime == 1)
				break;

			rt.transform.localScale = new Vector2 (fTempSize, fTempSize);
			yield return null;
		}

		rt.transform.localScale = new Vector2 (fMaxScale, fMaxScale);

		fTime = 0;
		fRate = 0;

		while (true)
		{
			fTime = Mathf.Min(fTime + Time.unscaledDeltaTime * fSpeed, 1);
			fRate = Easing.Cubic.Out(fTime);

			float fTempSize = fDefSize + fDifSize * (1-fRate);

			if (fTime == 1)
				break;

			rt.transform.localScale = new Vector2 (fTempSize, fTempSize);
			yield return null;
		}

		rt.transform.localScale = new Vector2 (fDefSize, fDefSize);

		isCardAnimationPlay = false;
		yield break;
	}

	/// <summary>
	/// Bounces the equipment card, shrinks it into the monster card's top-left corner, fades the
	/// equipment icon in, and hides the monster card after a 1 s hold.
	/// </summary>
	IEnumerator SetEquipmentAnimation(RectTransform rtEquipment, RectTransform rtMonster, Image imgEquipment)
	{
		isCardAnimationPlay = true;

		goShowCardBG.SetActive (true);

		imgEquipment.color = new Color(0,0,0,0);
		rtEquipment.transform.localScale = Vector2.one;

		Vector2 vSize = new Vector2(0.2f, 0.2f);

		float fTime = 0;
		while (true)
		{
			fTime = Mathf.Min(fTime + Time.unscaledDeltaTime*2, 1);
			// A half sine wave makes the card swell by 0.2 and settle back to scale 1 within 0.5
			// s.
			rtEquipment.transform.localScale = Vector2.one + vSize * Mathf.Sin(fTime*Mathf.PI);

			if (fTime >= 1)
			{
				break;
			}
			yield return null;
		}

		bool bChange = false;
		fTime = 0;
		float fRate = 0;

		// A top-left pivot placed at half the monster card's size makes the card shrink toward
		// that card's corner.
		rtEquipment.pivot = new Vector2(0,1);
		rtEquipment.anchoredPosition = new Vector2(-rtMonster.sizeDelta.x*0.5f, rtMonster.sizeDelta.y*0.5f);

		while (true)
		{
			fTime = Mathf.Min(fTime + Time.unscaledDeltaTime*1.5f, 1);
			fRate = Easing.Quartic.In(fTime);

			rtEquipment.transform.localScale = Vector2.one * (1-fRate);

			// bChange makes the particle play once, partway through the shrink.
			if (fRate >= 0.5f && !bChange)
			{
				ParticleMgr.Play("UICardSelect", rtEquipment.transform.position);
				bChange = true;
			}

			if (fTime >= 1)
			{
				break;
			}
			yield return null;
		}

		rtEquipment.gameObject.SetActive(false);

		fTime = 0;
		UnityEngine.Color co = UnityEngine.Color.white;
		co.a = 0;
		bChange = false;
		while (true)
		{
			fTime = Mathf.Min(fTime + Time.unscaledDeltaTime, 1);

			co.a = fTime;
			imgEquipment.color = co;

			if (fTime >= 0.5f && !bChange)
			{
				UIMgr.PlaySoundOneShot("DropGauntlets01_setEq");
				bChange = true;
			}

			if (fTime >= 1)
			{
				break;
			}
			yield return null;
		}

		co.a = 1;
		imgEquipment.color = co;

		yield return new WaitForSecondsRealtime(1.0f);

		rtMonster.gameObject.SetActive(false);

		goShowCardBG.SetActive(false);

		isCardAnimationPlay = false;
	}

	/// <summary>
	/// Gathers each goods card into the centre one at a time, pulses the old card while the last
	/// goods card shrinks away, then swaps in the new card. listGoods must not be empty.
	/// </summary>
	IEnumerator LevelUpFromStore(RectTransform rtBefore, RectTransform rtAfter, List<RectTransform> listGoods)
	{
		isCardAnimationPlay = true;

		goShowCardBG.SetActive(true);

		rtAfter.gameObject.SetActive(false);
		rtBefore.gameObject.SetActive(true);

		List<Vector2> listGoodsPos = new List<Vector2>();

		for (int i = 0; i < listGoods.Count; ++i)
		{
			// Random.Range with ints excludes its maximum, so positions fall on multiples of 10
			// from -200 to 190.
			listGoods[i].anchoredPosition = new Vector2(UnityEngine.Random.Range(-20, 20) * 10, UnityEngine.Random.Range(-20, 20) * 10);
			listGoodsPos.Add(listGoods[i].anchoredPosition);
		}

		float fTime = 0;
		float fRate = 0;
		float fSpd = 0;

		for (int i = 0; i < listGoods.Count; ++i)
		{
			fTime = 0;
			// Each goods card flies faster than the one before it: the first takes 0.625 s and the
			// second about 0.42 s.
			fSpd = 1.6f + 0.8f * i;

			while (true)
			{
				fTime = Mathf.Min(fTime + Time.unscaledDeltaTime * fSpd, 1);
				fRate = Easing.Quartic.In(fTime);

				listGoods[i].anchoredPosition = listGoodsPos[i] * (1-fRate);

				if (fTime == 1)
				{
					break;
				}

				yield return null;
			}

			// Every goods card but the last is hidden once it arrives; the last one stays to
			// shrink during the pulse.
			if (i != listGoods.Count-1)
				listGoods[i].gameObject.SetActive(false);
		}

		fTime = 0;
		while (true)
		{
			fTime = Mathf.Min(fTime + Time.unscaledDeltaTime*2.5f, 1);
			fRate = Mathf.Sin(fTime * Mathf.PI);

			rtBefore.transform.localScale = Vector2.one + new Vector2(0.1f, 0.1f) * fRate;

			// During the first half of the pulse the sine rises to 1, so the last goods card
			// reaches scale 0 at the peak. The guard stops further updates once it is gone.
			if (fTime <= 0.5f)
			{
				if (listGoods[listGoods.Count - 1].transform.localScale.x > 0)
					listGoods[listGoods.Count - 1].transform.localScale = new Vector3(1 - fRate, 1 - fRate);
			}

			if (fTime == 1)
			{
				break;
			}

			yield return null;
		}

		rtBefore.gameObject.SetActive(false);
		rtAfter.gameObject.SetActive(true);

		ParticleMgr.Play ("UICardSelect", rtAfter.transform.position);

		// This hold uses scaled time, while the moves above use unscaled time.
		yield return new WaitForSeconds (1.5f);

		rtAfter.gameObject.SetActive (false);
		listGoods[listGoods.Count - 1].gameObject.SetActive (false);

		goShowCardBG.SetActive(false);

		isCardAnimationPlay = false;
	}
}
