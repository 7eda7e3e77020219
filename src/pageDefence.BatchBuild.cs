/*
 * Drives the build and placement phases of the defence page. It also handles sound volume, the
 * game-over popup, pooled battle messages, pooled monster objects, buffs granted when a hero
 * enters MWRoom, and the left and right detail cards. Room building works off the head of
 * GC.listDungeonSetData. SetBuildArea builds preview copies for the chosen area, one of the
 * OnDungeonRoom handlers commits a copy and pops the head, and DungeonSettingNextWork then picks
 * the next screen. Monster placement rebuilds listNonLocPlayerMon in RefreshBatchMonsterListSort,
 * and AutoMonsterBatch and SaveMonsterBatch read that list afterwards. The two pooled lists,
 * listGameMsgBox and listMonsterPool, must each hold at least one entry, because new objects are
 * cloned from entry 0.
 */
using System.Collections.Generic;
using CALMENO;
using UnityEngine;
using UnityEngine.UI;

public partial class pageDefence : UIMgr
{
    #region 컨텐츠 함수
    /// <summary>
    /// 옵션에서 사운드 볼륨 조절하는 함수.
    /// </summary>
    public void SetOptionValue()
    {
        // Mute zeroes both sources without touching the stored levels, so calling this again with
        // bMute cleared restores fBgmVolume and fEffectVolume.
        if ( GC.option.bMute )
        {
            aBgmAudio.volume = 0;
            aEffectAudio.volume = 0;
        }
        else
        {
            aBgmAudio.volume = GC.option.fBgmVolume;
            aEffectAudio.volume = GC.option.fEffectVolume;
        }
    }
    /// <summary>
    /// bGameOver bool 값을 켜고 게임오버 창을 띄우는 함수.
    /// </summary>
    public void GameOver()
    {
        bGameOver = true;
        // fBattleSpeed is set to the highest index of listAttackSpd rather than to a speed value;
        // with four entries it becomes 3.
        fBattleSpeed = listAttackSpd.Count - 1;
        PopupGameOver popupGameOver = AddPage("PopupGameOver") as PopupGameOver;
        popupGameOver.Init(false);
    }
    /// <summary>
    /// 던전 정보창 띄우는 함수.
    /// </summary>
    public void CallDungeonInfo()
    {
        AddPage("PopupDungeonInfo");
    }

    /// <summary>
    /// Messages are only shown while the dungeon UI is in battle mode; in any other mode strMsg is
    /// dropped without being queued.
    /// </summary>
    void ShowGameMsg( string strMsg )
    {
        if ( GC.eDungeonUIType != UIActionType.eBattle )
            return;

        GetGameMsgBox().InitMsg(strMsg);
    }
    /// <summary>
    /// Pools message boxes: it returns the first box that is not active in the hierarchy. When
    /// every box is busy, it clones entry 0 under the same parent with the same scale and appends
    /// the clone, so the pool grows by one each time it runs dry.
    /// </summary>
    GameMsgBox GetGameMsgBox()
    {
        GameMsgBox scResult = null;
        for ( int i = 0; i < listGameMsgBox.Count; i++ )
        {
            if ( !listGameMsgBox[i].gameObject.activeInHierarchy )
            {
                return listGameMsgBox[i];
            }
        }
        if ( scResult == null )
        {
            GameObject objGameMsgBox = GameObject.Instantiate(listGameMsgBox[0].gameObject);
            RectTransform rtfClone = objGameMsgBox.transform as RectTransform;
            // Passing false keeps the clone's local values rather than its world position, so it
            // sits in the parent's layout like the template.
            rtfClone.SetParent(listGameMsgBox[0].transform.parent, false);
            rtfClone.localScale = listGameMsgBox[0].transform.localScale;
            scResult = objGameMsgBox.transform.GetComponent<GameMsgBox>();
            listGameMsgBox.Add(scResult);
        }

        return scResult;
    }

