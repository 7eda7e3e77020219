/*
 * Part of the defence page: it applies the effects of a cast power to a unit, slides the battle
 * panels in and out, runs the special-modification room flow, and fills the tutorial popup.
 * OnActivePowerToUnit works in a fixed order: it plays effects and sound, takes base damage from
 * GC.GetPowerDmg, adjusts it per power and adds buffs, applies the damage, then handles the kill.
 * The room modification flow starts in InitSpecialModiRoomMake, which stores eSpecialModiMain.
 * SelectSpecialModiMaterial and RefreshSpecialModiMaterial then fill the slots of itemSpecialModi
 * and tint the map, and StartSpecialModi reads those slots to build the room. The listUnit
 * properties reuse shared temp lists, so each call overwrites the list the previous call returned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CALMENO;
using static Easing;

public partial class pageDefence : UIMgr
{
	#region vars

	/// <summary>
	/// Pool of monster modification rows; element 0 is the template that
	/// nextSpecialMonsterModiListItem clones, so the list must not be empty.
	/// </summary>
	[Header("MonsterSpecialModiList")]
	public List<ScrollItemMonsterSpecialModi> listSpecialMonsterModiList;

	[Header("RoomSpecialModi")]
	public ScrollItemRoomSpecialModi itemSpecialModi;	
	[HideInInspector]
	public RoomKey eSpecialModiMain;
	public Text txtSpecialModiStart;
	public Text textSpecialModiBack;

	[Header("RoomSpecialModiList")]
	public List<ScrollItemRoomSpecialModi> listSpecialModiList;
	public RectTransform rtTopBoard;
	[HideInInspector]
	public object objSeleItem;

	/// <summary>
	/// Both panels are slid vertically by ShowBattlePanel.
	/// </summary>
	public RectTransform rtManaPanel;
	public RectTransform rtPowerPanel;


	[Header("Tutorial")]
	public GameObject goTutorial;
	public GameObject goTutoBackButton;
	public GameObject goTutoNextButton;
	public Text textTitle;
	public Text TextTutorial;
	public Image imgTutorial;
	public GameObject goTutorialButton;
	/// <summary>
	/// Index of the tutorial page shown; ShowTutorial resets it to the first page.
	/// </summary>
	int tutorialTextListPos = 0;
	TutorialKinds nowTutorialKind;

	/// <summary>
	/// Finds the living hero with the smallest signed x offset from MWUnit. Because the difference
	/// isn't made absolute, a hero left of MWUnit (negative offset) wins over any hero to its
	/// right. Returns null if every hero is dead or the list is empty.
	/// </summary>
	Unit unitCloseMW
	{
		get
		{
			Unit unit = null;
			float minDist = 9999f;
			float dist = 0f;

			for (int i = 0; i < listAllHero.Count; i++)
			{
				if (listAllHero[i].isDead)
					continue;

				dist = listAllHero[i].transform.position.x - MWUnit.transform.position.x;

				if (dist < minDist)
				{
					minDist = dist;
					unit = listAllHero[i];
				}
			}

			return unit;
		}
	}


	/// <summary>
	/// Living heroes marked isBattle. The same listUnitBattleTemp backs listUnitBattleMonster, so
	/// reading one property clears the list the other returned.
	/// </summary>
	List<Unit> listUnitBattleHero
	{
		get
		{
			listUnitBattleTemp.Clear();

			for (int i = 0; i < listAllHero.Count; i++)
			{
				if (listAllHero[i].isDead)
					continue;

				if (!listAllHero[i].isBattle)
					continue;

				listUnitBattleTemp.Add(listAllHero[i]);
			}

			return listUnitBattleTemp;
		}
	}

	/// <summary>
	/// Living monsters marked isBattle, collected into the same shared temp list as
	/// listUnitBattleHero.
	/// </summary>
	List<Unit> listUnitBattleMonster
	{
		get
		{
			listUnitBattleTemp.Clear();

			for (int i = 0; i < listAllMonster.Count; i++)
			{
				if (listAllMonster[i].isDead)
					continue;

				if (!listAllMonster[i].isBattle)
					continue;

				listUnitBattleTemp.Add(listAllMonster[i]);
			}

			return listUnitBattleTemp;
		}
	}

	/// <summary>
	/// Living heroes currently moving, collected into listUnitMovingTemp, which each read clears
	/// and refills.
	/// </summary>
	List<Unit> listUnitMoving
	{
		get
		{
			listUnitMovingTemp.Clear();

			for (int i = 0; i < listAllHero.Count; i++)
			{
				if (listAllHero[i].isDead)
					continue;
				
				if (!listAllHero[i].isMoving)
					continue;

				listUnitMovingTemp.Add(listAllHero[i]);
			}

			return listUnitMovingTemp;
		}
	}
	#endregion

	#region method
	/// <summary>
	/// Null units are ignored. A nonzero fFixDmg replaces the computed damage after the per-power
	/// step, but the buffs added there still apply.
	/// </summary>
	public void OnActivePowerToUnit (Unit unit, PowerKey eID, float fFixDmg = 0f, bool bArea = false)
	{
		if (unit == null)
			return;

		if (!string.IsNullOrEmpty(BData.GetPower(eID).strEffect) && GC.option.bShowEffect)
			ParticleMgr.Play(BData.GetPower(eID).strEffect, unit.transform.position, Vector3.one * 1.5f);

		PowerData powerData = BData.GetPower(eID);

		// Effects whose name contains HitLine pick one of four hit sounds at random; the default
		// case covers any other value the random call returns.
		if (powerData.strEffect.Contains("HitLine"))
		{
			switch (GC.GetRandom(0, 4))
			{
				case 0:
					PlaySoundOneShot("010_01");
					break;

				case 1:
					PlaySoundOneShot("010_02");
					break;

				case 2:
					PlaySoundOneShot("011_01");
					break;

				case 3:
					PlaySoundOneShot("011_02");
					break;

				default:
					PlaySoundOneShot("010_01");
					break;
			}
		}

		// Base damage scales with MWUnit's attack; the switch below multiplies, adds to or zeroes
		// it per power.
		float fDmg = GC.GetPowerDmg(eID, MWUnit.fFixAtk);
		int nTemp = 0;

		switch (eID)
		{
			case PowerKey.eObey:
				// Each Betray stack on the target adds 2%: with 5 stacks, 100 damage becomes 100 ×
				// 1.1 = 110, before the optional per-Betray bonus is multiplied in as well.
				fDmg *= 1f + unit.GetBuffStack(BuffKey.eBetray) * 0.02f;

				if (GC.fWhipCharmObeyDmgIncPerBetray > 0f)
					fDmg *= 1f + unit.GetBuffStack(BuffKey.eBetray) * GC.fWhipCharmObeyDmgIncPerBetray;

				if (GC.CheckMWRebirth(MWRebirthKey.eLilithObeyAddCharm))
					unit.AddBuff(BuffKey.eCharm, GC.GetMWRebirthValueToInt(MWRebirthKey.eLilithObeyAddCharm));
				break;

			case PowerKey.eCharm:
				if (GC.fWhipCharmObeyDmgIncPerBetray > 0f)
					fDmg *= 1f + unit.GetBuffStack(BuffKey.eBetray) * GC.fWhipCharmObeyDmgIncPerBetray;

				if (GC.CheckMWRebirth(MWRebirthKey.eLilithCharmHeal) && UnityEngine.Random.Range(0f, 1f) < GC.GetMWRebirthValue(MWRebirthKey.eLilithCharmHeal))
					unit.AddBuff(BuffKey.eObey, 1);
				break;

			case PowerKey.eCombust:
				// Burn stacks are attack × fValueAtk, rounded up, and raised further by the
				// rebirth bonus when the target is Vulnerable.
				float fBurn = MWUnit.fFixAtk * powerData.fValueAtk;

				if (GC.CheckMWRebirth(MWRebirthKey.eTaniaCombustMoreBurn) && unit.CheckBuff(BuffKey.eVulnerable))
					fBurn *= 1f + GC.GetMWRebirthValue(MWRebirthKey.eTaniaCombustMoreBurn);

				unit.AddBuff (BuffKey.eBurn, Mathf.CeilToInt(fBurn));
				break;

			case PowerKey.eSplit:
				if (GC.CheckMWRebirth(MWRebirthKey.eEmmaSplitVulnerable))
				{
					unit.AddBuff(BuffKey.eVulnerable, GC.GetMWRebirthValueToInt(MWRebirthKey.eEmmaSplitVulnerable));
					unit.AddBuff(BuffKey.eCorrupt, GC.GetMWRebirthValueToInt(MWRebirthKey.eEmmaSplitVulnerable));
				}
				break;

			case PowerKey.eTidalwave:
				// Tidal wave deals no direct damage, only Slow and Daze of fValue02 stacks, unless
				// a nonzero fFixDmg overrides this below.
				fDmg = 0f;
				unit.AddBuff(BuffKey.eSlow, (int)powerData.fValue02);
				unit.AddBuff(BuffKey.eDaze, (int)powerData.fValue02);
				break;

			case PowerKey.eFrostbolt:
				// Damage rises per Slow stack already on the target, so the bonus is read before
				// this bolt adds its own Slow.
				if (GC.CheckMWRebirth(MWRebirthKey.eMaryelleFrostboltIncDmgBySlow))
					fDmg *= 1f + unit.GetBuffStack(BuffKey.eSlow) * GC.GetMWRebirthValue(MWRebirthKey.eMaryelleFrostboltIncDmgBySlow);

				unit.AddBuff(BuffKey.eSlow, powerData.arrBuffValue[0]);

				if (GC.CheckMWRebirth(MWRebirthKey.eMaryelleFrostBoltHaste) && unit.CheckBuff(BuffKey.eHaste))
					unit.ReduceBuff(BuffKey.eHaste, GC.GetMWRebirthValueToInt(MWRebirthKey.eMaryelleFrostBoltHaste), true);

				if (GC.CheckMWRebirth(MWRebirthKey.eMaryelleFrostboltStun) && UnityEngine.Random.Range(0f, 1f) < GC.GetMWRebirthValue(MWRebirthKey.eMaryelleFrostboltStun))
					unit.AddBuff(BuffKey.eStun, 1);

				if (GC.CheckRelic(RelicKey.eFrostboltAddFrostbite))
					unit.AddBuff(BuffKey.eFrostbite, GC.GetRelicValue01ToInt(RelicKey.eFrostboltAddFrostbite));
				break;

			case PowerKey.eIgnite:
				// Unlike Combust, Ignite adds attack to fValueAtk rather than multiplying:
				// fValueAtk 5 and attack 20 give 25 Burn.
				int nIgniteDmg = (int)(powerData.fValueAtk + MWUnit.fFixAtk);

				// With the rebirth and a Haste stack on the caster, the Burn doubles and one Haste
				// stack is consumed from MWUnit, not from the target.
				if (GC.CheckMWRebirth(MWRebirthKey.eTaniaHasteDmg2) && MWUnit.CheckBuff(BuffKey.eHaste))
				{
					nIgniteDmg *= 2;
					MWUnit.ReduceBuff(BuffKey.eHaste, 1, true);
				}

				unit.AddBuff(BuffKey.eBurn, nIgniteDmg);
				break;

			case PowerKey.eLifedeath:
				fDmg = 0f;
				// Corpsebomb stacks grow with caster level: fValue01 10, fValue02 2 and level 5
				// give 10 + 2 × 5 = 20.
				unit.AddBuff(BuffKey.eCorpsebomb, (int)(powerData.fValue01 + powerData.fValue02 * MWUnit.nLevel));
				break;

			case PowerKey.eScream:
				unit.AddBuff(BuffKey.eFear, powerData.arrBuffValue[0]);

				if (GC.CheckMWRebirth(MWRebirthKey.eRebeccaScrVulnerable))
					unit.AddBuff(BuffKey.eVulnerable, GC.GetMWRebirthValueToInt(MWRebirthKey.eRebeccaScrVulnerable));
				break;

			case PowerKey.eDarkbolt:
				int nCorpse = (int)(MWUnit.fFixAtk * powerData.fValueAtk);

				// Corpsebomb doubles only when the target already has Fear.
				if (GC.CheckMWRebirth(MWRebirthKey.eRebeccaFearCorpsebomb) && unit.CheckBuff(BuffKey.eFear))
					nCorpse *= 2;

				unit.AddBuff(BuffKey.eCorpsebomb, nCorpse);

				// Vulnerable is added only if the target has none, so repeated casts don't stack
				// it.
				if (GC.CheckMWRebirth(MWRebirthKey.eRebeccaDkbtVulnerable) && !unit.CheckBuff(BuffKey.eVulnerable))
					unit.AddBuff(BuffKey.eVulnerable, GC.GetMWRebirthValueToInt(MWRebirthKey.eRebeccaDkbtVulnerable));

				// The damage bonus counts Undead stacks on the caster, not on the target.
				if (GC.CheckMWRebirth(MWRebirthKey.eRebeccaDarboltDmgByUndead))
					fDmg *= 1f + MWUnit.GetBuffStack(BuffKey.eUndead) * GC.GetMWRebirthValue(MWRebirthKey.eRebeccaDarboltDmgByUndead);

				break;

			case PowerKey.eShout:
				// Rage stacks equal attack × fValueAtk, truncated to an int.
				unit.AddBuff(BuffKey.eRage, (int)(MWUnit.fFixAtk * powerData.fValueAtk));

				if (GC.CheckRelic(RelicKey.eShoutHealMW))
					OnUnitHeal(unit, GC.GetRelicValue01(RelicKey.eShoutHealMW), null, SkillKey.eNone);
				break;

			case PowerKey.eWhip:
				if (GC.fWhipCharmObeyDmgIncPerBetray > 0f)
					fDmg *= 1f + unit.GetBuffStack(BuffKey.eBetray) * GC.fWhipCharmObeyDmgIncPerBetray;

				// A fixed 20% chance, not a rebirth value, decides whether Charm is added.
				if (GC.CheckMWRebirth(MWRebirthKey.eLilithWhipCharm) && UnityEngine.Random.Range(0f, 1f) < 0.2f)
					unit.AddBuff(BuffKey.eCharm, powerData.fValue01);
				break;

			case PowerKey.eBite:
				if (GC.CheckMWRebirth(MWRebirthKey.eElizabethBiteVampDmg))
					fDmg += MWUnit.GetBuffStack(BuffKey.eVamp);
				break;

			case PowerKey.eBatswarm:
				if (GC.CheckMWRebirth(MWRebirthKey.eElizabethBatswarmDmgByVamp))
					fDmg += (MWUnit.GetBuffStack(BuffKey.eVamp) * GC.GetMWRebirthValue(MWRebirthKey.eElizabethBatswarmDmgByVamp));
				break;

			case PowerKey.eThunderbolt:
				// Each Recharge stack on the target raises damage before Shock is added.
				if (GC.fThnboltIncDmgPerRecharge > 0f)
					fDmg *= 1f + unit.GetBuffStack(BuffKey.eRecharge) * GC.fThnboltIncDmgPerRecharge;

				nTemp = (int)(powerData.fValueAtk * MWUnit.fFixAtk);
				unit.AddBuff(BuffKey.eShock, nTemp);

				if (GC.CheckMWRebirth(MWRebirthKey.eIreaThunderboltAddStun) && UnityEngine.Random.Range(0f, 1f) < GC.GetMWRebirthValue(MWRebirthKey.eIreaThunderboltAddStun))
					unit.AddBuff(BuffKey.eStun, 1);
				break;

			case PowerKey.eBlindingFlash:
				if (nTemp > 0)
					unit.AddBuff(BuffKey.eShock, nTemp);
				break;

			case PowerKey.eThunderBranding:
				if (GC.CheckMWRebirth(MWRebirthKey.eIreaThunderBrandingAddStun))
					unit.AddBuff(BuffKey.eVulnerable, GC.GetMWRebirthValueToInt(MWRebirthKey.eIreaThunderBrandingAddStun));
				break;

			case PowerKey.eVenomFang:
				nTemp = (int)(powerData.fValueAtk * MWUnit.fFixAtk);
				unit.AddBuff(BuffKey.ePoison, nTemp);
				break;

			case PowerKey.eInfect:
				unit.AddBuff(BuffKey.eCoagulate, powerData.fValue02);

				if (GC.CheckMWRebirth(MWRebirthKey.eViperInfectAddVulnerable))
					unit.AddBuff(BuffKey.eVulnerable, GC.GetMWRebirthValueToInt(MWRebirthKey.eViperInfectAddVulnerable));
				break;

			case PowerKey.eSnakeTrap:
				nTemp = (int)(powerData.fValueAtk * MWUnit.fFixAtk);
				unit.AddBuff(BuffKey.ePoison, nTemp);
				unit.AddBuff(BuffKey.eSpore, powerData.fValue01);

				if (GC.CheckMWRebirth(MWRebirthKey.eViperSnakeTrapAddDaze))
					unit.AddBuff(BuffKey.eDaze, GC.GetMWRebirthValueToInt(MWRebirthKey.eViperSnakeTrapAddDaze));
				break;

			case PowerKey.eGaze:
				// With the rebirth every target is stiffened; without it only targets standing in
				// a garden room are.
				if (GC.CheckMWRebirth(MWRebirthKey.eViperGazeStiffAllEnemies))
					unit.AddBuff(BuffKey.eStiff, powerData.fValue02);
				else if (unit.nowArea != null && unit.nowArea.scRoom.eRoom == RoomKey.eGarden)
					unit.AddBuff(BuffKey.eStiff, powerData.fValue02);
				break;
			default:
				break;
		}

		if (fFixDmg != 0)
			fDmg = fFixDmg;

		// Damage is applied only when positive, so zeroed powers skip SetDamage.
		if (fDmg > 0)
			unit.SetDamage(unit.CalcTakeDamage(fDmg));

		if (eID.Equals (PowerKey.eBatswarm) && GC.CheckRelic (RelicKey.eBatSwarmPlusVamp))
			unit.AddBuff (BuffKey.eWeak, GC.GetRelicValue01ToInt (RelicKey.eBatSwarmPlusVamp));

		// Adds the power's own buff after damage, so a target killed above still receives it.
		unit.AddBuff(eID);

		// OnKillUnit runs first, then unit.isDead is checked again before the Ignite spread.
		if (unit.isDead)
		{
			OnKillUnit(MWUnit, unit);

			if (unit.isDead && eID == PowerKey.eIgnite && GC.CheckMWRebirth(MWRebirthKey.eTaniaIgniteBurn))
			{
				List<Unit> listHero = listAllHero;
				// uUnitID holds the dead unit's Burn stack count, which becomes the damage dealt
				// to every other living hero in the same area.
				long uUnitID = unit.GetBuffStack(BuffKey.eBurn);

				for (int i = 0; i < listHero.Count; i++)
				{
					if (listHero[i] == null || listHero[i].isDead || listHero[i].nowArea != unit.nowArea || unit == listHero[i])
						continue;

					listHero[i].SetDamage(listHero[i].CalcTakeDamage(uUnitID, SkillKey.eNone, true));
				}
			}
		}

		// Hero targets also gain the RageKing book buff when that book has been read.
		if (unit.isHero && GC.isBookRead(BookKey.eRageKing))
			unit.AddBuff(BookKey.eRageKing);
	}

	/// <summary>
	/// Each cycle adds eID's buff to every living hero, then waits fInterval, including after the
	/// last cycle. With nCycle of 0 or less it does nothing. listAllHero is read again on each
	/// cycle, so heroes added meanwhile are included.
	/// </summary>
	IEnumerator AddBuffByTimer (PowerKey eID, float fInterval, int nCycle)
	{
		PowerData powerData = BData.GetPower(eID);
		int nTempCycle = 0;

		for (int i = 0; i < nCycle; i++)
		{
			List<Unit> listUnit = listAllHero;

			for (int j = 0; j < listUnit.Count; j++)
			{
				if (listUnit[j] == null || listUnit[j].isDead)
					continue;

				listUnit[j].AddBuff(eID);

				if (GC.option.bShowEffect)
					ParticleMgr.Play(powerData.strEffect, listUnit[j].transform.position);
			}

			yield return new WaitForSeconds(fInterval);
		}
	}

	/// <summary>
	/// Clicks cast the selected power only in battle UI mode and only on heroes.
	/// </summary>
	public void OnUnitClick (Unit _unit)
	{
		if (GC.eDungeonUIType.Equals(UIActionType.eBattle) && _unit.isHero)
			OnActivePower (eSelectedPower, _unit);
	}

	/// <summary>
	/// Slides the power panel 240 and the mana panel 100 units up when showing, or down when
	/// hiding. Showing starts from power -200 and mana -60, waits 0.25 s, and ends at 40 for both.
	/// Hiding runs the reverse path.
	/// </summary>
	IEnumerator ShowBattlePanel (bool bEnable)
	{
		if (bEnable)
		{
			rtPowerPanel.anchoredPosition = new Vector2(rtPowerPanel.anchoredPosition.x, -200);
			rtManaPanel.anchoredPosition = new Vector2(rtManaPanel.anchoredPosition.x, -60);
			yield return new WaitForSeconds(0.25f);
		}
		else
		{
			rtPowerPanel.anchoredPosition = new Vector2(rtPowerPanel.anchoredPosition.x, 40);
			rtManaPanel.anchoredPosition = new Vector2(rtManaPanel.anchoredPosition.x, 40);
		}

		Vector2 vPowerStart = rtPowerPanel.anchoredPosition;
		Vector2 vManaStart = rtManaPanel.anchoredPosition;
		Vector2 vPowerMove = new Vector2 (0f, (float)(bEnable ? 240 : -240));
		Vector2 vManaMove = new Vector2(0f, (float)(bEnable ? 100 : -100));
		float fTime = 0f;

		while (true)
		{
			// Unscaled time keeps the slide moving while the game is paused; the loop ends once
			// more than one second has passed.
			fTime += Time.unscaledDeltaTime;
			rtManaPanel.anchoredPosition = vManaStart + vManaMove * Exponential.Out(fTime);
			rtPowerPanel.anchoredPosition = vPowerStart + vPowerMove * Exponential.Out(fTime);

			if (fTime > 1)
				break;

			yield return null;
		}

		// Sets the end positions exactly, since the last eased step can stop short of or past
		// them.
		if (!bEnable)
		{
			rtPowerPanel.anchoredPosition = new Vector2(rtPowerPanel.anchoredPosition.x, - 200);
			rtManaPanel.anchoredPosition = new Vector2(rtManaPanel.anchoredPosition.x, - 60);
		}
		else
		{
			rtPowerPanel.anchoredPosition = new Vector2(rtPowerPanel.anchoredPosition.x, 40);
			rtManaPanel.anchoredPosition = new Vector2(rtManaPanel.anchoredPosition.x, 40);
		}
	}

	public void BackBattleReward()
	{
		PlaySoundOneShot("Pickup&Clicks114_btClick");

		SettingUI(UIActionType.eBattleResult);
	}

	/// <summary>
	/// Reuses the first inactive row or clones row 0 under the same parent and adds it to the pool.
	/// The returned row is active with its material slots hidden; deactivating it returns it to the
	/// pool.
	/// </summary>
	public ScrollItemRoomSpecialModi nextSpecialModiListItem
	{
		get
		{
			ScrollItemRoomSpecialModi item = null;

			for (int i = 0; i < listSpecialModiList.Count; i++)
			{
				if (!listSpecialModiList[i].gameObject.activeSelf)
				{
					item = listSpecialModiList[i];
					break;
				}
			}

			if (item == null)
			{
				GameObject goItem = GameObject.Instantiate(listSpecialModiList[0].gameObject);
				RectTransform itemRT = goItem.transform as RectTransform;
				itemRT.SetParent(listSpecialModiList[0].transform.parent, false);
				itemRT.localPosition = Vector3.zero;
				itemRT.localScale = Vector3.one;
				item = goItem.GetComponent<ScrollItemRoomSpecialModi>();
				listSpecialModiList.Add(item);
			}

			for (int i = 0; i < item.listMaterialItem.Count; i++)
				item.listMaterialItem[i].gameObject.SetActive(false);

			item.gameObject.SetActive(true);

			return item;
		}
	}

	/// <summary>
	/// Same pooling as nextSpecialModiListItem, over the monster modification rows.
	/// </summary>
	public ScrollItemMonsterSpecialModi nextSpecialMonsterModiListItem
	{
		get
		{
			ScrollItemMonsterSpecialModi item = null;

			for (int i = 0; i < listSpecialMonsterModiList.Count; i++)
			{
				if (!listSpecialMonsterModiList[i].gameObject.activeSelf)
				{
					item = listSpecialMonsterModiList[i];
					break;
				}
			}

			if (item == null)
			{
				GameObject goItem = GameObject.Instantiate(listSpecialMonsterModiList[0].gameObject);
				RectTransform itemRT = goItem.transform as RectTransform;
				itemRT.SetParent(listSpecialMonsterModiList[0].transform.parent, false);
				itemRT.localPosition = Vector3.zero;
				itemRT.localScale = Vector3.one;
				item = goItem.GetComponent<ScrollItemMonsterSpecialModi>();
				listSpecialMonsterModiList.Add(item);
			}

			for (int i = 0; i < item.listMaterialItem.Count; i++)
				item.listMaterialItem[i].gameObject.SetActive(false);

			item.gameObject.SetActive(true);

			return item;
		}
	}


	/// <summary>
	/// Does nothing with no selection, and shows a message without changing UI when gold is below
	/// the room modification price.
	/// </summary>
	public void InitSpecialModiRoomMake()
	{
		if (objSeleItem == null)
			return;

		if (GC.nRefGold < GC.GetStorePrice(ActionStoreKey.eRoomModi))
		{
			SetMsg(BData.GetStrings("UI0028"));
			return;
		}

		txtSpecialModiStart.text = BData.GetStrings("UI0190");
		textSpecialModiBack.text = BData.GetStrings("UI0203");

		PlayerAreaData areaData = (PlayerAreaData)objSeleItem;
		eSpecialModiMain = areaData.eRoomID;
		RoomData roomData = BData.GetRoom(eSpecialModiMain);

		// Hides every material slot before InitItem so no slot from an earlier room stays visible.
		for (int i = 0; i < itemSpecialModi.listMaterialItem.Count; i++)
			itemSpecialModi.listMaterialItem[i].gameObject.SetActive(false);

		itemSpecialModi.InitItem(roomData, rtTopBoard);

		SettingUI(UIActionType.eRoomSpecialModi);

		// Clears build marks on all areas; RefreshSpecialModiMaterial then marks only the valid
		// materials.
		List<Area> areaVal = new List<Area>(dictArea.Values);

		for (int i = 0; i < areaVal.Count; i++)
			areaVal[i].goBuildChk.SetActive(false);

		RefreshSpecialModiMaterial();
	}


	/// <summary>
	/// Groups owned rooms by kind, keeping only kinds in the main room's recipe. Each owned room of
	/// a slot's kind is marked red if no slot has picked it and green if one has. Slots sharing a
	/// kind mark the same rooms twice with the same result.
	/// </summary>
	public void RefreshSpecialModiMaterial()
	{
		List<RoomKey> listMaterialTemp = BData.GetRoom(itemSpecialModi.itemMain.eRoomKey).listRecipe;
		List<Room> holdRoomVal = new List<Room>(dictRoom.Values);

		Dictionary<RoomKey, List<Room>> dummy = new Dictionary<RoomKey, List<Room>>();

		// Every owned room's mark is cleared here, whether or not it is a material.
		for (int i = 0; i < holdRoomVal.Count; i++)
		{
			holdRoomVal[i].scArea.goBuildChk.SetActive(false);

			if (!listMaterialTemp.Contains(holdRoomVal[i].eRoom))
				continue;

			List<Room> prop;

			if (dummy.ContainsKey(holdRoomVal[i].eRoom))
				prop = dummy[holdRoomVal[i].eRoom];
			else
			{
				prop = new List<Room>();
				dummy.Add(holdRoomVal[i].eRoom, prop);
			}

			prop.Add(holdRoomVal[i]);
			dummy[holdRoomVal[i].eRoom] = prop;
		}

		// Ids of rooms already picked; a slot with uSelectID 0 is empty and adds nothing.
		List<long> listSelectPick = new List<long>();

		for (int i = 0; i < itemSpecialModi.listMaterialItem.Count; i++)
		{
			itemSpecialModi.listMaterialItem[i].uSelectID = itemSpecialModi.listMaterialItem[i].uSelectID;

			if (itemSpecialModi.listMaterialItem[i].uSelectID == 0)
				continue;

			listSelectPick.Add(itemSpecialModi.listMaterialItem[i].uSelectID);
		}

		for (int i = 0; i < itemSpecialModi.listMaterialItem.Count; i++)
		{
			RoomKey nowKey = itemSpecialModi.listMaterialItem[i].eRoomKey;

			if (dummy.ContainsKey(nowKey))
			{
				List<Room> listMaterial = dummy[nowKey];

				for (int j = 0; j < listMaterial.Count; j++)
				{
					listMaterial[j].scArea.goBuildChk.SetActive(true);

					if (!listSelectPick.Contains(listMaterial[j].scArea.uAreaUID))
						listMaterial[j].scArea.srBuildChk.color = new Color(0.44f, 0, 0);
					else
						listMaterial[j].scArea.srBuildChk.color = new Color(0f, 0.3f, 0.13f);
				}
			}
		}
	}

	/// <summary>
	/// A room already in a slot is ignored, and no refresh runs. Otherwise it fills the first empty
	/// slot whose kind matches the room; if none matches, nothing is stored but the marks are still
	/// refreshed. dictRoom must contain uID, or the lookup throws.
	/// </summary>
	public void SelectSpecialModiMaterial(long uID)
	{
		for (int i = 0; i < itemSpecialModi.listMaterialItem.Count; i++)
		{
			if (itemSpecialModi.listMaterialItem[i].uSelectID == uID)
				return;
		}

		for (int i = 0; i < itemSpecialModi.listMaterialItem.Count; i++)
		{
			if (itemSpecialModi.listMaterialItem[i].uSelectID == 0 && itemSpecialModi.listMaterialItem[i].eRoomKey == dictRoom[uID].eRoom)
			{
				itemSpecialModi.listMaterialItem[i].uSelectID = uID;
				break;
			}
		}

		RefreshSpecialModiMaterial();
	}

	public void StartSpecialModi()
	{
		List<RoomKey> listMaterialTemp = BData.GetRoom(eSpecialModiMain).listRecipe;
		List<PlayerAreaData> listMaterial = new List<PlayerAreaData>();

		for (int i = 0; i < itemSpecialModi.listMaterialItem.Count; i++)
		{
			long uID = itemSpecialModi.listMaterialItem[i].uSelectID;

			// Collection stops at the first slot that is empty or has no player area data; slots
			// whose kind isn't in the recipe are skipped.
			if (uID == 0 || GC.GetPlayerAreaData(uID) == null)
				break;

			if (!listMaterialTemp.Contains(itemSpecialModi.listMaterialItem[i].eRoomKey))
				continue;

			listMaterial.Add(GC.GetPlayerAreaData(uID));
		}

		// Fewer collected materials than recipe entries cancels with a message: a recipe of 3 with
		// 2 filled slots fails here.
		if (listMaterialTemp.Count > listMaterial.Count)
		{
			SetMsg(BData.GetStrings("UI0189"));
			return;
		}

		GC.MakeSpecialModiRoom(eSpecialModiMain, listMaterial);
	}

	/// <summary>
	/// Reopens the tutorial of the kind held in nowTutorialKind.
	/// </summary>
	public void ClickTutorialButton()
	{
		ShowTutorial(nowTutorialKind);
	}

	/// <summary>
	/// Resets the popup and fills its pages by kind. Kinds that don't match any case get a title
	/// and page list that stay empty.
	/// </summary>
	public void ShowTutorial(TutorialKinds tutorialKind)
	{	
		goTutorialButton.SetActive(true);
		goTutorial.SetActive(true);
		goTutoBackButton.SetActive(false);
		goTutoNextButton.SetActive(false);
		
		tutorialTextList.Clear();
		tutorialImageList.Clear();
		imgTutorial.gameObject.SetActive(false);

		tutorialTextListPos = 0;
		TextTutorial.alignment = TextAnchor.UpperCenter;

		switch (tutorialKind)
		{
			case TutorialKinds.eCorruptedHero:
				textTitle.text = BData.GetStrings("ui_fallen_hero");
				tutorialTextList.Add(BData.GetStrings("ui_tutorial_corruptedhero"));
				tutorialTextList.Add(BData.GetStrings("ui_tutorial_corruptedhero2"));
				tutorialImageList.Add(ResourceMgr.GetEtcSprite("prisonertuto01"));
				tutorialImageList.Add(ResourceMgr.GetEtcSprite("prisonertuto02"));
				TextTutorial.text = tutorialTextList[0];
				break;

			case TutorialKinds.eActionCard:
				textTitle.text = BData.GetStrings("UI0225");
				tutorialTextList.Add(BData.GetStrings("UI0226"));
				tutorialTextList.Add(BData.GetStrings("UI0227"));
				tutorialTextList.Add(BData.GetStrings("UI0228"));
				TextTutorial.text = tutorialTextList[0];

				break;

			case TutorialKinds.eDungeon:
				textTitle.text = BData.GetStrings("UI0231"); ;
				tutorialTextList.Add(BData.GetStrings("UI0232"));
				TextTutorial.text = tutorialTextList[0];
				break;

			case TutorialKinds.eBattleReward:
				textTitle.text = BData.GetStrings("UI0240"); ;
				tutorialTextList.Add(BData.GetStrings("UI0241"));
				tutorialTextList.Add(BData.GetStrings("UI0242"));
				TextTutorial.text = tutorialTextList[0];
				break;

			case TutorialKinds.eMonsterSet:
				textTitle.text = BData.GetStrings("UI0243");
				tutorialTextList.Add(BData.GetStrings("UI0244"));
				TextTutorial.text = tutorialTextList[0];
				break;
			case TutorialKinds.eBattle:
				textTitle.text = BData.GetStrings("UI0245");
				tutorialTextList.Add(BData.GetStrings("UI0246"));
				TextTutorial.text = tutorialTextList[0];
				break;
			case TutorialKinds.eDungeonSet:
				textTitle.text = BData.GetStrings("UI0247");
				tutorialTextList.Add(BData.GetStrings("UI0248"));
				TextTutorial.text = tutorialTextList[0];
				break;
			case TutorialKinds.eRoomSpecialModiList:
				textTitle.text = BData.GetStrings("UI0249");
				tutorialTextList.Add(BData.GetStrings("UI0250"));
				TextTutorial.text = tutorialTextList[0];
				break;
			case TutorialKinds.eRoomSpecialModi:
				textTitle.text = BData.GetStrings("UI0249");
				tutorialTextList.Add(BData.GetStrings("UI0251"));
				TextTutorial.text = tutorialTextList[0];
				break;
			case TutorialKinds.eMonsterSpeicalModiList:
				textTitle.text = BData.GetStrings("UI0252");
				tutorialTextList.Add(BData.GetStrings("UI0253"));
				TextTutorial.text = tutorialTextList[0];
				break;
			case TutorialKinds.eMonsterSpeicalModi:
				textTitle.text = BData.GetStrings("UI0252");
				tutorialTextList.Add(BData.GetStrings("UI0254"));
				break;
		}
		// Shows the first page for every kind that added text, including the last case, which
		// never set it itself.
		if(tutorialTextList.Count > 0)
		{
			TextTutorial.text = tutorialTextList[0];
		}
		// When pictures exist, text moves to the bottom to leave room for the image.
		if (tutorialImageList.Count > 0)
		{
			imgTutorial.sprite = tutorialImageList[0];
			TextTutorial.alignment = TextAnchor.LowerCenter;
			imgTutorial.gameObject.SetActive(true);
		}

		// Next is offered only when there is more than one text page or image; Back stays hidden
		// on the first page.
		goTutoNextButton.SetActive(tutorialTextList.Count > 1 || tutorialImageList.Count > 1);
		goTutoBackButton.SetActive(false);		

	}
	/// <summary>
	/// Only hides the popup; the page lists stay filled until the next ShowTutorial call.
	/// </summary>
	public void CloseTutorial()
	{
		goTutorial.SetActive(false);
	}
	#endregion
}
