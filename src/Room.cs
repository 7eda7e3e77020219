using System.Collections.Generic;
using CALMENO;
using UnityEngine;

/// <summary>
/// A room built on an Area: the area's scTempRoom, bound by InitRoom. Its numbers (values, damage,
/// buffs) are read from the area's battle record, which GC.RefreshBattleArea rebuilds after the
/// rooms are placed. A hero that walks in is handed over by OnUnitRoomEnter: a fight room with
/// living monsters holds it in battle, a trap room hits it, and otherwise it walks on.
/// Monsters stand on the left of the room and heroes on the right, as their lunges assume.
/// </summary>
public class Room : MonoBehaviour
{
    public SpriteRenderer srRoom;

    [HideInInspector] public Area scArea;
    [HideInInspector] public RoomKey eRoom = RoomKey.eNone;
    /// <summary> The room's role in battle: wild-start fields take monsters, so they count as fight rooms. </summary>
    [HideInInspector] public RoomType eType;
    [HideInInspector] public List<Unit> listMonster = new List<Unit>();
    [HideInInspector] public List<Unit> listHero = new List<Unit>();
    [HideInInspector] public List<PlayerMonsterData> listBatchMosnterData = new List<PlayerMonsterData>();
    /// <summary> One entrance per area waypoint, in the same order as Area.listWayPointPos. </summary>
    [HideInInspector] public List<Vector2> listRoomInoutPos = new List<Vector2>();
    [HideInInspector] public int nAdjacentRoomCount;

    bool bUsable;

    static readonly float fFightPosX = 20f;
    static readonly float fFightPosGapY = 16f;

    BattleAreaData dataBattle
    {
        get { return GC.GetBattleAreaData(scArea.uAreaUID); }
    }

    public float fValue1
    {
        get { return dataBattle != null ? (float)dataBattle.fValue1 : 0f; }
    }

    public float fDamage
    {
        get { return dataBattle != null ? dataBattle.fDamage : 0f; }
    }

    public BuffKey[] arrBuffKey
    {
        get { return dataBattle != null ? dataBattle.arrBuffKey : new BuffKey[0]; }
    }

    public int[] arrBuffValue
    {
        get { return dataBattle != null ? dataBattle.arrBuffValue : new int[0]; }
    }

    public int nMaxBatchMonster
    {
        get { return BData.GetRoom(eRoom).nBatchMonster; }
    }

    /// <summary> Monsters assigned to this area in the save, placed or not yet. </summary>
    public int nMonsterCntInRoom
    {
        get { return GC.GetBatchMonsterByArea(scArea.uAreaUID).Count; }
    }

    public bool isPossibleBatch
    {
        get { return bUsable && eType == RoomType.eFight && nMonsterCntInRoom < nMaxBatchMonster; }
    }

    public void InitRoom(Area area, RoomKey eKey, bool bUsedField)
    {
        scArea = area;
        eRoom = eKey;
        bUsable = bUsedField;

        RoomData data = BData.GetRoom(eKey);
        eType = data.eRoomType == RoomType.eWildStart ? RoomType.eFight : data.eRoomType;

        listMonster.Clear();
        listHero.Clear();
        listBatchMosnterData.Clear();

        // Entrances sit fRoomInterval from the centre toward each waypoint, rounded like the
        // waypoints so that equality checks match.
        listRoomInoutPos.Clear();
        for (int i = 0; i < area.listWayPointDir.Count; i++)
        {
            Vector2 vRaw = new Vector2(area.vCenterWorld.x, area.vCenterWorld.y) + area.listWayPointDir[i] * area.fRoomInterval;
            listRoomInoutPos.Add(new Vector2(Mathf.Round(vRaw.x * 100f) / 100f, Mathf.Round(vRaw.y * 100f) / 100f));
        }

        srRoom.sprite = data.imgRoom;
        // A sealed area keeps its room but greys it out.
        srRoom.color = bUsable ? Color.white : Color.gray;

        area.RefreshBuilChk(eKey == RoomKey.eDarkRoad);
        gameObject.SetActive(true);
        area.SetRoom();
    }

    public void CalcAdjacentRoomCount()
    {
        nAdjacentRoomCount = pageDefence.obj.GetAdjacentRoom(scArea.uAreaUID).Count;
    }

    /// <summary>
    /// Takes a unit from the page's monster pool and sets it up in this room. The demon lord's data
    /// makes it the dark-road unit; it is not counted among the placed monsters.
    /// </summary>
    public Unit CreateMonster(PlayerMonsterData data)
    {
        bool bMW = data == GC.current.dataMW;
        Unit unit = pageDefence.obj.GetMonsterPrefab();
        unit.gameObject.SetActive(true);
        unit.SetUnit(data.sID, (int)data.nLevel, data.byGrade, scArea, data.uID, bMW, false, data.eSkinKey);

        listMonster.Add(unit);
        if (!bMW)
        {
            listBatchMosnterData.Add(data);
        }
        RefreshFightPosForMonster();

        // A monster that arrives while heroes are fighting here joins in at once.
        if (listHero.Count > 0)
        {
            unit.SetState(Unit.State.eBattle);
        }
        return unit;
    }