    public Area OpenPortal()
    {
        return null;
    }
    #endregion
    #region 유닛 몬스터 배치
    /// <summary>
    /// Rebuilds the placement scroll list from scratch. It refreshes each room's build marker,
    /// hides the old items, sorts all owned monsters, shows the ones still unplaced, picks one to
    /// select, and shows it on the left card.
    /// </summary>
    public void RefreshBatchMonsterListSort(bool isInit = true)
    {
        List<Room> listRoom = new List<Room>(dictRoom.Values);
        for ( int i = 0; i < listRoom.Count; i++ )
        {
            listRoom[i].scArea.srBuildChk.color = new Color(0.44f, 0, 0, 1.0f);
            // A room's marker shows only while it has free slots; with nMaxBatchMonster 3 and
            // nMonsterCntInRoom 3 it is hidden.
            listRoom[i].scArea.goBuildChk.SetActive(listRoom[i].nMaxBatchMonster > listRoom[i].nMonsterCntInRoom);
        }

        // listNonLocPlayerMon is rebuilt here and read later by AutoMonsterBatch and
        // SaveMonsterBatch, so it must be refreshed whenever placements change.
        listNonLocPlayerMon.Clear();
        for ( int i = 0; i < listBatchMonItem.Count; i++ )
        {
            if ( listBatchMonItem[i].gameObject.activeSelf )
            {
                listBatchMonItem[i].isClick = false;
                listBatchMonItem[i].gameObject.SetActive(false);
            }
        }
        // j counts only the items actually shown. It is the on-screen position passed to InitItem
        // and compared with nSelectBatchMonsterPos, so skipped monsters do not leave gaps.
        int j = 0;
        List<long> list = null;
        // The list is every owned monster, taken anew so that monsters gained since are in it.
        mgrSortMonsterSet.objItems = new List<long>(GC.current.dictMonster.Keys);

        // The cast holds because objItems was just assigned a List<long>; the loop below reads
        // this same list after Sort.
        list = (List<long>)mgrSortMonsterSet.objItems;
        mgrSortMonsterSet.Sort(list, ItemType.ePlayerMonster);
        ScrollItemPlayerMonster scNewSelectItem = null;
        for ( int i = 0; i < list.Count; i++ )
        {
            PlayerMonsterData data = GC.GetPlayerMonster(list[i]);
            if ( data == null )
                continue;

            // A nonzero uBattleArea is the area the monster stands in (PlayerMonsterReBatch resets
            // it to 0), so monsters already placed are left out of the list.
            if ( data.uBattleArea != 0 )
                continue;

            // 기사단에서 포로상태인유닛 제외
            if ( data.isTorture )
                continue;

            ScrollItemPlayerMonster item = GetBatchMon();
            item.InitItem(data, j);
            item.isClick = false;
            // The last shown item that matches the saved UID or the saved position wins, and the
            // first item is the fallback. For example, with items at j = 0, 1, 2,
            // nSelectBatchMonsterPos 1 and no UID match, item 0 is taken first and then replaced
            // by item 1.
            if ( nSelectBatchMonsterUID == data.uID )
                scNewSelectItem = item;
            else if ( nSelectBatchMonsterPos == j )
                scNewSelectItem = item;

            if ( scNewSelectItem == null )
                scNewSelectItem = item;

            j++;
            listNonLocPlayerMon.Add(data);
        }

        if ( scNewSelectItem != null )
        {
            scNewSelectItem.SetBattleDisposition(false);
        }

        SettingLeftCard(ItemType.eUnit, scNewSelectItem != null ? scNewSelectItem.data : null);
        // The UID choice is used once and cleared, while nSelectBatchMonsterPos is kept for the
        // next refresh.
        nSelectBatchMonsterUID = 0;

        PlaySoundOneShot("DropScroll02");
    }
    /// <summary>
    /// Without bSkip it only opens the "MonRebatch" confirmation and returns. With bSkip true it
    /// pulls every placed monster out of its room and rebuilds the list.
    /// </summary>
    public void PlayerMonsterReBatch(bool bSkip = false)
    {
        if ( !bSkip )
        {
            SetYesOrNo("MonRebatch", BData.GetStrings("ui_rebatch_desc"));
            return;
        }

        List<PlayerMonsterData> list = GC.GetPlayerMonsterList(true);
        for ( int i = 0; i < list.Count; i++ )
        {
            long uAreaId = list[i].uBattleArea;
            if ( uAreaId == 0 )
                continue;

            list[i].uBattleArea = 0;
            // Several monsters can share a room, so a room may be visited more than once. Clearing
            // and then re-adding MWUnit keeps MWRoom at exactly one entry: two monsters there give
            // clear, add, clear, add, ending with just MWUnit.
            if ( dictRoom[uAreaId].listMonster.Count > 0 )
                dictRoom[uAreaId].listMonster.Clear();

            if ( MWRoom == dictRoom[uAreaId] )
                dictRoom[uAreaId].listMonster.Add(MWUnit);

            // uAreaId must be a key of dictRoom, otherwise the lookup throws.
            dictRoom[uAreaId].RefreshFightPosForMonster();
        }
        for ( int i = 0; i < listAllUnit.Count; i++ )
        {
            // Every unit except the isMW one is hidden before the lists are emptied, so the MWUnit
            // object stays visible.
            if ( !listAllUnit[i].isMW )
                listAllUnit[i].gameObject.SetActive(false);
        }
        // Resetting the position makes the refreshed list select its first item.
        nSelectBatchMonsterPos = 0;
        listAllUnit.Clear();
        listAllHero.Clear();
        listAllMonster.Clear();
        RefreshBatchMonsterListSort();
    }
    /// <summary>
    /// Fills free slots in every placeable wild-start room one monster at a time, round-robin. Each
    /// pass gives every room that is not full one placement, and rooms found full are dropped after
    /// the pass.
    /// </summary>
    public void AutoMonsterBatch()
    {
        List<Area> listArea = new List<Area>(dictArea.Values);
        Dictionary<Area, int> dictAreaMonsterCnt = new Dictionary<Area, int>();
        for ( int i = 0; i < listArea.Count; i++ )
        {
            if ( listArea[i].scRoom == null )
                continue;

            RoomData data = BData.GetRoom(listArea[i].scRoom.eRoom);
            if ( data.eRoomKey == RoomKey.eNone )
                continue;

            if ( data.eRoomType != RoomType.eWildStart ) // 기본 밭만 배치 가능.
                continue;

            // Each eligible area maps to its current monster count, which the loop below
            // increments as it places.
            if ( listArea[i].scRoom.isPossibleBatch )
                dictAreaMonsterCnt.Add(listArea[i], listArea[i].scRoom.nMonsterCntInRoom);
        }
        int nMonsterCnt = listNonLocPlayerMon.Count;

        // Nothing happens when no room qualifies or when no unplaced monster is listed.
        if ( dictAreaMonsterCnt.Count == 0 || nMonsterCnt == 0 )
            return;

        List<Area> listKeyArea = new List<Area>(dictAreaMonsterCnt.Keys);
        // There are at most nMonsterCnt passes, ending early once every room is full. For example,
        // two rooms with max 2 and counts 0 and 1: pass one places in both (1, 2); pass two places
        // in the first and marks the second full; pass three marks the first full and the loop
        // breaks, after 3 placements.
        for ( int i = 0; i < nMonsterCnt; i++ )
        {
            List<Area> listDestroyArea = new List<Area>();
            for ( int j = 0; j < listKeyArea.Count; j++ )
            {
                if ( listKeyArea[j].scRoom.nMaxBatchMonster <= dictAreaMonsterCnt[listKeyArea[j]] )
                {
                    listDestroyArea.Add(listKeyArea[j]);
                    continue;
                }

                nSelectBatchMonsterPos = 0;
                listKeyArea[j].OnAutoMonsterBatch();
                dictAreaMonsterCnt[listKeyArea[j]] += 1;
            }
            // Full rooms are removed only after the pass, because removing them while indexing
            // listKeyArea would shift entries and skip one.
            for ( int j = 0; j < listDestroyArea.Count; j++ )
            {
                listKeyArea.Remove(listDestroyArea[j]);
                dictAreaMonsterCnt.Remove(listDestroyArea[j]);
            }
            if ( listKeyArea.Count == 0 )
                break;
        }
        nSelectBatchMonsterPos = 0;
        // RefreshBatchMonster runs before the list rebuild so that the room counts the list reads
        // are current.
        RefreshBatchMonster();
        RefreshBatchMonsterListSort(true);
    }
    #endregion
    #region 던전 재료
    /// <summary>
    /// Makes uID the build target and hides all build markers, buttons and cards. If a room is
    /// queued, it then prepares preview data and cards: a "set" option for an empty area, or
    /// "upgrade" and "change" options for an occupied one.
    /// </summary>
    public void SetBuildArea(long uID)
    {
        if ( uBuildAreaUID > 0 )
        {
            dictArea[uBuildAreaUID].goBuildChk.SetActive(false);
        }
        uBuildAreaUID = uID;

        List<Area> listArea = new List<Area>(dictArea.Values);
        for ( int i = 0; i < listArea.Count; i++ )
        {
            listArea[i].goBuildChk.SetActive(false);
        }
        PlayerAreaData scCurrData = GC.GetPlayerAreaData(uBuildAreaUID);

        btnDungeonSet.gameObject.SetActive(false);
        btnDungeonUpg.gameObject.SetActive(false);
        btnDungeonChn.gameObject.SetActive(false);
        itemDungeonSet.gameObject.SetActive(false);
        itemDungeonUpg.gameObject.SetActive(false);
        itemDungeonChn.gameObject.SetActive(false);
        itemLeftCard.gameObject.SetActive(false);
        itemRightCard.gameObject.SetActive(false);

        // With nothing queued every option stays hidden; the head entry is the only one previewed.
        if ( GC.listDungeonSetData.Count < 1 )
            return;

        PlayerAreaData scNewData = GC.listDungeonSetData[0];

        bool isTreasureDung = false;
        // The relic is switched off as soon as it is found. Only the preview built by this call
        // gets the flag; later calls see it inactive.
        if ( GC.CheckRelic(RelicKey.eUnknowRelic3) )
        {
            isTreasureDung = true;
            GC.InActiveRelic(RelicKey.eUnknowRelic3); // 보물 상자방 애니메이션 치트키로 인한 한번만 가능하게 하기.
        }

        if ( scCurrData.eRoomID.Equals(RoomKey.eNone) )
        {
            txtDungeonSet.text = BData.GetStrings("UI0158");
            btnDungeonSet.gameObject.SetActive(true);
            // The queued room is copied and given this area's uID, so committing it places the
            // room on the selected area.
            dataDungeonSet = scNewData.copy;
            dataDungeonSet.uID = scCurrData.uID;
            // A condition of the form "x == false ? flag : x" equals x || flag: an already true
            // bRoomUpgrade stays true.
            dataDungeonSet.bRoomUpgrade = dataDungeonSet.bRoomUpgrade == false ? isTreasureDung : dataDungeonSet.bRoomUpgrade;
            itemDungeonSet.InitRoomCard(CardCmd.eRoomDetail, dataDungeonSet, false);
        }
        else
        {
            txtDungeonUpg.text = BData.GetStrings("UI0159");
            btnDungeonUpg.gameObject.SetActive(true);
            txtDungeonChn.text = BData.GetStrings("UI0160");
            btnDungeonChn.gameObject.SetActive(true);
            // The upgrade keeps the current room and adds the queued room's accumulated exp. The
            // change installs the queued room and adds the current room's accumulated exp, and
            // AutoLevelUpRoom then converts the new exp into levels.
            dataDungeonUpg = scCurrData.copy;
            dataDungeonUpg.nNewExp = dataDungeonUpg.nNewExp + GC.GetAccuRoomExp(scNewData);
            dataDungeonUpg.bRoomUpgrade = dataDungeonUpg.bRoomUpgrade == false ? isTreasureDung : dataDungeonUpg.bRoomUpgrade;

            dataDungeonChn = scNewData.copy;
            dataDungeonChn.uID = scCurrData.uID;
            dataDungeonChn.nNewExp = dataDungeonChn.nNewExp + GC.GetAccuRoomExp(scCurrData);
            dataDungeonChn.bRoomUpgrade = dataDungeonChn.bRoomUpgrade == false ? isTreasureDung : dataDungeonChn.bRoomUpgrade;
            GC.AutoLevelUpRoom(dataDungeonChn);
            GC.AutoLevelUpRoom(dataDungeonUpg);

            // These are the levels gained by auto-levelling; a room at level 2 raised to 4 gives
            // 2.
            int nUpgLegend = dataDungeonUpg.nLevel - scCurrData.nLevel;
            int nChgLegend = dataDungeonChn.nLevel - scNewData.nLevel;
            // This is the fraction of the exp needed at the new level, for example 30 of 120 gives
            // 0.25. It falls to 0 when nNewExp is not positive or the guarded lookup returns 0.
            float fUpgExpRate = dataDungeonUpg.nNewExp > 0 && GC.CalcNeedExpRoom(dataDungeonUpg.eRoomID, nUpgLegend) > 0 ?
                (float)dataDungeonUpg.nNewExp / (float)GC.CalcNeedExpRoom(dataDungeonUpg.eRoomID, dataDungeonUpg.nLevel) : 0;
            float fChangeExpRate = dataDungeonChn.nNewExp > 0 && GC.CalcNeedExpRoom(dataDungeonChn.eRoomID, nChgLegend) > 0 ?
                (float)dataDungeonChn.nNewExp / (float)GC.CalcNeedExpRoom(dataDungeonChn.eRoomID, dataDungeonChn.nLevel) : 0;
            // The cards show the unlevelled copies together with the gain and rate, while the
            // levelled data stays in dataDungeonUpg and dataDungeonChn for the commit handlers.
            itemDungeonUpg.InitRoomCard(CardCmd.eRoomDetail, scCurrData.copy, true, nUpgLegend, fUpgExpRate);
            itemDungeonChn.InitRoomCard(CardCmd.eRoomDetail, scNewData.copy, true, nChgLegend, fChangeExpRate);
        }
    }
    public void OnDungeonRoomUpg()
    {
        // The order is fixed: the dictSaveRoom check reads listDungeonSetData[0], so it must run
        // before RemoveAt(0). The pop must also come before DungeonSettingNextWork, which decides
        // by the remaining count.
        GC.CreateNewPlayerRoom(dataDungeonUpg.uID, dataDungeonUpg);
        // The saved-room entry is removed only when its value is exactly 1; any other value is
        // left as it was.
        if ( GC.current.dictSaveRoom.ContainsKey(GC.listDungeonSetData[0]) && GC.current.dictSaveRoom[GC.listDungeonSetData[0]] == 1 )
        {
            GC.current.dictSaveRoom.Remove(GC.listDungeonSetData[0]);
        }
        GC.listDungeonSetData.RemoveAt(0);
        RefreshDungeon(false);

        PlaySoundOneShot("PowerUp04_culture");

        DungeonSettingNextWork(dataDungeonUpg);

        GC.AddLong(ValueKey.eRoomRein, 1);
    }
    public void OnDungeonRoomChn()
    {
        // The previous room key is read before CreateNewPlayerRoom replaces the area's data.
        // Replacing an eFight room forces the monster placement step.
        RoomKey prevKey = GC.GetPlayerAreaData(dataDungeonChn.uID).eRoomID;
        GC.CreateNewPlayerRoom(dataDungeonChn.uID, dataDungeonChn);
        if ( GC.current.dictSaveRoom.ContainsKey(GC.listDungeonSetData[0]) && GC.current.dictSaveRoom[GC.listDungeonSetData[0]] == 1 )
        {
            GC.current.dictSaveRoom.Remove(GC.listDungeonSetData[0]);
        }
        GC.listDungeonSetData.RemoveAt(0);
        RefreshDungeon(false);

        PlaySoundOneShot("DropScroll02");

        DungeonSettingNextWork(dataDungeonChn, BData.GetRoom(prevKey).eRoomType == RoomType.eFight);

        if ( GC.CheckRelic(RelicKey.eUnknowRelic5) )
            GC.AddFloat(ValueKey.eMonsterHP, GC.GetRelicValue01(RelicKey.eUnknowRelic5));

        GC.AddLong(ValueKey.eRoomChange, 1);

        if ( BData.GetRoom(dataDungeonChn.eRoomID).eRoomType == RoomType.eFunction )
            GC.SetQuestFail(QuestType.eNoBuildFunctionSurvival);
    }
    public void OnDungeonRoomSet()
    {
        GC.CreateNewPlayerRoom(dataDungeonSet.uID, dataDungeonSet);
        if ( GC.current.dictSaveRoom.ContainsKey(GC.listDungeonSetData[0]) && GC.current.dictSaveRoom[GC.listDungeonSetData[0]] == 1 )
        {
            GC.current.dictSaveRoom.Remove(GC.listDungeonSetData[0]);
        }
        GC.listDungeonSetData.RemoveAt(0);
        RefreshDungeon(false);

        DungeonSettingNextWork(dataDungeonSet);

        if ( BData.GetRoom(dataDungeonSet.eRoomID).eRoomType == RoomType.eFunction )
            GC.SetQuestFail(QuestType.eNoBuildFunctionSurvival);
    }
    /// <summary>
    /// Chooses what follows a room commit. If rooms are still queued, it returns to room setting
    /// and flags bDungeonSetToMonSet when the placed count differs from the room's nBatchMonster.
    /// Otherwise a forced or mismatched count opens monster placement. If neither applies, it shows
    /// the room and moves to the next scene after 1.5 s.
    /// </summary>
    public void DungeonSettingNextWork(PlayerAreaData data, bool bMonsterBatch = false)
    {
        int nMonsterCnt = GC.GetBatchMonsterByArea(data.uID).Count;
        if ( GC.listDungeonSetData.Count > 0 )
        {
            // For example, a room with nBatchMonster 3 that holds 2 monsters sets the flag, so
            // placement is revisited later.
            if ( nMonsterCnt != BData.GetRoom(data.eRoomID).nBatchMonster )
                GC.bDungeonSetToMonSet = true;
            SettingUI(UIActionType.eDungeonSet);
            StartCoroutine(ViewBatchRoomMonster(true, 1.5f));
        }
        else if ( bMonsterBatch || (GC.listDungeonSetData.Count == 0
            && nMonsterCnt != BData.GetRoom(data.eRoomID).nBatchMonster) )
        {
            SettingUI(UIActionType.eMonsterSet);
            StartCoroutine(ViewBatchRoomMonster(true, 0.3f));
        }
        else
        {
            StartCoroutine(ViewBatchRoomMonster(false, 1.5f));
            WaitAndActionEnter(1.5f, "NextScene");
        }
    }
    /// <summary>
    /// Without bSave it first looks for any room below its table nBatchMonster while unplaced
    /// monsters remain. If one exists, it asks via "MonsterBatch" and returns. With bSave true that
    /// check and the sound are skipped.
    /// </summary>
    public void SaveMonsterBatch(bool bSave = false)
    {
        List<Area> listArea = new List<Area>(dictArea.Values);
        if ( !bSave )
        {
            bool bFull = true;
            for ( int i = 0; i < listArea.Count; i++ )
            {
                if ( listArea[i].scRoom == null )
                    continue;

                // Rooms with no scRoom are ignored. A single short room is enough to stop the
                // scan.
                if ( BData.GetRoom(listArea[i].scRoom.eRoom).nBatchMonster > listArea[i].scRoom.listMonster.Count )
                {
                    bFull = false;
                    break;
                }
            }
            if ( !bFull && listNonLocPlayerMon.Count > 0 )
            {
                SetYesOrNo("MonsterBatch", BData.GetStrings("UI0169"), false);
                return;
            }
        }
        for ( int i = 0; i < listArea.Count; i++ )
        {
            listArea[i].goBuildChk.SetActive(false);
        }
        if ( !bSave )
            PlaySoundOneShot("Sword confirm");

        // During a start offer the carried monsters still wait for the succession after it.
        if ( GC.current.eBattleMode != BattleMode.eChallenge && eNowSceneTypeMain != SceneType.eStartOption )
            GC.ClearSuccMonster();

        // bFinishMonsterCompose is cleared on every path that reaches the scene change.
        GC.current.bFinishMonsterCompose = false;

        NextScene(true);
    }
    /// <summary>
    /// Only opens the "SkipBuild" question; RealSkipBuild does the skipping.
    /// </summary>
    public void SkipBuild()
    {
        GetMsg().SetYesNo("SkipBuild", BData.GetStrings("UI0162"), false);
    }
    public void RealSkipBuild()
    {
        itemRightCard.gameObject.SetActive(false);
        if ( GC.listDungeonSetData.Count > 0 )
        {
            // The head entry is held before RemoveAt(0) so its saved-room counter can still be
            // checked after the pop. As in the commit handlers, the counter is removed only when
            // it equals 1.
            PlayerAreaData scSkipData = GC.listDungeonSetData[0];
            GC.listDungeonSetData.RemoveAt(0);
            if ( GC.current.dictSaveRoom.ContainsKey(scSkipData) && GC.current.dictSaveRoom[scSkipData] == 1 )
            {
                GC.current.dictSaveRoom.Remove(scSkipData);
            }
        }
        // Another queued room reopens room setting; an empty queue ends the phase.
        if ( GC.listDungeonSetData.Count > 0 )
        {
            SettingUI(UIActionType.eDungeonSet);
        }
        else
            NextScene(true);
    }
    public void UIDataCancel()
    {
    }
    #endregion
    /// <summary>
    /// Reuses a pooled monster that is inactive and not in listDeadMonster. Otherwise it clones
    /// entry 0 with local scale one at the local origin and appends the clone, so the pool grows by
    /// one.
    /// </summary>
    public Unit GetMonsterPrefab()
    {
        for ( int i = 0; i < listMonsterPool.Count; ++i )
        {
            if ( !listMonsterPool[i].gameObject.activeSelf && !listDeadMonster.Contains(listMonsterPool[i]) )
                return listMonsterPool[i];
        }
        GameObject go = GameObject.Instantiate(listMonsterPool[0].gameObject);
        go.transform.SetParent(listMonsterPool[0].transform.parent, false);
        go.transform.localScale = Vector2.one;
        go.transform.localPosition = Vector2.zero;
        Unit scClone = go.GetComponent<Monster>();
        listMonsterPool.Add(scClone);
        return scClone;
    }
    /// <summary>
    /// Each active goddess adds its own buff using its value as an integer. The checks are
    /// independent, so any number of buffs can stack on the unit in one call.
    /// </summary>
    public void AddGoddessToHero(Unit unit)
    {
        if ( GC.CheckGoddess(GoddessType.eGoddessRage) )
            unit.AddBuff(BuffKey.eRage, GC.GetGoddessValue01ToInt(GoddessType.eGoddessRage));
        if ( GC.CheckGoddess(GoddessType.eGoddessBlock) )
            unit.AddBuff(BuffKey.eBlock, GC.GetGoddessValue01ToInt(GoddessType.eGoddessBlock));
        if ( GC.CheckGoddess(GoddessType.eGoddessHeroMirror) )
            unit.AddBuff(BuffKey.eMirror, GC.GetGoddessValue01ToInt(GoddessType.eGoddessHeroMirror));
        if ( GC.CheckGoddess(GoddessType.eGoddessHeroSwift) )
            unit.AddBuff(BuffKey.eSwift, GC.GetGoddessValue01ToInt(GoddessType.eGoddessHeroSwift));
        if ( GC.CheckGoddess(GoddessType.eGoddessHeroElastic) )
            unit.AddBuff(BuffKey.eElastic, GC.GetGoddessValue01ToInt(GoddessType.eGoddessHeroElastic));
        if ( GC.CheckGoddess(GoddessType.eGoddessHeroHaste) )
            unit.AddBuff(BuffKey.eHaste, GC.GetGoddessValue01ToInt(GoddessType.eGoddessHeroHaste));
        if ( GC.CheckGoddess(GoddessType.eGoddessHeroFocus) )
            unit.AddBuff(BuffKey.eFocus, GC.GetGoddessValue01ToInt(GoddessType.eGoddessHeroFocus));
        if ( GC.CheckGoddess(GoddessType.eGoddessHeroHide) )
            unit.AddBuff(BuffKey.eHide, GC.GetGoddessValue01ToInt(GoddessType.eGoddessHeroHide));
        if ( GC.CheckGoddess(GoddessType.eGoddessTrap) )
            unit.AddBuff(BuffKey.eTrapevade, GC.GetGoddessValue01ToInt(GoddessType.eGoddessTrap));
        if ( GC.CheckGoddess(GoddessType.eGoddessEvade) )
            unit.AddBuff(BuffKey.eEvade, GC.GetGoddessValue01ToInt(GoddessType.eGoddessEvade));
        if ( GC.CheckGoddess(GoddessType.eGoddessImmune) )
            unit.AddBuff(BuffKey.eImmune, GC.GetGoddessValue01ToInt(GoddessType.eGoddessImmune));
        if ( GC.CheckGoddess(GoddessType.eGoddessShield) )
            unit.AddBuff(BuffKey.eShield, GC.GetGoddessValue01ToInt(GoddessType.eGoddessShield));
        if ( GC.CheckGoddess(GoddessType.eGoddessRegen) )
            unit.AddBuff(BuffKey.eRegen, GC.GetGoddessValue01ToInt(GoddessType.eGoddessRegen));
        if ( GC.CheckGoddess(GoddessType.eGoddessAbsorb) )
            unit.AddBuff(BuffKey.eAbsorb, GC.GetGoddessValue01ToInt(GoddessType.eGoddessAbsorb));
        if ( GC.CheckGoddess(GoddessType.eGoddessUndead) )
            unit.AddBuff(BuffKey.eUndead, GC.GetGoddessValue01ToInt(GoddessType.eGoddessUndead));
    }

