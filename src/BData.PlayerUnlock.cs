using System.Collections.Generic;
using System.Linq;
using CALMENO;

/// <summary>
/// The parts of the tables that follow the player's state (GC.current): what is unlocked, locked and readable.
/// </summary>
public partial class BData
{
    // Rows with bLock the player has not unlocked yet.
    public static List<RelicData> listLockRelic = new List<RelicData>();
    public static List<RoomData> listLockRoom = new List<RoomData>();
    public static List<UnitData> listLockMonster = new List<UnitData>();

    public static void RefreshGameData()
    {
        // The store's counts and factors first: the demon lords the store sold are read from them.
        GC.RefreshRebirthStoreFactor();
        SaveData data = GC.current;
        SetUnlockList(u => !u.bLock || data.listUnlockUnit.Contains(u.sID) || data.listUnlockUnitForEvent.Contains(u.sID) || IsMWUnlocked(u),
            r => !r.bLock || data.listUnlockRoom.Contains(r.eRoomKey) || data.listUnlockRoomForEvent.Contains(r.eRoomKey),
            r => !r.bLock || data.listUnlockRelic.Contains(r.eKey),
            e => !e.bLock || data.listUnlockEquip.Contains(e.sID),
            w => !w.bLock || data.listUnlockWorld.Contains(w.eKey),
            e => !e.bLock || data.listUnlockEvent.Contains(e.eKey));

        listLockRelic = dictRelic.Values.Where(r => !r.bEvent && !listUnlockRelic.Contains(r)).ToList();
        listLockRoom = dictRoomKind.Values.Where(r => !r.bEvent && r.eRoomKey != RoomKey.eNone && !listUnlockRoom.Contains(r) && !listUnlockModiRoom.Contains(r)).ToList();
        listLockMonster = dictUnit.Values.Where(u => u.isMonster && !u.bEvent && !listUnlockMonster.Contains(u) && !listUnlockModiMonster.Contains(u)).ToList();
        RefreshAbleBook();
    }

    /// <summary>
    /// Adds what the run's events unlocked (listUnlockUnitForEvent, listUnlockRoomForEvent) to the lists.
    /// </summary>
    public static void PlayerUnlockDataSettingForEvent()
    {
        foreach (short sID in GC.current.listUnlockUnitForEvent)
        {
            UnitData unit = GetUnit(sID);
            if (unit == null || !unit.isMonster) continue;
            List<UnitData> list = unit.listRecipe.Count > 0 ? listUnlockModiMonster : listUnlockMonster;
            if (!list.Contains(unit)) list.Add(unit);
        }
        foreach (RoomKey eKey in GC.current.listUnlockRoomForEvent)
        {
            RoomData room = GetRoom(eKey);
            if (room == null) continue;
            List<RoomData> list = room.listRecipe.Count > 0 ? listUnlockModiRoom : listUnlockRoom;
            if (!list.Contains(room)) list.Add(room);
            if (room.eRoomType == RoomType.eShrine && !listUnlockShrine.Contains(room)) listUnlockShrine.Add(room);
        }
    }

    /// <summary>
    /// Rebuilds the demon lords the player may choose: the free ones, the ones unlocked and the ones the store sold.
    /// </summary>
    public static void ResetMWUnlockItem()
    {
        listUnlockMawang = dictUnit.Values.Where(u => u.eUnitType == UnitType.eMawang
            && (!u.bLock || GC.current.listUnlockUnit.Contains(u.sID) || IsMWUnlocked(u))).ToList();
    }

    static bool IsMWUnlocked(UnitData unit)
    {
        return unit.eUnitType == UnitType.eMawang && dictRebirthStore.Values.Any(d => d.eSubCategory == RebirthStoreCategory.eUnlockMW
            && d.strValue == unit.sID.ToString() && GC.CheckBuyRebirthStoreItem(d.eKey));
    }

    public static void AddUnlockMW(short sID)
    {
        if (!GC.current.listUnlockUnit.Contains(sID)) GC.current.listUnlockUnit.Add(sID);
        UnitData unit = GetUnit(sID);
        if (unit != null && !listUnlockMawang.Contains(unit)) listUnlockMawang.Add(unit);
    }

    /// <summary>
    /// Books that can be offered: not locked, not had yet, and their previous volume read.
    /// </summary>
    public static void RefreshAbleBook()
    {
        listAbleBook = dictBook.Values.Where(b => !b.bLock && !GC.current.dictBook.ContainsKey(b.eKey)
            && (b.ePreRead == BookKey.eNone || GC.isBookRead(b.ePreRead))).ToList();
    }
}