    public void RefreshFightPosForMonster()
    {
        SetFightPos(listMonster, -fFightPosX);
    }

    void RefreshFightPosForHero()
    {
        SetFightPos(listHero, fFightPosX);
    }

    /// <summary>
    /// Lines the living units up in a column fPosX from the centre, spaced evenly around it.
    /// </summary>
    void SetFightPos(List<Unit> list, float fPosX)
    {
        List<Unit> listLive = list.FindAll(x => x != null && !x.isDead);
        for (int i = 0; i < listLive.Count; i++)
        {
            Vector3 vPos = new Vector3(scArea.vCenterWorld.x + fPosX, scArea.vCenterWorld.y + (i - (listLive.Count - 1) * 0.5f) * fFightPosGapY, 0f);
            listLive[i].transform.position = vPos;
            listLive[i].vMyObjDefalutPos = vPos;
        }
    }

    bool isMonsterAlive
    {
        get { return listMonster.Exists(x => x != null && !x.isDead); }
    }

    /// <summary>
    /// A hero has reached the room and waits paused. Clearing the pause lets it walk on along the
    /// path it already holds.
    /// </summary>
    public void OnUnitRoomEnter(Unit unit)
    {
        if (eRoom == RoomKey.eDarkRoad)
        {
            pageDefence.obj.OnMWRoomEnter(unit, this);
        }

        if (eType == RoomType.eFight && isMonsterAlive)
        {
            BattleStart(unit);
            return;
        }

        if (eType == RoomType.eTrap)
        {
            OnTrap(unit);
        }

        if (!unit.isDead)
        {
            unit.eMoving = Unit.MovingState.eNone;
        }
    }

    void BattleStart(Unit hero)
    {
        if (!listHero.Contains(hero))
        {
            listHero.Add(hero);
        }
        RefreshFightPosForHero();
        hero.SetState(Unit.State.eBattle);

        for (int i = 0; i < listMonster.Count; i++)
        {
            if (listMonster[i] == null || listMonster[i].isDead)
            {
                continue;
            }
            listMonster[i].SetState(Unit.State.eBattle);
        }
    }

    /// <summary>
    /// A trap evade stack is spent instead of the hit, or a trap-wise hero walks past it by chance.
    /// bTrapIn is up while the hit lands, so a death it causes counts as a trap kill.
    /// </summary>
    void OnTrap(Unit hero)
    {
        if (GC.fMWSeedChanceOnTrapEnter > 0f && GC.GetRandom() < GC.fMWSeedChanceOnTrapEnter)
        {
            pageDefence.obj.MWUnit.AddBuff(BuffKey.eSeed, 1);
        }

        if (hero.CheckBuff(BuffKey.eTrapevade))
        {
            hero.ReduceBuff(BuffKey.eTrapevade);
            return;
        }
        if (GC.fHeroTrapIgnore > 0f && GC.GetRandom() < GC.fHeroTrapIgnore)
        {
            return;
        }

        hero.bTrapIn = true;
        if (fDamage > 0f)
        {
            // The cubes raise a trap's damage to heroes; a critical hit doubles it.
            float fHit = fDamage * GC.fTrapBonusDmgRateToHero * ((GC.fTrapDoubleDmgChance > 0f && GC.GetRandom() < GC.fTrapDoubleDmgChance) ? 2f : 1f);
            hero.SetDamage(hero.CalcTakeDamage(fHit, SkillKey.eNone));
        }
        if (!hero.isDead)
        {
            hero.AddBuff(this);
            if (GC.fTrapMakeSlowChance > 0f && GC.GetRandom() < GC.fTrapMakeSlowChance) hero.AddBuff(BuffKey.eSlow, 1);
            if (GC.fTrapMakeFrostbiteChance > 0f && GC.GetRandom() < GC.fTrapMakeFrostbiteChance) hero.AddBuff(BuffKey.eFrostbite, 1);
            if (GC.nCorruptOnTrap > 0)
            {
                hero.AddBuff(BuffKey.eCorrupt, GC.nCorruptOnTrap);
            }
            if (GC.nCurseWeakVulnerableOnTrap > 0)
            {
                hero.AddBuff(BuffKey.eCurse, GC.nCurseWeakVulnerableOnTrap);
                hero.AddBuff(BuffKey.eWeak, GC.nCurseWeakVulnerableOnTrap);
                hero.AddBuff(BuffKey.eVulnerable, GC.nCurseWeakVulnerableOnTrap);
            }
        }
        hero.bTrapIn = false;
    }

    /// <summary>
    /// Area damage to every living unit of one side in this room; the book's mark goes to the heroes
    /// that live through it.
    /// </summary>
    public void GiveDamageToSide(bool isHero, long nDmg, bool bBookDeadManCity)
    {
        List<Unit> list = new List<Unit>(isHero ? listHero : listMonster);
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] == null || list[i].isDead)
            {
                continue;
            }
            list[i].SetDamage(list[i].CalcTakeDamage(nDmg, SkillKey.eNone, true));

            if (list[i].isHero && bBookDeadManCity && !list[i].isDead)
            {
                list[i].AddBuff(BookKey.eDeadManCity);
            }
        }
    }
}
