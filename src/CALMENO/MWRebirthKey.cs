/*
 * Numbers the rebirth keys for each character from 0 upward after eNone at -1, grouped under the
 * existing comments. Seven characters each hold a block of ten and later a block of five, while
 * the last two hold single blocks of fifteen. Within a block the values are consecutive, so a
 * key's offset in its block is fixed by declaration order.
 */
namespace CALMENO
{
    public enum MWRebirthKey
    {
        eNone = -1,
        //릴리스
        eLilithUnlockWhip,
        /// <summary>
        /// Because the first member after eNone is 0, the seven ten-member blocks start at 10 times
        /// their position: 0, 10, 20 and so on up to 60. eTaniaUnlockIgnite, in the fifth block, is
        /// therefore 40.
        /// </summary>
        eLilithWhipHaste,
        eLilithUnlockCharm,
        eLilithWhipCharm,
        eLilithSuccubus,
        eLilithUnlockLove,
        eLilithWhipTwo,
        eLilithCharmHeal,
        eLilithSuccubus2,
        /// <summary>
        /// Each ten-member block ends with its MWRoom key at offset 9, here value 9. The same
        /// offset holds in the fifteen-member blocks, giving eIreaMWRoomBlind 114 and
        /// eViperMWRoomStiff 129.
        /// </summary>
        eLilithMWRoomCharm,
        //엘리자베스
        eElizabethUnlockBite,
        eElizabethBiteWeak,
        eElizabethUnlockBatswarm,
        eElizabethBiteVampDmg,
        eElizabethVampire,
        eElizabethUnlockBloodlord,
        eElizabethVampRage,
        eElizabethBloodlordVamp,
        eElizabethVampire2,
        eElizabethMWRoomVamp,
        //레베카
        eRebeccaUnlockDarkbolt,
        eRebeccaDkbtVulnerable,
        eRebeccaUnlockScream,
        eRebeccaScrVulnerable,
        eRebeccaReaper,
        eRebeccaUnlockLifeDeath,
        eRebeccaFearCorpsebomb,
        eRebeccaUndead,
        eRebeccaRich,
        eRebeccaMWRoomFear,
        //에마
        eEmmaUnlockSplit,
        eEmmaSplitRage,
        eEmmaUnlockShout,
        eEmmaSplitDmg2,
        eEmmaMino,
        eEmmaUnlockRagebomb,
        eEmmaSplitVulnerable,
        eEmmaRagebombArmor,
        eEmmaMino2,
        eEmmaMWRoomStun,
        //타니아
        eTaniaUnlockIgnite,
        eTaniaIgniteBurn,
        eTaniaUnlockBurning,
        eTaniaGiveHaste,
        eTaniaPhoenix,
        eTaniaUnlockLivingbomb,
        eTaniaHasteDmg2,
        eTaniaHasteFocus,
        eTaniaIfrit,
        eTaniaMWRoomHaste,
        //플로리아
        eFlorialUnlockDrain,
        eFlorialDrainSeed,
        eFlorialUnlockNature,
        eFlorialSeedShield,
        eFlorialNymph,
        eFlorialUnlockPurify,
        eFlorialSeedDmg,
        eFlorialPurifySeed,
        eFlorialEnt,
        eFlorialMWRoomSeed,
        //마이엘
        eMaryelleUnlockFrostBolt,
        eMaryelleFrostBoltHaste,
        eMaryelleUnlockCrushingWave,
        eMaryelleCrushingWaveMWLV,
        eMaryelleIceGolem,
        eMaryelleUnlockTidalWave,
        eMaryelleTidalWaveDbfRemove,
        eMaryelleTidalWaveMonHpMax,
        eMaryelleIceGolem2,
        eMaryelleMWRoomEvade,
        //릴리스2
        eLilithUnlockObey,
        eLilithCharmAddDamage,
        eLilithCharmAddVulnerable,
        eLilithArmorOnMonDead,
        eLilithObeyAddCharm,
        //엘리자베스2
        eElizabethUnlockBloodflow,
        eElizabethVampArmor,
        eElizabethPreventVampRdc,
        eElizabethBatswarmDmgByVamp,
        eElizabethBloodflowNoCost,
        //레베카2
        eRebeccaUnlockDecay,
        eRebeccaUndeadOnMonDead,
        eRebeccaDarboltDmgByUndead,
        eRebeccaCorpsebombExpand,
        eRebeccaDecayIncDmg,
        //에마2
        eEmmaUnlockEncourage,
        eEmmaRageOnMonDead,
        eEmmaHealOnRage,
        eEmmaMoreRageOnFocus,
        eEmmaEncourageToMon,
        //타니아2
        eTaniaUnlockCombust,
        eTaniaRageOnHaste,
        eTaniaIncSpeedByHaste,
        eTaniaBurnByTrapDmg,
        eTaniaCombustMoreBurn,
        //플로리아2
        eFloriaUnlockHarvest,
        eFloriaAbsorbAllMonster,
        eFloriaSeedByBattleroom,
        eFloriaBetterAbsorb,
        eFloriaSeedOnMonDead,
        //마이엘2
        eMaryelleUnlockSpindrift,
        eMaryelleFrostboltStun,
        eMaryelleDazeAddWeak,
        eMaryelleFrostboltIncDmgBySlow,
        eMaryelleSpindriftRepeat,
        //이레아
        eIreaUnlockThunderbolt,
        eIreaThunderboltAddStun,
        eIreaUnlockBlindingFlash,
        eIreaThunderboltConsumeSlow,
        eIreaReflectShockWithShield,
        eIreaUnlockElectricCharge,
        eIreaBlindingFlashAddShock,
        eIreaShockAddImmobilize,
        eIreaBlindingFlashConsumeSlow,
        eIreaMWRoomBlind,
        eIreaUnlockThunderBranding,
        eIreaShockTrapIncDmg,
        eIreaAttackAddShock,
        eIreaShockToNearOnDead,
        eIreaThunderBrandingAddStun,
        //바이퍼
        eViperUnlockVenomFang,
        eViperGainHateOnVenomKill,
        eViperUnlockInfect,
        eViperInfectAddVulnerable,
        eViperGhoulGirl,
        eViperUnlockSnakeTrap,
        eViperVenomFangAddTarget,
        eViperSnakeTrapAddDaze,
        eViperMedusaGirl,
        eViperMWRoomStiff,
        eViperUnlockGaze,
        eViperGainRegenOnKillPoison,
        eViperAttackAddPoison,
        eViperPoisonIgnoreImmune,
        eViperGazeStiffAllEnemies
    }
}
