/*
 * Models one combat unit, hero or monster, in a room-based dungeon battle. SetUnit builds its
 * skill list, the factors derived from those skills, its base stats and its starting buffs; Update
 * then runs a state machine that walks waypoints, fights inside a room on an attack timer, or
 * plays a death animation. Buffs are stack counts in arrUnitBuff indexed by BuffKey, mirrored by
 * listUnitBuff; after setup, changes in this class go through AddBuff, ReduceBuff or the Remove
 * methods, which raise bBuffChanged. A hit is scaled by CalcGiveDamage on the attacker and
 * CalcTakeDamage on the receiver, then applied by SetDamage through shields, armor and revival
 * rules. LateUpdate flushes the per-frame dirty flags once per frame, recomputing stats, redrawing
 * the HP bar and showing batched damage text, while global tuning comes from GC, tables from BData
 * and reports go to pageDefence.obj.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// State is protected and SetUnit, SetDamage, Update and OnStateChanged are virtual, so subclasses
/// can extend setup, damage intake and state transitions while reusing the buff and stat
/// bookkeeping below.
/// </summary>
public class Unit : MonoBehaviour
{
    /// <summary>
    /// Both are recomputed in SetUnit: bBoss is true only for a boss that is not the dark-road
    /// unit, and bGiant comes from global giant modes or from giant rooms for monsters.
    /// </summary>
    protected bool bBoss = false;
    protected bool bGiant = false;

    /// <summary>
    /// sID keys the static unit table in BData; uID finds the player's saved monster data, and when
    /// GC.GetPlayerMonster finds nothing for it the unit falls back to the table's start skills.
    /// </summary>
    protected short sID = 0;
    protected long uID = 0L;
    protected byte byGrade = 0;
    /// <summary>
    /// fUnitHP is written through the fCurrentHP setter except in SetUnit, so it stays within 0 and
    /// fUnitMaxHP; fCurrentHpRate is only a cached display ratio, refreshed in LateUpdate for the
    /// HP bar.
    /// </summary>
    protected float fUnitHP = 0f;
    protected float fUnitMaxHP = 0f;
    protected float fCurrentHpRate = 1f;

    /// <summary>
    /// The base values come from the stat block built by GetStat; RefreshStat sets the calculated
    /// values to base plus the eAttack or eDefence stack and then applies Weak, Feeble, Rebound and
    /// Peace, and CalcGiveDamage and CalcTakeDamage read only the calculated ones.
    /// </summary>
    protected float fBaseAtk = 0f;
    protected float fCalcAtk = 0f;
    protected float fBaseDef = 0f;
    protected float fCalcDef = 0f;

    /// <summary>
    /// fAttackSpeed is 100 times fAspBonus, and fAttackTimer accumulates frame time in UpdateBattle
    /// until it reaches fAttackCycle.
    /// </summary>
    protected float fAttackSpeed = 0f;
    protected float fAttackTimer = 0f;
    /// <summary>
    /// Fraction of an incoming hit that ignores defence; CalcTakeDamage reads the receiving unit's
    /// own value, set in SetUnit from the side-wide GC value plus two skills.
    /// </summary>
    protected float fDmgPen = 0f;
    protected int nUnitLevel = 1;

    /// <summary>
    /// fAttackCycle is seconds between actions, 200 / (100 + fAttackSpeed): fAspBonus 1 gives speed
    /// 100 and a cycle of 1 s, fAspBonus 2 gives 200 / 300 = about 0.67 s. The initial 2 holds only
    /// until the first RefreshAttackCycle.
    /// </summary>
    protected float fAspBonus = 1f;
    protected float fAttackCycle = 2f;

    /// <summary>
    /// fBaseMoveSpeed is copied from GC in GetStat; fMoveSpeed is rebuilt from it in RefreshStat
    /// and scaled by Slow, and UpdateMoving multiplies waypoint progress by it.
    /// </summary>
    protected float fBaseMoveSpeed = 1f;
    protected float fMoveSpeed = 1f;

    /// <summary>
    /// Per-skill chance checked once per attack tick in UpdateBattle; SetUnit resets it to 0.1 plus
    /// a GC bonus for non-heroes.
    /// </summary>
    protected float fActiveSkillChance = 0.1f;

    /// <summary>
    /// Multiplier on area damage taken, 1 minus the Feint skill value; CalcTakeDamage applies it
    /// only when it is below 1.
    /// </summary>
    protected float fTakeAreaDmgReduce = 1f;

    /// <summary>
    /// Damage added per Rage stack against the opposite side; SetUnit starts it at 1, adds 1 per
    /// rage skill and scales it by side-wide efficiency values.
    /// </summary>
    protected float fRageBonus = 1f;
    /// <summary>
    /// Extra damage fraction while this unit holds Undead, used as (1 + value); SetUnit sets it
    /// from a skill, so without that skill it is 0 and the branch does nothing.
    /// </summary>
    protected float fUndeadBonusDmg = 1f;

    /// <summary>
    /// Multiplier for the first hit on a new target, applied only when above 1; SetUnit overwrites
    /// it with a raw skill value, so 0 without the skill.
    /// </summary>
    protected float fFirstMetBonusDmg = 1f;
    /// <summary>
    /// fHealBonus scales received heals, fTakeDmg scales damage received near the end of
    /// CalcTakeDamage, and fAbsorbHPLimit is the share of max HP an Absorb stack lets through in
    /// one hit.
    /// </summary>
    protected float fHealBonus = 1f;
    protected float fTakeDmg = 1f;
    protected float fAbsorbHPLimit = 0.1f;

    /// <summary>
    /// Full multipliers (1 means no effect) applied in CalcGiveDamage when the target carries the
    /// matching debuff; each is gated on being above 1, so the default of 1 skips the branch.
    /// </summary>
    protected float fTargetDazeBonusDmg = 1f;
    protected float fTargetFearBonusDmg = 1f;
    protected float fTargetBlindBonusDmg = 1f;
    protected float fTargetSlowBonusDmg = 1f;
    protected float fTargetCharmBonusDmg = 1f;
    protected float fTargetUndeadBonusDmg = 1f;
    protected float fTargetBetrayBonusDmg = 1f;
    protected float fTargetConfuseBonusDmg = 1f;
    protected float fTargetCorruptBonusDmg = 1f;
    /// <summary>
    /// Per-Corrupt-stack bonus on the target: 0.01 by default, 0.02 with the FallenPaladin skill,
    /// so 10 Corrupt stacks give x1.1 or x1.2.
    /// </summary>
    protected float fTargetCorruptBonusDmgPerStack = 0.1f;

    /// <summary>
    /// Owned by the defender: CalcGiveDamage reads them from the target and multiplies when the
    /// attacker carries the named state, so a value of 0.7 cuts damage from a feared attacker by
    /// 30%; 1 means no reduction.
    /// </summary>
    protected float fDmgRdcFromFear = 1f;
    protected float fDmgRdcFromSlow = 1f;
    protected float fDmgRdcFromBurn = 1f;
    protected float fDmgRdcFromUndead = 1f;
    protected float fDmgRdcFromSlowOrDaze = 1f;
    protected float fDmgRdcFromCorrupt = 1f;
    protected float fDmgRdcFromMawang = 1f;

    /// <summary>
    /// Amount each skill cooldown drops per finished action in OnUnitEndAction; 2 with the Veteran
    /// skill, otherwise 1.
    /// </summary>
    protected int nCooldownCounter = 1;

    public BoxCollider boxCollider;
    /// <summary>
    /// listUnitSkill holds every skill the unit has, without duplicates; listActiveSkill is the
    /// attack-type subset that UpdateBattle rolls for on each action.
    /// </summary>
    protected List<CALMENO.SkillKey> listUnitSkill = new List<CALMENO.SkillKey>();
    protected List<CALMENO.SkillKey> listActiveSkill = new List<CALMENO.SkillKey>();
    /// <summary>
    /// fBattleTime counts seconds in the current fight and fBattleTimer is the random 15 to 30 s
    /// limit set on entering eBattle; reaching the limit makes UpdateBattle report leaving the
    /// fight.
    /// </summary>
    public float fBattleTime = 0f;
    protected float fBattleTimer = 0f;
    /// <summary>
    /// Looked up in the BData unit table on every read, so it always reflects the current sID.
    /// </summary>
    public CALMENO.UnitType eUnitType
    {
        get
        {
            return BData.GetUnit(sID).eUnitType;
        }
    }

    public float fFixMaxHP
    {
        get
        {
            return fUnitMaxHP;
        }
    }

    public float fFixAtk
    {
        get
        {
            return fCalcAtk;
        }
    }

    public float fFixDef
    {
        get
        {
            return fCalcDef;
        }
    }

    /// <summary>
    /// The setter clamps to [0, fUnitMaxHP] and marks the HP bar dirty: with max HP 100, writing
    /// 130 stores 100 and writing -5 stores 0.
    /// </summary>
    public float fCurrentHP
    {
        get { return fUnitHP; }
        set
        {
            fUnitHP = Mathf.Clamp(value, 0, fUnitMaxHP);
            bHPChanged = true;
        }
    }

    /// <summary>
    /// True at zero HP, which also holds between a lethal hit and the revive checks inside
    /// SetDamage.
    /// </summary>
    public bool isDead
    {
        get
        {
            return fCurrentHP <= 0f;
        }
    }

    /// <summary>
    /// eFindPath is transient: OnStateChanged picks the next area and switches straight to eMoving;
    /// eStart does the same after queuing a start position.
    /// </summary>
    public enum State
    {
        eNone,

        eStart,
        eMoving,
        eFindPath,
        eIdle,
        eBattle,
        eDead,
    }

    public State eState;

    public Unit lastDealTarget;

    /// <summary>
    /// Side flags from the unit table and SetUnit: heroes and monsters are told apart by these, and
    /// bMWFlag marks the dark-road unit that the isMW property reports.
    /// </summary>
    protected bool bHeroFlag = false;
    protected bool bMWFlag = false;
    protected bool bMonsterFlag = false;
    protected bool bSelectHero = false;
    /// <summary>
    /// bNoMiss, bTrueDmg and bImmortal come from skills in SetUnit; bImmortal makes lethal damage
    /// and SetExecuted leave the unit at 1 HP instead of dying.
    /// </summary>
    protected bool bNoMiss = false;
    protected bool bTrueDmg = false;
    protected bool bImmortal = false;
    public bool bIgnoreAreaTarget = false;
    /// <summary>
    /// The fields from here on are factors copied from skill values in SetUnit, so a unit without
    /// the skill holds 0 or false and the matching branch in the damage and buff code is skipped.
    /// </summary>
    protected float fArmorToDmg = 0f;
    protected float fCurrentLifeToDmg = 0f;
    protected float fDebuffBonusDmg = 0f;
    protected float fFirstMetBonusDmgHasteStack = 0f;
    protected float fReboundBonusDmgPerStack = 0f;
    public float fRescueChance = 0f;
    public float fAttackStiffChance = 0f;
    public float nAttackStiffAmount = 0f;
    public float fCurrentLifeToPoison = 0f;
    public float fBurnToDmgArea = 0f;
    public float fPoisonToDmgArea = 0f;
    public int nTrapevadeToAllOnTrapKilled = 0;
    public int nEvadeToAllOnKilled = 0;
    public float fHealByLostHPRateOnHeroEnter = 0f;
    protected float fSamuraiCritChance = 0f;
    protected float fSamuraiLifeDmgRate = 0f;
    public float fExecuteChance = 0f;
    protected float fFallenSamuraiCritChance = 0f;
    protected float fFallenSamuraiBonusDmg = 0f;
    protected float fFallenSamuraiUndeadDmgPerStack = 0f;
    protected float fAbsorbGenerateArmor = 0f;
    protected float fTakeDmgToRegen = 0f;
    protected float fTakeDmgToThorns = 0f;
    protected int nFearToUndead = 0;
    public float fTakeDmgToShockRoomEnemies = 0f;
    public int nHateOnKill = 0;
    public int nImmuneOnDamaged = 0;
    protected float fTargetImmuneBonusDmgPerStack = 0f;
    protected float fTargetSlowBonusDmgPerStack = 0f;
    protected float fTargetVulnerableDmgPerStack = 0f;
    protected float fTargetCurseBonusDmgPerStack = 0f;
    protected float fTargetCurrentLifeToDmg = 0f;
    protected float fTargetCurrentLifeToDmgFirstMet = 0f;
    public int nTargetCorruptOnDealDaze = 0;
    public int nTargetCurseOnDeal = 0;
    public int nTargetRdcImmuneOnDeal = 0;
    public int nTargetRdcBlindOnDeal = 0;
    public int nTargetRdcUndeadOnDeal = 0;
    public int nTargetCorruptFromBlockAndFocus = 0;
    public float fTargetConfuseChanceOnDeal = 0f;
    public float fTargetCharmChanceOnDeal = 0f;
    protected bool bDoubleDmgConfuseOrStun = false;
    protected bool bDoubleDmgConfuse = false;
    protected bool bDoubleDmgHalfLife = false;
    protected bool bDoubleDmgHateStack = false;
    protected bool bRegenToDoubleArmor = false;
    protected bool bRageAddVamp = false;
    protected bool bAspFixToOne = false;
    public bool bConsumeUndeadOnDeal = false;
    public bool bConsumeUndead = false;
    public bool bRemoveArmorOnDeal = false;
    public int nShieldOnHeal = 0;
    protected float fDmgIncPerBlind = 0f;
    /// <summary>
    /// Extra reduction applied by ReduceBuff: the float fields are added to its rate and the int
    /// fields are added as flat stacks, debuffs for heroes and buffs for monsters.
    /// </summary>
    protected float fBuffReduceMore = 0f;
    protected float fDebuffReduceMore = 0f;
    protected int nBuffReduceMore = 0;
    protected int nDebuffReduceMore = 0;
    public int nGainHateImortalRageOnUndead = 0;
    public int nStunToAttacker = 0;
    public int nStiffToAttacker = 0;
    public int nEntagleToAttacker = 0;
    public int nTargetPlusOnAttack = 0;
    public int nAttackRepeatBonus = 0;
    public int nAttackTargetBonus = 0;
    public int nStiffToVisitor = 0;
    public float fBurnVatkToAttacker = 0f;
    public float fBonusDmgGunner = 0f;
    public float fBonusDmgFallenGunner = 0f;
    public int nGainHasteOnDealBurn = 0;
    public bool bFiregolem = false;
    public bool bEqDarkSeeker = false;
    public bool bEqDeathGrip = false;
    public bool bFallenEliteGuard = false;
    public bool bFallenEliteVillager = false;
    public bool bFallenElitePaladin = false;
    public bool bFallenBlackknight = false;
    public bool bFallenBiologist = false;
    public bool bFallenEskimo = false;
    public bool bFallenDancer = false;
    public bool bAlchemist = false;
    public bool bEliteAlchemist = false;
    public bool bEliteHeavyGunner = false;
    public bool bFallenHeavyGunner = false;
    public bool bFallenEliteHeavyGunner = false;
    public bool bDoubleShockOnVulnerable = false;
    public bool bBlaster = false;
    public bool bDeathBringer = false;
    public bool bFallenGemMage = false;
    public bool bFallenBlaster = false;
    public bool bObeyOnAttackBetray = false;
    protected int nGainShieldInsteadFear = 0;
    public float fBSPCChangeToArmorChance = 0f;
    public float fBSPCChangeToRageRate = 0f;
    /// <summary>
    /// Multipliers AddBuff applies to positive additions of each buff type, only when above 1; for
    /// heroes Rage, Regen and Armor use side-wide values and the rest use 1.
    /// </summary>
    protected float fBonusBuffRage = 0f;
    protected float fBonusBuffRegen = 0f;
    protected float fBonusBuffArmor = 0f;
    protected float fBonusBuffBurn = 0f;
    protected float fBonusBuffPoison = 0f;
    protected float fBonusBuffCorpse = 0f;
    protected float fBonusBuffShock = 0f;

    /// <summary>
    /// Maps an incoming buff type to a replacement; an existing mapping is overwritten. If the new
    /// pair is the reverse of an existing one, both are removed: adding Poison to Regen while Regen
    /// to Poison exists leaves neither converting.
    /// </summary>
    public void AddReplaceBuff(CALMENO.BuffKey eFrom, CALMENO.BuffKey eTo)
    {
        if (!dictReplaceBuff.ContainsKey(eFrom))
        {
            dictReplaceBuff.Add(eFrom, eTo);
        }
        else
        {
            dictReplaceBuff[eFrom] = eTo;
        }

        if (dictReplaceBuff.ContainsKey(eTo) && dictReplaceBuff[eTo] == eFrom)
        {
            dictReplaceBuff.Remove(eTo);
            dictReplaceBuff.Remove(eFrom);
        }
    }

    /// <summary>
    /// Builds the attacker-side value: skill base damage plus calculated attack, then flat
    /// additions, then a long chain of multipliers, then flat additions from current life that are
    /// not scaled. Flat bonuses before the multipliers are scaled by them: skill 10 plus attack 20
    /// is 30, 5 Rage stacks at fRageBonus 1 against an enemy make 35, and Berserk doubles that to
    /// 70. It also rolls random crits, can set bConsumeUndead and records the target as met, so
    /// first-hit bonuses apply once per target.
    /// </summary>
    public float CalcGiveDamage(CALMENO.SkillKey eSkill = CALMENO.SkillKey.eNone, Unit target = null)
    {
        float fDmg = BData.GetSkill(eSkill).fDamage + fFixAtk;
        
        // Applies only when a hero hits another hero.
        if (target.isHero && isHero)
        {
            fDmg *= GC.fHeroToHeroDmg;
        }

        // Monsters turn Vamp stacks into flat damage when the side-wide factor is set.
        if (!isHero && GC.fVampToDamage > 0f && CheckBuff(CALMENO.BuffKey.eVamp))
        {
            fDmg += GetBuffStack(CALMENO.BuffKey.eVamp) * GC.fVampToDamage;
        }

        // Rage counts only against the opposite side, so a unit hitting an ally gets no Rage
        // bonus.
        if (isHero != target.isHero)
        {
            fDmg += GetBuffStack(CALMENO.BuffKey.eRage) * fRageBonus;
        }

        // Bloodlust adds the Vamp stack count, not its own stack count.
        if (CheckBuff(CALMENO.BuffKey.eBloodlust))
        {
            fDmg += GetBuffStack(CALMENO.BuffKey.eVamp);
        }

        if (eSkill.Equals(CALMENO.SkillKey.eShieldBash))
        {
            fDmg += GetBuffStack(CALMENO.BuffKey.eArmor) * GetSkillValue01(CALMENO.SkillKey.eShieldBash);
        }

        if ((eSkill == CALMENO.SkillKey.eEngineer) && target.CheckBuff(CALMENO.BuffKey.eArmor))
        {
            fDmg += target.GetBuffStack(CALMENO.BuffKey.eArmor);
        }

        // Armor-to-damage conversion applies to basic attacks only.
        if (fArmorToDmg > 0 && CheckBuff(CALMENO.BuffKey.eArmor) && (eSkill == CALMENO.SkillKey.eAttack))
        {
            fDmg += GetBuffStack(CALMENO.BuffKey.eArmor) * fArmorToDmg;
        }

        if (fCurrentLifeToDmg > 0)
        {
            fDmg += fCurrentHP * fCurrentLifeToDmg;
        }

        if (!isHero && GC.fRegenAddDmg > 0f)
        {
            if (CheckBuff(CALMENO.BuffKey.eRegen))
            {
                fDmg += GetBuffStack(CALMENO.BuffKey.eRegen) * GC.fRegenAddDmg;
            }
        }

        // Multiplies by one step per debuff on the target: fDebuffBonusDmg 0.1 with 3 debuffs
        // gives x1.3.
        if (fDebuffBonusDmg > 0)
        {
            int nDebuffCount = 0;
            for (int i = 0; i < target.listUnitBuff.Count; i++)
            {
                if (BData.IsDebuff(target.listUnitBuff[i]))
                {
                    nDebuffCount++;
                }
            }
            fDmg *= (1 + fDebuffBonusDmg * nDebuffCount);
        }

        // Besides boosting the hit, flags that OnAttack should spend one Undead stack; the flag
        // stays set until SetUnit resets it.
        if (fUndeadBonusDmg > 0f)
        {
            if (CheckBuff(CALMENO.BuffKey.eUndead))
            {
                fDmg *= (1f + fUndeadBonusDmg);
                bConsumeUndead = true;
            }
        }

        if (fReboundBonusDmgPerStack > 0f)
        {
            if (CheckBuff(CALMENO.BuffKey.eRebound))
            {
                fDmg *= (1f + GetBuffStack(CALMENO.BuffKey.eRebound) * fReboundBonusDmgPerStack);
            }
        }

        // One percent per Undead stack, raised for monsters by the side-wide efficiency: 20 Undead
        // stacks on a hero give x1.2, and with efficiency 0.5 a monster gets x1.3.
        if (CheckBuff(CALMENO.BuffKey.eImmortalRage))
        {
            fDmg *= (1f + GetBuffStack(CALMENO.BuffKey.eUndead) * 0.01f * (isHero ? 1f : 1f + GC.fImmortalRageEfficiency));
        }

        if (fTargetBlindBonusDmg > 0 && target.CheckBuff(CALMENO.BuffKey.eBlind))
        {
            fDmg *= (1f + fTargetBlindBonusDmg);
        }

        if (!isHero)
        {
            if (GC.fMonsterFullLifeBonusDmg > 0 && fCurrentHP >= fFixMaxHP)
            {
                fDmg *= (1f + GC.fMonsterFullLifeBonusDmg);
            }

            // The threshold is an absolute 10 HP, not a share of max HP.
            if (GC.fMonsterDeadlyBonusDmg > 0 && fCurrentHP <= 10)
            {
                fDmg *= (1f + GC.fMonsterDeadlyBonusDmg);
            }
        }

        // Focus boosts monsters by a GC factor but lowers hero damage to 75%.
        if (CheckBuff(CALMENO.BuffKey.eFocus))
        {
            fDmg *= (!isHero ? GC.fMonsterFocusBonusDmg : 0.75f);
        }

        if (CheckBuff(CALMENO.BuffKey.eBerserk))
        {
            fDmg *= 2f;
        }

        if (CheckBuff(CALMENO.BuffKey.eObey))
        {
            if (isHero)
            {
                fDmg *= (isHero == target.isHero ? GC.fHeroObeyTeamDmg : GC.fHeroObeyEnemyDmg);
            }
            else
            {
                fDmg *= (isHero == target.isHero ? 1.5f : 0.7f);
            }
        }

        // Betray boosts only hits on the attacker's own side, 15% per stack: 4 stacks give x1.6.
        if (CheckBuff(CALMENO.BuffKey.eBetray))
        {
            if (isHero == target.isHero)
            {
                fDmg *= (1f + GetBuffStack(CALMENO.BuffKey.eBetray) * 0.15f);
            }
        }

        if (CheckBuff(CALMENO.BuffKey.eHate))
        {
            fDmg *= (1f + GetBuffStack(CALMENO.BuffKey.eHate) * 0.01f);
        }

        if (eSkill.Equals(CALMENO.SkillKey.eDeathknight))
        {
            if (CheckBuff(CALMENO.BuffKey.eUndead))
            {
                fDmg *= (1f + GetSkillValue01(CALMENO.SkillKey.eDeathknight) * GetBuffStack(CALMENO.BuffKey.eUndead));
            }
        }

        if ((eSkill == CALMENO.SkillKey.eOrcGirl) && target.CheckBuff(CALMENO.BuffKey.eArmor))
        {
            fDmg *= (1f + GetSkillValue01(CALMENO.SkillKey.eOrcGirl));
        }

        if ((eSkill == CALMENO.SkillKey.eDullahan) && target.CheckBuff(CALMENO.BuffKey.eFear))
        {
            fDmg *= (1f + GetSkillValue01(CALMENO.SkillKey.eDullahan) * GetBuffStack(CALMENO.BuffKey.eFear));
        }


        // These full multipliers compare against 1 so the default of 1 skips them; each reads a
        // debuff on the target, not on the attacker.
        if (fTargetDazeBonusDmg > 1f && target.CheckBuff(CALMENO.BuffKey.eDaze))
        {
            fDmg *= (fTargetDazeBonusDmg);
        }

        if (fTargetFearBonusDmg > 1f && target.CheckBuff(CALMENO.BuffKey.eFear))
        {
            fDmg *= (fTargetFearBonusDmg);
        }

        if (fTargetSlowBonusDmg > 1f && target.CheckBuff(CALMENO.BuffKey.eSlow))
        {
            fDmg *= (fTargetSlowBonusDmg);
        }

        if (fTargetCharmBonusDmg > 1f && target.CheckBuff(CALMENO.BuffKey.eCharm))
        {
            fDmg *= (fTargetCharmBonusDmg);
        }

        if (fTargetBetrayBonusDmg > 1f && target.CheckBuff(CALMENO.BuffKey.eBetray))
        {
            fDmg *= (fTargetBetrayBonusDmg);
        }

        if (fTargetUndeadBonusDmg > 1f && target.CheckBuff(CALMENO.BuffKey.eUndead))
        {
            fDmg *= (fTargetUndeadBonusDmg);
        }

        if (fTargetConfuseBonusDmg > 1f && target.CheckBuff(CALMENO.BuffKey.eConfuse))
        {
            fDmg *= (fTargetConfuseBonusDmg);
        }


        if (fTargetCorruptBonusDmg > 1f && target.CheckBuff(CALMENO.BuffKey.eCorrupt))
        {
            fDmg *= fTargetCorruptBonusDmg;
        }

        // Applies on top of the Corrupt multiplier above when the target has Corrupt: 10 stacks at
        // 0.01 give x1.1.
        if (fTargetCorruptBonusDmgPerStack > 0f && target.CheckBuff(CALMENO.BuffKey.eCorrupt))
        {
            fDmg *= (1f + target.GetBuffStack(CALMENO.BuffKey.eCorrupt) * fTargetCorruptBonusDmgPerStack);
        }

        if (fTargetImmuneBonusDmgPerStack > 0f && target.CheckBuff(CALMENO.BuffKey.eImmune))
        {
            fDmg *= (1f + target.GetBuffStack(CALMENO.BuffKey.eImmune) * fTargetImmuneBonusDmgPerStack);
        }

        if (fTargetSlowBonusDmgPerStack > 0f && target.CheckBuff(CALMENO.BuffKey.eSlow))
        {
            fDmg *= (1f + target.GetBuffStack(CALMENO.BuffKey.eSlow) * fTargetSlowBonusDmgPerStack);
        }

        if (fTargetVulnerableDmgPerStack > 0f && target.CheckBuff(CALMENO.BuffKey.eVulnerable))
        {
            fDmg *= (1f + target.GetBuffStack(CALMENO.BuffKey.eVulnerable) * fTargetVulnerableDmgPerStack);
        }

        if (fTargetCurseBonusDmgPerStack > 0f && target.CheckBuff(CALMENO.BuffKey.eCurse))
        {
            fDmg *= (1f + target.GetBuffStack(CALMENO.BuffKey.eCurse) * fTargetCurseBonusDmgPerStack);
        }


        // Unforgiving on the attacker lowers its own outgoing damage.
        if (GC.fUnforgivingReduceTakeDmg > 0f && CheckBuff(CALMENO.BuffKey.eUnforgiving))
        {
            fDmg *= (1f - GC.fUnforgivingReduceTakeDmg);
        }

        // These reductions belong to the target but trigger on the attacker's own debuffs, so a
        // feared, slowed and burning attacker can be reduced several times over.
        if (target.fDmgRdcFromFear < 1f)
        {
            if (CheckBuff(CALMENO.BuffKey.eFear))
            {
                fDmg *= target.fDmgRdcFromFear;
            }
        }

        if (target.fDmgRdcFromSlowOrDaze < 1f)
        {
            if (CheckBuff(CALMENO.BuffKey.eSlow) || CheckBuff(CALMENO.BuffKey.eDaze))
            {
                fDmg *= target.fDmgRdcFromSlowOrDaze;
            }
        }

        if (target.fDmgRdcFromBurn < 1f)
        {
            if (CheckBuff(CALMENO.BuffKey.eBurn))
            {
                fDmg *= target.fDmgRdcFromBurn;
            }
        }

        if (target.fDmgRdcFromUndead < 1f)
        {
            if (CheckBuff(CALMENO.BuffKey.eUndead))
            {
                fDmg *= target.fDmgRdcFromUndead;
            }
        }

        if (target.fDmgRdcFromSlow < 1f)
        {
            if (CheckBuff(CALMENO.BuffKey.eSlow))
            {
                fDmg *= target.fDmgRdcFromSlow;
            }
        }

        if (target.fDmgRdcFromCorrupt < 1f)
        {
            if (CheckBuff(CALMENO.BuffKey.eCorrupt))
            {
                fDmg *= target.fDmgRdcFromCorrupt;
            }
        }

        // Applies only when the attacker is the dark-road unit, with no debuff check.
        if (isMW && target.fDmgRdcFromMawang < 1f)
        {
            fDmg *= target.fDmgRdcFromMawang;
        }

        // The doubling flags stack with each other: a confused target hit by a unit holding both
        // confuse flags takes x4.
        if (bDoubleDmgConfuseOrStun)
        {
            if (target.CheckBuff(CALMENO.BuffKey.eConfuse) || target.CheckBuff(CALMENO.BuffKey.eStun))
            {
                fDmg *= 2f;
            }
        }

        if (bDoubleDmgConfuse && target.CheckBuff(CALMENO.BuffKey.eConfuse))
        {
            fDmg *= 2f;
        }

        if (bDoubleDmgHalfLife && fCurrentHP < fFixMaxHP * 0.5f)
        {
            fDmg *= 2f;
        }

        if (GC.fObeyToObeyDmg > 1f && CheckBuff(CALMENO.BuffKey.eObey) && target.CheckBuff(CALMENO.BuffKey.eObey))
        {
            fDmg *= GC.fObeyToObeyDmg;
        }

        // fFallenSamuraiCritChance is 0.2 for every unit, so the roll always happens; without the
        // FallenSamurai skill both of its values are 0 and the factor works out to 1.
        if (fFallenSamuraiCritChance > 0 && UnityEngine.Random.Range(0f, 1f) < fFallenSamuraiCritChance)
        {
            fDmg *= 1f + fFallenSamuraiBonusDmg + GetBuffStack(CALMENO.BuffKey.eUndead) * fFallenSamuraiUndeadDmgPerStack;
        }

        if (bDoubleDmgHateStack)
        {
            // Hate stacks act as a percentage chance to double: 30 stacks give a 30% chance.
            if (CheckBuff(CALMENO.BuffKey.eHate) && UnityEngine.Random.Range(0, 100) < GetBuffStack(CALMENO.BuffKey.eHate))
            {
                fDmg *= 2f;
            }
        }

        // All first-met checks read the met list before AddMetUnit at the end, so every one of
        // them applies on the same first hit.
        if (fFirstMetBonusDmg > 1f && !IsMetUnit(target))
        {
            fDmg *= fFirstMetBonusDmg;
        }

        if (fFirstMetBonusDmgHasteStack > 0f && !IsMetUnit(target))
        {
            fDmg *= (1f + GetBuffStack(CALMENO.BuffKey.eHaste) * fFirstMetBonusDmgHasteStack);
        }

        if (GC.CheckGoddess(CALMENO.GoddessType.eGoddessHeroObeyAddDmg) && isHero && CheckBuff(CALMENO.BuffKey.eObey) && target != null && target.isMonster)
        {
            fDmg *= 1f + GC.GetGoddessValue01(CALMENO.GoddessType.eGoddessHeroObeyAddDmg);
        }

        // Life-based additions come after all multipliers and are not scaled by them: a target at
        // 400 HP with rate 0.05 adds a flat 20.
        if (fTargetCurrentLifeToDmgFirstMet > 0f && !IsMetUnit(target))
        {
            fDmg += target.fCurrentHP * fTargetCurrentLifeToDmgFirstMet;
        }
        
        if (fTargetCurrentLifeToDmg > 0)
        {
            fDmg += target.fCurrentHP * fTargetCurrentLifeToDmg;
        }

        if (fSamuraiCritChance > 0f && UnityEngine.Random.Range(0f, 1f) < fSamuraiCritChance)
        {
            fDmg += target.fCurrentHP * fSamuraiLifeDmgRate;
        }

        // Recorded last so later hits on the same target skip the first-met bonuses.
        if (!IsMetUnit(target))
            AddMetUnit(target);

        return fDmg;
    }

    /// <summary>
    /// Returns the heal unchanged; scaling is done on the receiver by CalcTakeHeal.
    /// </summary>
    public float CalcGiveHeal(float fHeal, CALMENO.SkillKey eSkill = CALMENO.SkillKey.eNone)
    {
        return fHeal;
    }

    /// <summary>
    /// The Saint skill replaces the amount with full max HP before scaling; the result is never
    /// below 1, so a heal that scales to 0.4, or to a negative value, becomes 1.
    /// </summary>
    public float CalcTakeHeal(float fHeal, CALMENO.SkillKey eSkill = CALMENO.SkillKey.eNone)
    {
        if (eSkill == CALMENO.SkillKey.eSaint) fHeal = fFixMaxHP;

        if (isMW) fHeal *= GC.fMWHealBonus;

        fHeal *= fHealBonus;

        if (fHeal < 1f)
        {
            fHeal = 1;
        }
        return fHeal;
    }
    /// <summary>
    /// Defence subtracts from the raw hit but never below 1, and the penetrating share is added
    /// back on top: raw 50, defence 30 and pen 0.1 give 5 + 20 = 25, while defence 80 gives 5 + 1 =
    /// 6.
    /// </summary>
    public float CalcTakeDamage(float fDmg, CALMENO.SkillKey eSkill = CALMENO.SkillKey.eNone, bool bArea = false)
    {
        float fTrue = (fDmg * fDmgPen);
        fDmg = Mathf.Max(1f, fDmg - fFixDef);
        fDmg += fTrue;

        // Shock adds a flat amount per stack; heroes use a bonus value and get more while they
        // hold Armor, monsters use a base value.
        if (CheckBuff(CALMENO.BuffKey.eShock))
        {
            float fBaseDmg = isHero ? GC.fShockBonusDmg : GC.fShockBaseDamage;
            if (isHero && CheckBuff(CALMENO.BuffKey.eArmor) && GC.fShockAddDmgToArmor > 0f)
            {
                fBaseDmg += GC.fShockAddDmgToArmor;
            }
            fDmg += GetBuffStack(CALMENO.BuffKey.eShock) * fBaseDmg;
        }

        // Per-skill rules on the receiver: flat additions from its own stacks or defence, or
        // doubling and tripling when it is slowed, below half life or undead.
        switch (eSkill)
        {
            case CALMENO.SkillKey.eSalamanderGirl:
                {
                    fDmg += GetBuffStack(CALMENO.BuffKey.eBurn);
                }
                break;
            case CALMENO.SkillKey.eShank:
                {
                    fDmg += fFixDef * 0.5f;
                }
                break;
            case CALMENO.SkillKey.eBloodyFang:
                {
                    fDmg += GetBuffStack(CALMENO.BuffKey.eVamp);
                }
                break;
            case CALMENO.SkillKey.eSahagin:
                {
                    if (CheckBuff(CALMENO.BuffKey.eSlow))
                    {
                        fDmg *= 2f;
                    }
                }
                break;
            case CALMENO.SkillKey.eExcute:
                {
                    if (fCurrentHP < (fFixMaxHP * 0.5f))
                    {
                        fDmg *= 2f;
                    }
                }
                break;
            case CALMENO.SkillKey.eFallenEliteMagician:
                {
                    if (CheckBuff(CALMENO.BuffKey.eUndead))
                    {
                        fDmg *= 3f;
                    }
                }
                break;
        }

        if (isHero && CheckBuff(CALMENO.BuffKey.eBurn) && GC.fBurnAddDmgOnDealDmg > 0f)
        {
            fDmg += GetBuffStack(CALMENO.BuffKey.eBurn) * GC.fBurnAddDmgOnDealDmg;
        }

        // Hard Skin is subtracted only when the hit exceeds the stack count: a 10 damage hit
        // against 15 stacks stays at 10, a 20 damage hit becomes 5.
        if (fDmg > GetBuffStack(CALMENO.BuffKey.eHardSkin))
        {
            fDmg -= GetBuffStack(CALMENO.BuffKey.eHardSkin);
        }

        if (CheckBuff(CALMENO.BuffKey.eBerserk))
        {
            fDmg *= isHero ? 1.5f : GC.fMonsterBerserkTakeDmg;
        }

        // Frostbite scales by Slow stacks, not by its own stacks: 5 Slow stacks at an effect of
        // 0.1 give x1.5.
        if (CheckBuff(CALMENO.BuffKey.eFrostbite))
        {
            fDmg *= (1f + GetBuffStack(CALMENO.BuffKey.eSlow) * (isHero ? GC.fFrostbiteEffect : GC.fFrostbiteBaseEffect));
        }

        if (bArea)
        {
            if (fTakeAreaDmgReduce < 1f)
            {
                fDmg *= fTakeAreaDmgReduce;
            }
        }

        if (fDmgIncPerBlind > 0f)
        {
            if (CheckBuff(CALMENO.BuffKey.eBlind))
            {
                fDmg *= (1f + GetBuffStack(CALMENO.BuffKey.eBlind) * fDmgIncPerBlind);
            }
        }

        if (isHero)
        {
            if (CheckBuff(CALMENO.BuffKey.eBurn))
            {
                fDmg *= GC.fHeroBurnTakeDmg;
            }

            if (CheckBuff(CALMENO.BuffKey.eFear))
            {
                fDmg *= GC.fHeroFearTakeDmg;
            }

            if (CheckBuff(CALMENO.BuffKey.eStun))
            {
                fDmg *= GC.fHeroStunTakeDmg;
            }

            if (CheckBuff(CALMENO.BuffKey.eStiff))
            {
                fDmg *= GC.fHeroStiffTakeDmg;
            }

            if (CheckBuff(CALMENO.BuffKey.eVulnerable))
            {
                fDmg *= GC.fHeroVulnerableTakeDmg;
            }

            if (CheckBuff(CALMENO.BuffKey.eCharm))
            {
                fDmg *= GC.fHeroCharmTakeDmg;
            }

            if (CheckBuff(CALMENO.BuffKey.eObey))
            {
                fDmg *= GC.fHeroObeyTakeDmg;
            }

            // Block cuts hero damage to 40% here; SetDamage spends one Block stack per positive
            // hit.
            if (CheckBuff(CALMENO.BuffKey.eBlock))
            {
                fDmg *= 0.4f;
            }

            if (CheckBuff(CALMENO.BuffKey.eArmor))
            {
                if (GC.fAddDmgToArmor > 0f)
                {
                    fDmg *= (1f + GC.fAddDmgToArmor);
                }
            }

            // Three side-wide hero reduction factors multiply in turn.
            fDmg *= GC.fHeroReduceDmg;
            fDmg *= GC.fHeroReduceDmg2;
            fDmg *= GC.fHeroReduceDmg3;
        }
        else
        {
            if (CheckBuff(CALMENO.BuffKey.eHaste))
            {
                fDmg *= GC.fMonsterHasteTakeDmg;
            }

            if (CheckBuff(CALMENO.BuffKey.eVulnerable))
            {
                fDmg *= GC.fMonsterVulnerableTakeDmg;
            }

            if (CheckBuff(CALMENO.BuffKey.eBlock))
            {
                fDmg *= GC.fMonsterBlockTakeDmg;
            }
        }

        // The unit's own take-damage factor from skills and difficulty, applied after all
        // buff-based multipliers.
        fDmg *= fTakeDmg;

        if (isHero && GC.CheckMWRebirth(CALMENO.MWRebirthKey.eLilithCharmAddDamage))
        {
            if (CheckBuff(CALMENO.BuffKey.eCharm))
            {
                fDmg *= (1f + GetBuffStack(CALMENO.BuffKey.eCharm) * GC.GetMWRebirthValue(CALMENO.MWRebirthKey.eLilithCharmAddDamage));
            }

        }

        if (GC.CheckGoddess(CALMENO.GoddessType.eGoddessMonBerserkAddDmg) && isMonster && CheckBuff(CALMENO.BuffKey.eBerserk))
        {
            fDmg *= 1f + GC.GetGoddessValue01(CALMENO.GoddessType.eGoddessMonBerserkAddDmg);
        }

        return fDmg;
    }

    /// <summary>
    /// Texts shown by ShowUnitStateText for a feared action and for blocked damage or buffs.
    /// </summary>
    private static readonly string strFear = "FEAR";
    private static readonly string strImmune = "IMMUNE";

    public bool bUpgrade = false;
    public int nUpgrade = 0;
    /// <summary>
    /// bHPChanged asks LateUpdate to redraw the HP bar and, for the dark-road unit, store its HP.
    /// </summary>
    public bool bHPChanged = false;
    public bool bReturned = false;

    /// <summary>
    /// Applies a final hit, where a negative value is a heal. Early exits without an area or when
    /// already dead return current HP, not damage. Unless bTrue, a positive hit passes in order
    /// through Shield, Seed, Absorb, Elastic, Vamp, Rage and Armor, and a heal passes through the
    /// no-heal rule and Burn. It then writes HP, records batched numbers for LateUpdate, and
    /// resolves death through revival rules; the return value is the amount that reached HP.
    /// </summary>
    public virtual float SetDamage(float _damage, bool bTrue = false, bool bExecuted = false)
    {
        if (nowArea == null) return fCurrentHP;

        if (fCurrentHP <= 0) return fCurrentHP;

        nDamagedCount++;
        nTotalBlockDmg = 0;

        // Vulnerable and Block lose one stack on every positive hit, even a true or shielded one.
        if (_damage > 0f)
        {
            if (CheckBuff(CALMENO.BuffKey.eVulnerable))
            {
                ReduceBuff(CALMENO.BuffKey.eVulnerable, 1, true);
            }

            if (CheckBuff(CALMENO.BuffKey.eBlock))
            {
                ReduceBuff(CALMENO.BuffKey.eBlock, 1, true);
            }
        }

        if (!bTrue)
        {
            bImmune = false;
            nBlock = 0;

            // One Shield stack cancels a positive hit of any size and marks it immune.
            if (_damage > 0f && CheckBuff(CALMENO.BuffKey.eShield))
            {
                _damage = 0;
                bImmune = true;
                ReduceBuff(CALMENO.BuffKey.eShield, 1, true);
            }

            // The dark-road unit can spend a fixed number of Seed stacks as a shield, only when it
            // holds at least that many.
            if (_damage > 0f && isMW && GC.nSeedBeShield > 0 && GetBuffStack(CALMENO.BuffKey.eSeed) >= GC.nSeedBeShield)
            {
                _damage = 0;
                bImmune = true;
                ReduceBuff(CALMENO.BuffKey.eSeed, GC.nSeedBeShield, true);
            }

            // Absorb caps the hit at a share of max HP: max 1000 and limit 0.1 cap at 100, so a
            // 250 hit is cut to 100 with 150 recorded as blocked and one stack spent; smaller hits
            // leave Absorb untouched.
            if (CheckBuff(CALMENO.BuffKey.eAbsorb) && _damage > fFixMaxHP * fAbsorbHPLimit)
            {
                {
                    nBlock = Mathf.RoundToInt(_damage - fFixMaxHP * fAbsorbHPLimit);

                    _damage = fFixMaxHP * fAbsorbHPLimit;

                    ReduceBuff(CALMENO.BuffKey.eAbsorb, 1, true);

                    if (GC.nAbsorbAddFocus > 0)
                    {
                        AddBuff(CALMENO.BuffKey.eFocus, GC.nAbsorbAddFocus);
                    }

                    if (fAbsorbGenerateArmor > 0)
                    {
                        AddBuff(CALMENO.BuffKey.eArmor, fFixMaxHP * fAbsorbGenerateArmor);
                    }

                    nTotalBlockDmg += nBlock;
                }
            }

            // Elastic blocks up to 10% of max HP per hit: with max 1000 a 60 hit is fully blocked
            // and a 250 hit becomes 150; one stack is spent either way.
            if (_damage > 0f && CheckBuff(CALMENO.BuffKey.eElastic))
            {
                nBlock = Mathf.RoundToInt(Mathf.Min(fFixMaxHP * 0.1f, _damage));

                _damage = Mathf.Max(0, _damage - fFixMaxHP * 0.1f);

                ReduceBuff(CALMENO.BuffKey.eElastic, 1, true);

                nTotalBlockDmg += nBlock;
            }

            // Monsters let Vamp soak a share of the hit, capped by the stack: hit 100 at rate 0.3
            // wants 30; with 20 Vamp the hit drops to 80 and Vamp is cleared, with 50 Vamp it
            // drops to 70 and Vamp falls to exactly 20, since the reduction passes bRate false.
            if (_damage > 0f && !isHero)
            {
                if (GC.fVampAbsorbDamage > 0f && CheckBuff(CALMENO.BuffKey.eVamp))
                {
                    float fAbsorbDmg = _damage * GC.fVampAbsorbDamage;

                    nBlock = GetBuffStack(CALMENO.BuffKey.eVamp);

                    if ((long)fAbsorbDmg > nBlock)
                    {
                        _damage -= nBlock;
                        RemoveBuffByType(CALMENO.BuffKey.eVamp);
                    }
                    else
                    {
                        nBlock = (long)fAbsorbDmg;

                        ReduceBuff(CALMENO.BuffKey.eVamp, nBlock, false);

                        _damage -= nBlock;
                    }

                    nTotalBlockDmg += nBlock;
                }
            }

            // Same shape as the Vamp branch, using Rage stacks for the dark-road unit.
            if (_damage > 0f && isMW )
            {
                if(GC.fMWRageBeArmor > 0f && CheckBuff(CALMENO.BuffKey.eRage))
                {
                    float fAbsorbDmg = _damage * GC.fMWRageBeArmor;

                    nBlock = GetBuffStack(CALMENO.BuffKey.eRage);

                    if ((long)fAbsorbDmg > nBlock)
                    {
                        _damage -= nBlock;
                        RemoveBuffByType(CALMENO.BuffKey.eRage);
                    }
                    else
                    {
                        nBlock = (long)fAbsorbDmg;

                        ReduceBuff(CALMENO.BuffKey.eRage, nBlock, true);

                        _damage -= nBlock;
                    }

                    nTotalBlockDmg += nBlock;
                }
            }

            // Armor soaks damage one for one: 40 Armor against a 100 hit leaves 60 and clears
            // Armor; against a 30 hit it leaves 10 Armor and no damage.
            if (_damage > 0f)
            {
                if (CheckBuff(CALMENO.BuffKey.eArmor))
                {
                    nBlock = GetBuffStack(CALMENO.BuffKey.eArmor);

                    if ((long)_damage > nBlock)
                    {
                        _damage -= nBlock;
                        RemoveBuffByType(CALMENO.BuffKey.eArmor);
                    }
                    else
                    {
                        nBlock = (long)_damage;

                        ReduceBuff(CALMENO.BuffKey.eArmor, nBlock, true);

                        _damage = 0;
                    }

                    nTotalBlockDmg += nBlock;
                }
            }

            // Heals on monsters are blocked entirely under the no-heal goddess rule; otherwise
            // Burn stacks are burned off by the heal: a heal of 30 with 10 Burn clears Burn and
            // heals 20, a heal of 5 with 10 Burn leaves 5 Burn and heals nothing.
            if (_damage < 0)
            {
                if (GC.CheckGoddess(CALMENO.GoddessType.eGoddessNoHeal) && !isHero)
                {
                    nBlock = Mathf.RoundToInt(-_damage);
                    _damage = 0;
                }
                else if (CheckBuff(CALMENO.BuffKey.eBurn))
                {
                    nBlock = GetBuffStack(CALMENO.BuffKey.eBurn);

                    if (-Mathf.FloorToInt(_damage) > nBlock)
                    {
                        _damage += nBlock;
                        RemoveBuffByType(CALMENO.BuffKey.eBurn);
                    }
                    else
                    {
                        nBlock = -Mathf.FloorToInt(_damage);

                        ReduceBuff(CALMENO.BuffKey.eBurn, nBlock, true);

                        _damage = 0;
                    }

                    // With this relic a hero also takes the burned-off amount as damage: in the
                    // 5-heal case above the result becomes 5 damage.
                    if (isHero && GC.CheckRelic(CALMENO.RelicKey.eBurnDealDmg))
                        _damage += nBlock;
                }
            }
        }

        if (_damage != 0f)
        {
            if (_damage > 0f)
            {
                // Regen and Thorns gains use the damage left after all absorbing layers.
                if (fTakeDmgToRegen > 0f)
                {
                    AddBuff(CALMENO.BuffKey.eRegen, _damage * fTakeDmgToRegen);
                }

                if (fTakeDmgToThorns > 0f)
                {
                    AddBuff(CALMENO.BuffKey.eThorns, _damage * fTakeDmgToThorns);
                }
            }
            else if (_damage < 0f)
            {
                if (nShieldOnHeal > 0)
                {
                    AddBuff(CALMENO.BuffKey.eShield, nShieldOnHeal);
                }
            }

            fCurrentHP = fCurrentHP - _damage;

            // Keeps a global record of the largest single hit applied.
            if (_damage > GC.fHighestDmg) GC.fHighestDmg = _damage;
        }

        // Immune hits show the immune text in LateUpdate; other hits add to the per-frame totals
        // shown as one damage text.
        if (bImmune)
        {
            bImmuneDamage = true;
        }
        else
        {
            fDamageTaken += _damage;
            nBlockedDamage += nTotalBlockDmg;
        }

        // Revival is tried in order: the PheonixGirl skill (triggers its attack, is removed,
        // restores full HP), then Undead (one stack spent), then the dark-road Phoenix Feather
        // relic, then immortality at 1 HP; only otherwise does the unit enter eDead.
        if (fCurrentHP <= 0)
        {
            if (CheckSkill(CALMENO.SkillKey.ePheonixGirl))
            {
                // The skill is triggered before it is removed from the list.
                pageDefence.obj.OnSkillAttack(this, CALMENO.SkillKey.ePheonixGirl);
                listUnitSkill.Remove(CALMENO.SkillKey.ePheonixGirl);
                fCurrentHP = fFixMaxHP;

                if (GC.option.bShowEffect) ParticleMgr.Play("Pheonix", transform.position);
            }
            else if (CheckBuff(CALMENO.BuffKey.eUndead))
            {
                // The healed share comes from a rebirth value for the dark-road unit plus a
                // side-wide value for monsters; with none the unit keeps 1 HP.
                float fHealHPRatio = 0f;

                if (isMW && GC.CheckMWRebirth(CALMENO.MWRebirthKey.eRebeccaUndead))
                {
                    fHealHPRatio += GC.GetMWRebirthValue(CALMENO.MWRebirthKey.eRebeccaUndead);
                }

                if (!isHero && GC.fUndeadHealHP > 0f)
                {
                    fHealHPRatio += GC.fUndeadHealHP;
                }

                if (fHealHPRatio > 0f)
                {
                    fCurrentHP = fFixMaxHP * fHealHPRatio;
                }
                else
                {
                    fCurrentHP = 1;
                }

                if (!isHero)
                {
                    if (GC.fUndeadAddShieldChance > 0f)
                    {
                        if (UnityEngine.Random.Range(0f, 1f) < GC.fUndeadAddShieldChance)
                        {
                            AddBuff(CALMENO.BuffKey.eShield, 1);
                        }
                    }

                    if (GC.CheckRelic(CALMENO.RelicKey.eUndeadAddShield))
                    {
                        AddBuff(CALMENO.BuffKey.eShield, GC.GetRelicValue01ToInt(CALMENO.RelicKey.eUndeadAddShield));
                    }

                    if (GC.CheckRelic(CALMENO.RelicKey.eUndeadIncAtk))
                    {
                        AddBuff(CALMENO.BuffKey.eRage, GC.GetRelicValue01ToInt(CALMENO.RelicKey.eUndeadIncAtk));
                    }

                    if (GC.isBookRead(CALMENO.BookKey.eImmortal))
                    {
                        AddBuff(CALMENO.BookKey.eImmortal);
                    }
                }

                if (CheckSkill(CALMENO.SkillKey.eFallenEliteKnight))
                {
                    AddBuff(CALMENO.BuffKey.eArmor, (long)(fFixMaxHP * GetSkillValue01(CALMENO.SkillKey.eFallenEliteKnight)));
                }

                if (CheckSkill(CALMENO.SkillKey.eFallenEliteRoyalGuard))
                {
                    AddBuff(CALMENO.BuffKey.eHate, GetSkillValue01(CALMENO.SkillKey.eFallenEliteRoyalGuard));
                }

                // The Undead stack is spent after its bonus buffs, so rules above that read Undead
                // stacks still see it.
                ReduceBuff(CALMENO.BuffKey.eUndead, 1, true);
            }
            else if (isMW && GC.CheckRelic(CALMENO.RelicKey.ePhoenixFeather))
            {
                fCurrentHP = fFixMaxHP * GC.GetRelicValue01(CALMENO.RelicKey.ePhoenixFeather);
                AddBuff(CALMENO.BuffKey.eShield, 50);
                // The relic is deactivated after one use, so it can save the unit once.
                GC.InActiveRelic(CALMENO.RelicKey.ePhoenixFeather);

                if (GC.option.bShowEffect) ParticleMgr.Play("Pheonix", transform.position);

                pageDefence.obj.AlertBox.InitAlert("<color='orange'>" + BData.GetRelic(CALMENO.RelicKey.ePhoenixFeather).strName + "</color>", GC.GetRelicDesc(CALMENO.RelicKey.ePhoenixFeather));
            }
            else
            {
                if (!bImmortal)
                {
                    SetState(State.eDead);
                }
                else
                {
                    fCurrentHP = 1;
                }
            }
        }
        else if (_damage > 0)
        {
            // A damaged unit holding Shock may gain Stiff (heroes), then spends one Recharge stack
            // if it has one, otherwise one Shock stack.
            if (CheckBuff(CALMENO.BuffKey.eShock))
            {
                if (isHero && GC.fShockAddStiff > 0f)
                {
                    if (UnityEngine.Random.Range(0f, 1f) < GC.fShockAddStiff)
                    {
                        AddBuff(CALMENO.BuffKey.eStiff, 1);
                    }
                }

                if (CheckBuff(CALMENO.BuffKey.eRecharge))
                {
                    ReduceBuff(CALMENO.BuffKey.eRecharge, 1, true);
                }
                else
                {
                    ReduceBuff(CALMENO.BuffKey.eShock, 1, true);
                }
            }

            // Damage blocked by the layers above becomes Rage while Rebound is held, spending one
            // Rebound stack.
            if (nTotalBlockDmg > 0L)
            {
                if (CheckBuff(CALMENO.BuffKey.eRebound))
                {
                    AddBuff(CALMENO.BuffKey.eRage, nTotalBlockDmg);
                    ReduceBuff(CALMENO.BuffKey.eRebound, 1, true);
                }
            }

            // A moving shocked unit is halted for 0.5 s through SetStiffTime.
            if (GC.bStiffOnShock)
            {
                if(isMoving && CheckBuff(CALMENO.BuffKey.eShock))
                {
                    SetStiffTime(0.5f);
                }
            }

            SetCharShake(true);
        }

        return _damage;
    }

    /// <summary>
    /// Only lengthens the pending halt; a shorter request never cuts an existing one short.
    /// </summary>
    public void SetStiffTime(float fTime)
    {
        if (fStiffTime < fTime)
        {
            fStiffTime = fTime;
        }
    }

    /// <summary>
    /// This re-initialises a pooled unit, so every field and list must be reset here. Order
    /// matters: skills first, then derived fields, stats, start buffs, HP-based buffs and
    /// registration.
    /// </summary>
    public virtual void SetUnit(short _sID, int nLevel = 1, byte byGrade = 0, Area _nowArea = null, long _uID = -1L, bool _darkroad = false, bool _boss = false, CALMENO.UnitSkinKey eUnitSkin = CALMENO.UnitSkinKey.eNone)
    {
        // Per-frame damage counters and stiffness timers are cleared first so nothing carries over
        // from the unit's previous use.
        bImmuneBuff = false;
        bImmuneDamage = false;

        fDamageTaken = 0f;
        nBlockedDamage = 0;
        nDamagedCount = 0;

        fStiffTime = 0f;
        fStiffTimer = 0f;

        fBuffTicker = 0f;

        // Reset to 1 because the Shadowmare and FallenNecromancer lines below multiply into it;
        // without this the factor would compound each time the unit is set up again.
        fTargetFearBonusDmg = 1f;

        eMoving = MovingState.eNone;
        eState = State.eNone;
        bHPChanged = true;
        fCurrentHpRate = 1f;
        nUnitLevel = nLevel;

        sID = _sID;
        uID = _uID;
        // The dark-road unit is never treated as a boss, and the isMW flag is the dark-road
        // argument itself.
        bBoss = _boss && !_darkroad;
        bMWFlag = _darkroad;
        bUpgrade = false;
        nUpgrade = 0;
        bFightSkip = false;

        bHeroFlag = BData.GetUnit(sID).isHero;
        bMonsterFlag = BData.GetUnit(sID).isMonster;
        // Under difficulty 23 a non-boss hero has a 10% chance to be a selected hero, which later
        // triples HP, raises attack by half and enlarges the sprite.
        bSelectHero = GC.CheckDifficult(23) && bHeroFlag && !bBoss && GC.GetRandom(0f, 1f) < 0.1f ? true : false;
        this.byGrade = byGrade;
        bTrapIn = false;
        bReturned = false;

        bNoMiss = false;
        // The dictionary constructor copies the page-level map for the unit's side, so later
        // AddReplaceBuff calls change only this unit.
        dictReplaceBuff = new Dictionary<CALMENO.BuffKey, CALMENO.BuffKey>(isHero ? pageDefence.obj.dictReplaceHeroBuff : pageDefence.obj.dictReplaceMonsterBuff);

        fDiminsh = 1f;

        fActiveSkillChance = 0.1f;
        if (!isHero) fActiveSkillChance += GC.fActiveSkillChanceBonus;

        for (int i = 0; i < arrBuffDiminish.Length; i++)
        {
            arrBuffDiminish[i] = 0f;
        }

        animator.speed = 1f;

        // Bosses double their diminishing factor, making repeated debuffs fail sooner.
        if (bBoss)
        {
            fDiminsh = 2f;

            UIMgr.PlaySoundOneShot("heroBoss");
        }

        // bRandBoss controls the slower move animation and larger scale; bGiant also feeds the
        // monster giant attack bonus in RefreshStat.
        bool bRandBoss = bBoss || GC.bAllBig || (isHero && GC.bHeroBig);

        bGiant = GC.bAllBig || (isHero && GC.bHeroBig);

        CALMENO.UnitData unitData = BData.GetUnit(sID);

        // A skin replaces the animator controller only for the dark-road unit and only when it
        // matches this unit.
        if (isMW && eUnitSkin != CALMENO.UnitSkinKey.eNone && GC.IsSkinMatch(eUnitSkin, sID))
        {
            animator.runtimeAnimatorController = ResourceMgr.GetUnitController(BData.GetUnitSkinData(eUnitSkin).strController);
            isBeyondAniPlay = BData.GetUnitSkinData(eUnitSkin).eType == CALMENO.UnitSkinType.eBeyond;
        }
        else
        {
            animator.runtimeAnimatorController = ResourceMgr.GetUnitController(unitData.strController);
        }
        

        srChildSprite.color = Color.white;

        float fMoveAnimSpd = (bRandBoss ? 0.8f : bSelectHero ? 1.0f : 1.2f);
        animator.SetFloat("MoveSpeed", fMoveAnimSpd);

        // The dark-road unit reads the current dark-road data, other units the saved monster for
        // uID; null means a unit without saved data.
        CALMENO.PlayerMonsterData playerMonsterData = isMW ? GC.current.dataMW : GC.GetPlayerMonster(_uID);

        listUnitSkill.Clear();
        listActiveSkill.Clear();
        listUnitEquipment.Clear();
        listUnitEquipmentSID.Clear();

        if (playerMonsterData != null)
        {
            bUpgrade = playerMonsterData.bUpgrade;
            nUpgrade = playerMonsterData.nUpgrade;

            // Saved skills are copied without duplicates; the no-skill goddess rule then strips
            // the unit's start skills.
            for (int i = 0; i < playerMonsterData.listSkill.Count; i++)
            {
                if (listUnitSkill.Contains(playerMonsterData.listSkill[i])) continue;

                listUnitSkill.Add(playerMonsterData.listSkill[i]);
            }

            if (GC.CheckGoddess(CALMENO.GoddessType.eGoddessNoSkill))
            {
                for (int i = 0; i < unitData.listStartSkill.Count; i++)
                {
                    listUnitSkill.Remove(unitData.listStartSkill[i]);
                }
            }

            // Equipment adds its skills, deduplicated, and records each distinct equipment sID for
            // CheckEquipment.
            if (playerMonsterData.listNewEquipment.Count > 0)
            {
                listUnitEquipment.AddRange(playerMonsterData.listNewEquipment);
                for (int i = 0; i < listUnitEquipment.Count; i++)
                {
                    for (int j = 0; j < listUnitEquipment[i].listSkill.Count; j++)
                    {
                        if (listUnitSkill.Contains(listUnitEquipment[i].listSkill[j])) continue;

                        listUnitSkill.Add(listUnitEquipment[i].listSkill[j]);
                    }

                    if (!listUnitEquipmentSID.Contains(listUnitEquipment[i].sID))
                    {
                        listUnitEquipmentSID.Add(listUnitEquipment[i].sID);
                    }
                }
            }
        }
        else
        {
            // Without saved data the unit gets its table start skills; under difficulty value 5
            // equal to 1, a hero also gains one random skill of its unit type that it lacks.
            listUnitSkill.AddRange(unitData.listStartSkill);

            if (isHero)
            {
                if (GC.GetDifficultValue(5) == 1f)
                {
                    List<CALMENO.SkillKey> listSkillKey = BData.GetSkillByUnitType(listUnitSkill, true);

                    if (listSkillKey.Count > 0)
                    {
                        for (int i = 0; i < listUnitSkill.Count; i++)
                        {
                            listSkillKey.Remove(listUnitSkill[i]);
                        }

                        if (listSkillKey.Count > 0) listUnitSkill.Add(listSkillKey[GC.GetRandom(0, listSkillKey.Count)]);
                    }
                }
            }

            if (isHero)
            {
                if (GC.CheckDifficult(22))
                {
                    List<CALMENO.SkillKey> listSkillKey = BData.GetSkillByUnitType(listUnitSkill, true);
                    CALMENO.SkillKey eNewSkill = CALMENO.SkillKey.eNone;
                    for (int i = 0; i < listUnitSkill.Count; i++)
                    {
                        listSkillKey.Remove(listUnitSkill[i]);
                    }

                    // Difficulty 22 adds random new skills until the list reaches the difficulty
                    // value, running at most that many times: value 3 and one start skill adds two
                    // and stops.
                    for (int i = 0; i < GC.GetDifficultValue(22); i++)
                    {
                        if (listSkillKey.Count > 0)
                        {
                            eNewSkill = listSkillKey[GC.GetRandom(0, listSkillKey.Count)];
                            listUnitSkill.Add(eNewSkill);
                            listSkillKey.Remove(eNewSkill);
                        }

                        if (listUnitSkill.Count >= GC.GetDifficultValue(22))
                        {
                            break;
                        }
                    }
                }
            }
        }

        // Only attack-type skills can be picked as an action in UpdateBattle.
        for (int i = 0; i < listUnitSkill.Count; i++)
        {
            if (BData.GetSkill(listUnitSkill[i]).eType != CALMENO.SkillType.eAttack) continue;

            if (listActiveSkill.Contains(listUnitSkill[i])) continue;

            listActiveSkill.Add(listUnitSkill[i]);
        }

        listBuffReplaceOrigin.Clear();

        // HP and max HP start at 1 so fHpRate is 1 when RefreshStat first runs, which makes it set
        // HP to the full new maximum.
        fUnitMaxHP = 1;
        fUnitHP = 1;
        vRealPos = Vector2.zero;
        nowArea = _nowArea;

        // A random start transform is drawn; its position is used when the unit has no area,
        // otherwise the area's portal is the start.
        List<Transform> listKeys = new List<Transform>(pageDefence.obj.dictStartPos.Keys);
        Transform trRandom = listKeys[GC.GetRandom(0, listKeys.Count)];
        vStartWayPos = nowArea == null ? (Vector2)trRandom.transform.position : nowArea.vPortal;

        listMovePoint.Clear();

        // Heroes start walking at once: SetState(eMoving) takes the first queued point as the next
        // waypoint.
        if (isHero)
        {
            eMoving = MovingState.eNone;
            transform.position = vMyObjDefalutPos = vStartWayPos;
            vNextWayPos = Vector2.zero;

            if (nowArea == null)
            {
                listMovePoint.Add(pageDefence.obj.dictStartPos[trRandom]);
            }
            else
            {
                listMovePoint = nowArea.GetMovePoint(vStartWayPos);
            }

            SetState(State.eMoving);
            srChildSprite.flipX = false;
        }

        // Buff stacks are cleared after the skill lists are built and before any relic or skill
        // adds starting buffs.
        for (int i = 0; i < arrUnitBuff.Length; i++)
        {
            arrUnitBuff[i] = 0;
        }

        listMetUnit.Clear();
        listImmune.Clear();
        listUnitBuff.Clear();

        dictSkillCharge.Clear();

        listSkillCooldown.Clear();
        dictSkillCooldown.Clear();

        listActiveAttack.Clear();
        listActiveDeal.Clear();
        listActiveDead.Clear();
        listDungeonDead.Clear();

        int[] arrRoomCount = GC.GetRoomCount();

        // Sorts skills by trigger type into the lists that the OnActiveSkill methods charge;
        // Eskimo also grants Slow immunity.
        for (int i = 0; i < listSkill.Count; i++)
        {
            CALMENO.SkillData skillData = BData.GetSkill(listSkill[i]);

            if(skillData.eID == CALMENO.SkillKey.eEskimo)
            {
                listImmune.Add(CALMENO.BuffKey.eSlow);
            }

            switch (skillData.eType)
            {
                case CALMENO.SkillType.eImmune:
                    {
                        listImmune.AddRange(skillData.listImmuneBuff);
                    }
                    break;
                case CALMENO.SkillType.eAttack:
                    {
                        listActiveAttack.Add(skillData.eID);
                    }
                    break;
                case CALMENO.SkillType.eDead:
                    {
                        listActiveDead.Add(skillData.eID);
                    }
                    break;
                case CALMENO.SkillType.eDungeonDead:
                    {
                        listDungeonDead.Add(skillData.eID);
                    }
                    break;
                case CALMENO.SkillType.eDeal:
                case CALMENO.SkillType.eDmgNDeal:
                    {
                        listActiveDeal.Add(skillData.eID);
                    }
                    break;
            }
            
        }

        bDungeonDeadSkill = listDungeonDead.Count > 0;

        // Penetration starts from the side-wide value and adds DragonSlayer and MagicWeapon
        // values.
        fDmgPen = isHero ? GC.fHeroIncPen : isMonster ? GC.fMonsterIncPen : 0f;

        fDmgPen += GetSkillValue01(CALMENO.SkillKey.eDragonSlayer) + GetSkillValue01(CALMENO.SkillKey.eMagicWeapon);

        bIgnoreAreaTarget = CheckSkill(CALMENO.SkillKey.eIllusion);

        fTakeAreaDmgReduce = 1f - GetSkillValue01(CALMENO.SkillKey.eFeint);
    
        // Each rage skill adds 1: Minotaur plus MinotaurKing give 3; a hero under enemy rage
        // efficiency 0.5 then gets 1.5.
        fRageBonus = 1f;
        if (CheckSkill(CALMENO.SkillKey.eMinotaur)) fRageBonus += 1f;
        if (CheckSkill(CALMENO.SkillKey.eMinotaurKing)) fRageBonus += 1f;
        if (CheckSkill(CALMENO.SkillKey.eFallenEliteBerserker)) fRageBonus += 1f;

        if (isHero)
        {
            if (GC.fEnemyRageEfficiency > 0f)
            {
                fRageBonus *= (1f - GC.fEnemyRageEfficiency);
            }
        }
        
        if (!isHero)
        {
            if (GC.fRageEfficiency > 0f)
            {
                fRageBonus *= (1f + GC.fRageEfficiency);
            }
        }

        // HigherOne sets the diminishing factor to 3, overriding the boss value.
        if (CheckSkill(CALMENO.SkillKey.eHigherOne))
        {
            fDiminsh = 3f;
        }

        fArmorToDmg = GetSkillValue02(CALMENO.SkillKey.eFallenEliteKnight) + GetSkillValue01(CALMENO.SkillKey.eGemMage);

        fCurrentLifeToDmg = GetSkillValue01(CALMENO.SkillKey.eEqLightGrip) + GetSkillValue01(CALMENO.SkillKey.eFallenLancer);

        fTargetDazeBonusDmg = 1f + GetSkillValue01(CALMENO.SkillKey.eFallenGuard);

        fDebuffBonusDmg = GetSkillValue01(CALMENO.SkillKey.eDeathknightGirl);

        if (CheckSkill(CALMENO.SkillKey.eShadowmare))
        {
            fTargetFearBonusDmg *= 1f + GetSkillValue01(CALMENO.SkillKey.eShadowmare);
        }
        if (CheckSkill(CALMENO.SkillKey.eFallenNecromancer))
        {
            fTargetFearBonusDmg *= (1f + GetSkillValue01(CALMENO.SkillKey.eFallenNecromancer));
        }

        fUndeadBonusDmg = GetSkillValue01(CALMENO.SkillKey.eFallenEliteNecromancer);

        fTargetImmuneBonusDmgPerStack = GetSkillValue01(CALMENO.SkillKey.eEqRuneAxe);

        fTargetSlowBonusDmgPerStack = GetSkillValue01(CALMENO.SkillKey.eFallenVillager);

        fTargetVulnerableDmgPerStack = GetSkillValue01(CALMENO.SkillKey.eFallenRoyalKnight);

        fTargetCurseBonusDmgPerStack = GetSkillValue01(CALMENO.SkillKey.eFallenMiko);

        fTargetBlindBonusDmg = GetSkillValue01(CALMENO.SkillKey.eEqBowofLight);

        // The per-stack Corrupt bonus is never 0: 0.01 by default, 0.02 with FallenPaladin.
        fTargetCorruptBonusDmgPerStack = CheckSkill(CALMENO.SkillKey.eFallenPaladin) ? 0.02f : 0.01f;

        fTargetCurrentLifeToDmg = GetSkillValue01(CALMENO.SkillKey.eLancer);

        fTargetCurrentLifeToDmgFirstMet = GetSkillValue01(CALMENO.SkillKey.eAssasin);

        fFirstMetBonusDmg = GetSkillValue01(CALMENO.SkillKey.eFallenKingSlayer);

        fFirstMetBonusDmgHasteStack = GetSkillValue01(CALMENO.SkillKey.eInitiative);

        fReboundBonusDmgPerStack = (!isHero && GC.CheckMWRebirth(CALMENO.MWRebirthKey.eFloriaBetterAbsorb)) ? GC.GetMWRebirthValue(CALMENO.MWRebirthKey.eFloriaBetterAbsorb) : 0f;


        fRescueChance = GetSkillValue01(CALMENO.SkillKey.eRescue);

        fAttackStiffChance = GetSkillValue01(CALMENO.SkillKey.eAsura) + GetSkillValue01(CALMENO.SkillKey.eFallenAsura);
        nAttackStiffAmount = GetSkillValue02ToInt(CALMENO.SkillKey.eAsura) + GetSkillValue02ToInt(CALMENO.SkillKey.eFallenAsura);

        nTargetCorruptOnDealDaze = GetSkillValue02ToInt(CALMENO.SkillKey.eFallenGuard);

        nTargetCurseOnDeal = GetSkillValue01ToInt(CALMENO.SkillKey.eBlackknight);

        nTargetRdcUndeadOnDeal = GetSkillValue02ToInt(CALMENO.SkillKey.eEqUndeadSword) + GetSkillValue02ToInt(CALMENO.SkillKey.eSilverWeapon);

        nTargetRdcImmuneOnDeal = GetSkillValue02ToInt(CALMENO.SkillKey.eEqRuneAxe);

        nTargetRdcBlindOnDeal = GetSkillValue02ToInt(CALMENO.SkillKey.eEqBowofLight);

        nTargetCorruptFromBlockAndFocus = GetSkillValue01ToInt(CALMENO.SkillKey.eFallenEliteThief);

        fTargetConfuseChanceOnDeal = GetSkillValue01(CALMENO.SkillKey.eEqConfuseStaff);

        fTargetCharmChanceOnDeal = GetSkillValue01(CALMENO.SkillKey.eEqCharmHammer);

        fTargetSlowBonusDmg = 1f + GetSkillValue01(CALMENO.SkillKey.eArachne);

        fTargetCharmBonusDmg = 1f + GetSkillValue01(CALMENO.SkillKey.eCleopatra);

        fTargetUndeadBonusDmg = 1f + GetSkillValue01(CALMENO.SkillKey.eEqUndeadSword) + GetSkillValue01(CALMENO.SkillKey.eSilverWeapon);

        // The two betray skills multiply: 0.2 and 0.3 give 1.2 x 1.3 = 1.56.
        fTargetBetrayBonusDmg = (1f + GetSkillValue01(CALMENO.SkillKey.eFallenEliteMinstrel)) * (1f + GetSkillValue01(CALMENO.SkillKey.eFallenAthena));

        fTargetConfuseBonusDmg = 1f + GetSkillValue01(CALMENO.SkillKey.eBaphomet);

        fTargetCorruptBonusDmg = 1f + GetSkillValue01(CALMENO.SkillKey.eFallenRoyalGuard);

        fDmgRdcFromFear = 1f - GetSkillValue01(CALMENO.SkillKey.eAcientMummy);

        fDmgRdcFromSlowOrDaze = 1f - GetSkillValue01(CALMENO.SkillKey.eThetis);

        // Two burn skills combine by product: 0.2 and 0.3 give 0.8 x 0.7 = 0.56 of the damage.
        fDmgRdcFromBurn = 1f - GetSkillValue01(CALMENO.SkillKey.eSuparna);
        fDmgRdcFromBurn *= (1f - GetSkillValue01(CALMENO.SkillKey.eSalamander));

        fDmgRdcFromUndead = 1f - GetSkillValue01(CALMENO.SkillKey.eSilverArmor);

        fDmgRdcFromSlow = 1f - GetSkillValue01(CALMENO.SkillKey.eWaterGolem);

        fDmgRdcFromCorrupt = 1f - GetSkillValue02(CALMENO.SkillKey.eFallenRoyalGuard);

        fDmgRdcFromMawang = 1f - GetSkillValue01(CALMENO.SkillKey.eGraceofGoddness);

        fDmgIncPerBlind = (isHero && GC.CheckMWRebirth(CALMENO.MWRebirthKey.eIreaBlindingFlashConsumeSlow)) ? GC.GetMWRebirthValue(CALMENO.MWRebirthKey.eIreaBlindingFlashConsumeSlow) : 0f;

        fCurrentLifeToPoison = GetSkillValue01(CALMENO.SkillKey.eTamer);
        
        fBurnToDmgArea = GetSkillValue01(CALMENO.SkillKey.eEqVolcano);

        fPoisonToDmgArea = GetSkillValue01(CALMENO.SkillKey.eEqVenom);

        nTrapevadeToAllOnTrapKilled = GetSkillValue01ToInt(CALMENO.SkillKey.ePassfinder);

        nEvadeToAllOnKilled = GetSkillValue02ToInt(CALMENO.SkillKey.ePassfinder);

        fHealByLostHPRateOnHeroEnter = GetSkillValue01(CALMENO.SkillKey.eFallenSaint);

        fSamuraiCritChance = GetSkillValue01(CALMENO.SkillKey.eSamurai);

        fSamuraiLifeDmgRate = GetSkillValue02(CALMENO.SkillKey.eSamurai);

        fExecuteChance = GetSkillValue01(CALMENO.SkillKey.eJudicator) + GetSkillValue02(CALMENO.SkillKey.eEliteJudicator);

        fFallenSamuraiCritChance = 0.20f;

        fFallenSamuraiBonusDmg = GetSkillValue01(CALMENO.SkillKey.eFallenSamurai);

        fFallenSamuraiUndeadDmgPerStack = GetSkillValue02(CALMENO.SkillKey.eFallenSamurai);

        bDoubleDmgConfuseOrStun = CheckSkill(CALMENO.SkillKey.eGoblinGirl);

        bDoubleDmgConfuse = CheckSkill(CALMENO.SkillKey.eDemonCunning);

        bDoubleDmgHalfLife = CheckSkill(CALMENO.SkillKey.eExecutioner);

        bDoubleDmgHateStack = CheckSkill(CALMENO.SkillKey.eFallenEliteAssasin);

        bRegenToDoubleArmor = CheckSkill(CALMENO.SkillKey.eRegenSteel);

        bRageAddVamp = CheckSkill(CALMENO.SkillKey.eFallenBerseker);

        bAspFixToOne = GC.isPlayingChallenge(CALMENO.ChallengeBattleKey.eMetronome);

        bConsumeUndeadOnDeal = CheckSkill(CALMENO.SkillKey.eFallenEliteNecromancer);

        // Cleared here; CalcGiveDamage sets it the first time the Undead bonus applies.
        bConsumeUndead = false;
        bRemoveArmorOnDeal = CheckSkill(CALMENO.SkillKey.eDragonSlayer);

        nShieldOnHeal = GetSkillValue01ToInt(CALMENO.SkillKey.eHolyResponse);

        // Heal bonus combines by product: a Fetish value of 0.2 and enemy heal reduction 0.5 on a
        // hero give 1.2 x 0.5 = 0.6.
        fHealBonus = 1f;
        if (CheckSkill(CALMENO.SkillKey.eFetish)) fHealBonus *= (1f + GetSkillValue02(CALMENO.SkillKey.eFetish));
        if (isHero && GC.fReduceEnemyHealAmount > 0f)
        {
            fHealBonus *= (1f - GC.fReduceEnemyHealAmount);
        }
        if (!isHero && GC.fHealAmount > 0f)
        {
            fHealBonus *= (1f + GC.fHealAmount);
        }

        // Damage-taken factors multiply: Fetish 0.1 with LegendArmor gives 0.9 x 0.5 = 0.45,
        // before side-wide factors.
        fTakeDmg = 1f;

        fTakeDmg *= (1f - GetSkillValue01(CALMENO.SkillKey.eFallenSwordman));
        fTakeDmg *= (1f - GetSkillValue01(CALMENO.SkillKey.eFetish));
        fTakeDmg *= (1f - GetSkillValue01(CALMENO.SkillKey.eFireGolem));

        if (CheckSkill(CALMENO.SkillKey.eLegendArmor))
        {
            fTakeDmg *= 0.5f;
        }

        if (isHero && GC.GetDifficultValue(10) > 0f)
        {
            fTakeDmg *= 0.9f;
        }

        if (!isHero)
        {
            if (isMW)
            {
                fTakeDmg *= GC.fMawangRdcDmg;
            }
            else
            {
                fTakeDmg *= GC.fMonsterRdcDmg;
            }
        }

        nFearToUndead = GetSkillValue01ToInt(CALMENO.SkillKey.eValor);
        fAbsorbGenerateArmor = GetSkillValue01(CALMENO.SkillKey.eFallenAdventurer);
        // Heroes always cap Absorb at 10% of max HP; monsters use the side-wide value.
        fAbsorbHPLimit = isHero ? 0.1f : GC.fAbsorbHPLimit;

        fTakeDmgToRegen = GetSkillValue01(CALMENO.SkillKey.eSeraphim);
        if (!isHero)
        {
            fTakeDmgToRegen += GC.GetRelicValue01(CALMENO.RelicKey.eDmgToRegen);
        }
        fTakeDmgToThorns = GetSkillValue01(CALMENO.SkillKey.eEqSpikeGlove);
        nHateOnKill = GetSkillValue02ToInt(CALMENO.SkillKey.eFallenLancer);
        nImmuneOnDamaged = GetSkillValue01ToInt(CALMENO.SkillKey.eNun);
        // Hit-to-rage share from a skill, plus the area's value for monsters in a battle area and
        // a goddess value for heroes.
        fHitDmgToRage = GetSkillValue01(CALMENO.SkillKey.eFallenSeraphim);

        if (nowArea != null && GC.GetBattleAreaData(nowArea.uAreaUID) != null && !isHero)
        {
            fHitDmgToRage += GC.GetBattleAreaData(nowArea.uAreaUID).fHitDmgToRage;
        }

        if (GC.CheckGoddess(CALMENO.GoddessType.eGoddessHeroDmgToRage) && isHero)
        {
            fHitDmgToRage += GC.GetGoddessValue01(CALMENO.GoddessType.eGoddessHeroDmgToRage);
        }

        fHitDmgToArmor = 0f;
        if (nowArea != null && GC.GetBattleAreaData(nowArea.uAreaUID) != null && !isHero)
        {
            fHitDmgToArmor += GC.GetBattleAreaData(nowArea.uAreaUID).fHitDmgToArmor;
        }

        // Difficulties 7 and 20 each add 0.1 to the hero debuff reduction rate, and difficulty 20
        // adds 0.1 to the monster buff reduction rate.
        fDebuffReduceMore = 0f;
        fBuffReduceMore = 0f;
        if (isHero && GC.GetDifficultValue(7) > 0f)
        {
            fDebuffReduceMore += 0.1f;
        }
        if (isHero && GC.GetDifficultValue(20) > 0f)
        {
            fDebuffReduceMore += 0.1f;
        }
        if (!isHero && GC.GetDifficultValue(20) > 0f)
        {
            fBuffReduceMore += 0.1f;
        }

        nDebuffReduceMore = 0;
        nBuffReduceMore = 0;

        // The flat counts round the difficulty values: values 1 and 2 give heroes 3 extra debuff
        // stacks removed per reduction.
        if (isHero)
        {
            nDebuffReduceMore = Mathf.RoundToInt(GC.GetDifficultValue(7) + GC.GetDifficultValue(20));
        }
        else
        {
            nBuffReduceMore = Mathf.RoundToInt(GC.GetDifficultValue(20));
        }

        nGainHateImortalRageOnUndead = GetSkillValue01ToInt(CALMENO.SkillKey.eFallenDeathBringer);
        nStunToAttacker = GetSkillValue01ToInt(CALMENO.SkillKey.eShiva) + GetSkillValue01ToInt(CALMENO.SkillKey.eIgnis);
        nStiffToAttacker = GetSkillValue01ToInt(CALMENO.SkillKey.eTekken) + GetSkillValue01ToInt(CALMENO.SkillKey.eFallenTekken);
        nEntagleToAttacker = GetSkillValue01ToInt(CALMENO.SkillKey.eSephiroth);

        nTargetPlusOnAttack = 0;
        if (CheckSkill(CALMENO.SkillKey.eFallenEliteMonk)) nTargetPlusOnAttack += 1;

        // Extra attack repeats from skills, plus a side-wide bonus for heroes.
        nAttackRepeatBonus =  GetSkillValue01ToInt(CALMENO.SkillKey.eEliteJudicator) + GetSkillValue02ToInt(CALMENO.SkillKey.eFallenEliteJudicator);
        if(GC.nHeroBonusAttackCount > 0 && isHero)
        {
            nAttackRepeatBonus += GC.nHeroBonusAttackCount;
        }
        nAttackTargetBonus = GetSkillValue01ToInt(CALMENO.SkillKey.eCerberos);
        nStiffToVisitor = GetSkillValue01ToInt(CALMENO.SkillKey.eFallenEliteAsura);

        fBurnVatkToAttacker = GetSkillValueAtk(CALMENO.SkillKey.eIgnis);

        fBonusDmgGunner = GetSkillValue01(CALMENO.SkillKey.eGunner);
        fBonusDmgFallenGunner = GetSkillValue01(CALMENO.SkillKey.eFallenGunner);
        nGainHasteOnDealBurn = GetSkillValue01ToInt(CALMENO.SkillKey.eRedWyvern);

        bFiregolem = CheckSkill(CALMENO.SkillKey.eFireGolem);
        bEqDarkSeeker = CheckSkill(CALMENO.SkillKey.eEqDarkSeeker);
        bEqDeathGrip = CheckSkill(CALMENO.SkillKey.eEqDeathGrip);
        bFallenEliteGuard = CheckSkill(CALMENO.SkillKey.eFallenEliteGuard);
        bFallenEliteVillager = CheckSkill(CALMENO.SkillKey.eFallenEliteVillager);
        bFallenElitePaladin = CheckSkill(CALMENO.SkillKey.eFallenElitePaladin);
        bFallenBlackknight = CheckSkill(CALMENO.SkillKey.eFallenBlackknight);
        bFallenBiologist = CheckSkill(CALMENO.SkillKey.eFallenBiologist);
        bFallenEskimo = CheckSkill(CALMENO.SkillKey.eFallenEskimo);
        bFallenDancer = CheckSkill(CALMENO.SkillKey.eFallenDancer);
        bAlchemist = CheckSkill(CALMENO.SkillKey.eAlchemist);
        bEliteAlchemist = CheckSkill(CALMENO.SkillKey.eEliteAlchemist);
        bEliteHeavyGunner = CheckSkill(CALMENO.SkillKey.eEliteHeavyGunner);
        bFallenHeavyGunner = CheckSkill(CALMENO.SkillKey.eFallenHeavyGunner);
        bFallenEliteHeavyGunner = CheckSkill(CALMENO.SkillKey.eFallenEliteHeavyGunner);
        bBlaster = CheckSkill(CALMENO.SkillKey.eBlaster);
        bDeathBringer = CheckSkill(CALMENO.SkillKey.eDeathBringer);
        bFallenGemMage = CheckSkill(CALMENO.SkillKey.eFallenGemMage);
        fBSPCChangeToArmorChance = GetSkillValue02(CALMENO.SkillKey.eGemMage);
        fBSPCChangeToRageRate = GetSkillValue01(CALMENO.SkillKey.eFallenGemMage);
        bFallenBlaster = CheckSkill(CALMENO.SkillKey.eFallenBlaster);
        bObeyOnAttackBetray = CheckSkill(CALMENO.SkillKey.eFallenAthena);

        // Veteran lets cooldowns fall by 2 per finished action instead of 1.
        nCooldownCounter = CheckSkill(CALMENO.SkillKey.eVeteran) ? 2 : 1;

        nGainShieldInsteadFear = GetSkillValue01ToInt(CALMENO.SkillKey.eDarkGrace);
        bDoubleShockOnVulnerable = (!isHero && GC.CheckMWRebirth(CALMENO.MWRebirthKey.eIreaThunderboltConsumeSlow));

        // Monsters add a flat extra rage factor to their base; heroes use neutral 1 for Regen and
        // Armor.
        fBonusBuffRage = isHero ? GC.fBonusBuffRageHero : GC.fBonusBuffRageMonster + GC.fMoreRageAdded;
        fBonusBuffRegen = isHero ? 1f : GC.fBonusBuffRegenMonster;
        fBonusBuffArmor = isHero ? 1f : GC.fBonusBuffArmorMonster;
        fBonusBuffBurn = isHero ? GC.fBonusBuffBurnHero : 1f;
        fBonusBuffPoison = isHero ? GC.fBonusBuffPoisonHero : 1f;
        fBonusBuffCorpse = isHero ? GC.fBonusBuffCorpseHero : 1f;
        fBonusBuffShock = isHero ? GC.fBonusBuffShockHero : 1f;

        // Replacement pairs are added after dictReplaceBuff was copied, so they stay on this unit.
        if (CheckSkill(CALMENO.SkillKey.eAlchemist))
        {
            AddReplaceBuff(CALMENO.BuffKey.eCorpsebomb, CALMENO.BuffKey.eRegen);
            AddReplaceBuff(CALMENO.BuffKey.ePoison, CALMENO.BuffKey.eRegen);
        }

        if (CheckSkill(CALMENO.SkillKey.eFallenEskimo))
        {
            AddReplaceBuff(CALMENO.BuffKey.eSlow, CALMENO.BuffKey.eHate);
        }

        if (CheckSkill(CALMENO.SkillKey.eSalamander))
        {
            AddReplaceBuff(CALMENO.BuffKey.eBurn, CALMENO.BuffKey.eRage);
        }

        if (CheckSkill(CALMENO.SkillKey.eFallenEliteMonk))
        {
            AddReplaceBuff(CALMENO.BuffKey.eBlind, CALMENO.BuffKey.eHate);
            AddReplaceBuff(CALMENO.BuffKey.eConfuse, CALMENO.BuffKey.eHate);
        }

        // Monster relics grant starting buffs here, before stats exist, so they use fixed relic
        // values rather than attack-based amounts.
        if (!isHero)
        {
            if (GC.CheckRelic(CALMENO.RelicKey.eFullMoonNecklace) || GC.CheckRelic(CALMENO.RelicKey.eHalfMoonNecklace))
            {
                AddImmune(CALMENO.BuffKey.eVulnerable);
            }

            if (GC.CheckRelic(CALMENO.RelicKey.eBloodyMask))
            {
                AddBuff(CALMENO.BuffKey.eBerserk, 1);
            }

            if (GC.CheckRelic(CALMENO.RelicKey.ePlate))
            {
                AddBuff(CALMENO.BuffKey.eArmor, Mathf.RoundToInt(GC.GetRelicValue01ToInt(CALMENO.RelicKey.ePlate)));
            }
            
            if (GC.CheckRelic(CALMENO.RelicKey.eBloodParchment))
            {
                AddBuff(CALMENO.BuffKey.eVamp, GC.GetRelicValue01ToInt(CALMENO.RelicKey.eBloodParchment));
            }

            if (GC.CheckRelic(CALMENO.RelicKey.eSharpThorn))
            {
                AddBuff(CALMENO.BuffKey.eThorns, GC.GetRelicValue01ToInt(CALMENO.RelicKey.eSharpThorn));
            }

            if (GC.CheckRelic(CALMENO.RelicKey.eUndeadOnStart))
            {
                AddBuff(CALMENO.BuffKey.eUndead, GC.GetRelicValue01ToInt(CALMENO.RelicKey.eUndeadOnStart));
            }

            if (GC.CheckRelic(CALMENO.RelicKey.eRageOnStart))
            {
                AddBuff(CALMENO.BuffKey.eRage, GC.GetRelicValue01ToInt(CALMENO.RelicKey.eRageOnStart));
            }

            if (GC.CheckRelic(CALMENO.RelicKey.eVampBatchMonster) && isMW)
            {
                AddBuff(CALMENO.BuffKey.eVamp, GC.GetRelicValue01ToInt( CALMENO.RelicKey.eVampBatchMonster));
            }

            if (GC.CheckRelic(CALMENO.RelicKey.eMirrorOnStart))
            {
                AddBuff(CALMENO.BuffKey.eMirror, GC.GetRelicValue01ToInt(CALMENO.RelicKey.eMirrorOnStart));
            }

            if (GC.CheckRelic(CALMENO.RelicKey.eElasticOnStart))
            {
                AddBuff(CALMENO.BuffKey.eElastic, GC.GetRelicValue01ToInt(CALMENO.RelicKey.eElasticOnStart));
            }

            // Cemetery and graveyard rooms grant their room buffs; giant rooms make the monster
            // giant.
            if (nowArea != null && nowArea.scRoom != null)
            {
                switch (nowArea.scRoom.eRoom)
                {
                    case CALMENO.RoomKey.eCemetery:
                    case CALMENO.RoomKey.eGraveyard:
                        AddBuff(nowArea.scRoom);
                        break;
                    case CALMENO.RoomKey.eDoubleGiant:
                    case CALMENO.RoomKey.eTripleGiant:
                    case CALMENO.RoomKey.eGiant:
                        bGiant = true;
                        break;
                }                
            }
        }
        else
        {
            if (GC.CheckRelic(CALMENO.RelicKey.eMonocle))
            {
                AddBuff(CALMENO.BuffKey.eVulnerable, GC.GetRelicValue01ToInt(CALMENO.RelicKey.eMonocle));
            }

            if (GC.CheckRelic(CALMENO.RelicKey.eRustyBlade))
            {
                AddBuff(CALMENO.BuffKey.eWeak, GC.GetRelicValue01ToInt(CALMENO.RelicKey.eRustyBlade));
            }

            if (GC.CheckRelic(CALMENO.RelicKey.eEmerald))
            {
                AddBuff(CALMENO.BuffKey.ePoison, GC.GetRelicValue01ToInt(CALMENO.RelicKey.eEmerald));
            }

            if (GC.CheckRelic(CALMENO.RelicKey.eDazeOnStart))
            {
                AddBuff(CALMENO.BuffKey.eDaze, GC.GetRelicValue01ToInt(CALMENO.RelicKey.eDazeOnStart));
            }

            // Corrupt on entry scales with the count of placed fallen heroes: 0.5 with 4 gives 2
            // stacks.
            if (GC.CheckRelic(CALMENO.RelicKey.eCorruptOnEnter) && (int)GC.nBatchFallenHeroCount > 0)
            {
                AddBuff(CALMENO.BuffKey.eCorrupt, Mathf.RoundToInt(GC.GetRelicValue01(CALMENO.RelicKey.eCorruptOnEnter) * (int)GC.nBatchFallenHeroCount));
            }
        }

        // Stats must exist before the start buffs below, which scale with fFixAtk and fFixMaxHP.
        GetStat();

        RefreshStat();

        for (int i = 0; i < listSkill.Count; i++)
        {
            CALMENO.SkillData skillData = BData.GetSkill(listSkill[i]);

            for (int j = 0; j < skillData.arrStartBuffKey.Length; j++)
            {
                // Attack, defence and HP start buffs are skipped; other start buffs get their
                // value plus ceil(factor x attack), so factor 0.5 and attack 21 add 11.
                if (skillData.arrStartBuffKey[j].Equals(CALMENO.BuffKey.eAttack)) continue;
                if (skillData.arrStartBuffKey[j].Equals(CALMENO.BuffKey.eDefence)) continue;
                if (skillData.arrStartBuffKey[j].Equals(CALMENO.BuffKey.eHP)) continue;

                int nBonusAtkFactor = Mathf.CeilToInt(skillData.arrStartBuffAtkFac[j] * fFixAtk);

                AddBuff(skillData.arrStartBuffKey[j], skillData.arrStartBuffValue[j] + nBonusAtkFactor, false);
            }
        }

        // Each armor skill adds Armor equal to its share of max HP, and they add up.
        if (CheckSkill(CALMENO.SkillKey.ePlateArmor))
        {
            AddBuff(CALMENO.BuffKey.eArmor, fFixMaxHP * GetSkillValue01(CALMENO.SkillKey.ePlateArmor));
        }

        if (CheckSkill(CALMENO.SkillKey.eChainMailArmor))
        {
            AddBuff(CALMENO.BuffKey.eArmor, fFixMaxHP * GetSkillValue01(CALMENO.SkillKey.eChainMailArmor));
        }

        if (CheckSkill(CALMENO.SkillKey.eLeatherArmor))
        {
            AddBuff(CALMENO.BuffKey.eArmor, fFixMaxHP * GetSkillValue01(CALMENO.SkillKey.eLeatherArmor));
        }

        if (CheckSkill(CALMENO.SkillKey.eFallenAlchemist))
        {
            AddBuff(CALMENO.BuffKey.eHate, arrRoomCount[2]);
        }

        if(isMW && GC.nStartSeed > 0)
        {
            AddBuff(CALMENO.BuffKey.eSeed, GC.nStartSeed);
        }

        // A small random start offset staggers the first attacks of units set up together.
        fAttackTimer = GC.GetRandom(0f, 0.1f);

        // The dark-road unit resumes from its stored HP, clamped to the new maximum.
        if (isMW)
        {
            fCurrentHP = Mathf.Clamp((float)GC.current.fMWHP, 0, fFixMaxHP);
        }

        // Scale factors multiply: a non-dark-road giant selected hero is 1.4 x 1.3 = 1.82, the
        // dark-road unit is 1.8.
        transform.localScale = Vector2.one * (!isMW && (bRandBoss || bGiant) ? 1.4f : 1f) * (isMW ? 1.8f : 1f) * (bSelectHero ? 1.3f : 1f);

        bNoMiss = CheckSkill(CALMENO.SkillKey.eMindEye) || CheckSkill(CALMENO.SkillKey.eEliteHeavyGunner) || CheckSkill(CALMENO.SkillKey.eFallenJudicator) || CheckSkill(CALMENO.SkillKey.eFallenEliteJudicator) || CheckSkill(CALMENO.SkillKey.eDimensionGirl) || CheckSkill(CALMENO.SkillKey.eBlaster);

        bTrueDmg = CheckSkill(CALMENO.SkillKey.eDimensionGirl) || CheckSkill(CALMENO.SkillKey.eFallenBlaster);

        bImmortal = CheckSkill(CALMENO.SkillKey.eImmortalOne);

        // Registration comes last, after stats and buffs are ready.
        pageDefence.obj.listAllUnit.Add(this);

        if (isHero)
            pageDefence.obj.listAllHero.Add(this);
        else
            pageDefence.obj.listAllMonster.Add(this);

        SetCollider(pageDefence.obj.isUnitTouchable);
    }

    /// <summary>
    /// Returns the same list object as listUnitSkill, not a copy.
    /// </summary>
    public List<CALMENO.SkillKey> listSkill
    {
        get
        {
            return listUnitSkill;
        }
    }

    /// <summary>
    /// ePause stops UpdateMoving while a room handles the unit's entry; eEnterRoom marks a path
    /// that ends at a room.
    /// </summary>
    public MovingState eMoving = MovingState.eNone;
    public enum MovingState
    {
        eNone = -1,
        ePause,
        eEnterRoom,
    }

    public bool isMoving
    {
        get
        {
            return eState == State.eMoving;
        }
    }

    public bool isActive
    {
        get
        {
            return (eState == State.eMoving || eState == State.eIdle);
        }
    }

    public bool isMW
    {
        get
        {
            return bMWFlag;
        }
    }

    public bool isBattle
    {
        get
        {
            return eState == State.eBattle;
        }
    }

    public bool isHero
    {
        get
        {
            return bHeroFlag;
        }
    }

    public bool isMonster
    {
        get
        {
            return bMonsterFlag;
        }
    }

    public bool isBoss
    {
        get
        {
            return bBoss;
        }
    }

    public bool isGiant
    {
        get
        {
            return bGiant;
        }
    }

    public bool isNoMiss
    {
        get
        {
            return bNoMiss;
        }
    }
    public bool isTrueDamage
    {
        get
        {
            return bTrueDmg;
        }
    }

    /// <summary>
    /// Divides by max HP, which SetUnit sets to 1 before the first RefreshStat.
    /// </summary>
    public float fHpRate
    {
        get
        {
            return fCurrentHP / fUnitMaxHP;
        }
    }

    public long uMonsterID
    {
        get
        {
            return uID;
        }
    }

    public short sUnitID
    {
        get
        {
            return sID;
        }
    }

    public int nLevel
    {
        get
        {
            return nUnitLevel;
        }
    }

    public Transform trChildSprite = null;

    public Transform HpBarGreen = null;
    public Transform HpBarRed = null;

    public Area nowArea = null;

    public bool bTrapIn;

    [HideInInspector] public int nDefalutSortOrder = 10000;
    public SpriteRenderer srChildSprite;

    public bool bDungeonDeadSkill;

    /// <summary>
    /// Caches the sprite's editor sort order so the eNone state can restore it.
    /// </summary>
    private void Awake()
    {
        nDefalutSortOrder = srChildSprite.sortingOrder;
    }

    /// <summary>
    /// Runs only while the defence page is focused; Stiff freezes both battle and movement for the
    /// frame.
    /// </summary>
    protected virtual void Update()
    {
        if (pageDefence.obj == null || (pageDefence.obj != null && !pageDefence.obj.isFocusedMain)) return;

        switch (eState)
        {
            case State.eBattle:
                {
                    if (CheckAndUpdateStiff()) return;

                    UpdateBattle();
                    break;
                }
            case State.eMoving:
                {
                    if (CheckAndUpdateStiff()) return;

                    // fStiffTime counts down only here, while moving; UpdateMoving holds position
                    // until it reaches 0.
                    if (fStiffTime > 0f)
                    {
                        fStiffTime -= Time.deltaTime;
                    }

                    if (!eMoving.Equals(MovingState.ePause))
                    {
                        UpdateMoving();
                    }
                }
                break;
            case State.eDead:
                {
                    UpdateDead();
                }
                break;
        }
    }

    public int nMovePointIdx;

    public List<Vector3> listMovePoint = new List<Vector3>();

    public Animator animator;

    public float fWorkTime = 0f;
    public float fWorkProgress = 0f;

    float fDieActionTime = 0f;
    float fDieMoveY = 45f;
    float fDieMoveX = 45f;
    Vector3 vDieDefPos = Vector3.zero;
    Vector3 vDieDiffPos = Vector3.zero;

    /// <summary>
    /// Per-frame damage totals filled by SetDamage and shown and cleared by LateUpdate.
    /// </summary>
    protected int nDamagedCount;
    protected long nBlockedDamage = 0;
    protected long nTotalBlockDmg = 0;
    protected float fDamageTaken = 0;
    protected bool bImmuneDamage = false;
    protected bool bImmuneBuff = false;

    private CALMENO.BattleStat stat;
    /// <summary>
    /// Empty shared dictionary passed to CalcBaseStat when computing stats without saved data.
    /// </summary>
    private static Dictionary<CALMENO.LevelUpKey, ObscuredInt> dictNoStat = new Dictionary<CALMENO.LevelUpKey, ObscuredInt>();

    public Vector3 vMyObjDefalutPos = Vector3.zero;

    public float fHitDmgToRage = 0f;
    public float fHitDmgToArmor = 0f;

    public bool bFightSkip = false;

    private float fStiffTime;
    private float fStiffTimer;

    public float fMoveTimer;
    float fMoveSpdFactor;

    float fBuffTicker;
    bool isDeadFx = false;

    bool bRefreshMWBuff = false;
    public bool isBeyondAniPlay = false;

    /// <summary>
    /// Scratch values used inside SetDamage for the current hit.
    /// </summary>
    long nBlock;
    bool bImmune;

    /// <summary>
    /// Flushes per-frame flags once: stats first, so an HP change from RefreshStat is drawn in the
    /// same frame and the attack cycle it flags is updated at the end.
    /// </summary>
    void LateUpdate()
    {
        if (pageDefence.obj == null || (pageDefence.obj != null && (!pageDefence.obj.isFocusedMain || pageDefence.obj.bGameOver)))
        {
            return;
        }

        if (bBuffChanged)
        {
            // Records the highest debuff count seen on a hero and the highest monster Rage stack
            // in the game log.
            if (isHero && GC.bMaxDebuffCount)
            {
                int nCount = 0;

                for (int i = 0; i < listUnitBuff.Count; i++)
                {
                    if (BData.IsDebuff(listUnitBuff[i]))
                    {
                        nCount++;
                    }
                }

                if (GC.GetLog(CALMENO.LogKey.eMaxHeroDebuff) < nCount)
                {
                    GC.SetLog(CALMENO.LogKey.eMaxHeroDebuff, nCount);
                }
            }

            if(!isHero && GC.GetLog(CALMENO.LogKey.eMonsterRage) < GetBuffStack( CALMENO.BuffKey.eRage))
            {
                GC.SetLog(CALMENO.LogKey.eMonsterRage, (int)GetBuffStack(CALMENO.BuffKey.eRage));
            }

            RefreshStat();
            bRefreshMWBuff = isMW;
            bBuffChanged = false;
        }

        if (bRefreshMWBuff)
        {
            if (pageDefence.obj != null)
            {
                pageDefence.obj.RefreshMWBuff();
            }
            bRefreshMWBuff = false;
        }

        if (bHPChanged)
        {
            bHPChanged = false;

            // The green bar is 30 units wide at full HP: half HP gives 15; both bars hide at full
            // HP or when dead.
            fCurrentHpRate = Mathf.Clamp(fUnitHP / fUnitMaxHP, 0f, 1f);

            bool bActive = fCurrentHpRate < 1f && !isDead;
            HpBarGreen.gameObject.SetActive(bActive);
            HpBarRed.gameObject.SetActive(bActive);
            v2HP.x = 30f * fCurrentHpRate;
            v2HP.y = HpBarGreen.localScale.y;
            HpBarGreen.localScale = v2HP;

            // The dark-road unit's HP is written back to the saved data each time it changes.
            if (isMW)
            {
                GC.current.fMWHP = (ObscuredFloat)fCurrentHP;
                pageDefence.obj.RefreshTopMWHP();
            }
        }

        if (nDamagedCount > 0)
        {
            if (bImmuneDamage)
            {
                pageDefence.obj.ShowUnitStateText(strImmune, transform.position);
            }

            if (fDamageTaken != 0f || nBlockedDamage != 0)
            {
                pageDefence.obj.ShowBattleText(fDamageTaken, nBlockedDamage, nDamagedCount, this);
            }
            
            bImmuneDamage = false;
            fDamageTaken = 0f;
            nBlockedDamage = 0;
            nDamagedCount = 0;
        }

        if (bImmuneBuff)
        {
            pageDefence.obj.ShowUnitStateText(strImmune, transform.position);
            bImmuneBuff = false;
        }

        if (bRefreshAtkCycle)
        {
            RefreshAttackCycle();
        }
    }

    public Dictionary<CALMENO.BuffKey, CALMENO.BuffKey> dictReplaceBuff = new Dictionary<CALMENO.BuffKey, CALMENO.BuffKey>();

    /// <summary>
    /// While Stiff is held, animation stops and one stack is removed per second of frame time, so 3
    /// stacks hold the unit about 3 s; without Stiff, a slowed animator is reset to speed 1.
    /// </summary>
    public bool CheckAndUpdateStiff()
    {
        if (!CheckBuff(CALMENO.BuffKey.eStiff))
        {
            if (animator.speed < 1f)
            {
                animator.speed = 1f;
            }

            return false;
        }

        animator.speed = 0f;

        fStiffTimer += Time.deltaTime;

        if (fStiffTimer >= 1f)
        {
            fStiffTimer -= 1f;

            ReduceBuff(CALMENO.BuffKey.eStiff, 1);
        }

        return true;
    }

    Coroutine crAttackMotion;
    Coroutine crShake;

    /// <summary>
    /// Every second Regen and Poison tick through CheckPreActionBuff. Progress runs from 0 to 1 per
    /// segment at rate fMoveSpdFactor x fMoveSpeed; since that factor is 120 / segment length, a
    /// 240-unit segment takes 2 s at speed 1.
    /// </summary>
    void UpdateMoving()
    {
        fBuffTicker += Time.deltaTime;

        if (fBuffTicker > 1f)
        {
            fBuffTicker -= 1f;

            CheckPreActionBuff();
        }

        if (fStiffTime > 0f)
        {
            return;
        }

        fMoveTimer += Time.deltaTime * fMoveSpdFactor * fMoveSpeed;
        
        transform.position = Vector3.Lerp(vStartWayPos, vNextWayPos, fMoveTimer);

        if (fMoveTimer >= 1f)
        {
            MoveEnd();
        }
    }

    /// <summary>
    /// Snaps to the current interpolated point without advancing time.
    /// </summary>
    public void ChangePosition()
    {
        transform.position = Vector3.Lerp(vStartWayPos, vNextWayPos, fMoveTimer);

        if (fMoveTimer >= 1f)
        {
            MoveEnd();
        }
    }

    public void MoveInterval()
    {
        return;
    }

    Vector3 vRealPos = Vector3.zero;
    Vector3 vStartWayPos = Vector3.zero;
    Vector3 vNextWayPos = Vector3.zero;

    /// <summary>
    /// Advances to the next waypoint or asks for a new path after the last one. Facing flips only
    /// when the horizontal step exceeds 1 unit, so near-vertical segments keep the current facing.
    /// </summary>
    public void MoveEnd()
    {
        fMoveTimer = 0f;
        nMovePointIdx++;

        vStartWayPos = vNextWayPos;

        if (nMovePointIdx >= listMovePoint.Count)
        {
            SetState(State.eFindPath);
        }
        else
        {
            vNextWayPos = listMovePoint[nMovePointIdx];

            if (vStartWayPos.x - vNextWayPos.x > 1f)
            {
                srChildSprite.flipX = false;
            }
            else if (vStartWayPos.x - vNextWayPos.x < -1f)
            {
                srChildSprite.flipX = true;
            }

            fMoveSpdFactor = 120f / Vector3.Distance(vStartWayPos, vNextWayPos);

            // A hero entering a room pauses its movement and hands itself to the room's entry
            // logic.
            if (isHero && eMoving.Equals(MovingState.eEnterRoom))
            {
                if (!nowArea.scRoom.eRoom.Equals(CALMENO.RoomKey.eNone))
                {
                    eMoving = MovingState.ePause;
                    nowArea.scRoom.OnUnitRoomEnter(this);
                }
                else
                {
                    eMoving = MovingState.eNone;
                }
            }
        }
    }

    /// <summary>
    /// Only heroes outside the dark road advance fBattleTime here; while it is below the fight
    /// limit, attacks fire, and once it reaches the limit the page is told the unit leaves this
    /// area.
    /// </summary>
    void UpdateBattle()
    {
        if (nowArea == null) return;

        if (isHero && !nowArea.scRoom.eRoom.Equals(CALMENO.RoomKey.eDarkRoad))
        {
            fBattleTime += Time.deltaTime;
        }

        if (fBattleTime < fBattleTimer)
        {
            fAttackTimer += Time.deltaTime;

            // Several actions can fire in one frame: a 0.25 s cycle and a 0.6 s frame give two
            // actions and 0.1 s carried over.
            while (fAttackTimer >= fAttackCycle)
            {
                fAttackTimer -= fAttackCycle;

                CALMENO.SkillKey skillKey = CALMENO.SkillKey.eAttack;

                // A feared unit uses only the basic attack.
                if (!this.CheckBuff(CALMENO.BuffKey.eFear))
                {
                    // Skills off cooldown each get an independent roll in list order and the first
                    // success wins: two skills at 0.1 give a 0.19 chance of a skill.
                    for (int i = 0; i < listActiveSkill.Count; i++)
                    {
                        if (CheckCooldown(listActiveSkill[i])) continue;

                        if (GC.GetRandom(0f, 1f) > fActiveSkillChance) continue;

                        skillKey = listActiveSkill[i];

                        break;
                    }
                }
                else
                {
                    pageDefence.obj.ShowUnitStateText(strFear, transform.position);
                }

                // Regen and Poison tick before each action; a tick that kills stops the loop.
                CheckPreActionBuff();

                if (isDead) return;

                pageDefence.obj.OnUnitAction(this, skillKey);

                if (!skillKey.Equals(CALMENO.SkillKey.eAttack))
                {
                    SetSkillCooldown(skillKey);
                }
            }
        }
        else
        {
            pageDefence.obj.OnUnitBattleLeave(this, nowArea.uAreaUID);
        }
    }

    /// <summary>
    /// A skill not yet in the cooldown table counts as ready, and so does a value of 0 or below.
    /// </summary>
    public bool CheckCooldown(CALMENO.SkillKey eSkill)
    {
        if (dictSkillCooldown.ContainsKey(eSkill))
        {
            return dictSkillCooldown[eSkill] > 0;
        }

        return false;
    }

    // 쿨다운 설정
    public void SetSkillCooldown(CALMENO.SkillKey eSkill)
    {
        // New entries go into listSkillCooldown too, so OnUnitEndAction can walk them.
        if (!dictSkillCooldown.ContainsKey(eSkill))
        {
            dictSkillCooldown.Add(eSkill, 0);
            listSkillCooldown.Add(eSkill);
        }

        dictSkillCooldown[eSkill] = BData.GetSkill(eSkill).nCooldown;
    }

    /// <summary>
    /// Any running lunge is stopped first, so disabling resets it and enabling restarts it.
    /// </summary>
    public void SetAttackMotion(bool bEnable)
    {
        if (crAttackMotion != null)
        {
            StopCoroutine(crAttackMotion);
        }

        if (bEnable && eState != State.eDead)
        {
            animator.SetTrigger(strTriggerAtk);
            crAttackMotion = StartCoroutine(ShowAttackMotion());
        }
    }

    static readonly string strTriggerAtk = "trigger_atk";
    static readonly string strTriggerAppear = "trigger_appear";
    static readonly string strAttackSpeed = "AttackSpeed";

    /// <summary>
    /// Lunges forward and back over 12 units, or 30 on the dark road, heroes to the left; at
    /// fAspBonus 1 time advances 2.4 per second, so the move lasts about 0.42 s.
    /// </summary>
    IEnumerator ShowAttackMotion()
    {
        float fAttackMotionTime = 0f;
        float tempX = 0f;
        float fMoveX = nowArea.scRoom.eRoom.Equals(CALMENO.RoomKey.eDarkRoad) ? 30f : 12f;

        Vector3 v3Pos = Vector3.one;

        while (fAttackMotionTime < 1f)
        {
            fAttackMotionTime += Time.deltaTime * (0.75f + fAspBonus * 0.25f) * 2.4f;

            tempX = vMyObjDefalutPos.x + (isHero ? -fMoveX : fMoveX) * Easing.Exponential.Out(fAttackMotionTime);

            v3Pos.x = tempX;
            v3Pos.y = vMyObjDefalutPos.y;

            transform.position = v3Pos;

            yield return null;
        }

        transform.position = vMyObjDefalutPos;

        yield break;
    }

    /// <summary>
    /// Leaves a fight by rebuilding the path from the current position inside the same area.
    /// </summary>
    public void BattleLeave()
    {
        vStartWayPos = transform.position;
        listMovePoint = nowArea.GetMovePoint(vStartWayPos);
        eMoving = MovingState.eNone;
        SetState(State.eMoving);
    }

    /// <summary>
    /// Heroes fly in an arc whose progress slows as it nears 1, fade out over the last quarter, and
    /// are destroyed past 0.95; monsters fade at 0.8 alpha per second, about 1.25 s, then
    /// deactivate, and the dark-road unit's fade ends the game.
    /// </summary>
    void UpdateDead()
    {
        if (isHero)
        {
            fDieActionTime = Mathf.Clamp(fDieActionTime + Time.deltaTime * (2f - fDieActionTime), 0f, 1f);

            if (fDieMoveX != 0f)
            {
                vDieDiffPos.y = fDieMoveY * Mathf.Sin(fDieActionTime * Mathf.PI);
            }

            vDieDiffPos.x = fDieMoveX * fDieActionTime;
            vRealPos = vDieDefPos + vDieDiffPos;
            transform.position = vRealPos;

            if (fDieActionTime > 0.75f)
            {
                // Alpha goes from 1 at progress 0.75 to 0 at 1.
                clDead.a = 1f - (fDieActionTime - 0.75f) * 4f;
                srChildSprite.color = clDead;
            }

            if (!isDeadFx)
            {
                isDeadFx = true;

                // The death sound set depends on the gentleman option; one random clip plays once
                // per death.
                if (!GC.option.bGentleman)
                {
                    switch (GC.GetRandom(0, 4))
                    {
                        case 1:
                            UIMgr.PlaySoundOneShot(strDeadGentle02);
                            break;
                        case 2:
                            UIMgr.PlaySoundOneShot(strDeadGentle03);
                            break;
                        case 3:
                            UIMgr.PlaySoundOneShot(strDeadGentle04);
                            break;
                        default:
                            UIMgr.PlaySoundOneShot(strDeadGentle01);
                            break;
                    }
                }
                else
                {
                    switch (GC.GetRandom(0, 3))
                    {
                        case 1:
                            UIMgr.PlaySoundOneShot(strDeadNormal02);
                            break;
                        case 2:
                            UIMgr.PlaySoundOneShot(strDeadNormal03);
                            break;
                        default:
                            UIMgr.PlaySoundOneShot(strDeadNormal01);
                            break;
                    }
                }
            }

            if (fDieActionTime > 0.95f)
            {
                pageDefence.obj.OnHeroDestroy(this);
            }
        }
        else
        {
            Color color = srChildSprite.color;
            color.a -= Time.deltaTime * 0.8f;
            srChildSprite.color = color;

            if (color.a <= 0f)
            {
                gameObject.SetActive(false);

                if (isMW)
                {
                    pageDefence.obj.GameOver();
                }
            }
        }
    }

    /// <summary>
    /// Stops a running shake and resets colour and offset; nothing plays when effects are off.
    /// </summary>
    public void SetCharShake(bool bEnable)
    {
        if (crShake != null)
        {
            StopCoroutine(crShake);
        }

        if (!GC.option.bShowEffect) return;

        srChildSprite.color = Color.white;
        trChildSprite.localPosition = Vector3.zero;

        if (!bEnable) return;

        crShake = StartCoroutine(StartCharShake());
    }

    /// <summary>
    /// Lasts 0.4 s: the tint goes from red back to white and a sideways wobble fades out with time.
    /// </summary>
    IEnumerator StartCharShake()
    {
        float fTime = 0f;
        Color crTemp = Color.red;
        Vector3 v3Pos = Vector3.zero;

        while (fTime < 1f)
        {
            fTime = Mathf.Min(fTime + Time.deltaTime * 2.5f, 1f);

            crTemp.g = crTemp.b = fTime * fTime;
            v3Pos.x = Mathf.Sin(fTime * 10f * Mathf.PI) * (1f - fTime) * 10f;

            trChildSprite.localPosition = v3Pos;
            srChildSprite.color = crTemp;

            yield return null;
        }

        srChildSprite.color = Color.white;
        trChildSprite.localPosition = Vector3.zero;

        yield break;
    }

    /// <summary>
    /// Once dead with no HP the state is locked; setting the current state again does nothing.
    /// </summary>
    public void SetState(State _eState, Transform trStartPos = null)
    {
        if (eState == State.eDead && fCurrentHP <= 0f) return;

        if (eState != _eState)
        {
            OnStateChanged(_eState, trStartPos);
        }
    }

    /// <summary>
    /// Snapshots which timed states are present when an action starts; OnUnitEndAction spends only
    /// those, so states gained during the action last into the next one.
    /// </summary>
    public void OnStartAction()
    {
        bHasteUsed = CheckBuff(CALMENO.BuffKey.eHaste);
        bSlowUsed = CheckBuff(CALMENO.BuffKey.eSlow);
        bConfuseUsed = CheckBuff(CALMENO.BuffKey.eConfuse);
        bStunUsed = CheckBuff(CALMENO.BuffKey.eStun);
        bFocusUsed = CheckBuff(CALMENO.BuffKey.eFocus);
        bWeakUsed = CheckBuff(CALMENO.BuffKey.eWeak);
        bFeebleUsed = CheckBuff(CALMENO.BuffKey.eFeeble);
        bFearUsed = CheckBuff(CALMENO.BuffKey.eFear);
        bEntangleUsed = CheckBuff(CALMENO.BuffKey.eEntangle);
        bCharmUsed = CheckBuff(CALMENO.BuffKey.eCharm);
        bTauntUsed = CheckBuff(CALMENO.BuffKey.eTaunt);
        bBlindUsed = CheckBuff(CALMENO.BuffKey.eBlind);
        bPeaceUsed = CheckBuff(CALMENO.BuffKey.ePeace);
    }

    /// <summary>
    /// Stores the state and runs its entry step; transitions return early when the page is absent.
    /// </summary>
    public virtual void OnStateChanged(State _eState, Transform trStartPos = null)
    {
        eState = _eState;

        if (pageDefence.obj == null) return;

        switch (eState)
        {
            case State.eStart:
                {
                    fMoveTimer = 0f;
                    eMoving = MovingState.eNone;
                    listMovePoint.Clear();
                    vMyObjDefalutPos = vStartWayPos = transform.position;
                    vNextWayPos = Vector2.zero;
                    // trStartPos must be a key of the page's start position map.
                    listMovePoint.Add(pageDefence.obj.dictStartPos[trStartPos]);
                    SetState(State.eMoving);
                    srChildSprite.flipX = false;
                    nowArea = null;
                }
                break;
            case State.eNone:
                {
                    srChildSprite.sortingOrder = nDefalutSortOrder;
                }
                break;
            case State.eFindPath:
                {
                    eMoving = MovingState.eNone;
                    vStartWayPos = vNextWayPos;
                    // Area 0 is passed when the unit has no area yet.
                    nowArea = pageDefence.obj.GetNextArea(nowArea == null ? 0L : nowArea.uAreaUID, vStartWayPos);

                    if (nowArea != null)
                    {
                        listMovePoint = nowArea.GetMovePoint(vStartWayPos);

                        if (nowArea.scRoom != null)
                        {
                            eMoving = MovingState.eEnterRoom;

                            if (nowArea.scRoom.eType.Equals(CALMENO.RoomType.eFight))
                            {
                                // Fight rooms prepend their entrance point so the unit walks in
                                // through it.
                                listMovePoint.Insert(0, nowArea.GetNearRoomInoutPos(vStartWayPos));
                            }
                        }
                    }

                    SetState(State.eMoving);
                }
                break;
            case State.eBattle:
                {
                    animator.SetBool(strBoolMoving, false);
                    srChildSprite.flipX = !isHero;
                    fBattleTime = 0f;
                    // Each fight lasts a random 15 to 30 s of battle time.
                    fBattleTimer = GC.GetRandom(15f, 30f);
                }
                break;
            case State.eMoving:
                {
                    SetAttackMotion(false);
                    animator.SetBool(strBoolMoving, true);

                    // A paused unit resumes its current waypoint instead of restarting the list.
                    if (!eMoving.Equals(MovingState.ePause))
                    {
                        nMovePointIdx = 0;
                        vNextWayPos = listMovePoint[nMovePointIdx];
                    }

                    fMoveTimer = 0f;
                    fMoveSpdFactor = 120f / Vector3.Distance(vStartWayPos, vNextWayPos);
                    vRealPos = vStartWayPos;
                }
                break;
            case State.eDead:
                {
                    animator.speed = 1f;
                    SetAttackMotion(false);
                    SetCharShake(false);

                    if (isHero)
                    {
                        // The arc width is 120 to 180 and the height 140 minus a quarter of the
                        // width: 120 gives 110, 180 gives 95.
                        vDieDefPos = transform.position;
                        fDieMoveX = GC.GetRandom(120f, 180f);
                        fDieMoveY = 140f - fDieMoveX * 0.25f;
                        HpBarGreen.gameObject.SetActive(false);
                        HpBarRed.gameObject.SetActive(false);
                        animator.SetTrigger("trigger_die");
                    }

                    pageDefence.obj.OnUnitDead(this);
                }
                break;
        }
    }

    /// <summary>
    /// Kills at once without any revival rule, except that an immortal unit keeps 1 HP.
    /// </summary>
    public void SetExecuted()
    {
        if (isDead) return;

        if (!bImmortal)
        {
            fCurrentHP = 0f;
            fCurrentHpRate = 0f;
            SetState(State.eDead);
        }
        else
        {
            fCurrentHP = 1f;
        }
    }

    /// <summary>
    /// listUnitBuff lists the types whose stack in arrUnitBuff is nonzero; the buff methods keep
    /// both in step.
    /// </summary>
    public List<CALMENO.BuffKey> listUnitBuff = new List<CALMENO.BuffKey>();
    protected long[] arrUnitBuff = new long[(int)CALMENO.BuffKey.eMax];

    public Dictionary<CALMENO.SkillKey, int> dictSkillCharge = new Dictionary<CALMENO.SkillKey, int>();

    public List<CALMENO.BuffKey> listImmune = new List<CALMENO.BuffKey>();

    public Dictionary<CALMENO.SkillKey, int> dictSkillCooldown = new Dictionary<CALMENO.SkillKey, int>();

    public List<CALMENO.SkillKey> listSkillCooldown = new List<CALMENO.SkillKey>();

    public List<CALMENO.SkillKey> listActiveAttack = new List<CALMENO.SkillKey>();
    public List<CALMENO.SkillKey> listActiveDeal = new List<CALMENO.SkillKey>();
    public List<CALMENO.SkillKey> listActiveDead = new List<CALMENO.SkillKey>();
    public List<CALMENO.SkillKey> listDungeonDead = new List<CALMENO.SkillKey>();

    static readonly string strDeadGentle01 = "033_01";
    static readonly string strDeadGentle02 = "033_02";
    static readonly string strDeadGentle03 = "033_04";
    static readonly string strDeadGentle04 = "033_05";

    static readonly string strDeadNormal01 = "Dead0";
    static readonly string strDeadNormal02 = "Dead1";
    static readonly string strDeadNormal03 = "Dead2";

    /// <summary>
    /// Scales how fast repeated debuffs start failing: 1 normally, 2 for bosses, 3 with HigherOne.
    /// </summary>
    private float fDiminsh = 1f;
    protected float[] arrBuffDiminish = new float[(int)CALMENO.BuffKey.eMax];

    Vector2 v2HP = new Vector2(1f, 1f);

    Color clDead = new Color(1f, 1f, 1f, 1f);

    /// <summary>
    /// Builds the stat block from the dark-road data, the saved monster, or the table, then applies
    /// difficulty, boss, side and skill multipliers. A general hero with difficulty value 2 of 0.2
    /// gets x1.2 HP, and a selected hero then gets x3 HP and x1.5 attack.
    /// </summary>
    public void GetStat()
    {
        if (isMW)
        {
            stat = GC.GetBaseStat(GC.current.dataMW, false, 0, false, listUnitSkill);
        }
        else
        {
            if (GC.GetPlayerMonster(uMonsterID) != null)
            {
                stat = GC.GetBaseStat(GC.GetPlayerMonster(uMonsterID), false, 0, false, listUnitSkill);
            }
            else
            {
                stat = GC.CalcBaseStat(sID, bUpgrade, nUpgrade, isHero, isMW, nLevel, byGrade, listSkill, dictNoStat, listUnitEquipment, 0L);
            }

        }

        stat.fCalcHP = stat.fCalcHP
            * (1f + (eUnitType == CALMENO.UnitType.eHeroGeneral || eUnitType == CALMENO.UnitType.eHeroLegend ? GC.GetDifficultValue(2) : 0f))
            * (1f + (pageDefence.obj.eBattleKind.Equals(CALMENO.TaskKey.eBossBattle) && isHero ? GC.GetDifficultValue(3) : 0f))
            * (1f + (eUnitType == CALMENO.UnitType.eHeroSpecial ? GC.GetDifficultValue(8) : 0f))
            * (bSelectHero ? 3 : 1);

        stat.fCalcAtk = stat.fCalcAtk
            * (1f + (eUnitType == CALMENO.UnitType.eHeroSpecial ? GC.GetDifficultValue(1) : 0f))
            * (1f + (pageDefence.obj.eBattleKind.Equals(CALMENO.TaskKey.eBossBattle) && isHero ? GC.GetDifficultValue(3) : 0f))
            * (1f + (eUnitType == CALMENO.UnitType.eHeroGeneral || eUnitType == CALMENO.UnitType.eHeroLegend ? GC.GetDifficultValue(9) : 0f))
            * (bSelectHero ? 1.5f : 1f);

        // Difficulty 30 makes bosses far stronger, x15 HP and x3 attack and speed, instead of x3
        // and x1.6.
        if (isBoss)
        {
            if (GC.CheckDifficult(30))
            {
                stat.fCalcHP *= 15f;
                stat.fCalcAtk *= 3f;
                stat.fActionSpd *= 3f;
            }
            else
            {
                stat.fCalcHP *= 3f;
                stat.fCalcAtk *= 1.6f;
                stat.fActionSpd *= 1.6f;
            }
        }

        // Monsters get side-wide speed factors and a fixed x1.2; heroes get side-wide HP, attack
        // and defence factors, with speed divided by the reduction value.
        if (!isHero)
        {
            stat.fActionSpd *= GC.fUnitBonusSpd;
            stat.fActionSpd *= (1f - GC.fUnitReduceSpd);
            stat.fActionSpd *= 1.2f;
        }
        else
        {
            stat.fActionSpd *= GC.fHeroBonusSpd;
            stat.fActionSpd *= 1f / GC.fHeroReduceSpd;
            stat.fCalcHP *= GC.fHeroBonusHP;
            stat.fCalcAtk *= GC.fHeroBonusAtk;
            stat.fCalcDef *= GC.fHeroBonusDef;
        }

        if (CheckSkill(CALMENO.SkillKey.eOverspeed))
        {
            stat.fActionSpd *= (1f + GetSkillValue01(CALMENO.SkillKey.eOverspeed));
        }

        if (CheckSkill(CALMENO.SkillKey.eFallenFarmer))
        {
            stat.fCalcHP *= (1f + GetSkillValue01(CALMENO.SkillKey.eFallenFarmer));
            stat.fCalcAtk *= (1f + GetSkillValue01(CALMENO.SkillKey.eFallenFarmer));
            stat.fCalcDef *= (1f + GetSkillValue01(CALMENO.SkillKey.eFallenFarmer));
        }

        fBaseMoveSpeed = GC.fHeroMoveSpd;
    }

    /// <summary>
    /// Recomputes live stats from the stat block and current buffs while keeping the HP ratio: at
    /// half HP, an eHP buff raising max HP from 200 to 300 leaves 150 HP. It sets bRefreshAtkCycle
    /// so LateUpdate rebuilds the attack cycle.
    /// </summary>
    public void RefreshStat()
    {
        float fPrevHpRate = fHpRate;

        fUnitMaxHP = stat.fCalcHP;
        fBaseAtk = stat.fCalcAtk;
        fBaseDef = stat.fCalcDef;
        fAspBonus = stat.fActionSpd;
        fMoveSpeed = fBaseMoveSpeed;

        fUnitMaxHP += GetBuffStack(CALMENO.BuffKey.eHP);

        CALMENO.RoomKey eRoom = CALMENO.RoomKey.eNone;
        if (nowArea != null && nowArea.scRoom != null)
        {
            eRoom = nowArea.scRoom.eRoom;
        }

        if (!isHero)
        {
            if (GC.bMWDefPerDLRoomHero)
            {
                if(isMW && eRoom.Equals(CALMENO.RoomKey.eDarkRoad))
                {
                    fBaseDef += nowArea.scRoom.listHero.Count;
                }
            }
        }
        else
        {
            // In an Overawe room heroes lose attack speed by the room value, keeping at least 10%.
            if (eRoom.Equals(CALMENO.RoomKey.eOverawe))
            {
                fAspBonus *= Mathf.Max(0.1f, (1f - nowArea.scRoom.fValue1));
            }
        }

        if (bGiant)
        {
            if (!isHero)
                fBaseAtk *= GC.fMonGiantBonusAtk;
        }

        fCalcAtk = fBaseAtk + GetBuffStack(CALMENO.BuffKey.eAttack);
        fCalcDef = fBaseDef + GetBuffStack(CALMENO.BuffKey.eDefence);

        if (!isHero)
        {
            if (GC.CheckRelic(CALMENO.RelicKey.eMorningStar))
            {
                fCalcAtk += GetBuffStack(CALMENO.BuffKey.eThorns);
            }
        }

        if (CheckBuff(CALMENO.BuffKey.eWeak))
        {
            fCalcAtk *= (1f - (isHero ? GC.fHeroWeakRdcAtk : 0.5f));
        }

        if (CheckBuff(CALMENO.BuffKey.eFeeble))
        {
            fCalcDef *= (1f - (isHero ? GC.fHeroFeebleRdcDef : 0.35f));
        }

        if (CheckBuff(CALMENO.BuffKey.eSlow))
        {
            fAspBonus *= (1f - (isHero ? GC.fHeroSlowRdcAsp : GC.fMonsterSlowRdcAsp));
            fMoveSpeed *= GC.fSlowMoveSpeedEffect;
        }

        if (CheckBuff(CALMENO.BuffKey.eRebound))
        {
            if (!isHero && GC.fReboundIncAtk > 0f)
            {
                fCalcAtk *= (1f + GC.fReboundIncAtk * GetBuffStack(CALMENO.BuffKey.eRebound));
            }
        }

        // Heroes and monsters use different fixed Haste values; monsters add more at 10 or more
        // stacks, and the dark-road unit gains per stack up to a cap: 8 stacks at 0.05 with cap
        // 0.3 give x1.3 before the base Haste factor.
        if (CheckBuff(CALMENO.BuffKey.eHaste))
        {
            float fValue = 0.75f;

            if (!isHero)
            {
                fValue = GC.fFixMonsterHasteValue;

                if (GC.fMonsterHasteIncAspUpper > 0f)
                {
                    if (GetBuffStack(CALMENO.BuffKey.eHaste) >= 10L)
                    {
                        fValue += GC.fMonsterHasteIncAspUpper;
                    }
                }

                if (isMW && GC.fMonsterHasteIncAspPerStack > 0f)
                {
                    fAspBonus *= (1f + Mathf.Min(GetBuffStack(CALMENO.BuffKey.eHaste) * GC.fMonsterHasteIncAspPerStack, GC.fMonsterHasteIncAspPerStackMax));
                }
            }
            else
            {
                fValue = GC.fFixHeroHasteValue;
            }

            fAspBonus *= (1f + fValue);
        }

        // Each Swift stack adds 1% and each Overweight stack divides by 1%: 20 Swift give x1.2, 25
        // Overweight divide by 1.25.
        fAspBonus *= (1f + GetBuffStack(CALMENO.BuffKey.eSwift) * 0.01f);
        fAspBonus /= (1f + GetBuffStack(CALMENO.BuffKey.eOverweight) * 0.01f);
        fCurrentHP = fPrevHpRate * fUnitMaxHP;

        // The Metronome challenge pins attack speed to the neutral value after all buffs.
        if (bAspFixToOne)
        {
            fAspBonus = 1f;
        }

        // Peace sets attack to 1 regardless of other bonuses.
        if (CheckBuff(CALMENO.BuffKey.ePeace))
        {
            fCalcAtk = 1f;
        }

        fAttackSpeed = 100f * fAspBonus;

        bRefreshAtkCycle = true;
    }

    public void AddAttackTimer()
    {
        fAttackTimer += fAttackCycle;
    }

    bool bRefreshAtkCycle = false;
    public void RefreshAttackCycle()
    {
        bRefreshAtkCycle = false;
        // fAttackSpeed 100 gives a cycle of 1 s, 300 gives 0.5 s.
        fAttackCycle = 200f / (100f + fAttackSpeed);

        if (animator != null)
        {
            // Animation speed follows attack speed but never drops below 2.4.
            animator.SetFloat(strAttackSpeed, Mathf.Max(2.4f, 2.4f * (0.75f + fAspBonus * 0.25f)));
        }
    }

    /// <summary>
    /// Any nonzero stack counts, including negative attack, defence or HP stacks.
    /// </summary>
    public bool CheckBuff(CALMENO.BuffKey eID)
    {
        return arrUnitBuff[(int)eID] != 0L;
    }

    public long GetBuffStack(CALMENO.BuffKey eID)
    {
        return arrUnitBuff[(int)eID];
    }

    public bool CheckSkill(CALMENO.SkillKey eID)
    {
        return listUnitSkill.Contains(eID);
    }

    /// <summary>
    /// The skill getters return 0 for skills the unit lacks, so derived factors in SetUnit fall to
    /// neutral values.
    /// </summary>
    public float GetSkillValueAtk(CALMENO.SkillKey eID)
    {
        if (!CheckSkill(eID)) return 0f;

        return BData.GetSkill(eID).fValueAtk;
    }
    public float GetSkillValue01(CALMENO.SkillKey eID)
    {
        if (!CheckSkill(eID)) return 0f;

        return BData.GetSkill(eID).fValue01;
    }

    /// <summary>
    /// Rounds to the nearest integer, so 2.5 becomes 2 under Unity's even rounding.
    /// </summary>
    public int GetSkillValue01ToInt(CALMENO.SkillKey eID)
    {
        return Mathf.RoundToInt(GetSkillValue01(eID));
    }

    public float GetSkillValue02(CALMENO.SkillKey eID)
    {
        if (!CheckSkill(eID)) return 0f;

        return BData.GetSkill(eID).fValue02;
    }

    public int GetSkillValue02ToInt(CALMENO.SkillKey eID)
    {
        return Mathf.RoundToInt(GetSkillValue02(eID));
    }

    public float GetSkillDamage(CALMENO.SkillKey eID)
    {
        // The basic attack always returns its table damage even though it is not in the skill
        // list.
        if (!CheckSkill(eID) && eID != CALMENO.SkillKey.eAttack) return 0f;

        return BData.GetSkill(eID).fDamage;
    }

    public void CheckPreActionBuff()
    {
        if (CheckBuff(CALMENO.BuffKey.eRegen))
        {
            pageDefence.obj.OnBuffActive(this, CALMENO.BuffKey.eRegen);
        }

        if (CheckBuff(CALMENO.BuffKey.ePoison))
        {
            pageDefence.obj.OnBuffActive(this, CALMENO.BuffKey.ePoison);
        }
    }

    /// <summary>
    /// Skills with no charge requirement fire at once. Others count up and fire when the count
    /// reaches the requirement; the count is not cleared here, so until UseSkillCharge removes it
    /// each later trigger fires again. Gunner only counts here.
    /// </summary>
    public void AddSkillCharge(CALMENO.SkillKey eSkill)
    {
        if (BData.GetSkill(eSkill).nCharge < 1)
        {
            ActiveSkill(eSkill);
            return;
        }

        if (!dictSkillCharge.ContainsKey(eSkill))
        {
            dictSkillCharge.Add(eSkill, 0);
        }

        dictSkillCharge[eSkill]++;

        if (eSkill.Equals(CALMENO.SkillKey.eGunner)) return;

        if (dictSkillCharge[eSkill] >= BData.GetSkill(eSkill).nCharge)
        {
            ActiveSkill(eSkill);
        }
    }

    public int GetSkillCharge(CALMENO.SkillKey eSkill)
    {
        if (!dictSkillCharge.ContainsKey(eSkill))
        {
            return 0;
        }

        return dictSkillCharge[eSkill];
    }

    public void UseSkillCharge(CALMENO.SkillKey eSkill)
    {
        if (dictSkillCharge.ContainsKey(eSkill))
        {
            dictSkillCharge.Remove(eSkill);
        }
    }

    public void ActiveSkill(CALMENO.SkillKey eSkill)
    {
        pageDefence.obj.OnActiveSkill(this, eSkill);
    }

    public void OnActiveSkillAttack()
    {
        for (int i = 0; i < listActiveAttack.Count; i++)
        {
            AddSkillCharge(listActiveAttack[i]);
        }
    }
    public void OnActiveSkillDead()
    {
        for (int i = 0; i < listActiveDead.Count; i++)
        {
            AddSkillCharge(listActiveDead[i]);
        }
    }
    public void OnActiveSkillDeal()
    {
        for (int i = 0; i < listActiveDeal.Count; i++)
        {
            AddSkillCharge(listActiveDeal[i]);
        }
    }

    public void OnActiveSkillDungeonDead()
    {
        if (!bDungeonDeadSkill) return;

        for (int i = 0; i < listDungeonDead.Count; i++)
        {
            AddSkillCharge(listDungeonDead[i]);
        }
    }

    /// <summary>
    /// Per-attack upkeep: spends Undead if flagged and one ImmortalRage stack, grants side-wide
    /// Hate, Betray, Rage and Poison, then charges attack skills.
    /// </summary>
    public void OnAttack()
    {
        if (bConsumeUndead)
        {
            ReduceBuff(CALMENO.BuffKey.eUndead, 1, true);
        }

        ReduceBuff(CALMENO.BuffKey.eImmortalRage, 1, true);

        if (isHero && GC.nHeroGainHateOnAttack > 0)
        {
            AddBuff(CALMENO.BuffKey.eHate, GC.nHeroGainHateOnAttack);
        }

        if (GC.nGainBetrayOnAttack > 0)
        {
            AddBuff(CALMENO.BuffKey.eBetray, GC.nGainBetrayOnAttack);
        }

        if (isHero && GC.fHeroGainAtkRageOnAttack > 0f)
        {
            // Rage gained scales with calculated attack: attack 40 at 0.25 gives 10 stacks.
            AddBuff(CALMENO.BuffKey.eRage, fFixAtk * GC.fHeroGainAtkRageOnAttack);
        }
        else if (!isHero && GC.fMonsterGainAtkRageOnAttack > 0)
        {
            AddBuff(CALMENO.BuffKey.eRage, fFixAtk * GC.fMonsterGainAtkRageOnAttack);
        }

        if (!isHero && GC.fMonGainPoisonOnAttack > 0f)
        {
            AddBuff(CALMENO.BuffKey.ePoison, fFixMaxHP * GC.fMonGainPoisonOnAttack);
        }

        OnActiveSkillAttack();
    }

    /// <summary>
    /// Rage is reduced through ReduceBuff's rate rule, which removes half of the stack, at least 1:
    /// 10 Rage drop to 5. An Unforgiving stack is spent instead, and monsters may resist the loss
    /// by a side-wide chance.
    /// </summary>
    public void OnDealDamage()
    {
        if (CheckBuff(CALMENO.BuffKey.eRage))
        {
            if (CheckBuff(CALMENO.BuffKey.eUnforgiving))
            {
                ReduceBuff(CALMENO.BuffKey.eUnforgiving, 1, true);
            }
            else
            {
                if (!isHero && GC.fPreventReduceRageChance > 0f)
                {
                    if (UnityEngine.Random.Range(0f, 1f) >= GC.fPreventReduceRageChance)
                    {
                        ReduceBuff(CALMENO.BuffKey.eRage, 1, true);
                    }
                }
                else
                {
                    ReduceBuff(CALMENO.BuffKey.eRage, 1, true);
                }
            }
        }

        if (!isHero)
        {
            if (GC.fAddUnforgivingChanceOnAttack > 0f)
            {
                if (UnityEngine.Random.Range(0f, 1f) < GC.fAddUnforgivingChanceOnAttack)
                {
                    AddBuff(CALMENO.BuffKey.eUnforgiving, 1, false);
                }
            }
        }

        ReduceBuff(CALMENO.BuffKey.eBloodlust, 1, true);

        if (CheckBuff(CALMENO.BuffKey.eVamp))
        {
            pageDefence.obj.OnBuffActive(this, CALMENO.BuffKey.eVamp);
        }

        OnActiveSkillDeal();
    }

    public void OnUnitDead()
    {
        OnActiveSkillDead();
    }

    /// <summary>
    /// Spends one stack of each state captured at action start, then lowers every tracked cooldown
    /// by nCooldownCounter; values can go below 0 and still count as ready.
    /// </summary>
    public void OnUnitEndAction()
    {
        if (bHasteUsed) ReduceBuff(CALMENO.BuffKey.eHaste, 1, true);
        if (bSlowUsed) ReduceBuff(CALMENO.BuffKey.eSlow, 1, true);
        if (bConfuseUsed) ReduceBuff(CALMENO.BuffKey.eConfuse, 1, true);
        if (bStunUsed) ReduceBuff(CALMENO.BuffKey.eStun, 1, true);
        if (bFocusUsed) ReduceBuff(CALMENO.BuffKey.eFocus, 1, true);
        if (bWeakUsed) ReduceBuff(CALMENO.BuffKey.eWeak, 1, true);
        if (bFeebleUsed) ReduceBuff(CALMENO.BuffKey.eFeeble, 1, true);
        if (bFearUsed) ReduceBuff(CALMENO.BuffKey.eFear, 1, true);
        if (bEntangleUsed) ReduceBuff(CALMENO.BuffKey.eEntangle, 1, true);
        if (bCharmUsed) ReduceBuff(CALMENO.BuffKey.eCharm, 1, true);
        if (bTauntUsed) ReduceBuff(CALMENO.BuffKey.eTaunt, 1, true);
        if (bBlindUsed) ReduceBuff(CALMENO.BuffKey.eBlind, 1, true);
        if (bPeaceUsed) ReduceBuff(CALMENO.BuffKey.ePeace, 1, true);

        for (int i = 0; i < listSkillCooldown.Count; i++)
        {
            if (dictSkillCooldown[listSkillCooldown[i]] > 0)
            {
                dictSkillCooldown[listSkillCooldown[i]] -= nCooldownCounter;
            }
        }
    }

    protected bool bHasteUsed = false;
    protected bool bSlowUsed = false;
    protected bool bConfuseUsed = false;
    protected bool bStunUsed = false;
    protected bool bFocusUsed = false;
    protected bool bWeakUsed = false;
    protected bool bFeebleUsed = false;
    protected bool bFearUsed = false;
    protected bool bEntangleUsed = false;
    protected bool bCharmUsed = false;
    protected bool bTauntUsed = false;
    protected bool bBlindUsed = false;
    protected bool bPeaceUsed = false;

    private bool bBuffChanged = false;
    private bool bBuffReplaced = false;
    List<CALMENO.BuffKey> listBuffReplaceOrigin = new List<CALMENO.BuffKey>();

    /// <summary>
    /// Clicks over UI are ignored; otherwise the current dungeon UI mode decides whether the click
    /// unassigns a placed monster, opens area info, or goes to the page as a unit click.
    /// </summary>
    public void OnMouseUpAsButton()
    {
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(0)) return;

        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(-1)) return;

        if (Input.touchCount > 0)
        {
            if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)) return;
        }

        if (GC.eDungeonUIType.Equals(CALMENO.UIActionType.eMonsterSet))
        {
            if (isMW) return;

            CALMENO.PlayerMonsterData player = GC.GetPlayerMonster(uMonsterID);

            if (player == null) return;

            // Unassigning sets the saved monster's battle area to 0 and refreshes the placement
            // lists.
            player.uBattleArea = 0;

            pageDefence.obj.RefreshBatchMonster();
            pageDefence.obj.RefreshBatchMonsterListSort(true);
        }
        else if (GC.eDungeonUIType.Equals(CALMENO.UIActionType.eShowDungeonInfo))
        {
            if (isMW)
            {
                pageDefence.obj.ShowDungeonInfo(GC.current.dataMW, nowArea != null && nowArea.scRoom != null ? nowArea.scRoom.listBatchMosnterData : null);
            }
            else
            {
                if (nowArea != null)
                {
                    pageDefence.obj.ShowDungeonInfo(GC.GetPlayerAreaData(nowArea.uAreaUID), nowArea.scRoom != null ? nowArea.scRoom.listBatchMosnterData : null);
                }
            }
        }
        else
        {
            pageDefence.obj.OnUnitClick(this);
        }
    }

    public void SetCollider(bool bEnable)
    {
        boxCollider.enabled = bEnable;
    }

    public void AddImmune(CALMENO.BuffKey eKey)
    {
        listImmune.Add(eKey);
    }

    /// <summary>
    /// Each newly met target also applies FallenKingSlayer's buff set to this unit.
    /// </summary>
    public void AddMetUnit(Unit unit)
    {
        if (CheckSkill(CALMENO.SkillKey.eFallenKingSlayer))
        {
            AddBuff(CALMENO.SkillKey.eFallenKingSlayer, this);
        }

        listMetUnit.Add(unit);
    }
    public bool IsMetUnit(Unit unit)
    {
        return listMetUnit.Contains(unit);
    }

    /// <summary>
    /// Each book buff key must appear only once, since Dictionary.Add rejects a duplicate key.
    /// </summary>
    public void AddBuff(CALMENO.BookKey eBook)
    {
        dictBookAddBuff.Clear();

        CALMENO.BookData bookData = BData.GetBook(eBook);
        for (int i = 0; i < bookData.arrBuffKey.Length; i++)
        {
            dictBookAddBuff.Add(bookData.arrBuffKey[i], bookData.arrBuffVal[i]);
        }

        AddBuff(dictBookAddBuff);
    }

    private Dictionary<CALMENO.BuffKey, long> dictBookAddBuff = new Dictionary<CALMENO.BuffKey, long>();
    private Dictionary<CALMENO.BuffKey, long> dictPowerAddBuff = new Dictionary<CALMENO.BuffKey, long>();
    /// <summary>
    /// As with books, each power buff key must be unique.
    /// </summary>
    public void AddBuff(CALMENO.PowerKey ePower)
    {
        dictPowerAddBuff.Clear();

        CALMENO.PowerData powerData = BData.GetPower(ePower);
        for (int i = 0; i < powerData.arrBuffKey.Length; i++)
        {
            dictPowerAddBuff.Add(powerData.arrBuffKey[i], powerData.arrBuffValue[i]);
        }

        AddBuff(dictPowerAddBuff);
    }

    private Dictionary<CALMENO.BuffKey, long> dictSkillAddBuff = new Dictionary<CALMENO.BuffKey, long>();

    /// <summary>
    /// Buff values add ceil(factor x caster attack) when the factor is positive; listed buffs are
    /// removed after the new ones are applied.
    /// </summary>
    public void AddBuff(CALMENO.SkillKey eSkill, Unit caster)
    {
        dictSkillAddBuff.Clear();

        CALMENO.SkillData skillData = BData.GetSkill(eSkill);
        for (int i = 0; i < skillData.arrBuffKey.Length; i++)
        {
            dictSkillAddBuff.Add(skillData.arrBuffKey[i],
                skillData.arrBuffValue[i] + (skillData.arrBuffAtkFac[i] > 0 ? Mathf.CeilToInt(skillData.arrBuffAtkFac[i] * caster.fFixAtk) : 0));
        }

        if(eSkill.Equals(CALMENO.SkillKey.eFallenElitePriest) && CheckBuff(CALMENO.BuffKey.eBerserk))
        {
            // With Berserk, FallenElitePriest also grants Rage equal to its Vamp value; this needs
            // eVamp among the skill's keys and eRage absent.
            dictSkillAddBuff.Add(CALMENO.BuffKey.eRage, dictSkillAddBuff[CALMENO.BuffKey.eVamp]);
        }

        AddBuff(dictSkillAddBuff);

        for (int i = 0; i < skillData.listRemoveBuff.Count; i++)
        {
            RemoveBuffByType(skillData.listRemoveBuff[i]);
        }
    }

    private Dictionary<CALMENO.BuffKey, long> dictRoomAddBuff = new Dictionary<CALMENO.BuffKey, long>();
    static readonly string strBoolMoving = "bool_moving";
    /// <summary>
    /// Room buff keys must be unique for the same reason.
    /// </summary>
    public void AddBuff(Room room)
    {
        dictRoomAddBuff.Clear();

        for (int i = 0; i < room.arrBuffKey.Length; i++)
        {
            dictRoomAddBuff.Add(room.arrBuffKey[i], room.arrBuffValue[i]);
        }

        AddBuff(dictRoomAddBuff);
    }

    private List<CALMENO.BuffKey> listBuffKeys = new List<CALMENO.BuffKey>();
    private List<long> listBuffValues = new List<long>();

    /// <summary>
    /// Keys and values are copied to lists first. An eDispel key clears all debuffs and an eRemove
    /// key clears all buffs, and either ends processing, skipping keys after it.
    /// </summary>
    public void AddBuff(Dictionary<CALMENO.BuffKey, long> dict)
    {
        if(dict.Count < 1)
        {
            return;
        }

        listBuffKeys.Clear();
        listBuffValues.Clear();
        listBuffKeys.AddRange(dict.Keys);
        listBuffValues.AddRange(dict.Values);
        for (int i = 0; i < listBuffKeys.Count; i++)
        {
            if (listBuffKeys[i].Equals(CALMENO.BuffKey.eDispel))
            {
                RemoveDebuffAll();
                return;
            }
            else if (listBuffKeys[i].Equals(CALMENO.BuffKey.eRemove))
            {
                RemoveBuffAll();
                return;
            }

            AddBuff(listBuffKeys[i], listBuffValues[i]);
        }
    }

    /// <summary>
    /// Casting truncates: 2.9 becomes 2 and -2.9 becomes -2.
    /// </summary>
    public void AddBuff(CALMENO.BuffKey eType, float fValue)
    {
        AddBuff(eType, (long)fValue);
    }

    /// <summary>
    /// Applies one buff change through all rules. Zero is ignored; unless forced, Immune blocks
    /// debuffs and Curse blocks buffs; replacement rules may add other buffs instead; diminishing
    /// can reject a debuff; positive gains are scaled by side bonuses and trigger side effects;
    /// finally the stack is written, clamped, shown and listed.
    /// </summary>
    public void AddBuff(CALMENO.BuffKey eType, long nValue, bool bForce = false)
    {
        if (nValue == 0L)
        {
            return;
        }

        if (!bForce)
        {
            // Each Immune stack blocks one debuff, except Curse, which cancels against Immune one
            // for one: 5 Curse against 3 Immune clears Immune and applies 2 Curse. Heroes can
            // bypass Immune for Poison, Betray and Charm by side-wide chances.
            if (BData.IsDebuff(eType) && CheckBuff(CALMENO.BuffKey.eImmune))
            {
                bool bPoison = true;

                if(isHero)
                {
                    if (eType.Equals(CALMENO.BuffKey.ePoison))
                    {
                        if(GC.fIgnorePosionImmune > 0f)
                        {
                            if (GC.GetRandom(0f, 1f) < GC.fIgnorePosionImmune)
                            {
                                bPoison = false;
                            }
                        }
                    }
                    else if (eType.Equals(CALMENO.BuffKey.eBetray))
                    {
                        if (GC.fIgnoreBetrayImmune > 0f)
                        {
                            if (GC.GetRandom(0f, 1f) < GC.fIgnoreBetrayImmune)
                            {
                                bPoison = false;
                            }
                        }
                    }
                    else if (eType.Equals(CALMENO.BuffKey.eCharm))
                    {
                        if (GC.fIgnoreCharmImmune > 0f)
                        {
                            if (GC.GetRandom(0f, 1f) < GC.fIgnoreCharmImmune)
                            {
                                bPoison = false;
                            }
                        }
                    }
                }

                if(bPoison)
                {
                    if (eType.Equals(CALMENO.BuffKey.eCurse))
                    {
                        if (GetBuffStack(CALMENO.BuffKey.eImmune) >= nValue)
                        {
                            ReduceBuff(CALMENO.BuffKey.eImmune, nValue);
                            bImmuneBuff = true;
                            return;
                        }
                        else
                        {
                            nValue -= GetBuffStack(CALMENO.BuffKey.eImmune);
                            ReduceBuff(CALMENO.BuffKey.eImmune, GetBuffStack(CALMENO.BuffKey.eImmune));
                        }
                    }
                    else
                    {
                        ReduceBuff(CALMENO.BuffKey.eImmune, 1);
                        
                        bImmuneBuff = true;
                        return;
                    }
                }
            }
            else if (BData.IsBuff(eType) && CheckBuff(CALMENO.BuffKey.eCurse))
            {
                if (eType.Equals(CALMENO.BuffKey.eImmune))
                {
                    if (GetBuffStack(CALMENO.BuffKey.eCurse) >= nValue)
                    {
                        ReduceBuff(CALMENO.BuffKey.eCurse, nValue);
                        bImmuneBuff = true;
                        return;
                    }
                    else
                    {
                        nValue -= GetBuffStack(CALMENO.BuffKey.eCurse);
                        ReduceBuff(CALMENO.BuffKey.eCurse, GetBuffStack(CALMENO.BuffKey.eCurse));
                    }
                }
                else
                {
                    ReduceBuff(CALMENO.BuffKey.eCurse, 1);
                    bImmuneBuff = true;
                    return;
                }
            }
        }

        // 새로 추가된 버프인 경우 버프 변경 목록에 추가
        if(listBuffReplaceOrigin.Count == 0)
        {
            listBuffReplaceOrigin.Add(eType);
        }

        bBuffReplaced = false;

        if (dictReplaceBuff.ContainsKey(eType))
        {
            if (!listBuffReplaceOrigin.Contains(dictReplaceBuff[eType]))
            {
                listBuffReplaceOrigin.Add(dictReplaceBuff[eType]);

                AddBuff(dictReplaceBuff[eType], nValue, bForce);

                bBuffReplaced = true;
            }
        }

        // Valor turns Fear into Undead stacks.
        if (nFearToUndead > 0 && eType == CALMENO.BuffKey.eFear)
        {
            if (!listBuffReplaceOrigin.Contains(CALMENO.BuffKey.eUndead))
            {
                listBuffReplaceOrigin.Add(CALMENO.BuffKey.eUndead);

                AddBuff(CALMENO.BuffKey.eUndead, (long)nFearToUndead);

                bBuffReplaced = true;
            }
        }

        // Regen becomes double Armor instead: 5 Regen give 10 Armor.
        if (bRegenToDoubleArmor)
        {
            if (eType == CALMENO.BuffKey.eRegen)
            {
                if (!listBuffReplaceOrigin.Contains(CALMENO.BuffKey.eArmor))
                {
                    listBuffReplaceOrigin.Add(CALMENO.BuffKey.eArmor);

                    AddBuff(CALMENO.BuffKey.eArmor, nValue * 2);

                    bBuffReplaced = true;
                }
            }
        }

        // FallenGemMage adds Rage alongside these debuffs without setting bBuffReplaced, so the
        // original debuff still applies.
        if (bFallenGemMage)
        {
            if (eType == CALMENO.BuffKey.ePoison || eType == CALMENO.BuffKey.eBurn || eType == CALMENO.BuffKey.eShock || eType == CALMENO.BuffKey.eCorpsebomb)
            {
                if (!listBuffReplaceOrigin.Contains(CALMENO.BuffKey.eRage))
                {
                    listBuffReplaceOrigin.Add(CALMENO.BuffKey.eRage);

                    AddBuff(CALMENO.BuffKey.eRage, nValue);
                }
            }
        }

        // GemMage can instead turn these debuffs into Armor by chance.
        if(fBSPCChangeToArmorChance > 0f)
        {
            if (eType == CALMENO.BuffKey.ePoison || eType == CALMENO.BuffKey.eBurn || eType == CALMENO.BuffKey.eShock || eType == CALMENO.BuffKey.eCorpsebomb)
            {
                if (!listBuffReplaceOrigin.Contains(CALMENO.BuffKey.eArmor))
                {
                    if(UnityEngine.Random.Range(0f, 1f) < fBSPCChangeToArmorChance)
                    {
                        listBuffReplaceOrigin.Add(CALMENO.BuffKey.eArmor);

                        AddBuff(CALMENO.BuffKey.eArmor, nValue);

                        bBuffReplaced = true;
                    }
                }
            }
        }

        // Undead also grants Hate and ImmortalRage, and the Undead itself still applies.
        if (nGainHateImortalRageOnUndead > 0)
        {
            if (eType == CALMENO.BuffKey.eUndead)
            {
                if (!listBuffReplaceOrigin.Contains(CALMENO.BuffKey.eHate))
                {
                    listBuffReplaceOrigin.Add(CALMENO.BuffKey.eHate);

                    AddBuff(CALMENO.BuffKey.eHate, nGainHateImortalRageOnUndead);
                }
            }
        }

        if (nGainHateImortalRageOnUndead > 0)
        {
            if (eType == CALMENO.BuffKey.eUndead)
            {
                if (!listBuffReplaceOrigin.Contains(CALMENO.BuffKey.eImmortalRage))
                {
                    listBuffReplaceOrigin.Add(CALMENO.BuffKey.eImmortalRage);

                    AddBuff(CALMENO.BuffKey.eImmortalRage, nGainHateImortalRageOnUndead);
                }
            }
        }

        if(nGainShieldInsteadFear > 0)
        {
            if(eType == CALMENO.BuffKey.eFear)
            {
                if (!listBuffReplaceOrigin.Contains(CALMENO.BuffKey.eShield))
                {
                    listBuffReplaceOrigin.Add(CALMENO.BuffKey.eShield);
                    AddBuff(CALMENO.BuffKey.eShield, nGainShieldInsteadFear);
                    bBuffReplaced = true;
                }
            }
        }

        if (bBuffReplaced)
        {
            return;
        }
        else
        {
            listBuffReplaceOrigin.Clear();
        }

        // The Metronome challenge ignores Haste and Slow.
        if (GC.isPlayingChallenge(CALMENO.ChallengeBattleKey.eMetronome))
        {
            if (eType.Equals(CALMENO.BuffKey.eHaste) || eType.Equals(CALMENO.BuffKey.eSlow))
            {
                return;
            }
        }

        // The resist chance is accumulated diminish plus per-stack diminish times current stacks.
        // A resisted debuff decays the accumulated part by 10%; an applied one adds table value x
        // fDiminsh x count, so 0.02 on a boss with 5 stacks adds 0.2.
        if (BData.GetBuff(eType).fDiminish > 0f)
        {
            float fRand = GC.GetRandom(0f, 1f);

            if (fRand < GetDiminish(eType))
            {
                ReduceDiminish(eType, nValue);
                bImmuneBuff = true;
                return;
            }
            else
            {
                AddDiminish(eType, nValue);
            }
        }

        if (nValue > 0)
        {
            if (bDeathBringer && eType.Equals(CALMENO.BuffKey.eUndead))
            {
                AddBuff(CALMENO.BuffKey.eImmortalRage, nValue, true);
            }

            switch (eType)
            {
                case CALMENO.BuffKey.eSeed:
                    {
                        if (GC.fSeedAddSeedChance > 0f)
                        {
                            if(UnityEngine.Random.Range(0f, 1f) < GC.fSeedAddSeedChance)
                            {
                                nValue += 1;
                            }
                        }
                    }
                    break;
                // Bonus factors only apply above 1 and truncate: 3 Rage at 1.5 become 4.
                case CALMENO.BuffKey.eRage:
                    {
                        if (fBonusBuffRage > 1f)
                        {
                            nValue = (long)(nValue * fBonusBuffRage);
                        }
                    }
                    break;
                case CALMENO.BuffKey.eRegen:
                    {
                        if (fBonusBuffRegen > 1f)
                        {
                            nValue = (long)(nValue * fBonusBuffRegen);
                        }
                    }
                    break;
                case CALMENO.BuffKey.eArmor:
                    {
                        if (fBonusBuffArmor > 1f)
                        {
                            nValue = (long)(nValue * fBonusBuffArmor);
                        }
                    }
                    break;
                case CALMENO.BuffKey.ePoison:
                    {
                        if (fBonusBuffPoison > 1f)
                        {
                            nValue = (long)(nValue * fBonusBuffPoison);
                        }
                    }
                    break;
                case CALMENO.BuffKey.eBurn:
                    {
                        if (fBonusBuffBurn > 1f)
                        {
                            nValue = (long)(nValue * fBonusBuffBurn);
                        }
                    }
                    break;
                case CALMENO.BuffKey.eCorpsebomb:
                    {
                        if (fBonusBuffCorpse > 1f)
                        {
                            nValue = (long)(nValue * fBonusBuffCorpse);
                        }
                    }
                    break;
                case CALMENO.BuffKey.eShock:
                    {
                        if (fBonusBuffShock > 1f)
                        {
                            nValue = (long)(nValue * fBonusBuffShock);
                        }
                    }
                    break;
            }


            // Shock doubles on a vulnerable unit when the rebirth rule is active.
            if (bDoubleShockOnVulnerable)
            {
                if (CheckBuff(CALMENO.BuffKey.eVulnerable))
                {
                    if (eType.Equals(CALMENO.BuffKey.eShock))
                    {
                        nValue *= 2L;
                    }
                }
            }

            // Global hero rules can double incoming Burn, Slow, Poison, Shock and Corpsebomb.
            if (isHero)
            {
                if (GC.bHeroDoubleBurn)
                {
                    if (eType.Equals(CALMENO.BuffKey.eBurn))
                    {
                        nValue *= 2L;
                    }
                }

                if (GC.bHeroDoubleSlow)
                {
                    if (eType.Equals(CALMENO.BuffKey.eSlow))
                    {
                        nValue *= 2L;
                    }
                }

                if (GC.bHeroDoublePoison)
                {
                    if (eType.Equals(CALMENO.BuffKey.ePoison))
                    {
                        nValue *= 2L;
                    }
                }

                if (GC.bHeroDoubleShock)
                {
                    if (eType.Equals(CALMENO.BuffKey.eShock))
                    {
                        nValue *= 2L;
                    }
                }

                if (GC.bHeroDoubleCorpsebomb)
                {
                    if (eType.Equals(CALMENO.BuffKey.eCorpsebomb))
                    {
                        nValue *= 2L;
                    }
                }
            }
        }

        if (isHero)
        {
            if (eType.Equals(CALMENO.BuffKey.eCharm))
            {
                if (GC.nCharmAddFocus > 0)
                {
                    AddBuff(CALMENO.BuffKey.eFocus, GC.nCharmAddFocus);
                }

                if (GC.nCharmAddVulnerable > 0)
                {
                    AddBuff(CALMENO.BuffKey.eVulnerable, GC.nCharmAddVulnerable);
                }
            }

            // Burn on a hero strips Armor by a share of the Burn value: 10 Burn at 0.5 remove 5
            // Armor.
            if (eType.Equals(CALMENO.BuffKey.eBurn) && GC.fBurnReduceArmor > 0f)
            {
                if (CheckBuff(CALMENO.BuffKey.eArmor))
                {
                    long nArmorValue = (long)(nValue * GC.fBurnReduceArmor);

                    ReduceBuff(CALMENO.BuffKey.eArmor, nArmorValue);
                }
            }
        }
        else
        {
            // Forced additions skip these monster triggers, which stops chains such as Rage giving
            // Vamp giving Rage.
            if (!bForce)
            {
                if (eType.Equals(CALMENO.BuffKey.eRage))
                {
                    if (isMW)
                    {
                        if (GC.fMWHealOnRage > 0f)
                        {
                            pageDefence.obj.OnUnitHeal(this, fUnitMaxHP * GC.fMWHealOnRage);
                        }

                        if (GC.fMWMoreRageOnFocus > 0f && CheckBuff(CALMENO.BuffKey.eFocus))
                        {
                            // Raises the Rage actually added: 10 Rage with 0.5 become 15.
                            nValue = Mathf.CeilToInt(nValue * (1f + GC.fMWMoreRageOnFocus));
                        }
                    }

                    if (bRageAddVamp)
                    {
                        AddBuff(CALMENO.BuffKey.eVamp, nValue, true);
                    }
                }
                else if (eType.Equals(CALMENO.BuffKey.eBloodlust))
                {
                    if (!isHero)
                    {
                        if (GC.fAddRagePropVampOnBloodlust > 0f)
                        {
                            if (CheckBuff(CALMENO.BuffKey.eVamp))
                            {
                                AddBuff(CALMENO.BuffKey.eRage, Mathf.Max(1f, GetBuffStack(CALMENO.BuffKey.eVamp) * GC.fAddRagePropVampOnBloodlust));
                            }
                        }
                    }
                }
            }

            if (GC.fAtkToRageOnHaste > 0f)
            {
                if (eType.Equals(CALMENO.BuffKey.eHaste))
                {
                    AddBuff(CALMENO.BuffKey.eRage, Mathf.CeilToInt(fFixAtk * GC.fAtkToRageOnHaste));
                }
            }

            if (GC.nVampAddRage > 0)
            {
                if (eType.Equals(CALMENO.BuffKey.eVamp) && !bForce)
                {
                    AddBuff(CALMENO.BuffKey.eRage, GC.nVampAddRage, true);
                }
            }

            if (GC.nAbsorbAddBlock > 0)
            {
                if (eType.Equals(CALMENO.BuffKey.eAbsorb))
                {
                    if (nValue > 0L)
                    {
                        AddBuff(CALMENO.BuffKey.eBlock, GC.nAbsorbAddBlock);
                    }
                }
            }

            if (GC.nBurnReduceDef > 0)
            {
                if (eType.Equals(CALMENO.BuffKey.eBurn))
                {
                    // Lowers defence through a negative eDefence stack, which is allowed to go
                    // below 0.
                    AddBuff(CALMENO.BuffKey.eDefence, -GC.nBurnReduceDef);
                }
            }

            if (GC.nSlowAddFrostbite > 0)
            {
                if (eType.Equals(CALMENO.BuffKey.eSlow))
                {
                    AddBuff(CALMENO.BuffKey.eFrostbite, GC.nSlowAddFrostbite);
                }
            }
        }

        // Immunity is checked after the side effects above have already run, and only blocks
        // positive gains.
        if (listImmune.Contains(eType) && nValue > 0L)
        {
            bImmuneBuff = true;
            return;
        }

        // Attack, defence and HP stacks may go negative; all others are clamped at 0.
        arrUnitBuff[(int)eType] += nValue;

        switch (eType)
        {
            case CALMENO.BuffKey.eAttack:
            case CALMENO.BuffKey.eDefence:
            case CALMENO.BuffKey.eHP:
                break;
            default:
                if (arrUnitBuff[(int)eType] < 0L)
                {
                    arrUnitBuff[(int)eType] = 0L;
                }

                break;
        }

        pageDefence.obj.ShowBuffText(eType, (int)nValue, (int)arrUnitBuff[(int)eType], this);

        // A type enters listUnitBuff once when its stack becomes nonzero.
        if (arrUnitBuff[(int)eType] != 0L)
        {
            if (!listUnitBuff.Contains(eType))
            {
                listUnitBuff.Add(eType);
            }
        }


        if (isHero)
        {
            if(GC.fHeroDmgOnStun > 0f)
            {
                if (eType.Equals(CALMENO.BuffKey.eStun))
                {
                    // Stunning a hero deals a side-wide damage amount through the full damage
                    // layers.
                    SetDamage(GC.fHeroDmgOnStun);
                }
            }
        }

        bBuffChanged = true; // 버프 갱신
    }

    /// <summary>
    /// Lowers a stack. In rate mode, listed types lose a share of the stack instead of nValue, at
    /// least 1: Poison 9 at 0.5 loses 4, Poison 1 loses 1, Corpsebomb loses all. Types not listed
    /// lose exactly nValue. Flat extra reduction from difficulty is added on top, and stacks are
    /// clamped at 0 except attack, defence and HP.
    /// </summary>
    public void ReduceBuff(CALMENO.BuffKey eID, long nValue = 1L, bool bRate = true)
    {
        if (arrUnitBuff[(int)eID] == 0L) return;

        float fDebuffRate = 0f;
        switch (eID)
        {
            case CALMENO.BuffKey.eShock:
            case CALMENO.BuffKey.eVamp:
            case CALMENO.BuffKey.eThorns:
            case CALMENO.BuffKey.eBetray:
                fDebuffRate = 0.5f;
                break;
            case CALMENO.BuffKey.eRegen:
                {
                    if (!isHero && GC.CheckRelic(CALMENO.RelicKey.eRegenDecRdc))
                    {
                        fDebuffRate = GC.GetRelicValue01(CALMENO.RelicKey.eRegenDecRdc);
                    }
                    else
                    {
                        fDebuffRate = 0.5f;
                    }
                }
                break;
            case CALMENO.BuffKey.eRage:
                {
                    if (!isHero && GC.CheckRelic(CALMENO.RelicKey.eBubblingBlood))
                    {
                        fDebuffRate = GC.GetRelicValue01(CALMENO.RelicKey.eBubblingBlood);
                    }
                    else
                    {
                        fDebuffRate = 0.5f;
                    }
                }
                break;
            case CALMENO.BuffKey.ePoison:
                {
                    // A Coagulate stack is spent instead of reducing Poison.
                    if (CheckBuff(CALMENO.BuffKey.eCoagulate))
                    {
                        ReduceBuff(CALMENO.BuffKey.eCoagulate, 1, true);
                        return;
                    }

                    if (isHero && GC.CheckRelic(CALMENO.RelicKey.eMonkShood))
                    {
                        fDebuffRate = GC.GetRelicValue01(CALMENO.RelicKey.eMonkShood);
                    }
                    else
                    {
                        fDebuffRate = 0.5f;
                    }
                }
                break;
            case CALMENO.BuffKey.eCorpsebomb:
                {
                    fDebuffRate = 1f;
                }
                break;
        }

        if (bRate && fDebuffRate > 0f)
        {
            // Difficulty rates add to the share: hero Poison at 0.5 plus 0.1 loses 60%.
            if (fDebuffReduceMore > 0f && BData.IsDebuff(eID))
            {
                fDebuffRate += fDebuffReduceMore;
            }
            else if(fBuffReduceMore > 0f && BData.IsBuff(eID))
            {
                fDebuffRate += fBuffReduceMore;
            }

            nValue = Math.Min(GetBuffStack(eID), (long)(GetBuffStack(eID) * fDebuffRate));

            if (nValue < 1L)
            {
                nValue = 1L;
            }
        }

        if (isHero)
        {
            if (nDebuffReduceMore > 0 && BData.IsDebuff(eID))
            {
                nValue += nDebuffReduceMore;
            }
        }
        else
        {
            if (nBuffReduceMore > 0 && BData.IsBuff(eID))
            {
                nValue += nBuffReduceMore;

            }
        }

        arrUnitBuff[(int)eID] -= nValue;
        switch (eID)
        {
            case CALMENO.BuffKey.eAttack:
            case CALMENO.BuffKey.eDefence:
            case CALMENO.BuffKey.eHP:
                break;
            // With Leakage, the Shock removed spreads to the unit's area and one Leakage stack is
            // spent; Spore does the same for Poison.
            case CALMENO.BuffKey.eShock:
                {
                    if (arrUnitBuff[(int)eID] <= 0L)
                    {
                        arrUnitBuff[(int)eID] = 0L;
                    }

                    if (nowArea != null)
                        if (CheckBuff(CALMENO.BuffKey.eLeakage))
                        {
                            pageDefence.obj.GiveBuffToArea(isHero, nowArea.uAreaUID, CALMENO.BuffKey.eShock, nValue);
                            
                            if (isHero && GC.fLeakageAddStiff > 0f)
                            {
                                if(UnityEngine.Random.Range(0f, 1f) < GC.fLeakageAddStiff)
                                {
                                    pageDefence.obj.GiveBuffToArea(isHero, nowArea.uAreaUID, CALMENO.BuffKey.eStiff, 1);
                                }
                            }

                            ReduceBuff(CALMENO.BuffKey.eLeakage, 1, true);
                        }
                }
                break;
            case CALMENO.BuffKey.ePoison:
                {
                    if (arrUnitBuff[(int)eID] <= 0L)
                    {
                        arrUnitBuff[(int)eID] = 0L;
                    }

                    if (nowArea != null)
                        if (CheckBuff(CALMENO.BuffKey.eSpore))
                        {
                            pageDefence.obj.GiveBuffToArea(isHero, nowArea.uAreaUID, CALMENO.BuffKey.ePoison, nValue);
                            ReduceBuff(CALMENO.BuffKey.eSpore, 1, true);
                        }
                }
                break;
            default:
                {
                    if (arrUnitBuff[(int)eID] <= 0L)
                    {
                        arrUnitBuff[(int)eID] = 0L;
                    }
                }

                break;
        }

        // The type leaves listUnitBuff only when its stack is exactly 0, so negative attack,
        // defence or HP stacks stay listed.
        if (arrUnitBuff[(int)eID] == 0L)
        {
            listUnitBuff.Remove(eID);
        }

        bBuffChanged = true;
    }

    /// <summary>
    /// Clears one type completely, skipping the rules in ReduceBuff.
    /// </summary>
    public void RemoveBuffByType(CALMENO.BuffKey eType)
    {
        if (arrUnitBuff[(int)eType] != 0L)
        {
            arrUnitBuff[(int)eType] = 0L;
            listUnitBuff.Remove(eType);
            bBuffChanged = true;
        }
    }

    List<CALMENO.BuffKey> listRemoveBuff = new List<CALMENO.BuffKey>();

    /// <summary>
    /// Positive buff types are collected before clearing because removing from listUnitBuff while
    /// iterating it would skip entries.
    /// </summary>
    public void RemoveBuffAll()
    {
        listRemoveBuff.Clear();

        for (int i = 0; i < listUnitBuff.Count; i++)
        {
            if(BData.IsBuff(listUnitBuff[i]))
            {
                listRemoveBuff.Add(listUnitBuff[i]);
            }
        }

        for (int i = 0; i < listRemoveBuff.Count; i++)
        {
            if (arrUnitBuff[(int)listRemoveBuff[i]] == 0L)
            {
                continue;
            }

            arrUnitBuff[(int)listRemoveBuff[i]] = 0L;
            listUnitBuff.Remove(listRemoveBuff[i]);
        }

        bBuffChanged = true;
    }

    /// <summary>
    /// Clears every stack of one debuff type picked at random; does nothing when there is none.
    /// </summary>
    public void RemoveRandomDebuff()
    {
        listRemoveBuff.Clear();

        for (int i = 0; i < listUnitBuff.Count; i++)
        {
            if (BData.IsDebuff(listUnitBuff[i]))
            {
                listRemoveBuff.Add(listUnitBuff[i]);
            }
        }

        if (listRemoveBuff.Count < 1) return;

        RemoveBuffByType(listRemoveBuff[UnityEngine.Random.Range(0, listRemoveBuff.Count)]);
    }

    public void RemoveDebuffAll()
    {
        listRemoveBuff.Clear();

        for (int i = 0; i < listUnitBuff.Count; i++)
        {
            if (BData.IsDebuff(listUnitBuff[i]))
            {
                listRemoveBuff.Add(listUnitBuff[i]);
            }
        }

        for (int i = 0; i < listRemoveBuff.Count; i++)
        {
            if (arrUnitBuff[(int)listRemoveBuff[i]] == 0L)
            {
                continue;
            }

            arrUnitBuff[(int)listRemoveBuff[i]] = 0L;
            listUnitBuff.Remove(listRemoveBuff[i]);
        }

        bBuffChanged = true;
    }

    /// <summary>
    /// Adds table diminish x fDiminsh per stack gained; types with no diminish value are ignored.
    /// </summary>
    public void AddDiminish(CALMENO.BuffKey eKey, long nVal)
    {
        float fValue = BData.GetBuff(eKey).fDiminish * fDiminsh;

        if (fValue == 0f) return;

        arrBuffDiminish[(int)eKey] += fValue * nVal;
    }

    public float GetDiminish(CALMENO.BuffKey eKey)
    {
        return arrBuffDiminish[(int)eKey] + BData.GetBuff(eKey).fDiminish * GetBuffStack(eKey);
    }

    /// <summary>
    /// Each resisted debuff keeps 90% of the accumulated diminish.
    /// </summary>
    public void ReduceDiminish(CALMENO.BuffKey eKey, long nVal)
    {
        arrBuffDiminish[(int)eKey] *= 0.9f;

        if (arrBuffDiminish[(int)eKey] < 0f)
        {
            arrBuffDiminish[(int)eKey] = 0f;
        }
    }

    public bool CheckEquipment(short sID)
    {
        return listUnitEquipmentSID.Contains(sID);
    }

    protected List<CALMENO.PlayerEquipmentData> listUnitEquipment = new List<CALMENO.PlayerEquipmentData>();
    protected List<short> listUnitEquipmentSID = new List<short>();
    protected List<Unit> listMetUnit = new List<Unit>();

    /// <summary>
    /// Plays the appear animation except on a dead unit.
    /// </summary>
    public void PlayBeyondAnimation()
    {
        if(!eState.Equals(State.eDead)){
            animator.SetTrigger(strTriggerAppear);
        }
    }
}
