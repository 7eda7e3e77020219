/*
 * Builds and clears the card choices the defence page shows between scenes, and routes the page to
 * the next scene. Reward pickers such as SetRandomBattleReward, SetRandomRelic, SetRandomRoomCard,
 * SetCultureMonster and the action setters fill glgCardSelect through GetCardSelectItem or
 * GetDungeonCardItem, which record every card in listCardSelectItem for AllCardUnClick and
 * RemoveSelectItemCards. NextScene reads GC.listCardSelector, eNowSceneTypeSub and
 * eNowSceneTypeMain to choose the next UI, so handlers such as StoreBuyEnd, OnClickMonCompose and
 * OnChoiceMonCompose reset those scene types before moving on. The monster compose and dark dealer
 * handlers change player data through GC and then switch the UI.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using UnityEngine.Events;
using CALMENO;

public partial class pageDefence : UIMgr
{
    #region ScrollItemPlayerMonster
    /// <summary>
    /// Returns a pooled monster item, reusing the first inactive one and otherwise cloning
    /// listBatchMonItem[0]. The list must hold at least one item, because that first entry is the
    /// template.
    /// </summary>
    ScrollItemPlayerMonster GetBatchMon()
    {
        ScrollItemPlayerMonster item = null;
        for (int i = 0; i < listBatchMonItem.Count; i++)
        {
            if (!listBatchMonItem[i].gameObject.activeSelf) {
                return listBatchMonItem[i];
            }
        }

        // The clone takes the template's parent, scale and local position. It is added to the pool
        // so later calls can reuse it once it is deactivated.
        GameObject go = (GameObject)Instantiate(listBatchMonItem[0].gameObject);
        RectTransform rt = go.transform as RectTransform;
        rt.SetParent(listBatchMonItem[0].transform.parent, false);
        rt.localScale = Vector2.one;
        rt.localPosition = listBatchMonItem[0].transform.localPosition;
        item = go.GetComponent<ScrollItemPlayerMonster>();
        listBatchMonItem.Add(item);
        return item;
    }
    #endregion

    public void SetRandomEgg()
    {
        // Every card is identical because each one is built from egg data 1 and the "MonsterDeck"
        // sprite.
        for (int i = 0; i < nCardSelectCnt; i++) GetCardSelectItem().InitSimpleCard(CardCmd.eEgg, BData.GetEgg(1).strName, BData.GetEgg(1).strName, BData.GetEgg(1).strDesc, ResourceMgr.GetEtcSprite("MonsterDeck"), GC.vBuildDeckCardSize, 1f, null);
    }

    /// <summary>
    /// Deals up to nCardSelectCnt relic cards from the head of the pool matching eCmd.
    /// </summary>
    public void SetRandomRelic(CardCmd eCmd)
    {
        List<RelicKey> listRelic = new List<RelicKey>();
        // If eCmd is neither relic command, listRelic stays empty and the loop returns before
        // making any card.
        if (eCmd == CardCmd.eRelic) listRelic = GC.listRandomRelic;
        else if (eCmd == CardCmd.eRareRelic) listRelic = GC.listRandomBossRelic;
        for (int i = 0; i < nCardSelectCnt; i++)
        {
            // Stops early when the pool runs dry, so fewer than nCardSelectCnt cards may appear.
            if (listRelic.Count < 1) return;
            GetCardSelectItem().InitRelicCard(CardCmd.eRelic, listRelic[0], true);
            // Removing the dealt key makes the next card take the next key rather than repeat this
            // one.
            listRelic.RemoveAt(0);
        }
    }

    public void SetRandomRoomCard()
    {
        List<RoomKey> listRoom = GC.listRandomRoom;
        for (int i = 0; i < nCardSelectCnt; i++)
        {
            if (listRoom.Count < 1) return;
            // Each room card wraps a new player room made from the head key. The key is then
            // dropped so the rooms do not repeat.
            GetCardSelectItem().InitRoomCard(CardCmd.eRoom, GC.GetNewPlayerRoom(listRoom[0]));
            listRoom.RemoveAt(0);
        }
    }

    /// <summary>
    /// Deals nCardSelectCnt battle reward cards drawn from a weighted pool of card commands.
    /// </summary>
    public void SetRandomBattleReward()
    {
        List<RoomKey> listRoom = new List<RoomKey>();
        List<CardCmd> listCommon = new List<CardCmd>();
        // Room appears four times and egg three times in the pool, while every other command
        // appears once, so these two are the likeliest draws. Example: with both worlds unchecked,
        // the pool has 4+3+4+1 = 12 entries, and the first draw is a room with odds 4/12.
        if (!GC.CheckPlayerWorld(WorldKey.eZeroBattleRoom))
        {
            listCommon.Add(CardCmd.eRoom);
            listCommon.Add(CardCmd.eRoom);
            listCommon.Add(CardCmd.eRoom);
            listCommon.Add(CardCmd.eRoom);
            listRoom = GC.listRandomRoom;
        }
        if (!GC.CheckPlayerWorld(WorldKey.eZeroBattleEgg))
        {
            listCommon.Add(CardCmd.eEgg);
            listCommon.Add(CardCmd.eEgg);
            listCommon.Add(CardCmd.eEgg);
        }
        listCommon.Add(CardCmd.eMonCompose);
        listCommon.Add(CardCmd.eMWCompose);
        listCommon.Add(CardCmd.eEquipment);
        listCommon.Add(CardCmd.eBook);
        // A prisoner card is offered only while the prison is not full.
        if (!bFullPrison) listCommon.Add(CardCmd.ePrisoner);
        List<BookKey> listBook = GC.listRandomBook;
        List<short> listPrisonerID = new List<short>();
        listPrisonerID.AddRange(listTempPrisoner);
        // The temporary prisoner IDs are copied into a separate list and sorted before a random
        // entry is drawn.
        listPrisonerID.Sort();
        // With no books left to offer, the book command leaves the pool so it cannot be drawn.
        if (listBook.Count == 0) listCommon.Remove(CardCmd.eBook);
        for (int i = 0; i < nCardSelectCnt; i++)
        {
            CardCmd eBR = listCommon[GC.GetRandom(0, listCommon.Count)];
            switch (eBR)
            {
                case CardCmd.ePrisoner:    // 포로
                    short sPrisonerID = listPrisonerID[GC.GetRandom(0, listPrisonerID.Count)];
                    GetCardSelectItem().InitPrisonerCard(eBR, sPrisonerID, 0);
                    listCommon.Remove(CardCmd.ePrisoner);
                    break;
                case CardCmd.eRoom:    // 방
                    // Each room card consumes the head of listRoom, so up to four draws give
                    // distinct rooms.
                    GetCardSelectItem().InitRoomCard(eBR, GC.GetNewPlayerRoom(listRoom[0]));
                    listRoom.RemoveAt(0);
                    break;
                case CardCmd.eEgg:    // 알
                    // After one egg card, every remaining egg entry is purged, which allows at
                    // most one egg card per reward.
                    GetCardSelectItem().InitSimpleCard(eBR, BData.GetEgg(1).strName, BData.GetEgg(1).strName, BData.GetEgg(1).strDesc, ResourceMgr.GetEtcSprite("MonsterDeck"), GC.vBuildDeckCardSize, 1f, null);
                    while (listCommon.Contains(CardCmd.eEgg)) listCommon.Remove(CardCmd.eEgg);
                    break;
                case CardCmd.eMonCompose:    // 몬스터 합성
                    GetCardSelectItem().InitSimpleCard(eBR, BData.GetStrings("UI0144"), BData.GetStrings("UI0145"), BData.GetStrings("UI0146"), ResourceMgr.GetEtcSprite("MonCompose"), GC.vComposeCardSize, 1f, null);
                    break;
                case CardCmd.eMWCompose:    // 미궁수호 강화
                    GetCardSelectItem().InitSimpleCard(eBR, BData.GetStrings("UI0152"), BData.GetStrings("UI0153"), BData.GetStrings("UI0154"), ResourceMgr.GetEtcSprite("MWLevelUpIcon"), GC.vComposeCardSize, 1f, null);
                    break;
                case CardCmd.eEquipment:    // 장비
                    GetCardSelectItem().InitEquipmentCard(eBR, GC.CreateNewPlayerEquipment());
                    break;
                case CardCmd.eBook:
                    // The chosen book is removed from listBook, and the command is dropped once no
                    // books remain, so the same book is never offered twice.
                    BookKey eBookKey = listBook[GC.GetRandom(0, listBook.Count)];
                    GetCardSelectItem().InitBookCard(eBR, eBookKey);
                    if (listBook.Contains(eBookKey)) listBook.Remove(eBookKey);
                    if (listBook.Count == 0) listCommon.Remove(CardCmd.eBook);
                    break;
            }
            listCommon.Remove(eBR);
        }
        // Owning this relic grants gold equal to its first value each time battle rewards are
        // dealt.
        if (GC.CheckRelic(RelicKey.eUnknowRelic20))
        {
            AddGold((long)GC.GetRelicValue01(RelicKey.eUnknowRelic20));
        }
    }

    /// <summary>
    /// Offers nCardSelectCnt culture monster cards, each built from a random monster ID.
    /// </summary>
    public void SetCultureMonster()
    {
        for (int i = 0; i < nCardSelectCnt; i++)
        {
            short sUnitID = GC.sRandomMonster;
            // With this relic, the ID is rerolled until its unit type is eMonGirl, and the relic
            // is deactivated straight after.
            if (GC.CheckRelic(RelicKey.eGirlPanties))
            {
                while (BData.GetUnit(sUnitID).eUnitType != UnitType.eMonGirl) sUnitID = GC.sRandomMonster;
                GC.InActiveRelic(RelicKey.eGirlPanties);
            }
            UnitData data = BData.GetUnit(sUnitID);
            PlayerMonsterData pData = GC.GetNewPlayerMonsterData(data.sID, bCulture: true);
            // The card's monster is marked upgraded when the eBiography relic is held.
            pData.bUpgrade = GC.CheckRelic(RelicKey.eBiography);
            GetCardSelectItem().InitUnitCard(CardCmd.eCulture, pData);
        }
    }

    /// <summary>
    /// Empties the tracked list, then destroys every descendant of glgCardSelect, inactive ones
    /// included. The container itself is skipped because GetComponentsInChildren also returns the
    /// root transform.
    /// </summary>
    void RemoveSelectItemCards()
    {
        listCardSelectItem.Clear();
        Transform[] objList = glgCardSelect.GetComponentsInChildren<Transform>(true) as Transform[];
        if (objList != null)
        {
            for (int i = 0; i < objList.Length; i++)
            {
                if (objList[i] != glgCardSelect.transform) Destroy(objList[i].gameObject);
            }
        }
    }

    /// <summary>
    /// Clears bDarkDealerEnd, which the battle branch of NextScene sets back to true, and hides the
    /// dealer's action cards before the three actions are set up.
    /// </summary>
    public void SetDarkDealerAction()
    {
        bDarkDealerEnd = false;
        for (int i = 0; i < listDarkDealerActionCard.Count; i++) listDarkDealerActionCard[i].gameObject.SetActive(false);
        // 의식, 타락, 공양
        nextDarkDealerActionCard.InitActionCard(CardCmd.eConsciousness, BData.GetAction(TaskKey.eConsciousness));
        nextDarkDealerActionCard.InitActionCard(CardCmd.eDecadence, BData.GetAction(TaskKey.eDecadence));
        nextDarkDealerActionCard.InitActionCard(CardCmd.eSacrifice, BData.GetAction(TaskKey.eSacrifice));
    }

    /// <summary>
    /// Adds the dungeon action cards in a fixed order. Each new card becomes the last child of
    /// glgCardSelect, so call order is display order.
    /// </summary>
    public void SetDungeonAction()
    {
        GetDungeonCardItem().InitActionCard(CardCmd.eRest, BData.GetAction(TaskKey.eRest));
        GetDungeonCardItem().InitActionCard(CardCmd.eRoomUpgrade, BData.GetAction(TaskKey.eRoomUpgrade));
        GetDungeonCardItem().InitActionCard(CardCmd.eMonUpgrade, BData.GetAction(TaskKey.eMonUpgrade));
        GetDungeonCardItem().InitActionCard(CardCmd.eReadBook, BData.GetAction(TaskKey.eReadBook));
        GetDungeonCardItem().InitActionCard(CardCmd.eTorture, BData.GetAction(TaskKey.eTorture));
        // The room exchange action is added only after its rebirth store item has been bought.
        if (GC.CheckBuyRebirthStoreItem(ValueKey.eRoomExchange)) GetDungeonCardItem().InitActionCard(CardCmd.eRoomExchange, BData.GetAction(TaskKey.eRoomExchange));
    }

    /// <summary>
    /// Instantiates a fresh action card under glgCardSelect each time, without pooling. Recording
    /// it in listCardSelectItem lets RemoveSelectItemCards destroy it later.
    /// </summary>
    ActionCard GetDungeonCardItem()
    {
        ActionCard acItem = null;
        GameObject go = (GameObject)Instantiate(ResourceMgr.GetEtcPrefab("ActionCardItem"));
        RectTransform rt = go.transform as RectTransform;
        // Passing false keeps the prefab's local layout values instead of preserving its world
        // position under the new parent.
        rt.SetParent(glgCardSelect.transform, false);
        rt.localScale = Vector2.one;
        acItem = go.GetComponent<ActionCard>();
        listCardSelectItem.Add(go);
        return acItem;
    }

    /// <summary>
    /// Builds a fresh reward card in the same way as GetDungeonCardItem. Every card it returns is
    /// tracked in listCardSelectItem.
    /// </summary>
    ScrollItemCard GetCardSelectItem()
    {
        ScrollItemCard dItem = null;
        GameObject go = (GameObject)Instantiate(ResourceMgr.GetEtcPrefab("CardItem"));
        RectTransform rt = go.transform as RectTransform;
        rt.SetParent(glgCardSelect.transform, false);
        rt.localScale = Vector2.one;
        dItem = go.GetComponent<ScrollItemCard>();
        listCardSelectItem.Add(go);
        return dItem;
    }

    /// <summary>
    /// Walks each card collection and clears the clicked state of every live, active card. The null
    /// checks cover entries already destroyed by RemoveSelectItemCards.
    /// </summary>
    public void AllCardUnClick()
    {
        for (int i = 0; i < listCardSelectItem.Count; i++)
        {
            if (listCardSelectItem[i] != null && listCardSelectItem[i].gameObject.activeInHierarchy && listCardSelectItem[i].GetComponent<ScrollItemCard>() != null) listCardSelectItem[i].GetComponent<ScrollItemCard>().OnUnClick();
        }
        for (int i = 0; i < listPlayerCardItem.Count; i++)
        {
            if (listPlayerCardItem[i] != null && listPlayerCardItem[i].gameObject.activeInHierarchy && listPlayerCardItem[i].isClick) listPlayerCardItem[i].OnUnClick();
        }
        for (int i = 0; i < listStoreCard.Count; i++)
        {
            if (listStoreCard[i] != null && listStoreCard[i].gameObject.activeInHierarchy && listStoreCard[i].isClick) listStoreCard[i].OnUnClick();
        }
        for (int i = 0; i < listTopbarMonViewItem.Count; i++)
        {
            if (listTopbarMonViewItem[i] != null && listTopbarMonViewItem[i].gameObject.activeInHierarchy && listTopbarMonViewItem[i].isClick) listTopbarMonViewItem[i].OnUnClick();
        }
        for (int i = 0; i < listMWComposeMon.Count; i++)
        {
            if (listMWComposeMon[i] != null && listMWComposeMon[i].gameObject.activeInHierarchy && listMWComposeMon[i].isClick) listMWComposeMon[i].OnClick();
        }
        for (int i = 0; i < listChoiceMonCom.Count; i++)
        {
            if (listChoiceMonCom[i] != null && listChoiceMonCom[i].gameObject.activeInHierarchy && listChoiceMonCom[i].isClick) listChoiceMonCom[i].OnUnClick();
        }
    }

    /// <summary>
    /// Clearing both scene types sends NextScene into its default branch, which ends the store
    /// visit.
    /// </summary>
    public void StoreBuyEnd()
    {
        eNowSceneTypeMain = SceneType.eNone;
        eNowSceneTypeSub = SceneType.eNone;
        NextScene();
    }

    public void NextSceneForEquipmentChange()
    {
        // Asks for confirmation under the "NoneMonEquipChange" key instead of advancing straight
        // away.
        SetYesOrNo("NoneMonEquipChange", BData.GetStrings("ui_skip_mon_equip_change"));
    }

    /// <summary>
    /// Advances the page. Pending card selectors take priority, and otherwise the next screen
    /// depends on the sub scene, then the main scene.
    /// </summary>
    public void NextScene(bool bShutPlay = true)
    {
        if (GC.listCardSelector.Count == 0)
        {
            // While one of these sub scenes is open, NextScene does nothing, so callers clear
            // eNowSceneTypeSub before calling it to leave.
            switch (eNowSceneTypeSub)
            {
                case SceneType.eMonsterEquipmentSetting:    // 몬스터 장비
                case SceneType.eMawangCompose:  // 마왕합성
                case SceneType.eMonsterCompose: // 몬스터 합성
                case SceneType.eMonsterSkillChange:
                case SceneType.eMonsterLevelUp: // 몬스터 레벨업
                case SceneType.eRoomLevelUp:    // 방 레벨업
                case SceneType.eMonsterEquipmentChange:
                    return;             // 미궁 구성으로
                default:
                    break;
            }
            switch (eNowSceneTypeMain)
            {
                case SceneType.eEvent:
                    if (listAfterEventCmd.Count > 0)
                    {
                        // The command result picks the branch: a result of 0 or less gives
                        // aryNextEventKeys[0], and a positive result gives aryNextEventKeys[1].
                        // nTempEventSuccess keeps only the first non-negative result seen while it
                        // is still -1.
                        int nCmdSuccess = CalcActionEvent(listAfterEventCmd.ToArray());
                        if (nTempEventSuccess == -1 && nCmdSuccess > -1) nTempEventSuccess = nCmdSuccess;
                        eNextEventKey = nCmdSuccess <= 0 ? aryNextEventKeys[0] : aryNextEventKeys[1];
                        if (!bAfterCmdIsNotAction) NextScene();
                    }
                    else
                    {
                        SaveData();
                        // With no follow-up event, the main scene is reset and NextScene recurses
                        // into the default branch.
                        if (eNextEventKey.Equals(EventKey.eNone)){
                            eNowSceneTypeMain = SceneType.eNone;
                            NextScene();
                            return;
                        }
                        obj.bRefreshTopbar = true;
                        // The event is initialised only if isInitEvent is not already set.
                        if (!isInitEvent) InitActionEvent(BData.GetEvent(eNextEventKey));
                        SettingUI(UIActionType.eActionEvent);
                    }
                    break;
                case SceneType.eStartOption:
                    if (listAfterEventCmd.Count > 0)
                    {
                        int nCmdSuccess = CalcActionEvent(listAfterEventCmd.ToArray());
                        if (nTempEventSuccess == -1 && nCmdSuccess > -1) nTempEventSuccess = nCmdSuccess;
                        eNextEventKey = nCmdSuccess <= 0 ? aryNextEventKeys[0] : aryNextEventKeys[1];
                        // Same branching as the event case, but the recursive advance happens only
                        // while the dungeon UI is still in start option mode.
                        if (!bAfterCmdIsNotAction && GC.eDungeonUIType == UIActionType.eStartOption) NextScene();
                    }
                    else
                    {
                        // Saved with the run: its start offers are taken (pageTitle.OnContinue).
                        if (eNextEventKey.Equals(EventKey.eStartOptionEnd)) GC.current.eLastActionEventKey = eNextEventKey;
                        SaveData();
                        // Reaching the end key switches to the action card tree UI and loads the
                        // "2_Defence" scene after a black fade.
                        if (eNextEventKey.Equals(EventKey.eStartOptionEnd))
                        {
                            eNowSceneTypeMain = SceneType.eNone;
                            GC.eDungeonUIType = UIActionType.eActionCardTree;
                            StartCoroutine(WaitAndChangeScene(1.1f, "2_Defence", 1f, 2f, Color.black));
                        }
                        else
                        {
                            obj.bRefreshTopbar = true;
                            List<StartOptionData> list = new List<StartOptionData>();
                            list.Add(BData.GetStartOption(eNextEventKey));
                            InitStartOptionEvnet(list);
                            // Batched room monsters are shown again only when there are particle
                            // areas to display them in.
                            if (listBatchParticleArea.Count > 0) StartCoroutine(ViewBatchRoomMonster(true, 1.5f));
                            SettingUI(UIActionType.eStartOption);
                        }
                    }
                    break;
                case SceneType.eDealers:
                    SettingUI(UIActionType.eActionDealer);
                    break;
                default:    // 전투
                    // Checked in priority order: unclaimed battle rewards, a challenge-mode boss
                    // clear at night, a normal boss end at night, a pending monster set, and
                    // finally a return to the action tree.
                    if (!bBattleRewardEnd && GC.listBattleReward.Count > 0)
                    {
                        SettingUI(UIActionType.eBattleResult);
                    }
                    else if (eBattleKind.Equals(TaskKey.eBossBattle) && bEnterNight && GC.current.eBattleMode == BattleMode.eChallenge)
                    {
                        OnChallengeClear();
                    }
                    else if (eBattleKind.Equals(TaskKey.eBossBattle) && bEnterNight)
                    {
                        SettingUI(UIActionType.eEndBossBattle);
                    } 
                    else if (GC.bDungeonSetToMonSet)
                    {
                        SettingUI(UIActionType.eMonsterSet);
                    }
                    else 
                    {
                        // Clears the saved last-action state before saving, so the next action
                        // starts fresh.
                        eCardSelectCmd = CardCmd.eNone;
                        GC.current.arrLastActionPoint = null;
                        GC.current.eLastActionStoreItem = ActionStoreKey.eNone;
                        GC.current.eLastActionEventKey = EventKey.eNone;
                        bDarkDealerEnd = true;
                        // Prisoners are reset only when the dungeon holds none.
                        if (GC.nDungeonPrisoner == 0) GC.ResetPrisoner();
                        SaveData();
                        // With bShutPlay false, the fade to "InitActionTree" passes 0 for the last
                        // two arguments instead of 1.
                        Shutter.single.Fade("InitActionTree", 0f, bShutPlay ? 1 : 0, bShutPlay ? 1 : 0);
                    }
                    break;
            }
        }
        else SettingUI(UIActionType.eCardSelector);
    }

    #region Monster Compose
    // 몬스터 합성

    public void GetRelic(RelicKey eKey)
    {
        // eNone means the relic reward was skipped.
        if (eKey.Equals(RelicKey.eNone))
        {
            NextScene();
            return;
        }
        else if (!eKey.Equals(RelicKey.eLifePotion) && !BData.GetRelic(eKey).bLoop && GC.CheckRelic(eKey))
        {
            NextScene();
            return;
        }
        GC.AddRelic(eKey);
        PlaySoundOneShot("DropAmuletGemsRingsSounds07_getReward");
        // The handle returned by WaitAndSettingUIUnder is kept in crGetRelicAni, and bGetRelicAni
        // marks the animation as running.
        crGetRelicAni = WaitAndSettingUIUnder(0f, .5f, 2f, .5f, true, UIActionType.eNone);
        bGetRelicAni = true;
    }

    public void OnClickMonCompose()
    {
        // Nothing happens unless GC accepts the selected materials.
        if (!GC.CheckComposeMaterial(listComposeMon)) return;
        SetTopDesc(false, string.Empty);
        GC.UnitCompose(listComposeMon);
        RefreshBatchMonster();
        // The sub scene is cleared so NextScene is no longer blocked by the compose screen.
        eNowSceneTypeSub = SceneType.eNone;
        WaitAndSettingUIUnder(0f, .5f, 2.5f, 1f, false, UIActionType.eMonsterSet);
    }

    /// <summary>
    /// Previews the two possible results of composing, one with the first material as the base and
    /// one with the second. At least two materials are required.
    /// </summary>
    public void InitChoiceMonCompose(List<PlayerMonsterData> listMaterial)
    {
        SetTopDesc(true, BData.GetStrings("UI0264"));
        goUIChoiceMonCompose.SetActive(true);
        goUIMonsterComposeList.SetActive(false);
        btnChoiceConfirm.gameObject.SetActive(false);
        listChoiceMaterial = listMaterial;

        for (int i = 0; i < listChoiceMonCom.Count; i++) listChoiceMonCom[i].gameObject.SetActive(false);
        List<PlayerMonsterData> list = new List<PlayerMonsterData>();
        // The previews are built from each material's .copy, and GC.UnitNewCompose receives copies
        // as its base.
        for (int i = 0; i < listMaterial.Count; i++ ) list.Add(listMaterial[i].copy);
        PlayerMonsterData oldData1st = list[0].copy;
        PlayerMonsterData data1st = GC.UnitNewCompose(list[0].copy, list);
        // Shows experience progress as nNewExp divided by the experience needed at the new level,
        // or 0 when either value is not positive. Example: 30 / 120 = 0.25.
        float f1stIncreaseExp = data1st.nNewExp > 0 && GC.CalcNeedExpMonster((int)data1st.nLevel, data1st.byGrade) > 0 ? (float)data1st.nNewExp / (float)GC.CalcNeedExpMonster((int)data1st.nLevel, data1st.byGrade) : 0f;
        BattleStat before1stStat = GC.CalcBaseStat(oldData1st.sID, oldData1st.bUpgrade, oldData1st.nUpgrade, false, false, (int)oldData1st.nLevel, oldData1st.byGrade, oldData1st.listSkill, oldData1st.dictLevelUp, oldData1st.listNewEquipment);
        BattleStat after1stStat = GC.CalcBaseStat(data1st.sID, data1st.bUpgrade, data1st.nUpgrade, false, false, (int)data1st.nLevel, data1st.byGrade, data1st.listSkill, data1st.dictLevelUp, data1st.listNewEquipment);
        // The stat gains are after minus before, cut down to whole numbers. Example: an HP of
        // 512.7 after and 480.2 before gives (int)32.5 = 32.
        int n1stHPIncrease = (int)(after1stStat.fCalcHP - before1stStat.fCalcHP);
        int n1stDefIncrease = (int)(after1stStat.fCalcDef - before1stStat.fCalcDef);
        int n1stAtkIncrease = (int)(after1stStat.fCalcAtk - before1stStat.fCalcAtk);

        PlayerMonsterData oldData2nd = list[1].copy;
        PlayerMonsterData data2nd = GC.UnitNewCompose(list[1].copy, list);
        float f2ndIncreaseExp = data2nd.nNewExp > 0 && GC.CalcNeedExpMonster((int)data2nd.nLevel, data2nd.byGrade) > 0 ? (float)data2nd.nNewExp / (float)GC.CalcNeedExpMonster((int)data2nd.nLevel, data2nd.byGrade) : 0f;
        BattleStat before2ndStat = GC.CalcBaseStat(oldData2nd.sID, oldData2nd.bUpgrade, oldData2nd.nUpgrade, false, false, (int)oldData2nd.nLevel, oldData2nd.byGrade, oldData2nd.listSkill, oldData2nd.dictLevelUp, oldData2nd.listNewEquipment);
        BattleStat after2ndStat = GC.CalcBaseStat(data2nd.sID, data2nd.bUpgrade, data2nd.nUpgrade, false, false, (int)data2nd.nLevel, data2nd.byGrade, data2nd.listSkill, data2nd.dictLevelUp, data2nd.listNewEquipment);
        int n2ndHPIncrease = (int)(after2ndStat.fCalcHP - before2ndStat.fCalcHP);
        int n2ndDefIncrease = (int)(after2ndStat.fCalcDef - before2ndStat.fCalcDef);
        int n2ndAtkIncrease = (int)(after2ndStat.fCalcAtk - before2ndStat.fCalcAtk);

        // The card also gets the level gain and the post-compose skill list, with the pre-compose
        // stats as the baseline.
        itemChoiceMonCom.InitUnitCard(CardCmd.eMonComposeChoice, oldData1st, null, true, (int)data1st.nLevel - (int)oldData1st.nLevel, n1stHPIncrease, n1stAtkIncrease, n1stDefIncrease, f1stIncreaseExp, 1f, null, data1st.listSkill, before1stStat, false);
        itemChoiceMonCom.InitUnitCard(CardCmd.eMonComposeChoice, oldData2nd, null, true, (int)data2nd.nLevel - (int)oldData2nd.nLevel, n2ndHPIncrease, n2ndAtkIncrease, n2ndDefIncrease, f2ndIncreaseExp, 1f, null, data2nd.listSkill, before2ndStat, false);

        itemChoiceMonCom.InitMonComposeCard(CardCmd.eMonComposeChoice);
    }

    /// <summary>
    /// Stores the picked base. The confirm button is shown only while a card is selected.
    /// </summary>
    public void SelectMonComposeChoice(PlayerMonsterData data, bool bClick)
    {

        dataChoiceMon = data;
        btnChoiceConfirm.gameObject.SetActive(bClick);
    }

    /// <summary>
    /// A null choice falls back to the plain compose check and compose. Otherwise the chosen
    /// monster is the base.
    /// </summary>
    public void OnChoiceMonCompose()
    {
        SetTopDesc(false, string.Empty);
        if (dataChoiceMon == null)
        {
            if (!GC.CheckComposeMaterial(listChoiceMaterial)) return;
            GC.UnitCompose(listChoiceMaterial);
        }
        else
        {
            List<PlayerMonsterData> list = new List<PlayerMonsterData>();
            for (int i = 0; i < listChoiceMaterial.Count; i++) list.Add(listChoiceMaterial[i].copy);
            // A new player monster is created from the composed result of the chosen base, and the
            // combine view shows the first two materials.
            PlayerMonsterData data = GC.CreateNewPlayerMonster(GC.UnitNewCompose(dataChoiceMon, list), false);
            ShowCombineMonsters(new PlayerMonsterData[] { listChoiceMaterial[0], listChoiceMaterial[1] }, data);
            for (int i = 0; i < listChoiceMaterial.Count; i++)
            {
                // Every material is removed. The third argument is true for each material except
                // the chosen base.
                GC.RemovePlayerMonster(listChoiceMaterial[i].uID, false, listChoiceMaterial[i].uID != dataChoiceMon.uID);
            }
        }
        eNowSceneTypeSub = SceneType.eNone;
        RefreshBatchMonster();
        WaitAndSettingUIUnder(0f, .5f, 2.5f, 1f, false, UIActionType.eMonsterSet);
    }

    /// <summary>
    /// Drops the pending selection and returns to the compose list.
    /// </summary>
    public void CancleMonComposeChoice()
    {
        goUIChoiceMonCompose.SetActive(false);
        listComposeMon.Clear();
        SettingUI(UIActionType.eMonsterCompose);
    }

    #endregion

    #region DarkDealer

    /// <summary>
    /// Turns a monster into equipment in exchange for soul. If there is not enough soul, it shows a
    /// message and returns.
    /// </summary>
    public void OnConsciousness(PlayerMonsterData data)
    {
        if (GC.uRefSoul < GC.GetConsciousnessPrice(data.sID))
        {
            SetMsg("ui_scarce_soul");
            return;
        }
        // The copy is taken before the monster is removed and is used for the display and the
        // grade tally.
        PlayerMonsterData mData = data.copy;
        if (BData.GetUnit(data.sID).eUnitType == UnitType.eHeroFallen)
        {
            // Fallen heroes map to equipment ID 2000 + (sID - 20000), so sID 20005 gives 2005.
            // Other units use 1000 + sID, so sID 37 gives 1037.
            GC.dataTempEquipment = GC.GetNewPlayerEquipmentData((short)(2000 + (data.sID - 20000)));
        }
        else GC.dataTempEquipment = GC.GetNewPlayerEquipmentData((short)(1000 + data.sID));
        GC.RemovePlayerMonster(data.uID);
        GC.uSoul -= GC.GetConsciousnessPrice(data.sID);
        // The tally adds grade + 1, so a grade 2 monster adds 3.
        GC.nTotalConsMonsterGrade += mData.byGrade + 1;
        ShowChangeMonsterToEquipment(mData, GC.dataTempEquipment, true);
        SettingUI(UIActionType.eCompareAndList);
        InitCompareList(CardCmd.eEquipmentDetail, GC.dataTempEquipment, CardCmd.eMonEquipmentSet);
        SetTopDesc(true, BData.GetStrings("UI0157"));
        PlaySoundOneShot("DropAmuletGemsRingsSounds07_getReward");
        // The dark dealer selections are cleared so they do not carry over to the next choice.
        listSelectDarkDealerItemMonster.Clear();
        listSelectDarkDealerItemPrisoner.Clear();
    }

    #endregion
}