    #region 마왕 부활시키기
    /// <summary>
    /// 유닛이 마왕 방에 진입하면 실행 될 함수
    /// </summary>
    public void OnMWRoomEnter( Unit unit, Room room )
    {
        // Only heroes trigger these effects; monsters entering the room are ignored.
        if ( !unit.isHero )
            return;

        // bMWRoomEnter is set only while MWUnit is alive and is never cleared here.
        if ( !MWUnit.isDead )
            bMWRoomEnter = true;  // 마왕이 살아 있으면 on

        if ( unit.CheckSkill(SkillKey.eLightBringer) )
        {
            // Each live monster in the room loses all its buffs before taking damage equal to
            // fValue times its current HP; 200 HP at 0.3 gives 60.
            float fValue = unit.GetSkillValue01(SkillKey.eLightBringer);
            for ( int i = 0; i < room.listMonster.Count; i++ )
            {
                if ( room.listMonster[i] == null || room.listMonster[i].isDead )
                    continue;

                room.listMonster[i].RemoveBuffAll();
                room.listMonster[i].SetDamage(room.listMonster[i].fCurrentHP * fValue, true, false);
            }
        }
        if ( unit.CheckSkill(SkillKey.eHolyWeapon) )
        {
            unit.AddBuff(SkillKey.eHolyWeapon, unit);
        }
        if ( GC.CheckGoddess(GoddessType.eGoddessBomb) )
        {
            // The damage is a share of MWUnit's current HP, not its maximum; 1000 HP at 0.1 gives
            // 100.
            MWUnit.SetDamage(MWUnit.fCurrentHP * GC.GetGoddessValue01(GoddessType.eGoddessBomb), false, false);
        }
        if ( GC.CheckRelic(RelicKey.eCharmMawangRoom) )
        {
			unit.AddBuff(BuffKey.eCharm, (int)GC.GetRelicValue01(RelicKey.eCharmMawangRoom));
        }
		if ( GC.CheckRelic(RelicKey.eShieldMWRoom) )
		{
			MWUnit.AddBuff(BuffKey.eShield, GC.GetRelicValue01ToInt(RelicKey.eShieldMWRoom));
		}
        #region (신화) 마왕의 유품 - 마왕 부활 - 마왕방 입장시 (유니콘 로리스) 마왕에게 반사 부여
        if ( GC.CheckMWRebirth(MWRebirthKey.eLilithMWRoomCharm) )
        {
            MWUnit.AddBuff(BuffKey.eMirror, GC.GetMWRebirthValueToInt(MWRebirthKey.eLilithMWRoomCharm));
        }
        #endregion
        #region (신화) 마왕의 유품 - 마왕 부활 - 마왕방 입장시 (뱀파이어 레이디) 마왕에게 흡혈 부여
        if ( GC.CheckMWRebirth(MWRebirthKey.eElizabethMWRoomVamp) )
        {
            MWUnit.AddBuff(BuffKey.eVamp, GC.GetMWRebirthValueToInt(MWRebirthKey.eElizabethMWRoomVamp));
        }
        #endregion
        #region (신화) 마왕의 유품 - 마왕 부활 - 마왕방 입장시 (서큐버스 러버) 영웅에 공포 부여
        if ( GC.CheckMWRebirth(MWRebirthKey.eRebeccaMWRoomFear) )
        {
            unit.AddBuff(BuffKey.eFear, GC.GetMWRebirthValueToInt(MWRebirthKey.eRebeccaMWRoomFear));
        }
        #endregion
        #region (신화) 마왕의 유품 - 마왕 부활 - 마왕방 입장시 (몽마 드림) 영웅에 기절 부여
        if ( GC.CheckMWRebirth(MWRebirthKey.eEmmaMWRoomStun) )
        {
            unit.AddBuff(BuffKey.eStun, GC.GetMWRebirthValueToInt(MWRebirthKey.eEmmaMWRoomStun));
        }
        #endregion
        #region (신화) 마왕의 유품 - 마왕 부활 - 마왕방 입장시 (다크엘프 레이린) 마왕에게 가속 부여
        if ( GC.CheckMWRebirth(MWRebirthKey.eTaniaMWRoomHaste) )
        {
            MWUnit.AddBuff(BuffKey.eHaste, GC.GetMWRebirthValueToInt(MWRebirthKey.eTaniaMWRoomHaste));
        }
        #endregion
        #region (신화) 마왕의 유품 - 마왕 부활 - 마왕방 입장시 (요정 비비엔) 마왕에게 재배 부여
        if ( GC.CheckMWRebirth(MWRebirthKey.eFlorialMWRoomSeed) )
        {
            MWUnit.AddBuff(BuffKey.eSeed, GC.GetMWRebirthValueToInt(MWRebirthKey.eFlorialMWRoomSeed));
        }
        #endregion
        #region (신화) 마왕의 유품 - 마왕 부활 - 마왕방 입장시 (인어 렌얼) 마왕에게 회피 부여
        if ( GC.CheckMWRebirth(MWRebirthKey.eMaryelleMWRoomEvade) )
        {
            MWUnit.AddBuff(BuffKey.eEvade, GC.GetMWRebirthValueToInt(MWRebirthKey.eMaryelleMWRoomEvade));
        }
        #endregion
        #region (신화) 마왕의 유품 - 마왕 부활 - 마왕방 입장시 (멘티스) 영웅에게 경직 부여
        if ( GC.CheckMWRebirth(MWRebirthKey.eViperMWRoomStiff) )
        {
            unit.AddBuff(BuffKey.eStiff, GC.GetMWRebirthValueToInt(MWRebirthKey.eViperMWRoomStiff));
        }
        #endregion

        #region (전설 유물) 베를린 [붉은 두루마리] : 영웅이 마왕방 입장시, 모든 영웅에게 피해를 줍니다.
        if ( GC.CheckRelic(RelicKey.eUnknowRelic16) )
        {
            float fDmRate = GC.GetRelicValue01(RelicKey.eUnknowRelic16);
            // Dead heroes are skipped. The relic value is passed to SetDamage as is, not
            // multiplied by HP.
            List<Unit> list = listAllHero;
            for ( int i = 0; i < list.Count; i++ )
            {
                if ( list[i].isDead )
                    continue;

                list[i].SetDamage(fDmRate, false, false);
            }
        }
        #endregion
        #region (전설 유물) 베를린 [타코] : 모든 몬스터에게 경직을 부여합니다.
        // A value of 0 or less turns this off. The same count is the buff value given to every
        // entry of listAllMonster.
        if ( GC.nStiffAllOnMWRoomEnter > 0 )
        {
            for ( int i = 0; i < listAllMonster.Count; i++ )
            {
                listAllMonster[i].AddBuff(BuffKey.eStiff, GC.nStiffAllOnMWRoomEnter);
            }
        }
        #endregion
    }
    #endregion
    #region 카드
    /// <summary>
    /// A null item hides the card. Otherwise the item type picks the card setup, and a type not
    /// handled leaves the card shown with its earlier content.
    /// </summary>
    public void SettingLeftCard(ItemType _eItemType, object _objItem)
    {
        if ( _objItem == null )
        {
            itemLeftCard.gameObject.SetActive(false);
            return;
        }

        itemLeftCard.gameObject.SetActive(true);
        switch ( _eItemType )
        {
            case ItemType.eRoom:
                itemLeftCard.InitRoomCard(CardCmd.eRoomDetail, (PlayerAreaData)_objItem);
                break;
            case ItemType.eUnit:
                itemLeftCard.InitUnitCard(CardCmd.eUnitDetail, (PlayerMonsterData)_objItem);
                break;
            case ItemType.eRelic:
                itemLeftCard.InitRelicCard(CardCmd.eRelicDetail, (RelicKey)_objItem);
                break;
            case ItemType.ePlayerMonster:
                PlayerMonsterData scChoicePMData = (PlayerMonsterData)_objItem;
                long playerMonUID = scChoicePMData.uID;
                // A uID of 0 stands for GC.current.dataMW rather than a looked-up player monster.
                PlayerMonsterData scPmData = playerMonUID == 0 ? GC.current.dataMW : GC.GetPlayerMonster(playerMonUID);
                itemLeftCard.InitUnitCard(CardCmd.ePlayerMonsterDetail, scPmData);
                break;
        }
    }
    /// <summary>
    /// Works the same way as SettingLeftCard, but on itemRightCard.
    /// </summary>
    public void SettingRightCard(ItemType _eItemType, object _objItem)
    {
        if ( _objItem == null )
        {
            itemRightCard.gameObject.SetActive(false);
            return;
        }

        itemRightCard.gameObject.SetActive(true);
        switch ( _eItemType )
        {
            case ItemType.eRoom:
                itemRightCard.InitRoomCard(CardCmd.eRoomDetail, (PlayerAreaData)_objItem);
                break;
            case ItemType.eUnit:
                itemRightCard.InitUnitCard(CardCmd.eUnitDetail, (PlayerMonsterData)_objItem);
                break;
            case ItemType.eRelic:
                itemRightCard.InitRelicCard(CardCmd.eRelicDetail, (RelicKey)_objItem);
                break;
            case ItemType.ePlayerMonster:
                PlayerMonsterData scChoicePMData = (PlayerMonsterData)_objItem;
                long playerMonUID = scChoicePMData.uID;
                PlayerMonsterData scPmData = playerMonUID == 0 ? GC.current.dataMW : GC.GetPlayerMonster(playerMonUID);
                itemRightCard.InitUnitCard(CardCmd.ePlayerMonsterDetail, scPmData);
                break;
        }
    }
    #endregion
    public void RefreshRoomSpecialModiList()
    {
        // Any earlier load is stopped first, so only one LoadingRoomSpecialModiList runs at a
        // time; the handle is kept so the next call can stop it.
        if ( crLoadingRoomSpeList != null )
            StopCoroutine(crLoadingRoomSpeList);

        crLoadingRoomSpeList = StartCoroutine(LoadingRoomSpecialModiList());
    }
}
