/*
 * Recomputes the game's global combat, economy and dungeon modifiers in one static pass, storing
 * them in static GC fields that other code reads. RefreshGlobalBonus first reads relic, rebirth,
 * beyond, world, goddess, difficulty, book and hero-upgrade lookups into those fields. It then
 * walks the area blueprints to add room values, count room types and set the altar and prison
 * flags. Next it walks the owned monsters to tally fallen heroes and the skills of deployed ones,
 * and finally clamps the stored defender HP. Several later steps read results from earlier ones,
 * so the order of assignments inside the method matters, and it reads the save held in current,
 * which must already be set.
 */
using System;
using System.Security.Cryptography;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;


using CodeStage.AntiCheat.ObscuredTypes;

using CALMENO;


	public partial class GC : MonoBehaviour {
		/// <summary>
		/// Rebuilds every global modifier from relics, hero upgrades, rebirth perks, world effects,
		/// difficulty, books, goddess blessings, rooms and fallen heroes. Fields that start at a
		/// neutral value are reset before they are accumulated, so calling this again does not
		/// stack bonuses twice.
		/// </summary>
		public static void RefreshGlobalBonus()
		{
			// Plain flags like these are overwritten on each call from a single ownership check,
			// so they always match the current perk and blessing state rather than any earlier
			// value.
			GC.bMWPreventReduceVampOnFullHP = GC.CheckMWRebirth(MWRebirthKey.eElizabethPreventVampRdc);
			GC.bMonsterAttackFixToSingleTarget = GC.CheckGoddess(GoddessType.eGoddessAllAttackSingle);

			// Each rebirth-gated value falls back to 0 when the perk is not owned, so callers can
			// read the field as an amount without checking ownership. The charm-vulnerable perk is
			// the one that feeds fIgnoreBetrayImmune on the next line.
			GC.fIgnorePosionImmune = GC.CheckMWRebirth(MWRebirthKey.eViperPoisonIgnoreImmune) ? GC.GetMWRebirthValue(MWRebirthKey.eViperPoisonIgnoreImmune) : 0;
			GC.fIgnoreBetrayImmune = GC.CheckMWRebirth(MWRebirthKey.eLilithCharmAddVulnerable) ? GC.GetMWRebirthValue(MWRebirthKey.eLilithCharmAddVulnerable) : 0;

			// Beyond values are read with no ownership check, so these fields take whatever
			// GetMWBeyondValue returns for a key that is not learned.
			GC.fIgnoreCharmImmune = GC.GetMWBeyondValue(BeyondTSKey.eTSCharmIgnoreImmune);

			GC.fAddCharmChanceOnHeroAttackHero = GC.GetMWBeyondValue(BeyondTSKey.eTSCharmOnDamaged);

			GC.fVampToDamage = GC.GetMWBeyondValue(BeyondTSKey.eTSVampDealDmg);
			GC.fVampHealToArmor = GC.GetMWBeyondValue(BeyondTSKey.eTSVampMakeArmor);

			// The soul chance is zeroed and then built by adding, so owning both grail relics adds
			// both values and a second call starts again from 0.
			GC.fSoulCollectChanceOutAlter = 0f;
			GC.fSoulCollectChanceOutAlter += GC.GetRelicValue01(RelicKey.eBrokenHolyGrail);
			GC.fSoulCollectChanceOutAlter += GC.GetRelicValue01(RelicKey.eRestoreHolyGrail);
	
			// The three battle-start relics each add their value after GetRelicValue01ToInt turns
			// it into an int, and the sum is the extra starting mana.
			GC.nStartManaInc = 0;
			if(GC.CheckRelic(RelicKey.eBattleStartMana1)) GC.nStartManaInc += GC.GetRelicValue01ToInt(RelicKey.eBattleStartMana1);
			if(GC.CheckRelic(RelicKey.eBattleStartMana2)) GC.nStartManaInc += GC.GetRelicValue01ToInt(RelicKey.eBattleStartMana2);
			if(GC.CheckRelic(RelicKey.eBattleStartMana3)) GC.nStartManaInc += GC.GetRelicValue01ToInt(RelicKey.eBattleStartMana3);

			// These four counters are zeroed here and raised only in the monster loop near the
			// end, by deployed monsters that carry the matching skill.
			GC.nCorruptOnTrap = 0;
			GC.nCurseWeakVulnerableOnTrap = 0;
			GC.nHateOnSoulCollect = 0;
			GC.nHateTrapOnSoulCollect = 0;

			// The command index is rebuilt only when the number of hero upgrades changes. A change
			// that keeps the count the same, such as one key swapped for another, leaves the index
			// as it was.
			if(GC.nPHUSaveCnt != current.dictHeroUpgrade.Count)
			{
				// The index is cleared before the rebuild, so each owned upgrade key is listed
				// exactly once under its command.
				GC.dictPlayerHeroUpgradeByCmd.Clear();

				// The dictionary values are copied into a list so they can be walked by index.
				List<CALMENO.PlayerHeroUpgradeData> listTemp = new List<CALMENO.PlayerHeroUpgradeData>(current.dictHeroUpgrade.Values);
				for(int i = 0; i < listTemp.Count; i++)
				{
					List<HeroUpgradeKey> listSave;
					// The command for each owned upgrade comes from the static upgrade table by
					// key, and upgrades that share a command end up in one list.
					HeroUpgradeCmd eCmd = BData.GetHeroUpgradeData(listTemp[i].eKey).eCmd;
					// The first key seen for a command creates that command's list and stores it.
					// Later keys with the same command are appended to the same list.
					if(GC.dictPlayerHeroUpgradeByCmd.ContainsKey(eCmd))
						listSave = GC.dictPlayerHeroUpgradeByCmd[eCmd];
					else
					{
						listSave = new List<HeroUpgradeKey>();
						GC.dictPlayerHeroUpgradeByCmd.Add(eCmd, listSave);
					}
					listSave.Add(listTemp[i].eKey);
					// listSave is the same list object already stored under eCmd, so this
					// assignment only writes back the reference that is already there.
					GC.dictPlayerHeroUpgradeByCmd[eCmd] = listSave;
				}

				// The stored count is updated only after the rebuild, so a failure inside the loop
				// leaves the count stale and the next call rebuilds again.
				GC.nPHUSaveCnt = current.dictHeroUpgrade.Count;
			}
	
			// A sale lowers the factor and double gold raises it, and the two multiply. For
			// example, a sale of 0.2 with a double-gold value of 1 gives 0.8 × 2 = 1.6.
			GC.fGoldSaleService = (1f - GC.GetWorldValue(WorldKey.eSaleGold)) * (1f + GC.GetWorldValue(WorldKey.eDoubleGiveGold));

			// Both income multipliers start at 1, so a beyond value of 0 leaves gold and souls
			// unchanged.
			GC.fGoldBonus = 1f + GC.GetMWBeyondValue(BeyondTSKey.eTSMoreGold);
			GC.fSoulBonus = 1f + GC.GetMWBeyondValue(BeyondTSKey.eTSMoreSoul);
	
			// The evade rate is reset and then takes only the second ascetic token. The third
			// token sets a flag instead of adding a value.
			GC.fMWEvadeRate = 0f;
			GC.fMWEvadeRate += GC.GetRelicValue01(RelicKey.eAsceticToken2);
			GC.bMWGainHatePerManaConsume = GC.CheckRelic(RelicKey.eAsceticToken3);

			// Rebirth-store factors are floats turned into counts with Mathf.RoundToInt. That
			// function rounds halves to the even integer, so 2.5 gives 2 and 3.5 gives 4.
			GC.nMWComposeBonusCount = Mathf.RoundToInt(GC.GetRebirthStoreFactor(ValueKey.eMWComposePowerUp));
			GC.nMonUpgradableCount = Mathf.RoundToInt(GC.GetRebirthStoreFactor(ValueKey.eMonsterUpgradeRepeatable));
			GC.nRoomUpgradableCount = Mathf.RoundToInt(GC.GetRebirthStoreFactor(ValueKey.eFacilityUpgradeRepeatable));

			// The active-skill chance bonus keeps the raw factor without rounding.
			GC.fActiveSkillChanceBonus = GC.GetRebirthStoreFactor(ValueKey.eActiveSkillChance);

			// Notoriety starts at 1 and adds each read promotion book and then the cursed amber.
			// Only after that do the two relics multiply it, so they scale the summed total.
			GC.fBonusNotoriety = 1f;
			if(GC.isBookRead(BookKey.eGodPromotion1)) GC.fBonusNotoriety += GC.GetBookReadValue(BookKey.eGodPromotion1);
			if(GC.isBookRead(BookKey.eGodPromotion2)) GC.fBonusNotoriety += GC.GetBookReadValue(BookKey.eGodPromotion2);
			if(GC.isBookRead(BookKey.eGodPromotion3)) GC.fBonusNotoriety += GC.GetBookReadValue(BookKey.eGodPromotion3);
			if(GC.isBookRead(BookKey.eGodPromotion4)) GC.fBonusNotoriety += GC.GetBookReadValue(BookKey.eGodPromotion4);
			if(GC.isBookRead(BookKey.eGodPromotion5)) GC.fBonusNotoriety += GC.GetBookReadValue(BookKey.eGodPromotion5);

			// The cursed amber raises notoriety here and also counts toward fBattleUnitExpBonus
			// further down.
			if(GC.CheckRelic(RelicKey.eCursedAmber)) GC.fBonusNotoriety += GC.GetRelicValue01(RelicKey.eCursedAmber);

			// The elder dragon cuts notoriety to 85 percent whatever its relic value is. That
			// relic's first value sets nBossBattleVictoryGold further down.
			if(GC.CheckRelic(RelicKey.eElderDragon)) GC.fBonusNotoriety *= 0.85f;

			// For example, two books of 0.1 and an amber of 0.2 give 1.4. With the elder dragon
			// this becomes 1.19, and a picture value of 0.5 then gives 1.19 × 1.5 = 1.785.
			if( CheckRelic(RelicKey.eRuinedTownPicture) ) GC.fBonusNotoriety *= 1f + GC.GetRelicValue01(RelicKey.eRuinedTownPicture);

			// Each beyond field from here on is overwritten in full with the looked-up value, so
			// none needs a reset first.
			GC.fPreventReduceBetrayChance = GC.GetMWBeyondValue(BeyondTSKey.eTSPreventBetrayReduce);
			GC.fPreventReduceVampChance = GC.GetMWBeyondValue(BeyondTSKey.eTSPreventVampReduce);

			GC.fAddRagePropVampOnBloodlust = GC.GetMWBeyondValue(BeyondTSKey.eTSBloodlustMakeRage);
			GC.fVampOverHealToRegen = GC.GetMWBeyondValue(BeyondTSKey.eTSVampOverHealMakeRegen);
			GC.fVampAbsorbDamage = GC.GetMWBeyondValue(BeyondTSKey.eTSVampAbsorbDmg);

			GC.fUndeadHealHP = GC.GetMWBeyondValue(BeyondTSKey.eTSUndeadHeal);
			GC.fUndeadAddShieldChance = GC.GetMWBeyondValue(BeyondTSKey.eTSUndeadMakeShield);

			GC.fCorpsebombActivatedChanceOnDamaged = GC.GetMWBeyondValue(BeyondTSKey.eTSCorpsebombActivatedOnDamaged);
			GC.fImmortalRageEfficiency = GC.GetMWBeyondValue(BeyondTSKey.eTSImmortalRageEfficiency);
			GC.fCorpsebombExpandChanceToNearArea = GC.GetMWBeyondValue(BeyondTSKey.eTSCorpsebombWideRange);
			GC.fCorpsebombEfficiency = GC.GetMWBeyondValue(BeyondTSKey.eTSCorpsebombEfficiency);
			GC.fMoreRageAdded = GC.GetMWBeyondValue(BeyondTSKey.eTSMoreRage);

			GC.fUnforgivingReduceTakeDmg = GC.GetMWBeyondValue(BeyondTSKey.eTSUnforgivingReduceTakeDmg);

			GC.fPreventReduceRageChance = GC.GetMWBeyondValue(BeyondTSKey.eTSPreventRageReduce);

			GC.fAddUnforgivingChanceOnAttack = GC.GetMWBeyondValue(BeyondTSKey.eTSUnforgivingOnAttack);
			// fEnemyRageEfficiency stores the raw beyond value. Unlike the haste reduction, it is
			// not turned into a 1-minus factor here.
			GC.fEnemyRageEfficiency = GC.GetMWBeyondValue(BeyondTSKey.eTSReduceEnemyRageEfficiency);

			GC.fRageEfficiency = GC.GetMWBeyondValue(BeyondTSKey.eTSRageEfficiency);

			GC.fBurnReduceArmor = GC.GetMWBeyondValue(BeyondTSKey.eTSBurnReduceArmor);
			GC.fReduceEnemyHealAmount = GC.GetMWBeyondValue(BeyondTSKey.eTSReduceEnemyHealAmount);
			GC.fIgnoreEnemyEvadeChance = GC.GetMWBeyondValue(BeyondTSKey.eTSIgnoreEnemyEvade);
			GC.fReduceEnemyHasteEfficiency = GC.GetMWBeyondValue(BeyondTSKey.eTSReduceEnemyHasteEfficiency);
			GC.fBurnAddDmgOnDealDmg = GC.GetMWBeyondValue(BeyondTSKey.eTSBurnAddDmgOnDealDmg);

			GC.fSeedAddSeedChance = GC.GetMWBeyondValue(BeyondTSKey.eTSSeedAddSeed);
			// The starting seed count is a beyond value turned into an int with Mathf.RoundToInt.
			GC.nStartSeed = Mathf.RoundToInt(GC.GetMWBeyondValue(BeyondTSKey.eTSStartSeed));
			GC.fRegenAddDmg = GC.GetMWBeyondValue(BeyondTSKey.eTSRegenAddDmg);
			GC.fAddDmgToArmor = GC.GetMWBeyondValue(BeyondTSKey.eTSAddDmgToArmor);
			GC.fRegenRemoveDebuff = GC.GetMWBeyondValue(BeyondTSKey.eTSRegenRemoveDebuff);

			GC.fHealAmount = GC.GetMWBeyondValue(BeyondTSKey.eTSIncHealAmount);
			GC.fSlowReduceMoveSpd = GC.GetMWBeyondValue(BeyondTSKey.eTSSlowReduceMoveSpd);
			GC.fDazeMakeMissOnAttack = GC.GetMWBeyondValue(BeyondTSKey.eTSDazeMakeMissOnAttack);
			GC.fTrapMakeFrostbiteChance = GC.GetMWBeyondValue(BeyondTSKey.eTSTrapMakeFrostbite);
			GC.fTrapMakeSlowChance = GC.GetMWBeyondValue(BeyondTSKey.eTSTrapMakeSlow);

			GC.fAddRechargeOnDamaged = GC.GetMWBeyondValue(BeyondTSKey.eTSAddRechargeOnDamaged);
			GC.fShockAddDmgToArmor = GC.GetMWBeyondValue(BeyondTSKey.eTSShockAddDmgToArmor);
			GC.fShockAddStiff = GC.GetMWBeyondValue(BeyondTSKey.eTSShockAddStiff);
			GC.fLeakageAddStiff = GC.GetMWBeyondValue(BeyondTSKey.eTSLeakageAddStiff);

			// The poison efficiency keys are stored raw here and read again further down, where
			// they are folded into fPoisonHeroDamage and fPoisonMonDamage.
			GC.fPreventPoisonReduce = GC.GetMWBeyondValue(BeyondTSKey.eTSPreventPoisonReduce);
			GC.fPoisonEfficiency = GC.GetMWBeyondValue(BeyondTSKey.eTSPoisonEfficiency);
			GC.fPoisonTrapPowerUp = GC.GetMWBeyondValue(BeyondTSKey.eTSPoisonTrapPowerUp);
			GC.fRageAddPoison = GC.GetMWBeyondValue(BeyondTSKey.eTSRageAddPoison);

			GC.fAddDmgToStiff = GC.GetMWBeyondValue(BeyondTSKey.eTSAddDmgToStiff);

			GC.fReduceEnemyPoisonEfficiency = GC.GetMWBeyondValue(BeyondTSKey.eTSReduceEnemyPoisonEfficiency);
	
			// The fallen dragon's second value sets the fear stacks, while its first value cuts
			// hero HP and attack near the end.
			GC.nHeroFearOnEnter = GC.GetRelicValue02ToInt(RelicKey.eFallenDragon);
			GC.nHeroWeakOnEnter =GC.GetRelicValue01ToInt(RelicKey.eRustyBlade);
			GC.nHeroDazeOnEnter = GC.GetRelicValue01ToInt(RelicKey.eDazeOnStart);
			GC.nHeroPoisonOnEnter = GC.GetRelicValue01ToInt(RelicKey.eEmerald);
			// This scales with nBatchFallenHeroCount, not with nHaveFallenHeroCount tallied later
			// in this method, so it uses whatever that field held before the call. For example,
			// 0.5 × 3 = 1.5 rounds to 2.
			GC.nHeroCorruptOnEnter = Mathf.RoundToInt(GetRelicValue01(RelicKey.eCorruptOnEnter) * GC.nBatchFallenHeroCount);
			GC.nHeroVunerableOnEnter = GC.GetRelicValue01ToInt(RelicKey.eMonocle);

			// Boss victory gold reuses the elder dragon's first value, the same relic that cut
			// notoriety above.
			GC.nBossBattleVictoryGold = GC.GetRelicValue01ToInt(RelicKey.eElderDragon);

			GC.nMWVampAddHate = GetRelicValue01ToInt(RelicKey.eMWVampGiveHate);
			GC.nMWHateOnMonDead = GC.GetRelicValue01ToInt(RelicKey.eHateOnMonsterDead);

			// Reset before the compounding, so without the upgrade the field stays 0.
			GC.fMWTakeDmgOnPower = 0;
			// Stacked upgrades combine multiplicatively rather than by adding. For example, a
			// value of 0.1 taken 3 times gives 1 - 0.9^3 = 0.271, not 0.3, so the result stays
			// below 1.
			if(GC.GetHeroUpgradeCount(HeroUpgradeKey.eHUReduceMWHP) > 0) 
				GC.fMWTakeDmgOnPower = 1f - Mathf.Pow(1f - BData.GetHeroUpgradeData(HeroUpgradeKey.eHUReduceMWHP).fValue, 
					GC.GetHeroUpgradeCount(HeroUpgradeKey.eHUReduceMWHP));
	
			// The world doubling adds to 1 and the goddess blessing then multiplies it down. For
			// example, a world value of 1 with a goddess value of 0.25 gives 2 × 0.75 = 1.5.
			GC.fManaRegenBonus = 1f + GC.GetWorldValue(WorldKey.eManaRegenDouble);
			if(GC.CheckGoddess(GoddessType.eGoddessManaRegenAmount))
				GC.fManaRegenBonus *= 1f - GC.GetGoddessValue01(GoddessType.eGoddessManaRegenAmount);

			// Each source multiplies the others. For example, a world value of 1 with a book value
			// of 0.2 gives 2 × 1.2 = 2.4.
			GC.fMonsterExpBonus = (1f + GC.GetWorldValue(WorldKey.eMonExpDouble)) * (1f + GC.GetBookReadValue(BookKey.eRealization));
			GC.fFacilityExpBonus = (1f + GC.GetWorldValue(WorldKey.eFacilityExpDouble)) * (1f + GC.GetRelicValue01(RelicKey.eReaperSoulPiece))
				 * (1f + GC.GetBookReadValue(BookKey.eArchitecture));

			GC.bTrapMaxDmg = GC.CheckPlayerWorld(WorldKey.eTrapAlwaysMaxDmg);

			GC.fUnitComposeExpBonus = GC.GetRebirthStoreFactor(ValueKey.eMonComposeExpBonus);
			// Both compose totals add the rebirth bonus to fComposeExpBase, which this method
			// reads but does not set.
			GC.fUnitComposeExp = GC.fComposeExpBase + GC.fUnitComposeExpBonus;
			GC.fMWComposeExpBonus = GC.GetRebirthStoreFactor(ValueKey.eMWComposeExpBonus);
			GC.fMWComposeExp = GC.fComposeExpBase + GC.fMWComposeExpBonus;

			GC.nGainGoldOnTrapKill = GC.GetRelicValue01ToInt(RelicKey.eTrapCoin);

			// The first values of both anger statues are added as ints. Their second values feed
			// rage gain on the next lines.
			GC.nGainBetrayOnAttack = GC.GetRelicValue01ToInt(RelicKey.eLockAngerStatue) + 
				GC.GetRelicValue01ToInt(RelicKey.eLiberatedAngerStatue);

			// Both rage gains share the two statues' second values. Heroes also add the goddess
			// rage value, while monsters add the temperate statue instead.
			GC.fHeroGainAtkRageOnAttack = GC.GetRelicValue02(RelicKey.eLockAngerStatue) + GC.GetRelicValue02(RelicKey.eLiberatedAngerStatue)
				+ GC.GetGoddessValue01(GoddessType.eGoddessRage);
			GC.fMonsterGainAtkRageOnAttack = GC.GetRelicValue02(RelicKey.eLockAngerStatue) + GC.GetRelicValue02(RelicKey.eLiberatedAngerStatue)
				+ GC.GetRelicValue01(RelicKey.eTemperateAngerStatue);
			GC.fMonGainPoisonOnAttack = GC.GetGoddessValue01(GoddessType.eGoddessPoison);
			GC.fHeroGainRegenOnEnterRoom = GC.GetGoddessValue01(GoddessType.eGoddessRegen);

			// The price rise per fallen hero starts at 5 and is cut in proportion to the relic.
			// For example, a controller value of 0.4 gives 5 × 0.6 = 3.
			GC.fDecadencePriceIncPerFallenHero = 5f * (1f - GC.GetRelicValue01(RelicKey.eFallenController));
	
			// The two discounts multiply. For example, a mask of 0.2 and a world sale of 0.1 give
			// 0.8 × 0.9 = 0.72.
			GC.fDecadencePriceSale = 1f - GC.GetRelicValue01(RelicKey.eBlackMask);
			if(GC.CheckPlayerWorld(WorldKey.eBlackmarketSale))
				GC.fDecadencePriceSale *= 1f - GC.GetWorldValue(WorldKey.eBlackmarketSale);

			// Berserk monsters take 1.5 times damage unless the ice fire relic is owned. That
			// relic sets the factor to exactly 1, whatever its value.
			GC.fMonsterBerserkTakeDmg = GC.CheckRelic(RelicKey.eIceFire) ? 1f : 1.5f;

			GC.fMonsterHasteTakeDmg = 1f - GC.GetRelicValue01(RelicKey.eHasteRdcDmg);

			// An owned relic's value replaces the default 0.6 outright, so without it a blocking
			// monster takes 0.4 of the damage. Focus works the same way with a default bonus of
			// 0.75, giving 1.75.
			GC.fMonsterBlockTakeDmg = 1f - (GC.CheckRelic(RelicKey.eUnknowRelic10) ? GC.GetRelicValue01(RelicKey.eUnknowRelic10) : 0.6f);
			GC.fMonsterFocusBonusDmg = 1f + (GC.CheckRelic(RelicKey.eUnknowRelic11) ? GC.GetRelicValue01(RelicKey.eUnknowRelic11) : 0.75f);

			// Burn and fear add one relic to 1. Stun, obey and charm multiply a relic factor by a
			// beyond factor, and stiff uses only the beyond value. For example, a stun relic of
			// 0.2 with a beyond value of 0.1 gives 1.32.
			GC.fHeroBurnTakeDmg = 1f + GC.GetRelicValue01(RelicKey.eBurnIncDmg);
			GC.fHeroFearTakeDmg = 1f + GC.GetRelicValue01(RelicKey.eFearIncDmg);
			GC.fHeroStunTakeDmg = (1f + GC.GetRelicValue01(RelicKey.eStunIncDmg)) * (1f + GC.GetMWBeyondValue(BeyondTSKey.eTSAddDmgToStun));
			GC.fHeroStiffTakeDmg = 1f + GC.GetMWBeyondValue(BeyondTSKey.eTSAddDmgToStiff);
			GC.fHeroObeyTakeDmg = (1f + GC.GetRelicValue01(RelicKey.eWhipPlus)) * (1f + GC.GetMWBeyondValue(BeyondTSKey.eTSAddDmgObey));
			GC.fHeroCharmTakeDmg = (1f + GC.GetRelicValue01(RelicKey.eCharmAddDamage)) * (1f + GC.GetMWBeyondValue(BeyondTSKey.eTSAddDmgCharm));

			// Both vulnerability multipliers start at 1.5 and stay there unless a relic in the
			// chain below is owned.
			GC.fHeroVulnerableTakeDmg = 1.5f;
			GC.fMonsterVulnerableTakeDmg = 1.5f;
			// Only the first owned relic in this chain sets vulnerability, in the order listed.
			// Only the shining shadow mark also changes the monster-side value.
			if(GC.CheckRelic(RelicKey.eUnknowRelic7)) GC.fHeroVulnerableTakeDmg = 1f + GC.GetRelicValue01(RelicKey.eUnknowRelic7);
			else if(GC.CheckRelic(RelicKey.eShadowMark)) GC.fHeroVulnerableTakeDmg = 1f + GC.GetRelicValue01(RelicKey.eShadowMark);
			else if(GC.CheckRelic(RelicKey.eShiningShadowMark)) { GC.fHeroVulnerableTakeDmg = 1f + GC.GetRelicValue01(RelicKey.eShiningShadowMark); GC.fMonsterVulnerableTakeDmg = 1f + GC.GetRelicValue02(RelicKey.eShiningShadowMark); }
			else if(GC.CheckRelic(RelicKey.eFullMoonNecklace)) GC.fHeroVulnerableTakeDmg = 1f + GC.GetRelicValue01(RelicKey.eFullMoonNecklace);
			else if(GC.CheckRelic(RelicKey.eCrescentNecklace)) GC.fHeroVulnerableTakeDmg = 1f + GC.GetRelicValue01(RelicKey.eCrescentNecklace);
			else if(GC.CheckRelic(RelicKey.eHalfMoonNecklace)) GC.fHeroVulnerableTakeDmg = 1f + GC.GetRelicValue01(RelicKey.eHalfMoonNecklace);

			// Hero-to-hero and obey-to-obey damage add to 1, but the full-life and deadly bonuses
			// are stored as bare values with no 1 added.
			GC.fHeroToHeroDmg = 1f + GC.GetRelicValue01(RelicKey.eTraitordagger);
			GC.fObeyToObeyDmg = 1f + GC.GetRelicValue01(RelicKey.eObeyIncDmg);
			GC.fMonsterFullLifeBonusDmg = GC.GetRelicValue01(RelicKey.eDumbbell);
			GC.fMonsterDeadlyBonusDmg = GC.GetRelicValue02(RelicKey.eDeadlyIncAtk);

			// Weak and feeble default to 0.5 and 0.35. An owned relic replaces the default with
			// its own value rather than adding to it.
			GC.fHeroWeakRdcAtk = GC.CheckRelic(RelicKey.eUnknowRelic8) ? GC.GetRelicValue01(RelicKey.eUnknowRelic8) : 0.5f;
			GC.fHeroFeebleRdcDef = GC.CheckRelic(RelicKey.eUnknowRelic9) ? GC.GetRelicValue01(RelicKey.eUnknowRelic9) : 0.35f;

			GC.fHeroSlowRdcAsp = 0.5f;
			GC.fMonsterSlowRdcAsp = 0.5f;
			// The monster-side slow reduction is set separately below, so the two relics in this
			// chain affect heroes only.
			if(GC.CheckRelic(RelicKey.eUnknowRelic13)) GC.fHeroSlowRdcAsp = GC.GetRelicValue01(RelicKey.eUnknowRelic13);
			else if(GC.CheckRelic(RelicKey.eStickyNet)) GC.fHeroSlowRdcAsp = GC.GetRelicValue01(RelicKey.eStickyNet);

			// The swamp monster replaces the monster default, and the beyond reduction then scales
			// whichever value is left. For example, 0.5 × (1 - 0.2) = 0.4.
			if(GC.CheckRelic(RelicKey.eLittleSwampMonster)) GC.fMonsterSlowRdcAsp = GC.GetRelicValue01(RelicKey.eLittleSwampMonster);

			GC.fMonsterSlowRdcAsp *= 1f - GC.GetMWBeyondValue(BeyondTSKey.eTSReduceSlowEfficiency);

			// Obey efficiency scales both the team bonus and the enemy penalty. For example, an
			// efficiency of 1.2 gives team damage 1.6 and enemy damage 0.64.
			GC.fHeroObeyEfficiency = 1f + GC.GetMWBeyondValue(BeyondTSKey.eTSObeyEfficiency);
			GC.fHeroObeyTeamDmg = 1f + 0.5f * GC.fHeroObeyEfficiency;
			GC.fHeroObeyEnemyDmg = 1f - 0.3f * GC.fHeroObeyEfficiency;

			GC.nHeroRechargeOnDamagedBlind = GC.GetRelicValue01ToInt(RelicKey.eBlindAddRecharge);

			GC.fTrapDoubleDmgChance = GC.GetRelicValue01(RelicKey.eTrapCriticalChance);

			// Roaming defaults to 0.6. Each relic below replaces the value rather than scaling it.
			GC.fHeroRoamingRate = 0.6f;
			if(GC.CheckRelic(RelicKey.eHeroDontRoam)) GC.fHeroRoamingRate = 1f;
			// This check runs after the no-roam relic, so owning both relics gives 0.3.
			if(GC.CheckRelic(RelicKey.eHeroMoreRoam)) GC.fHeroRoamingRate = 0.3f;
	
			GC.fFixMonsterHasteValue = 0.75f;
			// The cursed watch can set the monster haste value only when neither relic above it is
			// owned. It always sets the hero haste value below.
			if(CheckRelic(RelicKey.eUnknowRelic12)) GC.fFixMonsterHasteValue = GC.GetRelicValue01(RelicKey.eUnknowRelic12);
			else if(CheckRelic(RelicKey.eAccelerationWatch)) GC.fFixMonsterHasteValue = GC.GetRelicValue01(RelicKey.eAccelerationWatch);
			else if(CheckRelic(RelicKey.eCursedWatch)) GC.fFixMonsterHasteValue = GC.GetRelicValue01(RelicKey.eCursedWatch);

			// Hero haste defaults to 0.75, and the cursed watch replaces it with its second value.
			// For example, 0.75 with a reduction of 0.2 gives 0.6.
			GC.fFixHeroHasteValue = 0.75f;
			if(CheckRelic(RelicKey.eCursedWatch)) GC.fFixHeroHasteValue = GC.GetRelicValue02(RelicKey.eCursedWatch);
			// This depends on fReduceEnemyHasteEfficiency, which is assigned earlier in this
			// method, so this line must stay after that assignment.
			GC.fFixHeroHasteValue *= 1f - GC.fReduceEnemyHasteEfficiency;

			// The haste cap is the relic's second value and is 0 when the relic gives nothing.
			GC.fMonsterHasteIncAspUpper = GC.GetRelicValue02(RelicKey.eHasteIncEffectByStack);

			// The per-stack amount is reset to 0, but the per-stack maximum is written only when
			// the perk is owned, so without it that field keeps its previous value.
			GC.fMonsterHasteIncAspPerStack = 0f;
			if(GC.CheckMWRebirth(MWRebirthKey.eTaniaIncSpeedByHaste))
			{
				GC.fMonsterHasteIncAspPerStack = GC.GetMWRebirthValue(MWRebirthKey.eTaniaIncSpeedByHaste);
				GC.fMonsterHasteIncAspPerStackMax = GC.GetMWRebirthValue2ToInt(MWRebirthKey.eTaniaIncSpeedByHaste);
			}

			// The same relic supplies both the chance, from its first value, and the haste amount,
			// from its second value.
			GC.fMonsterAddHasteChanceOnAttackBurn = GC.GetRelicValue01(RelicKey.eBurnGiveHasteByAttack);
			GC.nMonsterAddHasteOnAttackBurn = GC.GetRelicValue02ToInt(RelicKey.eBurnGiveHasteByAttack);

			GC.nMonsterUnforgivingOnDealStun = GC.GetRelicValue01ToInt(RelicKey.eStunAddUnforgiving);

			// The int cast applies to the product, so a fraction is dropped. For example, 3
			// upgrades × 0.5 = 1.5 becomes 1, and the goddess amount is added afterwards.
			GC.nPowerCostInc = (int)(GC.GetHeroUpgradeCount(HeroUpgradeKey.eHUPowerCostInc) * BData.GetHeroUpgradeData(HeroUpgradeKey.eHUPowerCostInc).fValue)
				+ GC.GetGoddessValue01ToInt(GoddessType.eGoddessPowerCostInc);
			GC.nPowerCostRed = GC.GetRelicValue01ToInt(RelicKey.eReduceAllPowerCost);

			// This uses the same compounding as above with no owned-count check. With a count of
			// 0, Pow returns 1 and the result is 0.
			GC.fHeroTrapIgnore = 1f - Mathf.Pow(1f - BData.GetHeroUpgradeData(HeroUpgradeKey.eHUHeroTrapIgnore).fValue, 
				GC.GetHeroUpgradeCount(HeroUpgradeKey.eHUHeroTrapIgnore));
			
			// The monster miss chance uses the same 1-minus compounding, also with no owned-count
			// check.
			GC.fMonsterAttackMiss = 1f - Mathf.Pow(1f - BData.GetHeroUpgradeData(HeroUpgradeKey.eHUMonAttackMiss).fValue, 
				GC.GetHeroUpgradeCount(HeroUpgradeKey.eHUMonAttackMiss));

			// Reset to 0 here and raised in the monster loop by each deployed fallen elite
			// alchemist.
			GC.fTrapDmgToPoison = 0f;

			// The four factors multiply, and the fallen alchemist total multiplies in after the
			// monster loop. For example, a spanner of 0.1 and a rose of 0.2 with the rest at 0
			// give 1.1 × 1.2 = 1.32.
			GC.fTrapBonusDmgRate = (1f + GC.GetRelicValue02(RelicKey.eSpanner)) * (1f + GC.GetRelicValue01(RelicKey.eRose)) * (1f + GC.GetFloat(ValueKey.eTrapDamageRate)) * (1f + GC.GetMWBeyondValue(BeyondTSKey.eTSTrapDamage));
			// The flat trap damage gets each operation room's value added in the room loop.
			GC.fTrapBonusDmg = GC.GetFloat(ValueKey.eTrapDamage);

			// The buff rate adds, and the dark cube counts here as well as in the hero damage
			// product on the next lines.
			GC.fTrapBonusBuffRate = GC.GetFloat(ValueKey.eTrapBuffRate)
				+ GC.GetRelicValue01(RelicKey.eDarkCube);

			// The four cubes multiply, so each owned cube raises the result in proportion to what
			// is already there.
			GC.fTrapBonusDmgRateToHero = 1f;
			GC.fTrapBonusDmgRateToHero *= (1f + GC.GetRelicValue01(RelicKey.eCrudeCube)) * (1f + GC.GetRelicValue01(RelicKey.eUpgradeCube)) * (1f + GC.GetRelicValue01(RelicKey.eShiningCube)) * (1f + GC.GetRelicValue01(RelicKey.eDarkCube));

			// Flat HP, attack and defense come from stored floats, and lounge rooms later add to
			// attack and defense. The rates multiply their sources, and the tutelar gene's second
			// value raises both the HP and defense rates.
			GC.fUnitBonusHP = GC.GetFloat(ValueKey.eMonsterHP);
			GC.fUnitBonusHPRate = (1f + GC.GetFloat(ValueKey.eMonsterHPRate)) * (1f + GC.GetRelicValue02(RelicKey.eTutelarGene));
			GC.fUnitBonusHPRate *= (1f - GC.GetWorldValue(WorldKey.eReduceUnitHP)) * (1f + GC.GetWorldValue(WorldKey.eBonusMonHP));
			GC.fUnitBonusAtk = GC.GetFloat(ValueKey.eMonsterATK);
			GC.fUnitBonusAtkRate = (1f + GC.GetFloat(ValueKey.eMonsterATKRate)) * (1f + GC.GetRelicValue02(RelicKey.eRulerGene));
			GC.fUnitBonusAtkRate *= (1f - GC.GetWorldValue(WorldKey.eReduceUnitAtk)) * (1f + GC.GetWorldValue(WorldKey.eBonusMonAtk));
			// fMonsterRdcDmg starts at 1 and is multiplied further down by two relics.
			GC.fMonsterRdcDmg = 1f;

			// The three defender stats share the compose bonus and the two ascetic factors, and
			// only attack also takes the beyond attack factor. For example, a compose bonus of 0.2
			// and a mark of 0.1 give 1.2 × 0.9 = 1.08.
			float fBonusComposeStat = GC.GetFloat(ValueKey.eMWComposeBonusStat);
			GC.fMWBonusHP = 1f * (1f + fBonusComposeStat) * (1f - GC.GetRelicValue01(RelicKey.eAsceticMark)) * (1f + GC.GetRelicValue01(RelicKey.eAsceticToken1));
			GC.fMWBonusAtk = 1f * (1f + fBonusComposeStat) * (1f - GC.GetRelicValue01(RelicKey.eAsceticMark)) * (1f + GC.GetRelicValue01(RelicKey.eAsceticToken1)) * (1f + GC.GetMWBeyondValue(BeyondTSKey.eTSMWAtk));
			GC.fMWBonusDef = 1f * (1f + fBonusComposeStat) * (1f - GC.GetRelicValue01(RelicKey.eAsceticMark)) * (1f + GC.GetRelicValue01(RelicKey.eAsceticToken1));

			// The same Irea perk multiplies attack here and sets bMWGiveShockOnAttack further
			// down.
			if(GC.CheckMWRebirth(MWRebirthKey.eIreaAttackAddShock)) GC.fMWBonusAtk *= 1f + GC.GetMWRebirthValue(MWRebirthKey.eIreaAttackAddShock);

			GC.fMawangRdcDmg = 1f;

			// The two reductions multiply. For example, 0.2 and 0.1 leave a factor of 0.8 × 0.9 =
			// 0.72.
			GC.fMawangRdcDmg *= (1f - GC.GetRelicValue01(RelicKey.eRdcDmgToMW)) * (1f - GC.GetRelicValue01(RelicKey.eAsceticToken4));
			
			// The full moon necklace's second value lowers monster damage here, while its first
			// value can set hero vulnerability above.
			GC.fMonsterRdcDmg *= (1f - GC.GetRelicValue01(RelicKey.eRdcDmgAllMonster)) * (1f - GC.GetRelicValue02(RelicKey.eFullMoonNecklace));
			
			GC.fUnitBonusDef = GC.GetFloat(ValueKey.eMonsterDEF);
			GC.fUnitBonusDefRate = (1f + GC.GetFloat(ValueKey.eMonsterDEFRate)) * (1f + GC.GetRelicValue02(RelicKey.eTutelarGene));
			// fUnitBonusSpd starts at 1, tailwind rooms add to it in the loop, and the world and
			// beyond factors multiply it after the loop.
			GC.fUnitBonusSpd = 1f;
			// The battle exp bonus is a plain sum of four relic values with no base of 1.
			GC.fBattleUnitExpBonus = GC.GetRelicValue01(RelicKey.eCursedAmber) + GC.GetRelicValue01(RelicKey.eFlawedAmber) 
				+ GC.GetRelicValue01(RelicKey.ePerfectAmber) + GC.GetRelicValue01(RelicKey.eFriendshipSeal);
	
			GC.fShockStunChance = GC.GetRelicValue01(RelicKey.eShockAddStun);

			// fHeroReduceSpd starts at 1 and is left for the frostwind rooms to raise.
			GC.fHeroReduceSpd = 1f;
			GC.fHeroBonusSpd = 1f;
			// The bracketed term is 2 minus the product of the remaining fractions, so each
			// upgrade raises speed with diminishing returns. For example, 0.1 taken twice on the
			// first key with none on the second gives 2 - 0.81 = 1.19. The term never exceeds 2.
			GC.fHeroBonusSpd *= (GC.CheckDifficult(27) ? GC.GetDifficultValue(27) : 1f) 
				* (2f - Mathf.Pow(1f - BData.GetHeroUpgradeData(HeroUpgradeKey.eHUHeroActionSpdInc1).fValue,
					GC.GetHeroUpgradeCount(HeroUpgradeKey.eHUHeroActionSpdInc1)) * Mathf.Pow(1f - BData.GetHeroUpgradeData(HeroUpgradeKey.eHUHeroActionSpdInc2).fValue,
						GC.GetHeroUpgradeCount(HeroUpgradeKey.eHUHeroActionSpdInc2)))
				* (1f - GC.GetWorldValue(WorldKey.eReduceUnitSpd)) * (1f - GC.GetWorldValue(WorldKey.eReduceHeroSpd))
				* (1f - GC.GetRelicValue01(RelicKey.eSwampMonsterCurse)) * (1f - GC.GetRelicValue01(RelicKey.eWallSwampMonster));

			// These start at 1 and receive book, relic and beyond additions or multipliers further
			// down, so the resets must stay before those lines.
			GC.fRechargeManaSpd = 1f;
			GC.fMonGiantBonusAtk = 1f;
			GC.fPoisonHeroDamage = 1f;
			GC.fShockBonusDmg = 1f;
			GC.fHeroBonusAtk = 1f;
			GC.fHeroBonusHP = 1f;
			GC.fMonsterIncPen = 0f;
			// Penetration builds from 0 by adding the difficulty 17 value and the goddess value.
			GC.fMonsterIncPen += GC.CheckDifficult(17) ? GC.GetDifficultValue(17) : 0f;
			GC.fMonsterIncPen += GC.GetGoddessValue01(GoddessType.eGoddessPenetrate);


			GC.fHeroIncPen = 0f;
			// Difficulty 21 gives a fixed 0.3 here, and fixed multipliers of 2.4 on hero HP and
			// 1.6 on hero attack below, without reading its difficulty value.
			GC.fHeroIncPen += GC.CheckDifficult(21) ? 0.3f : 0f;

			// This is a plain multiplier, not 1 minus the product. For example, a value of 0.1
			// taken twice leaves 0.81 of the damage.
			GC.fHeroReduceDmg = Mathf.Pow(1f - BData.GetHeroUpgradeData(HeroUpgradeKey.eHUHeroDamageDown1).fValue, 
					GC.GetHeroUpgradeCount(HeroUpgradeKey.eHUHeroDamageDown1));
			// The second and third damage-down upgrades are kept as separate factors in the same
			// plain form, not combined here.
			GC.fHeroReduceDmg2 = Mathf.Pow(1f - BData.GetHeroUpgradeData(HeroUpgradeKey.eHUHeroDamageDown2).fValue, 
					GC.GetHeroUpgradeCount(HeroUpgradeKey.eHUHeroDamageDown2));
			GC.fHeroReduceDmg3 = Mathf.Pow(1f - BData.GetHeroUpgradeData(HeroUpgradeKey.eHUHeroDamageDown3).fValue, 
					GC.GetHeroUpgradeCount(HeroUpgradeKey.eHUHeroDamageDown3));

			// The extra attack count starts at 0 and takes the goddess amount only when that
			// blessing is chosen.
			GC.nHeroBonusAttackCount = 0;
			if(GC.CheckGoddess(GoddessType.eGoddessHeroAttackCount))
				GC.nHeroBonusAttackCount += GC.GetGoddessValue01ToInt(GoddessType.eGoddessHeroAttackCount);

			GC.fHeroBonusDef = 1f;
			// Difficulty 10 adds its value to the hero defense base of 1.
			GC.fHeroBonusDef += CheckDifficult(10) ? GetDifficultValue(10) : 0f;

			GC.fHeroMoveSpd = 1f;
			// Difficulty 27 fixes move speed at 1.5 times, while for action speed above it uses
			// its difficulty value.
			GC.fHeroMoveSpd *= (GC.CheckDifficult(27) ? 1.5f : 1f) * (1f - GC.GetRelicValue01(RelicKey.eWallSwampMonster));
			GC.fHeroMoveSpd *= 1f + GC.GetGoddessValue01(GoddessType.eGoddessSpeed);

			// These five are reset and then set only by altar and prison rooms in the loop, so
			// with no such room they stay 0.
			GC.nDungeonMaxSoul = 0;
			GC.nDungeonPrisoner = 0;
			GC.fSoulCollectChance = 0f;
			GC.nDungeonVisitGold = 0;
			GC.fJailBreakChance = 0f;

			// Goddess values are turned into whole stack counts with GetGoddessValue01ToInt.
			GC.nMonGainWeakOnHeroDead = GC.GetGoddessValue01ToInt(GoddessType.eGoddessWeakOnDead);
			GC.nMonGainVulnerableOnHeroDead = GC.GetGoddessValue01ToInt(GoddessType.eGoddessVulnerableOnDead);
			GC.nMonGainStunOnHeroDead = GC.GetGoddessValue01ToInt(GoddessType.eGoddessMonStunOnHeroDead);
			GC.nMonGainStiffOnHeroDead = GC.GetGoddessValue01ToInt(GoddessType.eGoddessMonStiffOnHeroDead);
			GC.nHeroGainUndeadOnHeroDead = GC.GetGoddessValue01ToInt(GoddessType.eGoddessHeroDieUndead);
			GC.nHeroGainSwiftOnHeroDead = GC.GetGoddessValue01ToInt(GoddessType.eGoddessHeroDieSwift);


			GC.nHeroGainHateOnAttack = GC.GetGoddessValue01ToInt(GoddessType.eGoddessHateOnAttack);

			GC.nStiffAllOnMWRoomEnter = GC.GetGoddessValue01ToInt(GoddessType.eGoddessStiffOnMWRoom);

			GC.fReduceManaOnHeroDead = GC.GetGoddessValue01(GoddessType.eGoddessHeroDieManaDestroy);

			// The rage-to-armor value comes straight from the relic. The three perk values below
			// are reset to 0 and set only when their perk is owned.
			GC.fMWRageBeArmor = GC.GetRelicValue01(RelicKey.eRageRdcDmg);
			GC.fMWHealOnRage = 0f;
			GC.fMWMoreRageOnFocus = 0f;
			GC.fAtkToRageOnHaste = 0f;
			if(GC.CheckMWRebirth(MWRebirthKey.eEmmaHealOnRage)) GC.fMWHealOnRage = GC.GetMWRebirthValue(MWRebirthKey.eEmmaHealOnRage);
			if(GC.CheckMWRebirth(MWRebirthKey.eEmmaMoreRageOnFocus)) GC.fMWMoreRageOnFocus = GC.GetMWRebirthValue(MWRebirthKey.eEmmaMoreRageOnFocus);
			if(GC.CheckMWRebirth(MWRebirthKey.eTaniaRageOnHaste)) GC.fAtkToRageOnHaste = GC.GetMWRebirthValue(MWRebirthKey.eTaniaRageOnHaste);
			GC.nSeedBeShield = 0;
			// The seed shield count takes the integer form from GetMWRebirthValueToInt.
			if(GC.CheckMWRebirth(MWRebirthKey.eFlorialSeedShield)) GC.nSeedBeShield = GC.GetMWRebirthValueToInt(MWRebirthKey.eFlorialSeedShield);

			GC.nMWAttackTargetPlus = 0;
			// The steel boomerang adds exactly one extra target, whatever its relic value.
			if(GC.CheckRelic(RelicKey.eSteelBoomerang)) GC.nMWAttackTargetPlus++;

			GC.bMWDefPerDLRoomHero = GC.CheckRelic(RelicKey.eDefMWRoomHero);
	
			GC.fHeroDmgOnStun = GC.GetRelicValue01(RelicKey.eHammer);

			GC.bStiffOnShock = GC.CheckMWRebirth(MWRebirthKey.eIreaShockAddImmobilize);

			bShieldReflectShock = GC.CheckMWRebirth(MWRebirthKey.eIreaReflectShockWithShield);

			GC.bMaxDebuffCount = GC.PossibleQuest(QuestType.eMaxDebuffCount);

			nAbsorbAddFocus = GC.GetRelicValue01ToInt(RelicKey.eAbsorbAddFocusOnActive);

			nCharmAddFocus = GC.GetRelicValue01ToInt(RelicKey.eCharmPlusFocus);

			// This method sets the field to 0 and nothing later in it raises it.
			nCharmAddVulnerable = 0;

			nVampAddRage = GC.GetRelicValue01ToInt(RelicKey.eVampPlusRage);

			nAbsorbAddBlock = GC.GetRelicValue01ToInt(RelicKey.eAbsorbAddBlock);

			nBurnReduceDef = GC.GetRelicValue01ToInt(RelicKey.eBurnAddDmgByHP);
			nSlowAddFrostbite = GC.GetRelicValue01ToInt(RelicKey.eSlowIncDmgByStack);
	
			// The previous altar flag is saved so that the minimap is refreshed only when owning
			// an altar actually changes.
			bool bAlter = GC.bHaveAlter;
			// Both flags are cleared before the loop, so they become true only if a room in this
			// call's blueprints is marked.
			GC.bHaveAlter = false;
			GC.bHavePrison = false;
			// The blueprint values are copied into a list so they can be walked by index.
			List<CALMENO.PlayerAreaData> listAreaBlueprint = new List<CALMENO.PlayerAreaData>(current.dictAreaBlueprint.Values);
			// Slots are, in order, fight, function, trap and shrine rooms.
			GC.arrRoomCount = new int[4];
			// Each blueprint is first applied by its room ID, then classified by type through the
			// room table.
			for(int i = 0; i < listAreaBlueprint.Count; i++)
			{
				// Lounge, operation, wind and frostwind rooms add to their totals for each room
				// built. Altar and prison variants instead overwrite their values, so only the
				// last one in dictionary order counts.
				switch(listAreaBlueprint[i].eRoomID)
				{
				//	배틀로비
				case RoomKey.eLounge: GC.fUnitBonusAtk += listAreaBlueprint[i].fValue1;	GC.fUnitBonusDef += listAreaBlueprint[i].fValue2;	break;
				//	작전실
				case RoomKey.eOpertaion: GC.fTrapBonusDmg += listAreaBlueprint[i].fValue1; break;
				//	꽃바람
				case RoomKey.eTailwind: GC.fUnitBonusSpd += listAreaBlueprint[i].fValue1; break;
				// fHeroReduceSpd starts at 1 above and grows with each frostwind room.
				case RoomKey.eFrostwind: GC.fHeroReduceSpd += listAreaBlueprint[i].fValue1; break;
				//	제단
				case RoomKey.eAltar: case RoomKey.eAltarUpg1: case RoomKey.eAltarUpg2: case RoomKey.eAltarUpg3:
					// The cast drops any fraction, so a stored 5.9 gives 5.
					GC.fSoulCollectChance = listAreaBlueprint[i].fValue1; GC.nDungeonMaxSoul = (int)listAreaBlueprint[i].fValue2;
					break;

				//	감옥
				case RoomKey.ePrison: case RoomKey.ePrisonUpg1: case RoomKey.ePrisonUpg2: case RoomKey.ePrisonUpg3:
					GC.nDungeonPrisoner = (int)listAreaBlueprint[i].fValue1; GC.fJailBreakChance = listAreaBlueprint[i].fValue2;
					break;
				// Work prisons set visit gold, while battle and fear prisons set only capacity.
				// The fields a variant does not write keep what an earlier prison in the loop set.
				case RoomKey.ePrisonWork1: case RoomKey.ePrisonWork2:
					GC.nDungeonPrisoner = (int)listAreaBlueprint[i].fValue1; GC.nDungeonVisitGold = (int)listAreaBlueprint[i].fValue2;
					break;
				case RoomKey.ePrisonBattle1: case RoomKey.ePrisonBattle2: GC.nDungeonPrisoner = (int)listAreaBlueprint[i].fValue1; break;
				case RoomKey.ePrisonFear1: case RoomKey.ePrisonFear2: GC.nDungeonPrisoner = (int)listAreaBlueprint[i].fValue1; break;
				}

				// Rooms with no ID, or with an ID missing from the room table, are skipped for the
				// type counts and flags but have already been applied by the switch above.
				if(listAreaBlueprint[i].eRoomID == RoomKey.eNone) continue;
				// The room table is checked with ContainsKey before GetRoom is called for the type
				// and the flags.
				if(!BData.dictRoomKind.ContainsKey(listAreaBlueprint[i].eRoomID)) continue;

				// Room types other than these four are not counted.
				switch(BData.GetRoom(listAreaBlueprint[i].eRoomID).eRoomType)
				{
				case RoomType.eFight: GC.arrRoomCount[0]++; break;
				case RoomType.eFunction: GC.arrRoomCount[1]++; break;
				case RoomType.eTrap: GC.arrRoomCount[2]++; break;
				case RoomType.eShrine: GC.arrRoomCount[3]++; break;
				}

				// A room that is marked as an altar is never also counted as a prison.
				if(BData.GetRoom(listAreaBlueprint[i].eRoomID).bAlter) GC.bHaveAlter = true;
				else if(BData.GetRoom(listAreaBlueprint[i].eRoomID).bPrison) GC.bHavePrison = true;
			}
			// These multipliers come after the room loop, so they read this call's room counts.
			// Index 2 counts trap rooms and index 0 counts fight rooms.
			if(GC.CheckRelic(RelicKey.eBrokenPromise)) GC.fMWBonusAtk *= 1f + (GC.arrRoomCount[1] + GC.arrRoomCount[2]) * GC.GetRelicValue01(RelicKey.eBrokenPromise);
			// The blueprint relic scales defense by the number of trap rooms. For example, 3 trap
			// rooms with a value of 0.05 give 1.15.
			if(GC.CheckRelic(RelicKey.eBluePrint)) GC.fMWBonusDef *= 1f + GC.arrRoomCount[2] * GC.GetRelicValue01(RelicKey.eBluePrint);
			if(GC.CheckRelic(RelicKey.eMawangAtkByTrapCnt)) GC.fMWBonusAtk *= 1f + GC.arrRoomCount[2] * GC.GetRelicValue01(RelicKey.eMawangAtkByTrapCnt);
			if(GC.CheckRelic(RelicKey.eMawangAtkByBattleCnt)) GC.fMWBonusAtk *= 1f + GC.arrRoomCount[0] * GC.GetRelicValue01(RelicKey.eMawangAtkByBattleCnt);
			// The soul pot relic is applied after the loop, so it scales whatever the altar room
			// left, including 0.
			if(GC.CheckRelic(RelicKey.eSoulPot))
				GC.fSoulCollectChance *= 1f - GC.GetRelicValue02(RelicKey.eSoulPot); 
			// The absent-room refresh runs after the flags and counts are rebuilt, so it sees this
			// call's rooms.
			RefreshAbsentRoom();
			// The minimap is refreshed only when the defence page object exists; otherwise this
			// call makes no refresh.
			if(bAlter != GC.bHaveAlter && pageDefence.obj != null) 
				pageDefence.obj.SettingActionMiniMap();
	
			// The rebirth factor is truncated by the cast, and the relic's int value is multiplied
			// by how many of it are owned. For example, a factor of 3.7 gives 3, and a value of 2
			// with 2 copies adds 4, for 7.
			GC.nMaxSoulBonus = (int)GC.GetRebirthStoreFactor(ValueKey.eSaveSoulPro) + GC.GetRelicValue01ToInt(RelicKey.eMaxSoulInc) * GC.GetRelicCount(RelicKey.eMaxSoulInc);
			// This stores an integer-rounded relic value. Zero is treated below as "no scaling".
			GC.fMaxSoulBonusRate = GC.GetRelicValue01ToInt(RelicKey.eSoulPot);

			// The rebirth prisoner bonus applies only when a prison room supplied a capacity, so a
			// dungeon without one stays at 0.
			if(GC.nDungeonPrisoner > 0)
				GC.nDungeonPrisoner += (int)GC.GetRebirthStoreFactor(ValueKey.eSavePrisonerPro);

			// The soul bonus applies only when an altar supplied a capacity, so a dungeon without
			// one stays at 0.
			if(GC.nDungeonMaxSoul > 0)
			{
				GC.nDungeonMaxSoul += GC.nMaxSoulBonus;
				// The flat bonus is added first and the rate is applied after. For example, 10
				// souls plus a bonus of 2 with a rate of 2 gives 24.
				GC.nDungeonMaxSoul = Mathf.RoundToInt(GC.nDungeonMaxSoul * (GC.fMaxSoulBonusRate > 0f ? GC.fMaxSoulBonusRate : 1f));
				uSoul = uSoul;
			}
	
			// The five gene relics each cut the needed exp by multiplying. For example, 0.1 and
			// 0.2 give 0.9 × 0.8 = 0.72.
			GC.fMonNeedExpBonus = (1f - GC.GetRelicValue01(RelicKey.eIncompleteGene)) 
				* (1f - GC.GetRelicValue01(RelicKey.eUpgradeGene)) * (1f - GC.GetRelicValue01(RelicKey.eCompleteGene)) * (1f - GC.GetRelicValue01(RelicKey.eRulerGene)) * (1f - GC.GetRelicValue01(RelicKey.eTutelarGene));

			GC.fSlowTrapBonusDmg = 1f;
			if(GC.CheckRelic(RelicKey.eSlowIncTrapDmg)) GC.fSlowTrapBonusDmg += GC.GetRelicValue01(RelicKey.eSlowIncTrapDmg);

			// The daze effect takes the relic value when owned and fDazeBaseEffect otherwise, and
			// the beyond value then multiplies either one.
			GC.fDazeEffect = GC.CheckRelic(RelicKey.eDazeAddSlow) ? GC.GetRelicValue01(RelicKey.eDazeAddSlow) : GC.fDazeBaseEffect;
			GC.fDazeEffect *= 1f + GC.GetMWBeyondValue(BeyondTSKey.eTSDazeEfficiency);
			// This scales the slowed-speed loss rather than the speed itself. For example, a base
			// of 0.6 with a +0.5 bonus gives 1 - 0.4 * 1.5 = 0.4.
			GC.fSlowMoveSpeedEffect = 1f - (1f - GC.fSlowMoveSpeedBaseEffect) * (1f + GC.GetMWBeyondValue(BeyondTSKey.eTSSlowReduceMoveSpd));

			// Frostbite scales its base effect by 1 plus the beyond value, so a value of 0.5 makes
			// it 1.5 times stronger.
			GC.fFrostbiteEffect = GC.fFrostbiteBaseEffect * (1f + GC.GetMWBeyondValue(BeyondTSKey.eTSFrostbiteEfficiency));
	
			// The absorb HP limit defaults to 0.1 and is replaced by the rebirth value when that
			// perk is owned.
			GC.fAbsorbHPLimit = GC.CheckMWRebirth(MWRebirthKey.eFloriaAbsorbAllMonster) ? GC.GetMWRebirthValue(MWRebirthKey.eFloriaAbsorbAllMonster) : 0.1f;

			GC.fWhipCharmObeyDmgIncPerBetray = 0f;
			if(GC.CheckMWRebirth(MWRebirthKey.eLilithArmorOnMonDead)) GC.fWhipCharmObeyDmgIncPerBetray = GC.GetMWRebirthValue(MWRebirthKey.eLilithArmorOnMonDead);

			// The int-typed perk values take the integer form from GetMWRebirthValueToInt and are
			// 0 without the perk.
			GC.nObeyAddCharm = GC.CheckMWRebirth(MWRebirthKey.eLilithObeyAddCharm) ? GC.GetMWRebirthValueToInt(MWRebirthKey.eLilithObeyAddCharm) : 0;

			GC.fReboundIncAtk = GC.CheckMWRebirth(MWRebirthKey.eFlorialSeedDmg) ? GC.GetMWRebirthValueToInt(MWRebirthKey.eFlorialSeedDmg) : 0;

			GC.fMWSeedChanceOnTrapEnter = GC.CheckMWRebirth(MWRebirthKey.eFloriaSeedByBattleroom) ? GC.GetMWRebirthValue(MWRebirthKey.eFloriaSeedByBattleroom) : 0;

			GC.fThnboltIncDmgPerRecharge = GC.CheckMWRebirth(MWRebirthKey.eIreaShockTrapIncDmg) ? GC.GetMWRebirthValue(MWRebirthKey.eIreaShockTrapIncDmg) : 0f;

			// This flag and the attack multiplier above both come from the same Irea perk.
			GC.bMWGiveShockOnAttack = GC.CheckMWRebirth(MWRebirthKey.eIreaAttackAddShock);
			GC.bMWGivePoisonOnAttack = GC.CheckMWRebirth(MWRebirthKey.eViperAttackAddPoison);

			// The betray chance starts at 0.1 and the relic adds to it, while the confuse chance
			// starts at 0.5 and the relic replaces it.
			GC.fBetrayReverseChance = 0.1f;
			if(GC.CheckRelic(RelicKey.eBetrayIncChance)) GC.fBetrayReverseChance += GC.GetRelicValue01(RelicKey.eBetrayIncChance);
			GC.fConfuseReverseChance = 0.5f;
			if(GC.CheckRelic(RelicKey.eConfusePlus)) GC.fConfuseReverseChance = GC.GetRelicValue01(RelicKey.eConfusePlus);

			GC.bThornsDoubleDmg = GC.CheckRelic(RelicKey.eSteelThorn);
			GC.bThornsTargetArea = GC.CheckRelic(RelicKey.eUnknowRelic21);

			// These four multipliers were reset to 1 above, so read books and other sources add on
			// top of that base.
			GC.fMonGiantBonusAtk += (GC.isBookRead(BookKey.eLifeGoliath) ? GC.GetBookReadValue(BookKey.eLifeGoliath) : 0);

			GC.fPoisonHeroDamage += (GC.isBookRead(BookKey.eMakingPoison) ? GC.GetBookReadValue(BookKey.eMakingPoison) : 0);
			GC.fPoisonHeroDamage += GC.GetMWBeyondValue(BeyondTSKey.eTSPoisonEfficiency);
			// fPoisonMonDamage is computed fresh here rather than from a reset, as 1 minus the
			// enemy poison reduction.
			GC.fPoisonMonDamage = 1f - GC.GetMWBeyondValue(BeyondTSKey.eTSReduceEnemyPoisonEfficiency);

			GC.fShockBonusDmg += (GC.isBookRead(BookKey.ePrincipleOfElectricity) ? GC.GetBookReadValue(BookKey.ePrincipleOfElectricity) : 0);
			GC.fShockBonusDmg += GC.GetRelicValue01(RelicKey.eShockDmgInc);
			GC.fShockBonusDmg += GC.GetMWBeyondValue(BeyondTSKey.eTSShockEfficiency);

			GC.fRechargeManaSpd += (GC.isBookRead(BookKey.eManaUnderstan1) ? GC.GetBookReadValue(BookKey.eManaUnderstan1) : 0);
			GC.fRechargeManaSpd += (GC.isBookRead(BookKey.eManaUnderstan2) ? GC.GetBookReadValue(BookKey.eManaUnderstan2) : 0);
			GC.fRechargeManaSpd += (GC.isBookRead(BookKey.eManaUnderstan3) ? GC.GetBookReadValue(BookKey.eManaUnderstan3) : 0);
			// The books add first and the beyond value then multiplies. For example, three books
			// of 0.1 with a beyond value of 0.5 give 1.3 × 1.5 = 1.95.
			GC.fRechargeManaSpd *= 1f + GC.GetMWBeyondValue(BeyondTSKey.eTSManaRegen);

			// Difficulty 28 grows with the day in 100-day steps through integer division. For
			// example, day 250 gives 1.1^3, about 1.331.
			GC.fHeroBonusHP *= (GC.CheckDifficult(21) ? 2.4f : 1f) * (GC.CheckDifficult(28) ? Mathf.Pow(1.1f, (GC.nDay / 100) + 1) : 1f)
				* (2f - Mathf.Pow(1f - BData.GetHeroUpgradeData(HeroUpgradeKey.eHUHeroHPUp1).fValue, GC.GetHeroUpgradeCount(HeroUpgradeKey.eHUHeroHPUp1))
					* Mathf.Pow(1f - BData.GetHeroUpgradeData(HeroUpgradeKey.eHUHeroHPUp2).fValue, GC.GetHeroUpgradeCount(HeroUpgradeKey.eHUHeroHPUp2))
					* Mathf.Pow(1f - BData.GetHeroUpgradeData(HeroUpgradeKey.eHUHeroHPUp3).fValue, GC.GetHeroUpgradeCount(HeroUpgradeKey.eHUHeroHPUp3)))
				* (1f - (isBookRead(BookKey.eChemiBioWeapon1)?GetBookReadValue(BookKey.eChemiBioWeapon1):0))
				* (1f - (isBookRead(BookKey.eChemiBioWeapon3)?GetBookReadValue(BookKey.eChemiBioWeapon3):0))
				* (1f - GC.GetWorldValue(WorldKey.eReduceUnitHP))
				* (1f + (GC.CheckDifficult(11) ? GC.GetDifficultValue(11) : 0f))
				* (1f + (GC.CheckDifficult(29) ? current.dictHeroUpgrade.Count * GC.GetDifficultValue(29) : 0f)) * (1f - GC.GetWorldValue(WorldKey.eReduceHeroHP));
			// The goddess giant blessing raises hero HP and also sets bHeroBig below.
			if(GC.CheckGoddess(GoddessType.eGoddessGiant))
				GC.fHeroBonusHP *= 1f + GC.GetGoddessValue01(GoddessType.eGoddessGiant);
			// The fallen dragon's first value cuts hero HP here and hero attack below.
			if(GC.CheckRelic(RelicKey.eFallenDragon)) GC.fHeroBonusHP *= 1f - GC.GetRelicValue01(RelicKey.eFallenDragon);

			// Attack follows the same pattern as HP but uses 1.6 for difficulty 21, weapon books 2
			// and 4, and no difficulty 11 or 29 factors.
			GC.fHeroBonusAtk *= (GC.CheckDifficult(21) ? 1.6f : 1f) * (GC.CheckDifficult(28) ? Mathf.Pow(1.1f, (GC.nDay / 100)+1) : 1f)
				* (2f - Mathf.Pow(1f - BData.GetHeroUpgradeData(HeroUpgradeKey.eHUHeroAtkUp1).fValue, GC.GetHeroUpgradeCount(HeroUpgradeKey.eHUHeroAtkUp1)) 
				* Mathf.Pow(1f - BData.GetHeroUpgradeData(HeroUpgradeKey.eHUHeroAtkUp2).fValue, GC.GetHeroUpgradeCount(HeroUpgradeKey.eHUHeroAtkUp2))
				* Mathf.Pow(1f - BData.GetHeroUpgradeData(HeroUpgradeKey.eHUHeroAtkUp3).fValue, GC.GetHeroUpgradeCount(HeroUpgradeKey.eHUHeroAtkUp3)))
				* (1f - (isBookRead(BookKey.eChemiBioWeapon2)?GetBookReadValue(BookKey.eChemiBioWeapon2):0))
				* (1f - (isBookRead(BookKey.eChemiBioWeapon4)?GetBookReadValue(BookKey.eChemiBioWeapon4):0))
				* (1f - GC.GetWorldValue(WorldKey.eReduceUnitAtk))
				* (1f - GC.GetWorldValue(WorldKey.eReduceHeroAtk));
			if(GC.CheckGoddess(GoddessType.eGoddessAttack))
				GC.fHeroBonusAtk *= 1f + GC.GetGoddessValue01(GoddessType.eGoddessAttack);
			if(GC.CheckRelic(RelicKey.eRdcAtkAllHero)) GC.fHeroBonusAtk *= 1f - GC.GetRelicValue01(RelicKey.eRdcAtkAllHero);
			if(GC.CheckRelic(RelicKey.eFallenDragon)) GC.fHeroBonusAtk *= 1f - GC.GetRelicValue01(RelicKey.eFallenDragon);

			// bHeroBig follows the giant blessing alone, while bAllBig is set only by the giant
			// world.
			GC.bHeroBig = GC.CheckGoddess(GoddessType.eGoddessGiant) ? true : false;
			GC.bAllBig = false;
			// The giant world doubles the stats after every other hero and unit multiplier above,
			// except the broken egg relic applied below.
			if(GC.CheckPlayerWorld(WorldKey.eGiantWorld)) 
			{
				GC.bAllBig = true;
				GC.fHeroBonusAtk *= 2f;
				GC.fHeroBonusHP *= 2f;
				GC.fUnitBonusAtkRate *= 2f;
				GC.fUnitBonusHPRate *= 2f;
			}

			// This uses the same diminishing form as the upgrades above. The world reduction and
			// the broken egg relic then scale it further.
			GC.fUnitReduceSpd = 1f - Mathf.Pow(1f - BData.GetHeroUpgradeData(HeroUpgradeKey.eHUMonActionSpdRed1).fValue, 
				GC.GetHeroUpgradeCount(HeroUpgradeKey.eHUMonActionSpdRed1)) * Mathf.Pow(1f - BData.GetHeroUpgradeData(HeroUpgradeKey.eHUMonActionSpdRed2).fValue, 
				GC.GetHeroUpgradeCount(HeroUpgradeKey.eHUMonActionSpdRed2));
			// The world unit-speed reduction scales this as well as the hero action speed above.
			GC.fUnitReduceSpd *= 1f - GC.GetWorldValue(WorldKey.eReduceUnitSpd);

			if(GC.CheckRelic(RelicKey.eBrokenEgg))
			{
				// The broken egg is applied after the giant world doubling, so it scales the
				// doubled rates along with the defense rate and the reduce-speed.
				float f = 1f - GC.GetRelicValue01(RelicKey.eBrokenEgg);
				GC.fUnitBonusHPRate *= f;
				GC.fUnitBonusAtkRate *= f;
				GC.fUnitBonusDefRate *= f;
				GC.fUnitReduceSpd *= f;
			}

			// The world bonus and beyond attack speed multiply the total built from tailwind
			// rooms.
			GC.fUnitBonusSpd *= (1f + GC.GetWorldValue(WorldKey.eBonusMonSpd)) * (1f + GC.GetMWBeyondValue(BeyondTSKey.eTSMonsterASP));
			if(GC.CheckGoddess(GoddessType.eGoddessHeroAttackSpeed))
				GC.fHeroBonusSpd *= 1f + GC.GetGoddessValue01(GoddessType.eGoddessHeroAttackSpeed);

			// Monster rage multiplies the shared doubling by a monster-only doubling, while heroes
			// take only the shared one.
			GC.fBonusBuffRageHero = 1f + GC.GetWorldValue(WorldKey.eDoubleUnitRage);
			GC.fBonusBuffRageMonster = (1f + GC.GetWorldValue(WorldKey.eDoubleUnitRage)) * (1f + GC.GetWorldValue(WorldKey.eMonsterDoubleRage));
			GC.fBonusBuffRegenMonster = 1f + GC.GetWorldValue(WorldKey.eMonsterDoubleRegen);
			GC.fBonusBuffArmorMonster = 1f + GC.GetWorldValue(WorldKey.eMonsterDoubleArmor);

			GC.fBonusBuffBurnHero = 1f + GC.GetWorldValue(WorldKey.eHeroDoubleBurn);
			GC.fBonusBuffPoisonHero = 1f + GC.GetWorldValue(WorldKey.eHeroDoublePoison);
			GC.fBonusBuffCorpseHero = 1f + GC.GetWorldValue(WorldKey.eHeroDoubleCorpsebomb);
			GC.fBonusBuffShockHero = 1f + GC.GetWorldValue(WorldKey.eHeroDoubleShock);

			GC.fMWHealBonus = 1f + GC.GetRelicValue01(RelicKey.eAromaticVinegar);
	
			// The fallen hero tallies, flags and soul gain are reset before the monster loop. The
			// flags can only turn true inside it.
			GC.nHaveFallenHeroCount = 0; 
			GC.nHaveFallenHeroGrades = 0;
			GC.bHeroDoubleBurn = false;
			GC.bHeroDoubleSlow = false;
			GC.bHeroDoublePoison = false;
			GC.bHeroDoubleShock = false;
			GC.bHeroDoubleCorpsebomb = false;
			GC.fGainSoulChanceOnTrapKill = 0f;
			GC.nGainSoulOnTrapKill = 0;
			// Local accumulators gather loop totals so each can be applied once after the loop.
			int skillPlusFallenMiko = 0;
			float fBonusDmgTrapByFallenAlchemist = 0f;

			// The monster values are copied into a list so they can be walked by index.
			List<CALMENO.PlayerMonsterData> listMonster = new List<CALMENO.PlayerMonsterData>(current.dictMonster.Values);
			List<SkillKey> listTempFallenSkill = new List<SkillKey>();
			for(int i = 0; i < listMonster.Count; i++)
			{
				// Grades are summed for each fallen hero, so two grade-3 fallen heroes give 6.
				if(BData.GetUnit(listMonster[i].sID).eUnitType == UnitType.eHeroFallen)
				{
					GC.nHaveFallenHeroCount++;
					GC.nHaveFallenHeroGrades += BData.GetUnit(listMonster[i].sID).byGrade;
				}

				// The list is reused for each monster and cleared first, so skills from the
				// previous monster are not carried over.
				listTempFallenSkill.Clear();

				// A monster's own skills and its first equipment skills share one list, so a skill
				// in both appears twice, but each Contains check still counts it only once for
				// that monster.
				listTempFallenSkill.AddRange(listMonster[i].listSkill);
				// Only the first equipment slot contributes skills.
				if(listMonster[i].listEquipment.Count > 0)
					listTempFallenSkill.AddRange(listMonster[i].listEquipment[0].listSkill);
				
				// Only monsters placed in a battle area, meaning uBattleArea is not zero, grant
				// fallen-hero skill effects. They are still counted toward the fallen-hero totals
				// above either way.
				if(listMonster[i].uBattleArea != 0)
				{
					// Each deployed monster with the skill adds the skill table value once.
					if(listTempFallenSkill.Contains(SkillKey.eFallenAlchemist))
						fBonusDmgTrapByFallenAlchemist += BData.GetSkill(SkillKey.eFallenAlchemist).fValue01;

					if(listTempFallenSkill.Contains(SkillKey.eFallenEliteAlchemist))
						GC.fTrapDmgToPoison += BData.GetSkill(SkillKey.eFallenEliteAlchemist).fValue01;

					// The valkyrie, crow and reaper each add one per deployed monster that has the
					// skill.
					if(listTempFallenSkill.Contains(SkillKey.eFallenValkyrie)) GC.nCorruptOnTrap++;
					// Each deployed fallen elite miko adds the curse amount and one more stack
					// toward the soul-gain total below.
					if(listTempFallenSkill.Contains(SkillKey.eFallenEliteMiko)) GC.nCurseWeakVulnerableOnTrap += BData.GetSkill(SkillKey.eFallenEliteMiko).arrBuffValue[0];

					if(listTempFallenSkill.Contains(SkillKey.eDeathCrow)) GC.nHateOnSoulCollect++;
					if(listTempFallenSkill.Contains(SkillKey.eSoulReaper)) GC.nHateTrapOnSoulCollect++;

					// The elemental flags only turn true, so any one deployed monster with the
					// skill is enough.
					if(listTempFallenSkill.Contains(SkillKey.eFireGreatElemental)) GC.bHeroDoubleBurn = true;
					if(listTempFallenSkill.Contains(SkillKey.eWaterGreatElemental)) GC.bHeroDoubleSlow = true;
					if(listTempFallenSkill.Contains(SkillKey.eNatureGreatElemental)) GC.bHeroDoublePoison = true;
					if(listTempFallenSkill.Contains(SkillKey.eLightGreatElemental)) GC.bHeroDoubleShock = true;
					if(listTempFallenSkill.Contains(SkillKey.eDarkGreatElemental)) GC.bHeroDoubleCorpsebomb = true;
					if(listTempFallenSkill.Contains(SkillKey.eFallenEliteMiko)) skillPlusFallenMiko++;
				}
			}
			// The alchemist bonuses are added together across monsters, then applied once as a
			// single multiplier. For example, two bonuses of 0.2 give ×1.4, not ×1.44.
			if(fBonusDmgTrapByFallenAlchemist > 0)
				GC.fTrapBonusDmgRate *= 1f + fBonusDmgTrapByFallenAlchemist;

			if(skillPlusFallenMiko > 0)
			{
				// The chance is the skill's flat first value however many mikos are deployed, and
				// only the soul amount below grows with the count.
				GC.fGainSoulChanceOnTrapKill = BData.GetSkill(SkillKey.eFallenEliteMiko).fValue01;
				// The soul gain scales with the number of deployed fallen elite mikos and rounds
				// up. For example, 0.5 per miko with 3 mikos gives 2.
				GC.nGainSoulOnTrapKill = Mathf.CeilToInt(BData.GetSkill(SkillKey.eFallenEliteMiko).fValue02 * skillPlusFallenMiko);
			}
	
			// HP is clamped last so the stored defender HP never exceeds the maximum that follows
			// from the current stats.
			if(GC.current.fMWHP > GC.statMW.fCalcHP) GC.current.fMWHP = GC.statMW.fCalcHP;
		}
	}
