/*
 * Screen flow of the defence page. SettingUI turns on one sub-screen panel from aryUIPanel and,
 * with bInit, resets that screen. Taking a tree node in selectActionTree moves the day on and
 * saves, then LoadAction opens the node's screen after a delay and an optional shutter. Card
 * selections wait as "CardCmd,count" strings in GC.listCardSelector and are taken from the front.
 * Each card screen keeps its command in eCardSelectCmd and the pick in objSeleItem, and the
 * confirm handlers branch on both before opening another screen or calling NextScene. BackupUI,
 * RollbackUI and SettingUIUnder hide and bring back the panels around card animations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CALMENO;
using UnityEngine;
using UnityEngine.UI;

public partial class pageDefence : UIMgr
{
    #region 화면 전환
    /// <summary>
    /// The panels of the sub-screens, in the order BackupUI keeps their states.
    /// </summary>
    private GameObject[] aryUIPanel
    {
        // A new array is built on every read, so callers copy it into a local before looping. Its
        // order is the index each panel's state has in listUIActiveBackup; goUIStartGame and
        // goShowCardBG are not in it.
        get
        {
            return new GameObject[] { goUIEvent, actionTreeCanvas.gameObject, goUICardSelect, goUIActionDealer, goUIDarkDealer, goUIDungeonSet, goUIMonsterSet, goUIBattle, goUIBattleResult, goEndBossBattle, goUIViewCardList, goUICompareList, goUIRoomUpgrade, goUIRoomExchange, goUIRoomSpecialModi, goUIMonsterSpecialModi, goUIMonsterCompose, goUIMonsterSale, goUIEquipmentSale, goUIFreeSelect, rtDungeonInfo.gameObject, goUITorture };
        }
    }

    /// <summary>
    /// eStartOption and eActionEvent share the event panel. eNone and any type without a case give
    /// null, and SettingUI then hides every panel.
    /// </summary>
    private GameObject GetUIPanel(UIActionType eType)
    {
        switch (eType)
        {
            case UIActionType.eStartOption:
            case UIActionType.eActionEvent: return goUIEvent;
            case UIActionType.eActionCardTree: return actionTreeCanvas.gameObject;
            case UIActionType.eCardSelector: return goUICardSelect;
            case UIActionType.eActionDealer: return goUIActionDealer;
            case UIActionType.eDarkDealer: return goUIDarkDealer;
            case UIActionType.eDungeonSet: return goUIDungeonSet;
            case UIActionType.eMonsterSet: return goUIMonsterSet;
            case UIActionType.eBattle: return goUIBattle;
            case UIActionType.eBattleResult: return goUIBattleResult;
            case UIActionType.eEndBossBattle: return goEndBossBattle;
            case UIActionType.eViewCardList: return goUIViewCardList;
            case UIActionType.eCompareAndList: return goUICompareList;
            case UIActionType.eRoomUpgrade: return goUIRoomUpgrade;
            case UIActionType.eRoomExchange: return goUIRoomExchange;
            case UIActionType.eRoomSpecialModi: return goUIRoomSpecialModi;
            case UIActionType.eMonsterSpeicalModi: return goUIMonsterSpecialModi;
            case UIActionType.eMonsterCompose: return goUIMonsterCompose;
            case UIActionType.eMonsterSale: return goUIMonsterSale;
            case UIActionType.eEquipmentSale: return goUIEquipmentSale;
            case UIActionType.eFreeSelectItem: return goUIFreeSelect;
            case UIActionType.eShowDungeonInfo: return rtDungeonInfo.gameObject;
        }
        return null;
    }

    /// <summary>
    /// Shows the panel of eType and hides the others. With bInit the screen's contents are set up
    /// again; a non-empty strDesc is shown as the top description.
    /// </summary>
    public void SettingUI(UIActionType eType, bool bInit = true, string strDesc = "")
    {
        // eNone changes nothing at all, not even the panels, the top description or
        // GC.eDungeonUIType.
        if (eType == UIActionType.eNone)
        {
            return;
        }

        GameObject goPanel = GetUIPanel(eType);
        GameObject[] aryPanel = aryUIPanel;
        // Exactly the matching panel stays on. goUITorture, which GetUIPanel never returns, is
        // always turned off here.
        for (int i = 0; i < aryPanel.Length; i++)
        {
            aryPanel[i].SetActive(aryPanel[i] == goPanel);
        }
        // A screen change drops the saved panel states of a running animation.
        bUIActiveSave = false;
        GC.eDungeonUIType = eType;

        // An empty strDesc hides the top description and clears its text.
        SetTopDesc(strDesc.Length > 0, strDesc);
        goEventRewardDetail.SetActive(false);
        goOptionMenu.SetActive(false);
        // Both top-bar buttons are blocked only while the battle screen is open; any other screen
        // turns them back on.
        btnTopBarActionCard.interactable = eType != UIActionType.eBattle;
        btnTopBarDungeon.interactable = eType != UIActionType.eBattle;

        // The tutorial button shows the tutorial of the screen now open.
        switch (eType)
        {
            case UIActionType.eActionCardTree: nowTutorialKind = TutorialKinds.eActionCard; break;
            case UIActionType.eBattleResult: nowTutorialKind = TutorialKinds.eBattleReward; break;
            case UIActionType.eMonsterSet: nowTutorialKind = TutorialKinds.eMonsterSet; break;
            case UIActionType.eBattle: nowTutorialKind = TutorialKinds.eBattle; break;
            case UIActionType.eDungeonSet: nowTutorialKind = TutorialKinds.eDungeonSet; break;
            // What objSeleItem holds decides the stage of both modification screens. A
            // PlayerAreaData (or PlayerMonsterData on the next line) means an item is already
            // chosen; anything else, null included, means the list. The bInit branch below follows
            // the same test.
            case UIActionType.eRoomSpecialModi: nowTutorialKind = objSeleItem is PlayerAreaData ? TutorialKinds.eRoomSpecialModi : TutorialKinds.eRoomSpecialModiList; break;
            case UIActionType.eMonsterSpeicalModi: nowTutorialKind = objSeleItem is PlayerMonsterData ? TutorialKinds.eMonsterSpeicalModi : TutorialKinds.eMonsterSpeicalModiList; break;
        }

        // Without bInit only the panel, the top description, the two top-bar buttons and the
        // tutorial kind change, and the screen's contents stay as they were.
        if (!bInit)
        {
            return;
        }

        switch (eType)
        {
            case UIActionType.eStartOption:
                eNowSceneTypeMain = SceneType.eStartOption;
                break;
            case UIActionType.eActionCardTree:
                // bTopActionCardMenu stays false until the next node is taken in selectActionTree.
                bTopActionCardMenu = false;
                SettingLeftCard(ItemType.eRoom);
                SettingRightCard(ItemType.eRoom);
                // SetSelectItem with a null item and bUnSelect drops whatever pick there was;
                // every screen below that resets its pick uses the same call.
                SetSelectItem(ItemType.eNone, null, true);
                SettingActionMiniMap();
                break;
            case UIActionType.eCardSelector:
                // InitCardSelector takes the first waiting entry off GC.listCardSelector, so a
                // screen change with bInit to eCardSelector always uses up one entry.
                InitCardSelector();
                break;
            case UIActionType.eActionEvent:
                eNowSceneTypeMain = SceneType.eEvent;
                break;
            case UIActionType.eActionDealer:
                eNowSceneTypeMain = SceneType.eDealers;
                // The buy button starts hidden when the dealer opens. InitActionStore then fills
                // the cards for the dealer key of the current tree node.
                btnStoreBuy.gameObject.SetActive(false);
                SettingLeftCard(ItemType.eRoom);
                InitActionStore();
                break;
            case UIActionType.eDarkDealer:
                // The dark dealer's select button starts disabled each time the screen opens.
                btnDarkDealerSelect.interactable = false;
                break;
            case UIActionType.eDungeonSet:
                // The three action buttons and their cards start hidden each time the screen
                // opens.
                btnDungeonSet.gameObject.SetActive(false);
                btnDungeonUpg.gameObject.SetActive(false);
                btnDungeonChn.gameObject.SetActive(false);
                itemDungeonSet.gameObject.SetActive(false);
                itemDungeonUpg.gameObject.SetActive(false);
                itemDungeonChn.gameObject.SetActive(false);
                SettingLeftCard(ItemType.eRoom);
                // The right card shows .copy of the first room waiting in GC.listDungeonSetData
                // (OnCardSelectSave adds to it for eRoom), or no room when the list is empty.
                SettingRightCard(ItemType.eRoom, GC.listDungeonSetData.Count > 0 ? GC.listDungeonSetData[0].copy : null);
                break;
            case UIActionType.eMonsterSet:
                // The monster set a finished screen asked for (NextScene) is now open.
                GC.bDungeonSetToMonSet = false;
                SettingRightCard(ItemType.eRoom);
                // The chosen slot goes back to 0 before the list is sorted and filled.
                nSelectBatchMonsterPos = 0;
                // The sort manager's callback calls RefreshBatchMonsterListSort(false); the first
                // fill just below passes true.
                mgrSortMonsterSet.Init(mgrSortMonsterSet.listMonsterSortStan, SortMgr.SortType.eNone, "MonsterSet", () => RefreshBatchMonsterListSort(false));
                RefreshBatchMonsterListSort(true);
                break;
            case UIActionType.eEndBossBattle:
                // Opening the end-boss screen clears bEnterNight before the hero-upgrade cards are
                // dealt.
                bEnterNight = false;
                InitHeroUpgradeCard();
                break;
            case UIActionType.eViewCardList:
                goPlayerCardListSelect.SetActive(false);
                break;
            case UIActionType.eCompareAndList:
                goMWComposeConfirm.SetActive(false);
                break;
            case UIActionType.eRoomUpgrade:
                goRoomUpgradeBack.SetActive(true);
                goRoomUpgradeConfirm.SetActive(false);
                SetSelectItem(ItemType.eUID, null, true);
                SettingLeftCard(ItemType.eRoom);
                SettingRightCard(ItemType.eRoom);
                break;
            case UIActionType.eRoomExchange:
                // Picks from an earlier exchange are cleared before RefreshRoomExchange builds the
                // screen.
                dictSelectRoomExchange.Clear();
                dataTempSelectExchnRoom = null;
                RefreshRoomExchange();
                break;
            case UIActionType.eRoomSpecialModi:
                // The list of special rooms loads while no room is chosen for a modification.
                if (!(objSeleItem is PlayerAreaData))
                {
                    RefreshRoomSpecialModiList();
                }
                break;
            case UIActionType.eMonsterSpeicalModi:
                // The list of special monsters loads while no monster is chosen for a modification.
                if (!(objSeleItem is PlayerMonsterData))
                {
                    // The monster list fills one item per frame while goMonsterSpecialLoading
                    // shows. No handle is kept for it.
                    StartCoroutine(LoadingMonsterSpecialModiList());
                }
                break;
            case UIActionType.eMonsterCompose:
                eNowSceneTypeSub = SceneType.eMonsterCompose;
                goUIMonsterComposeList.SetActive(true);
                goUIChoiceMonCompose.SetActive(false);
                // listComposeMon is cleared before InitPlayerCardList, whose compose branch calls
                // SortMonsterComposeList, so the list opens with no card marked and the confirm
                // set by CheckComposeMaterial on an empty list.
                listComposeMon.Clear();
                InitPlayerCardList(CardCmd.eMonCompose);
                break;
            case UIActionType.eMonsterSale:
                listSaleMonsterUID.Clear();
                // The same UID list goes to both managers: the page manager needs only its count,
                // the sort manager the list itself.
                List<long> listSaleMonster = GC.GetPlayerMonsterListByUID(true);
                mgrPageMonsterSale.Init(listSaleMonster.Count, InitMonsterSale);
                mgrSortMonsterSale.Init(mgrSortMonsterSale.listMonsterSortStan, SortMgr.SortType.eNone, "MonsterSale", InitMonsterSale, listSaleMonster);
                InitMonsterSale();
                break;
            case UIActionType.eEquipmentSale:
                listSaleEquipmentUID.Clear();
                // Example for the page count below: 10 listed entries plus MW equipment give 11
                // entries, and without MW equipment 10.
                List<long> listSaleEquipment = GC.GetPlayerMonsterListByUID(true);
                // The demon lord's equipment, when it has some, comes first (InitEquipmentSale).
                mgrPageEquipmentSale.Init(listSaleEquipment.Count + (GC.current.dataMW.listNewEquipment.Count > 0 ? 1 : 0), InitEquipmentSale);
                mgrSortEquipmentSale.Init(mgrSortEquipmentSale.listMonsterSortStan, SortMgr.SortType.eNone, "EquipmentSale", InitEquipmentSale, listSaleEquipment);
                InitEquipmentSale();
                break;
            case UIActionType.eShowDungeonInfo:
                goDungeonInfoDetail.SetActive(false);
                // The detail stays closed while DungeonInfoAnimation runs; a second opening starts
                // another run of it.
                StartCoroutine(DungeonInfoAnimation());
                break;
        }
    }

    /// <summary>
    /// Keeps the sub-screen panels' states for RollbackUI. A kept state is only replaced when bForce.
    /// </summary>
    public void BackupUI(bool bForce)
    {
        // A kept state survives later calls without bForce, so overlapping animations keep the
        // oldest state, the screen from before all of them.
        if (bUIActiveSave && !bForce)
        {
            return;
        }

        // States are stored by position in aryUIPanel, so panel i's activeSelf goes to
        // listUIActiveBackup[i].
        listUIActiveBackup.Clear();
        GameObject[] aryPanel = aryUIPanel;
        for (int i = 0; i < aryPanel.Length; i++)
        {
            listUIActiveBackup.Add(aryPanel[i].activeSelf);
        }
        bUIActiveSave = true;
    }

    public void RollbackUI()
    {
        // SettingUI drops any kept state, so after a screen change in between, RollbackUI leaves
        // the new screen as it is.
        if (!bUIActiveSave)
        {
            return;
        }

        GameObject[] aryPanel = aryUIPanel;
        // Bounded by both lengths, so a shorter backup restores only the panels it covers.
        for (int i = 0; i < aryPanel.Length && i < listUIActiveBackup.Count; i++)
        {
            aryPanel[i].SetActive(listUIActiveBackup[i]);
        }
        // A kept state is restored only once; a second RollbackUI does nothing.
        bUIActiveSave = false;
    }

    public void AllUIViewOff()
    {
        // Leaves bUIActiveSave and GC.eDungeonUIType untouched, so a RollbackUI can still bring
        // back the screen it hid.
        GameObject[] aryPanel = aryUIPanel;
        for (int i = 0; i < aryPanel.Length; i++)
        {
            aryPanel[i].SetActive(false);
        }
        goTopDesc.SetActive(false);
    }

    /// <summary>
    /// Hides the screen under a card animation: after fDelay the panels go off for fHide + fWait +
    /// fShow seconds, then eNext opens, or with eNone and bRollback the panels come back.
    /// </summary>
    public Coroutine WaitAndSettingUIUnder(float fDelay, float fHide, float fWait, float fShow, bool bRollback, UIActionType eNext)
    {
        // Only the sum of fHide, fWait and fShow is used here. Example: (1, 0.5, 1, 0.5) waits 1 s
        // and then keeps the panels hidden for 2 s of real time.
        return StartCoroutine(SettingUIUnder(fDelay, fHide + fWait + fShow, bRollback, eNext));
    }

    private IEnumerator SettingUIUnder(float fDelay, float fTime, bool bRollback, UIActionType eNext)
    {
        yield return WaitUnscaled(fDelay);
        // BackupUI(false) keeps any backup already pending, so two overlapping animations restore
        // the screen from before the first one.
        BackupUI(false);
        AllUIViewOff();
        yield return WaitUnscaled(fTime);

        // eNext takes priority over bRollback. With neither, the kept state is dropped and the
        // panels stay hidden for whatever comes next.
        if (eNext != UIActionType.eNone)
        {
            SettingUI(eNext);
        }
        else if (bRollback)
        {
            RollbackUI();
        }
        else
        {
            bUIActiveSave = false;
        }
        // Every hidden stretch also ends the relic animation: the flag clears and the relic card
        // is hidden, whichever branch ran.
        bGetRelicAni = false;
        itemGetRelic.gameObject.SetActive(false);
    }

    // Real-time wait, so a battle speed of 0 does not hold the screens.
    private IEnumerator WaitUnscaled(float fTime)
    {
        // Zero or a negative time returns without waiting a frame. A positive time takes at least
        // one frame and may go over by up to one frame's delta.
        while (fTime > 0f)
        {
            fTime -= Time.unscaledDeltaTime;
            yield return null;
        }
    }

    public void SetTopDesc(bool bShow, string strDesc)
    {
        goTopDesc.SetActive(bShow);
        textTopDesc.text = bShow ? strDesc : string.Empty;
    }

    public IEnumerator WaitAndChangeScene(float fDelay, string strScene, float fOut, float fIn, Color color)
    {
        yield return WaitUnscaled(fDelay);
        // fBattleSpeed is set back to 1 before UIMgr.ChangeScene is called.
        fBattleSpeed = 1f;
        UIMgr.ChangeScene(strScene, fOut, fIn, color);
    }

    /// <summary>
    /// Runs strCmd after fDelay seconds: "NextScene" goes on with the flow (bFlag plays the
    /// shutter), "RemoveRoom" shows the removed room leaving (bFlag with its card).
    /// </summary>
    public void WaitAndActionEnter(float fDelay, string strCmd, PlayerAreaData data = null, bool bFlag = true)
    {
        // No handle is kept, so the command cannot be cancelled and runs even if the screen has
        // changed during the delay.
        StartCoroutine(ActionEnter(fDelay, strCmd, data, bFlag));
    }

    private IEnumerator ActionEnter(float fDelay, string strCmd, PlayerAreaData data, bool bFlag)
    {
        yield return WaitUnscaled(fDelay);

        switch (strCmd)
        {
            case "NextScene":
                NextScene(bFlag);
                break;
            case "RemoveRoom":
                // A null room or one with eNone shows nothing: no card and no message.
                if (data == null || data.eRoomID == RoomKey.eNone)
                {
                    break;
                }
                // With bFlag the room's card plays its disappearing animation before the message
                // box names the removed room.
                if (bFlag)
                {
                    ScrollItemCard itemCard = NextShowCard;
                    itemCard.InitRoomCard(CardCmd.ePlayerRoomDetail, data, false, 0, 0f, 1f);
                    itemCard.ShowDisappear();
                }
                SetMessageBox(ItemType.eRoom, BData.GetRoom(data.eRoomID).strName, "remove");
                break;
        }
    }
    #endregion

    #region 행동 카드
    /// <summary>
    /// The player took the node (x, y) of the action tree: a day passes, the point is kept for a
    /// resume, and the node's action opens.
    /// </summary>
    public void selectActionTree(TaskKey eKey, int x, int y, int nLoc)
    {
        bTopActionCardMenu = true;
        // The node goes both to GC.SetTaskTreePoint and, as a 1x1 int[,], to arrLastActionPoint,
        // which SaveManager writes as [[x, y]].
        GC.SetTaskTreePoint(x, y);
        GC.current.arrLastActionPoint = new int[,] { { x, y } };
        // The last event and last store purchase are reset, so nothing from the previous node is
        // kept with this node's point.
        GC.current.eLastActionEventKey = EventKey.eNone;
        GC.current.eLastActionStoreItem = ActionStoreKey.eNone;
        // Example: day 5 becomes 6, and both day labels read "D+6".
        GC.nDay = GC.nDay + 1;
        textTopDungeonInfoDays.text = textDay.text = "D+" + GC.nDay.ToString("N0");
        // An event or a special battle taken fails the quest of surviving without them.
        if (eKey == TaskKey.eEvent) GC.SetQuestFail(QuestType.eSurvivalNoEvent);
        // Both quest failures are set before SaveData, so the save already holds them.
        if (eKey == TaskKey.eSpecialBattle) GC.SetQuestFail(QuestType.eSurvivalNoSpecial);
        // Tortures whose end day has come show their results; the popup goes on to the next one.
        if (GC.dictCompleteTorture.Count > 0) ((PopupTorture)UIMgr.AddPage("PopupTorture")).InitEnd(new List<PlayerTortureData>(GC.dictCompleteTorture.Values)[0]);
        eNowSceneTypeMain = SceneType.eNone;
        eNowSceneTypeSub = SceneType.eNone;
        // Saved after the day, point, quests and scene types are set, and before the node's screen
        // loads after a delay.
        SaveData();
        PlaySoundOneShot("Sword confirm");

        // The three battle keys go through LoadActionBattle with the shutter on. Every other node
        // goes through LoadActionCard, whose shutter plays because fFade is 1.
        if (eKey == TaskKey.eGeneralBattle || eKey == TaskKey.eSpecialBattle || eKey == TaskKey.eBossBattle)
        {
            LoadActionBattle(eKey, true, 1f, 1f);
        }
        else
        {
            LoadActionCard(eKey, 1f, 1f);
        }
    }

    /// <summary>
    /// Starts the battle of eKey (an event's battle fights as a general one) after fDelay, behind
    /// a shutter of fFade seconds when bShutter.
    /// </summary>
    public void LoadActionBattle(TaskKey eKey, bool bShutter, float fDelay, float fFade)
    {
        // An event that turns into a battle is kept as a general battle, and the save's last event
        // becomes eBattle.
        eBattleKind = eKey == TaskKey.eEvent ? TaskKey.eGeneralBattle : eKey;
        if (eKey == TaskKey.eEvent)
        {
            GC.current.eLastActionEventKey = EventKey.eBattle;
        }
        // Stopping the pending load keeps an earlier request from opening its screen after this
        // one.
        if (crLoadAction != null)
        {
            StopCoroutine(crLoadAction);
        }
        // LoadAction is always given eGeneralBattle, because the three battle keys open the same
        // screen; eBattleKind keeps which battle it is.
        crLoadAction = StartCoroutine(LoadAction(TaskKey.eGeneralBattle, bShutter, fDelay, fFade));
    }

    /// <summary>
    /// Opens the screen of the action card eKey after fDelay, behind a shutter of fFade seconds.
    /// </summary>
    public void LoadActionCard(TaskKey eKey, float fDelay, float fFade)
    {
        if (crLoadAction != null)
        {
            StopCoroutine(crLoadAction);
        }
        // The shutter plays only for a positive fFade, so LoadActionCard(eKey, 0, 0) opens the
        // screen after one frame with no fade.
        crLoadAction = StartCoroutine(LoadAction(eKey, fFade > 0f, fDelay, fFade));
    }

    private IEnumerator LoadAction(TaskKey eKey, bool bShutter, float fDelay, float fFade)
    {
        // At least a frame, so a screen the caller opens after this call is replaced.
        yield return null;
        // Waits in real time, so the delay holds even when the time scale is 0.
        yield return WaitUnscaled(fDelay);
        // A torture's result opened at the node is seen before the node's screen (a battle closes every page).
        while (UIMgr.focused is PopupTorture) yield return null;
        // Uses Shutter.single rather than the shutter field. Without it the screen opens with no
        // fade and no extra wait; with it the wait lasts fFade seconds.
        if (bShutter && fFade > 0f && Shutter.single != null)
        {
            Shutter.single.Fade(eKey.ToString(), 0f, fFade, fFade);
            yield return WaitUnscaled(fFade);
        }
        // Cleared before the switch because the eEvent case can call LoadActionBattle, which would
        // otherwise stop this coroutine, the one that is running.
        crLoadAction = null;

        switch (eKey)
        {
            case TaskKey.eGeneralBattle:
            case TaskKey.eSpecialBattle:
            case TaskKey.eBossBattle:
                SettingUI(UIActionType.eBattle);
                SetDay(true);
                break;
            case TaskKey.eEvent:
                // With no event left to start, the node becomes a general battle with no shutter
                // and no delay.
                EventData data = RandomEvent();
                if (data != null)
                {
                    InitActionEvent(data);
                    SettingUI(UIActionType.eActionEvent);
                }
                else
                {
                    LoadActionBattle(TaskKey.eEvent, false, 0f, 0f);
                }
                break;
            case TaskKey.eDungeon:
                // The dungeon node clears any waiting selectors and queues "eDungeon,3": a
                // selector of 3 dungeon cards, taken at once by InitCardSelector.
                bDarkDealerEnd = true;
                GC.listCardSelector.Clear();
                GC.listCardSelector.Add(CardCmd.eDungeon + ",3");
                SettingUI(UIActionType.eCardSelector);
                break;
            case TaskKey.eDealer:
            // All dealer kinds share one screen; InitActionStore filters the goods by the node's
            // key.
            case TaskKey.eMonsterDealer:
            case TaskKey.eRoomDealer:
            case TaskKey.eEquipmentDealer:
                SettingUI(UIActionType.eActionDealer);
                break;
            case TaskKey.eDarkDealer:
                SettingUI(UIActionType.eDarkDealer);
                SetDarkDealerAction();
                break;
            case TaskKey.eAstrologer:
                SettingUI(UIActionType.eViewCardList);
                InitPlayerCardList(CardCmd.eSpAstrologerMon);
                break;
            case TaskKey.eHeroUpgrade:
                SettingUI(UIActionType.eEndBossBattle);
                break;
            // Any other key goes straight on with NextScene, using the shutter only when one was
            // asked for.
            default:
                NextScene(bShutter);
                break;
        }
    }

    // An event that may start now; null when every event is barred.
    private EventData RandomEvent()
    {
        // GC.RefreshAbsentEvent is called before GC.listAbsentEvent is read.
        GC.RefreshAbsentEvent();
        List<EventKey> list = new List<EventKey>();
        for (int i = 0; i < BData.listEventStart.Count; i++)
        {
            if (!GC.listAbsentEvent.Contains(BData.listEventStart[i]))
            {
                list.Add(BData.listEventStart[i]);
            }
        }
        // Example: of start events [A, B, C] with B barred, the list is [A, C], and the drawn
        // index comes from GC.GetRandom(0, 2).
        return list.Count > 0 ? BData.GetEvent(list[GC.GetRandom(0, list.Count)]) : null;
    }

    /// <summary>
    /// Builds the cards of the first waiting selector, "CardCmd,count", and takes it off the queue.
    /// </summary>
    private void InitCardSelector()
    {
        // The previous cards and pick are cleared even when the queue is empty, so an empty queue
        // leaves an empty selector.
        RemoveSelectItemCards();
        goCardSelectSave.SetActive(false);
        SetSelectItem(ItemType.eNone, null, true);
        if (GC.listCardSelector.Count == 0)
        {
            return;
        }

        string[] aryValue = GC.listCardSelector[0].Split(',');
        // The entry is taken off before its cards are built. An entry inserted at index 0, as
        // OnCardSelectSave does for eCulture and eReadBook, is the next one taken.
        GC.listCardSelector.RemoveAt(0);
        // Example: "eRelic,2" gives eRelic and 2 cards, while "eReadBook" with no count gives 3. A
        // name that is not a CardCmd makes Enum.Parse throw, and a count that is not a number
        // makes int.Parse throw.
        CardCmd eCmd = (CardCmd)Enum.Parse(typeof(CardCmd), aryValue[0]);
        nCardSelectCnt = aryValue.Length > 1 ? int.Parse(aryValue[1]) : 3;
        eCardSelectCmd = eCmd;

        switch (eCmd)
        {
            case CardCmd.eDungeon:
                SetDungeonAction();
                nowTutorialKind = TutorialKinds.eDungeon;
                break;
            case CardCmd.eEgg: SetRandomEgg(); break;
            case CardCmd.eRelic:
            case CardCmd.eRareRelic: SetRandomRelic(eCmd); break;
            case CardCmd.eRoom: SetRandomRoomCard(); break;
            case CardCmd.eBattleReward: SetRandomBattleReward(); break;
            case CardCmd.eCulture: SetCultureMonster(); break;
            case CardCmd.eEquipment:
            case CardCmd.eRareEquipment:
                // Equipment cards are built right here, nCardSelectCnt of them, each from
                // GC.CreateNewPlayerEquipment. The other commands build their cards in the methods
                // they call.
                for (int i = 0; i < nCardSelectCnt; i++)
                {
                    GetCardSelectItem().InitEquipmentCard(eCmd, GC.CreateNewPlayerEquipment());
                }
                break;
            case CardCmd.eReadBook:
                // The books the demon lord has and has not finished.
                foreach (PlayerBookData data in GC.current.dictBook.Values)
                {
                    // One card per book not yet fully read, whatever nCardSelectCnt says, so with
                    // every book read the selector is empty. The cards carry eBook.
                    if (!data.isAllRead) GetCardSelectItem().InitBookCard(CardCmd.eBook, data.eKey);
                }
                break;
        }
    }

    /// <summary>
    /// The card selector's confirm: the picked reward is taken, or the picked dungeon action opens.
    /// A reward taken at once goes on with NextScene; the others go on from their own screens.
    /// </summary>
    public void OnCardSelectSave()
    {
        goCardSelectSave.SetActive(false);
        // Cases that return leave the pick in place for the screen they open. Cases that break
        // fall to the end, where the pick is dropped and NextScene goes on.
        switch (eCardSelectCmd)
        {
            case CardCmd.eRoom:
                // The picked room joins the end of GC.listDungeonSetData; the dungeon-set screen
                // then shows the first waiting room.
                GC.listDungeonSetData.Add((PlayerAreaData)objSeleItem);
                SettingUI(UIActionType.eDungeonSet);
                return;
            case CardCmd.eEgg:
                // The egg hatches: its monsters are offered as culture cards (SetCultureMonster).
                GC.listCardSelector.Insert(0, CardCmd.eCulture + ",3");
                // Inserted at the front, so the culture selector runs before any selector already
                // waiting.
                SettingUI(UIActionType.eCardSelector);
                return;
            case CardCmd.eCulture:
                GC.SetQuestFail(QuestType.eNoCultureSurvival);
                // The picked culture card becomes a player monster through
                // GC.CreateNewPlayerMonster, and the monster-set screen opens.
                GC.CreateNewPlayerMonster((PlayerMonsterData)objSeleItem);
                SettingUI(UIActionType.eMonsterSet);
                return;
            case CardCmd.eEquipment:
            case CardCmd.eRareEquipment:
                // The picked equipment waits in GC.dataTempEquipment until OnMWComposeConfirm
                // gives it to the monster picked on the compare list.
                GC.dataTempEquipment = (PlayerEquipmentData)objSeleItem;
                SettingUI(UIActionType.eCompareAndList);
                InitCompareList(CardCmd.eEquipmentDetail, GC.dataTempEquipment, CardCmd.eMonEquipmentSet);
                SetTopDesc(true, BData.GetStrings("UI0157"));
                return;
            case CardCmd.eMonCompose:
                SettingUI(UIActionType.eMonsterCompose);
                return;
            case CardCmd.eMWCompose:
                SettingUI(UIActionType.eCompareAndList);
                InitMWCompose();
                return;
            case CardCmd.eRelic:
                // GetRelic goes on by itself when the relic is not taken.
                GetRelic((RelicKey)objSeleItem);
                // Only while the relic animation runs does this handler drop the pick and call
                // NextScene itself.
                if (!bGetRelicAni) return;
                break;
            case CardCmd.eBook:
                // A reward book is one not had yet; a book had is read.
                if (GC.current.dictBook.ContainsKey((BookKey)objSeleItem)) GC.ReadBook((BookKey)objSeleItem);
                else GC.AddBook((BookKey)objSeleItem);
                break;
            case CardCmd.ePrisoner:
                // The pick must be a boxed short; unboxing any other type throws an
                // InvalidCastException.
                GC.CreateNewPlayerPrisoner((short)objSeleItem);
                break;
            case CardCmd.eRest:
                // The question puts 30 % of fCalcHP in green into UI0075's [1] place. Example:
                // fCalcHP 1000 shows 300. The confirm is shown again, and the pick stays.
                goCardSelectSave.SetActive(true);
                SetYesOrNo("Rest", BData.GetStrings("UI0075").Replace("[1]", "<color='#00ff00'>" + (GC.statMW.fCalcHP * 0.3f).ToString("N0") + "</color>"));
                return;
            case CardCmd.eRoomUpgrade:
                SettingUI(UIActionType.eRoomUpgrade);
                return;
            case CardCmd.eMonUpgrade:
                SettingUI(UIActionType.eViewCardList);
                InitPlayerCardList(CardCmd.eMonUpgrade);
                return;
            case CardCmd.eReadBook:
                // eReadBook goes back to the front with no count, and the selector reopens with
                // the books not fully read.
                GC.listCardSelector.Insert(0, CardCmd.eReadBook.ToString());
                SettingUI(UIActionType.eCardSelector);
                return;
            case CardCmd.eRoomExchange:
                SettingUI(UIActionType.eRoomExchange);
                return;
            case CardCmd.eTorture:
                // The torture panel has no UIActionType of its own: it is shown in place of the others.
                foreach (GameObject go in aryUIPanel) go.SetActive(go == goUITorture);
                // A fresh PlayerTortureData and step 0 start every torture from its beginning.
                nTortureProcessIdx = 0;
                dataTempTorture = new PlayerTortureData();
                InitTorture();
                return;
            default:
                // A command with no case keeps the selector open, with its confirm and the pick
                // left as they are.
                goCardSelectSave.SetActive(true);
                return;
        }
        // Only the break cases reach this point.
        SetSelectItem(ItemType.eNone, null, true);
        NextScene();
    }

    /// <summary>
    /// The torture panel's tool button: the list of tools, those in use with their prisoner and days left.
    /// </summary>
    public void OnClickTortureTool()
    {
        UIMgr.AddPage("PopupTortureTool");
    }

    /// <summary>
    /// The goods of the dealer on the tree's node, at their prices; the general dealer sells them all.
    /// </summary>
    private void InitActionStore()
    {
        // All cards are hidden first; the loop below fills them from index 0 and clones more when
        // needed.
        for (int i = 0; i < listStoreCard.Count; i++)
        {
            listStoreCard[i].gameObject.SetActive(false);
        }
        SetSelectItem(ItemType.eNone, null, true);
        // The dealer key of the current tree node decides which goods are listed.
        TaskKey eDealer = GC.GetTaskCard(GC.nNowTaskTreeX, GC.nNowTaskTreeY);
        int n = 0;
        foreach (ActionStoreData data in BData.dictActionStore.Values)
        {
            // The general dealer (eDealer) lists every good; any other dealer lists only goods
            // whose eType equals its key.
            if (eDealer != TaskKey.eDealer && data.eType != eDealer)
            {
                continue;
            }
            // There is one more good than cards, so element 0 is cloned under the same parent and
            // added. After this, n always indexes an existing card.
            if (n == listStoreCard.Count)
            {
                GameObject go = Instantiate<GameObject>(listStoreCard[0].gameObject);
                go.transform.SetParent(listStoreCard[0].transform.parent, false);
                listStoreCard.Add(go.GetComponent<ScrollItemCard>());
            }
            // The label key is "ActionStore_" followed by the good's key, and the price shown is
            // the one OnStoreBuy checks again.
            listStoreCard[n++].InitStoreCard(data.eKey, BData.GetStrings("ActionStore_" + data.eKey), (int)GC.GetStorePrice(data.eKey));
        }
    }

    /// <summary>
    /// The store's buy button: the picked goods are paid and their screen opens; it comes back to
    /// the dealer through NextScene. Modifications are paid when they are made.
    /// </summary>
    public void OnStoreBuy()
    {
        // objSeleItem holds the picked good's key, boxed. The price is computed again from the
        // key, the same value the card shows.
        ActionStoreKey eKey = (ActionStoreKey)objSeleItem;
        long uPrice = GC.GetStorePrice(eKey);
        // Example: price 100 with nRefGold 99 shows UI0028, and nothing changes: the button and
        // the pick stay.
        if (GC.nRefGold < uPrice)
        {
            SetMsg(BData.GetStrings("UI0028"));
            return;
        }
        btnStoreBuy.gameObject.SetActive(false);
        SetSelectItem(ItemType.eNone, null, true);
        // Reset to eNone again when the next node is taken (selectActionTree).
        GC.current.eLastActionStoreItem = eKey;
        // Goods with no purchase counter, such as the two sales, leave this at eNone and add no
        // count.
        ValueKey eBuyCount = ValueKey.eNone;
        switch (eKey)
        {
            case ActionStoreKey.eEgg:
                eBuyCount = ValueKey.eStoreBuyEgg;
                // Pack goods add a 3-card selector at the back of the queue, then open the
                // selector, which takes the front entry.
                GC.listCardSelector.Add(CardCmd.eEgg + ",3");
                SettingUI(UIActionType.eCardSelector);
                break;
            case ActionStoreKey.eBuildPack:
                eBuyCount = ValueKey.eStoreBuyBuild;
                GC.listCardSelector.Add(CardCmd.eRoom + ",3");
                SettingUI(UIActionType.eCardSelector);
                break;
            case ActionStoreKey.eEquipPack:
                eBuyCount = ValueKey.eStoreBuyEquipPack;
                GC.listCardSelector.Add(CardCmd.eEquipment + ",3");
                SettingUI(UIActionType.eCardSelector);
                break;
            case ActionStoreKey.eMonCompose:
                eBuyCount = ValueKey.eStoreBuyMonCompose;
                SettingUI(UIActionType.eMonsterCompose);
                break;
            case ActionStoreKey.eMWCompose:
                eBuyCount = ValueKey.eStoreBuyMWCompose;
                SettingUI(UIActionType.eCompareAndList);
                InitMWCompose();
                break;
            case ActionStoreKey.eMonLvUp:
                eBuyCount = ValueKey.eStoreBuyMonLvUp;
                SettingUI(UIActionType.eViewCardList);
                InitPlayerCardList(CardCmd.eMonsterLvUp);
                break;
            case ActionStoreKey.eRoomLvUp:
                eBuyCount = ValueKey.eStoreBuyRoomLvUp;
                SettingUI(UIActionType.eViewCardList);
                InitPlayerCardList(CardCmd.eRoomLvUp);
                break;
            case ActionStoreKey.eRoomModi:
                // Returns before the payment, with the pick already dropped and the buy button
                // hidden.
                SettingUI(UIActionType.eRoomSpecialModi);
                return;
            case ActionStoreKey.eMonModi:
                SettingUI(UIActionType.eMonsterSpeicalModi);
                return;
            case ActionStoreKey.eMonSale:
                SettingUI(UIActionType.eMonsterSale);
                break;
            case ActionStoreKey.eEquipRemove:
                SettingUI(UIActionType.eEquipmentSale);
                break;
            case ActionStoreKey.eEquipChange:
                eBuyCount = ValueKey.eStoreBuyEquipChange;
                SettingUI(UIActionType.eViewCardList);
                InitEquipmentChange();
                break;
            default:
                // A key with no case returns before any payment, with the buy button already
                // hidden.
                return;
        }
        // Every good that breaks out of the switch pays here, calls GC.SetQuestFail with
        // eNoDearlerSurvival, adds its count and saves. Example: nGold 250 and price 100 leave
        // 150.
        GC.nGold -= uPrice;
        GC.SetQuestFail(QuestType.eNoDearlerSurvival);
        if (eBuyCount != ValueKey.eNone)
        {
            GC.AddInt(eBuyCount);
        }
        SaveData();
    }

    public void OnCardSelectSkip()
    {
        // Skip takes nothing: the pick is dropped and the flow goes on, and selectors still in the
        // queue stay there.
        SetSelectItem(ItemType.eNone, null, true);
        NextScene();
    }

    /// <summary>
    /// The confirm of the player's card list: the picked monster is upgraded, then the flow goes on.
    /// </summary>
    public void OnPlayerCardListSelect()
    {
        goPlayerCardListSelect.SetActive(false);
        if (eCardSelectCmd == CardCmd.eMonUpgradeItem)
        {
            GC.UpgradePlayerMonster((PlayerMonsterData)objSeleItem);
            ShowUpgradeMonster((PlayerMonsterData)objSeleItem);
        }
        else if (eCardSelectCmd == CardCmd.eMonsterLvUpItem)
        {
            GC.AddMonsterExpFromStore((PlayerMonsterData)objSeleItem);
        }
        else if (eCardSelectCmd == CardCmd.eRoomLvUpItem)
        {
            GC.AddRoomExpFromStore((PlayerAreaData)objSeleItem);
        }
        SetSelectItem(ItemType.eNone, null, true);
        // NextScene runs after 1.5 s of real time, through WaitAndActionEnter.
        WaitAndActionEnter(1.5f, "NextScene");
    }

    public void OnPlayerCardListNext()
    {
        SetSelectItem(ItemType.eNone, null, true);
        NextScene();
    }

    /// <summary>
    /// Keeps the card the player picked (bUnSelect: dropped) for the confirm of the screen.
    /// </summary>
    public void SetSelectItem(ItemType eType, object objItem, bool bUnSelect)
    {
        // eSeleType always follows eType, even when the pick is dropped.
        eSeleType = eType;
        // Selecting replaces any previous pick. An item that is null still replaces it and clears
        // the pick.
        if (!bUnSelect)
        {
            objSeleItem = objItem;
        }
        else if (objItem == null || Equals(objSeleItem, objItem))
        {
            // Reached when unselecting with null, or with the item that is picked. Equals lets a
            // boxed key match an equal key. Example: with relic A picked, unselecting B keeps A,
            // while unselecting A or null clears it.
            objSeleItem = null;
        }
    }

    public void SettingLeftCard(ItemType eType)
    {
        SettingLeftCard(eType, null);
    }

    public void SettingRightCard(ItemType eType)
    {
        SettingRightCard(eType, null);
    }

    // Same reuse-or-clone rule as the pools of pageDefence.cs; needs listPlayerCardItem[0].
    private ScrollItemCard nextPlayerCardItem
    {
        get
        {
            for (int i = 0; i < listPlayerCardItem.Count; i++)
            {
                if (!listPlayerCardItem[i].gameObject.activeSelf)
                {
                    // The first hidden card is turned on here and reused.
                    listPlayerCardItem[i].gameObject.SetActive(true);
                    return listPlayerCardItem[i];
                }
            }

            // When no card is hidden, element 0 is cloned under the same parent and kept, so the
            // pool only grows.
            GameObject go = Instantiate<GameObject>(listPlayerCardItem[0].gameObject);
            go.transform.SetParent(listPlayerCardItem[0].transform.parent, false);
            go.transform.localScale = Vector2.one;
            ScrollItemCard item = go.GetComponent<ScrollItemCard>();
            listPlayerCardItem.Add(item);
            return item;
        }
    }

    private void HidePlayerCardList()
    {
        for (int i = 0; i < listPlayerCardItem.Count; i++)
        {
            listPlayerCardItem[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Lists the player's monsters, rooms, prisoners or relics as the item cards of eCmd.
    /// </summary>
    public void InitPlayerCardList(CardCmd eCmd)
    {
        HidePlayerCardList();
        goPlayerCardListSelect.SetActive(false);
        SetSelectItem(ItemType.eNone, null, true);
        eCardSelectCmd = eCmd;

        CardCmd eItemCmd = CardCmd.eNone;
        // Turns the screen's command into the command its cards get. eSpAstrologerMon,
        // eRoomChangeItem and ePrisonerNowFallen map to themselves, and a command with no case
        // gives eNone, which lists nothing.
        switch (eCmd)
        {
            case CardCmd.eMonUpgrade: eItemCmd = CardCmd.eMonUpgradeItem; break;
            case CardCmd.eMonChange: eItemCmd = CardCmd.eMonChangeItem; break;
            case CardCmd.eMonDestroy: eItemCmd = CardCmd.eMonDestroyItem; break;
            case CardCmd.eMonPromote: eItemCmd = CardCmd.eMonPromoteItem; break;
            case CardCmd.eMonsterLvUp: eItemCmd = CardCmd.eMonsterLvUpItem; break;
            case CardCmd.eMonCompose: eItemCmd = CardCmd.eMonComposeItem; break;
            case CardCmd.eSpAstrologerMon: eItemCmd = CardCmd.eSpAstrologerMon; break;
            case CardCmd.eRoomUpgrade: eItemCmd = CardCmd.eRoomUpgradeItem; break;
            case CardCmd.eRoomChangeItem: eItemCmd = CardCmd.eRoomChangeItem; break;
            case CardCmd.eRoomDestroy: eItemCmd = CardCmd.eRoomDestroyItem; break;
            case CardCmd.eRoomPromote: eItemCmd = CardCmd.eRoomPromoteItem; break;
            case CardCmd.eRoomDestroyPromoteFail: eItemCmd = CardCmd.eRoomDestroyPromoteFailItem; break;
            case CardCmd.eRoomLvUp: eItemCmd = CardCmd.eRoomLvUpItem; break;
            case CardCmd.eRelicDestroy: eItemCmd = CardCmd.eRelicDestroyItem; break;
            case CardCmd.ePrisonerNowFallen: eItemCmd = CardCmd.ePrisonerNowFallen; break;
        }

        // Rooms come from dictAreaBlueprint, prisoners from GC.GetPlayerPrisonerList, and relics
        // from dictRelic. Every other mapped command lists monsters.
        switch (eItemCmd)
        {
            case CardCmd.eRoomUpgradeItem:
            case CardCmd.eRoomChangeItem:
            case CardCmd.eRoomDestroyItem:
            case CardCmd.eRoomPromoteItem:
            case CardCmd.eRoomDestroyPromoteFailItem:
            case CardCmd.eRoomLvUpItem:
                List<PlayerAreaData> listArea = new List<PlayerAreaData>(GC.current.dictAreaBlueprint.Values);
                for (int i = 0; i < listArea.Count; i++)
                {
                    // Empty slots, eDarkRoad and eMWRoom are never offered, whatever the command.
                    if (listArea[i].eRoomID == RoomKey.eNone || listArea[i].eRoomID == RoomKey.eDarkRoad || listArea[i].eRoomID == RoomKey.eMWRoom)
                    {
                        continue;
                    }
                    if (eItemCmd == CardCmd.eRoomUpgradeItem && !listArea[i].isUpgradable)
                    {
                        continue;
                    }
                    nextPlayerCardItem.InitRoomCard(eItemCmd, listArea[i]);
                }
                break;
            case CardCmd.ePrisonerNowFallen:
                List<PlayerPrisonerData> listPrisoner = GC.GetPlayerPrisonerList();
                for (int i = 0; i < listPrisoner.Count; i++)
                {
                    nextPlayerCardItem.InitPrisonerCard(eItemCmd, listPrisoner[i].sID, listPrisoner[i].uID);
                }
                break;
            case CardCmd.eRelicDestroyItem:
                List<RelicKey> listRelic = new List<RelicKey>(GC.current.dictRelic.Keys);
                for (int i = 0; i < listRelic.Count; i++)
                {
                    if (GC.CheckRelic(listRelic[i]))
                    {
                        nextPlayerCardItem.InitRelicCard(eItemCmd, listRelic[i]);
                    }
                }
                break;
            case CardCmd.eNone:
                break;
            default:
                // Already upgraded monsters (bUpgrade) are left out only for eMonUpgradeItem.
                List<PlayerMonsterData> listMonster = GC.GetPlayerMonsterList(true);
                for (int i = 0; i < listMonster.Count; i++)
                {
                    if (eItemCmd == CardCmd.eMonUpgradeItem && listMonster[i].bUpgrade)
                    {
                        continue;
                    }
                    nextPlayerCardItem.InitUnitCard(eItemCmd, listMonster[i]);
                }
                // The compose list is sorted at once without reordering, so only the marks and the
                // confirm's state are set.
                if (eItemCmd == CardCmd.eMonComposeItem)
                {
                    SortMonsterComposeList(false);
                }
                break;
        }
    }

    /// <summary>
    /// Shows the new equipment on the left and, as eListCmd cards, every monster it can go to with
    /// the equipment's change previewed.
    /// </summary>
    public void InitCompareList(CardCmd eCmd, PlayerEquipmentData data, CardCmd eListCmd)
    {
        HidePlayerCardList();
        goMWComposeConfirm.SetActive(false);
        SetSelectItem(ItemType.eNone, null, true);
        // The list cards' command becomes eCardSelectCmd, not eCmd. As it is not eMWComposeItem,
        // OnMWComposeConfirm takes its equipment branch.
        eCardSelectCmd = eListCmd;
        eNowSceneTypeSub = SceneType.eMonsterEquipmentSetting;

        itemLeftCard.gameObject.SetActive(true);
        itemLeftCard.InitEquipmentCard(eCmd, data);

        // GC.current.dataMW always comes first, followed by the monsters.
        List<PlayerMonsterData> list = new List<PlayerMonsterData>();
        list.Add(GC.current.dataMW);
        list.AddRange(GC.GetPlayerMonsterList(true));
        for (int i = 0; i < list.Count; i++)
        {
            // Every card is given data, so it can preview that equipment on its unit.
            nextPlayerCardItem.InitUnitCard(eListCmd, list[i], null, false, 0, 0, 0, 0, -1f, 1f, data);
        }
    }

    /// <summary>
    /// Marks the chosen compose materials; a new choice (bSelect) also moves them to the front.
    /// The confirm works once two are chosen.
    /// </summary>
    public void SortMonsterComposeList(bool bSelect)
    {
        List<ScrollItemCard> list = new List<ScrollItemCard>();
        for (int i = 0; i < listPlayerCardItem.Count; i++)
        {
            // Only visible compose cards take part.
            if (listPlayerCardItem[i].gameObject.activeSelf && listPlayerCardItem[i].eCardCmd == CardCmd.eMonComposeItem)
            {
                list.Add(listPlayerCardItem[i]);
            }
        }
        if (bSelect)
        {
            // Chosen cards come first, in the order they were chosen; unchosen ones count as
            // int.MaxValue and go after them. Two unchosen cards are ordered by level, highest
            // first. Example: listComposeMon [M2, M1] with levels M1 5, M2 3, M3 7, M4 2 gives M2,
            // M1, M3, M4.
            list.Sort((a, b) =>
        {
                int nA = listComposeMon.IndexOf(a.dataPlayerMonster);
                int nB = listComposeMon.IndexOf(b.dataPlayerMonster);
                if (nA != nB)
                {
                    return (nA < 0 ? int.MaxValue : nA).CompareTo(nB < 0 ? int.MaxValue : nB);
                }
                return ((int)b.dataPlayerMonster.nLevel).CompareTo((int)a.dataPlayerMonster.nLevel);
            });
            for (int i = 0; i < list.Count; i++)
            {
                // Each card is moved to the end in sorted order, so the sorted cards end up in
                // that order at the end of their parent.
                list[i].transform.SetAsLastSibling();
            }
        }
        for (int i = 0; i < list.Count; i++)
        {
            // The marks follow listComposeMon on every call, sorted or not.
            list[i].isClick = listComposeMon.Contains(list[i].dataPlayerMonster);
        }
        // The confirm's state is whatever GC.CheckComposeMaterial returns for the chosen list.
        btnMonsterComposeConfirm.interactable = GC.CheckComposeMaterial(listComposeMon);
    }

    /// <summary>
    /// The demon lord's card and every monster as a sacrifice (eMWComposeItem); the confirm feeds the picked one.
    /// </summary>
    public void InitMWCompose()
    {
        HidePlayerCardList();
        for (int i = 0; i < listMWComposeMon.Count; i++) listMWComposeMon[i].gameObject.SetActive(false);
        goMWComposeConfirm.SetActive(false);
        itemLeftCard.gameObject.SetActive(false);
        SetSelectItem(ItemType.eNone, null, true);
        // listComposeMon starts empty each time the screen is built; OnMWComposeConfirm hands it
        // to GC.MWCompose.
        listComposeMon.Clear();
        // eMWComposeItem sends the confirm to OnMWComposeConfirm's compose branch.
        eCardSelectCmd = CardCmd.eMWComposeItem;
        eNowSceneTypeSub = SceneType.eMawangCompose;
        SetTopDesc(true, BData.GetStrings("UI0155"));
        // The top card shows GC.current.dataMW as eUnitDetail. The list below it holds
        // GC.GetPlayerMonsterList(true) as eMWComposeItem cards.
        itemMWComposeCard.InitUnitCard(CardCmd.eUnitDetail, GC.current.dataMW);

        List<PlayerMonsterData> list = GC.GetPlayerMonsterList(true);
        for (int i = 0; i < list.Count; i++)
        {
            ScrollItemCard item = null;
            for (int j = 0; j < listMWComposeMon.Count && item == null; j++) if (!listMWComposeMon[j].gameObject.activeSelf) item = listMWComposeMon[j];
            if (item == null)
            {
                item = Instantiate<GameObject>(listMWComposeMon[0].gameObject, listMWComposeMon[0].transform.parent).GetComponent<ScrollItemCard>();
                listMWComposeMon.Add(item);
            }
            item.InitUnitCard(CardCmd.eMWComposeItem, list[i]);
        }
    }

    /// <summary>
    /// The confirm of the compare list: the picked monster gets the new equipment, or the picked
    /// sacrifice is fed to the demon lord.
    /// </summary>
    public void OnMWComposeConfirm()
    {
        goMWComposeConfirm.SetActive(false);
        SetTopDesc(false, string.Empty);
        eNowSceneTypeSub = SceneType.eNone;
        // eMWComposeItem comes only from InitMWCompose. Any other command, such as
        // InitCompareList's, takes the equipment branch below.
        if (eCardSelectCmd == CardCmd.eMWComposeItem)
        {
            GC.MWCompose(listComposeMon);
            listComposeMon.Clear();
            RefreshBatchMonster();
            // Panels stay hidden for 4 s of real time (0.5 + 2.5 + 1) with no delay, then the
            // monster-set screen opens.
            WaitAndSettingUIUnder(0f, .5f, 2.5f, 1f, false, UIActionType.eMonsterSet);
            return;
        }
        PlayerMonsterData data = (PlayerMonsterData)objSeleItem;
        // .copy is taken before AddMonsterEquipment, so ShowChangeMonster gets the monster as it
        // was and as it is.
        PlayerMonsterData dataBefore = data.copy;
        GC.AddMonsterEquipment(data, GC.dataTempEquipment);
        // Cleared once used, so a later confirm on this screen does not hand the same equipment
        // out again.
        GC.dataTempEquipment = null;
        ShowChangeMonster(dataBefore, data);
        SetSelectItem(ItemType.eNone, null, true);
        WaitAndActionEnter(1.5f, "NextScene");
    }

    /// <summary>
    /// Two monsters swap their equipment: a third pick drops the oldest one.
    /// </summary>
    public void SelectEquipmentChangeUnit(PlayerMonsterData data)
    {
        // A monster already picked is not added twice.
        if (!dataEquipChangeMonster.Contains(data))
        {
            dataEquipChangeMonster.Add(data);
        }
        // Example: picking A, then B, then C drops A and unclicks its card, leaving B and C.
        if (dataEquipChangeMonster.Count > 2)
        {
            PlayerMonsterData dataOld = dataEquipChangeMonster[0];
            dataEquipChangeMonster.RemoveAt(0);
            for (int i = 0; i < listEquipChangeList.Count; i++)
            {
                if (listEquipChangeList[i].gameObject.activeSelf && listEquipChangeList[i].dataPlayerMonster == dataOld)
                {
                    listEquipChangeList[i].OnUnClick();
                }
            }
        }
        // The exchange button shows exactly while two monsters are picked.
        goEquipChangeSelect.SetActive(dataEquipChangeMonster.Count == 2);
    }

    public void RemoveEquipmentChangeUnit(ScrollItemCard item)
    {
        // Unclicking a card removes its monster; removing one that was never picked changes
        // nothing.
        dataEquipChangeMonster.Remove(item.dataPlayerMonster);
        goEquipChangeSelect.SetActive(dataEquipChangeMonster.Count == 2);
    }

    /// <summary>
    /// The equipment change bought at the dealer: the monsters with equipment, two to be picked.
    /// Its Skip asks first (NextSceneForEquipmentChange).
    /// </summary>
    private void InitEquipmentChange()
    {
        HidePlayerCardList();
        eNowSceneTypeSub = SceneType.eMonsterEquipmentChange;
        dataEquipChangeMonster.Clear();
        goEquipChangeSelect.SetActive(false);
        for (int i = 0; i < listEquipChangeList.Count; i++)
        {
            listEquipChangeList[i].gameObject.SetActive(false);
        }
        foreach (PlayerMonsterData data in GC.GetPlayerMonsterList(true))
        {
            // Only monsters that carry equipment (listNewEquipment not empty) are listed.
            if (data.listNewEquipment.Count > 0) itemEquipChange.InitUnitCard(CardCmd.eEquipChangeItem, data);
        }
    }

    /// <summary>
    /// The equipment change's Exchange: the two picked monsters swap their equipment, shown by
    /// their cards before and after, and the dealer comes back.
    /// </summary>
    public void OnEquipmentChange()
    {
        // With fewer than two picks nothing happens.
        if (dataEquipChangeMonster.Count < 2)
        {
            return;
        }
        PlayerMonsterData data1 = dataEquipChangeMonster[0], data2 = dataEquipChangeMonster[1];
        // Cards are built both before and after GC.ChangeEquipmentUnit, so each monster has a card
        // of its old and of its new state for the animation.
        ScrollItemCard item1 = NextShowCard, item2 = NextShowCard;
        item1.InitUnitCard(CardCmd.ePlayerMonsterDetail, data1);
        item2.InitUnitCard(CardCmd.ePlayerMonsterDetail, data2);
        GC.ChangeEquipmentUnit(data1, data2);
        ScrollItemCard after1 = NextShowCard, after2 = NextShowCard;
        after1.InitUnitCard(CardCmd.ePlayerMonsterDetail, data1);
        after2.InitUnitCard(CardCmd.ePlayerMonsterDetail, data2);
        StartCoroutine(ChangeEquipment((RectTransform)item1.transform, item1.imgCardFrame, item1.imgMonEquipment.rectTransform, (RectTransform)after1.transform, after1.imgCardFrame,
            (RectTransform)item2.transform, item2.imgCardFrame, item2.imgMonEquipment.rectTransform, (RectTransform)after2.transform, after2.imgCardFrame));
        // Saved after the swap, before RealNoneMonEquipChange clears the picks and goes on with
        // the shutter.
        SaveData();
        RealNoneMonEquipChange();
    }

    public void SetSelectHeroUpgrade(ScrollItemHeroUpgrade item)
    {
        for (int i = 0; i < listHeroUpgradeItem.Count; i++)
        {
            // Every other visible clicked card is unclicked, while item's own isClick is left as
            // it is, so at most one card stays marked.
            if (listHeroUpgradeItem[i] != item && listHeroUpgradeItem[i].gameObject.activeSelf && listHeroUpgradeItem[i].isClick)
            {
                listHeroUpgradeItem[i].isClick = false;
            }
        }
        eSelectHeroUpgrade = item.eKey;
        goHeroUpgradeConfirm.SetActive(true);
    }

    // Hero-upgrade cards the heroes may take on, one to be chosen.
    private void InitHeroUpgradeCard()
    {
        goHeroUpgradeConfirm.SetActive(false);
        for (int i = 0; i < listHeroUpgradeItem.Count; i++)
        {
            listHeroUpgradeItem[i].gameObject.SetActive(false);
        }
        // GC.SetRandomSeed(RandomKey.eSetHeroUpgradeCard) is called before
        // GC.listRandomHeroUpgrade is read.
        GC.SetRandomSeed(RandomKey.eSetHeroUpgradeCard);
        List<HeroUpgradeKey> list = GC.listRandomHeroUpgrade;
        for (int i = 0; i < list.Count; i++)
        {
            // Each card is given GC.GetHeroUpgradeCount + 1. Example: an upgrade taken twice
            // passes 3.
            nextHeroUpgradeItem.InitHeroUpgradeCard(list[i], rtTopBoard, rtTopBoard, GC.GetHeroUpgradeCount(list[i]) + 1, true);
        }
    }

    /// <summary>
    /// The hero-upgrade confirm: the heroes take the chosen card; a card that changed the map
    /// redraws the dungeon.
    /// </summary>
    public void OnHeroUpgradeConfirm()
    {
        goHeroUpgradeConfirm.SetActive(false);
        // RefreshDungeon runs only when GC.AddHeroUpgrade returns more than 0;
        // GC.RefreshHeroUpgrade and NextScene always run.
        if (GC.AddHeroUpgrade(eSelectHeroUpgrade) > 0) RefreshDungeon();
        GC.RefreshHeroUpgrade();
        NextScene();
    }

    /// <summary>
    /// The boss of a challenge run has fallen: the clear is counted, its reward given on the first
    /// clear of this difficulty, and the clear pop-up opens, which leads on to the game over.
    /// </summary>
    public void OnChallengeClear()
    {
        bEnterNight = false;
        // bPreClear is read before GC.ChallengeBattleClear, so it reflects the state from before
        // this clear; it goes both to that call and to the pop-up.
        bool bPreClear = GC.CheckChallengeBattleClear(GC.current.eChallengeBatteKey, GC.current.nChallengeBattleDiff);
        bool bReward = GC.ChallengeBattleClear(bPreClear);
        PopupChallengeClear page = AddPage("PopupChallengeClear") as PopupChallengeClear;
        page.Init(GC.current.eChallengeBatteKey, GC.current.nChallengeBattleDiff, bPreClear, bReward);
    }

    /// <summary>
    /// A special-modification room per frame, so the list fills behind the loading mark.
    /// </summary>
    public IEnumerator LoadingRoomSpecialModiList()
    {
        goRoomSpecialLoading.SetActive(true);
        for (int i = 0; i < listSpecialModiList.Count; i++)
        {
            listSpecialModiList[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < BData.listUnlockModiRoom.Count; i++)
        {
            nextSpecialModiListItem.InitItem(BData.listUnlockModiRoom[i], rtTopBoard);
            // One room per frame. Example: with 30 unlocked rooms the list takes 30 frames, and
            // the loading mark shows the whole time.
            yield return null;
        }
        goRoomSpecialLoading.SetActive(false);
        crLoadingRoomSpeList = null;
    }

    /// <summary>
    /// A special monster per frame, as the room list loads.
    /// </summary>
    public IEnumerator LoadingMonsterSpecialModiList()
    {
        // Unlike the room list, no coroutine handle is cleared at the end of this one.
        goMonsterSpecialLoading.SetActive(true);
        for (int i = 0; i < listSpecialMonsterModiList.Count; i++)
        {
            listSpecialMonsterModiList[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < BData.listUnlockModiMonster.Count; i++)
        {
            nextSpecialMonsterModiListItem.InitItem(BData.listUnlockModiMonster[i], rtTopBoard);
            yield return null;
        }
        goMonsterSpecialLoading.SetActive(false);
    }
    #endregion

    #region 이벤트
    /// <summary>
    /// The run's opening choices: every choice of each offered option.
    /// </summary>
    public void InitStartOptionEvnet(List<StartOptionData> list)
    {
        eNowSceneTypeMain = SceneType.eStartOption;
        // nTempEventSuccess goes back to -1 whenever a new set of choices is built.
        nTempEventSuccess = -1;
        HideActionEventItems();
        // With one option, its text heads the screen. With several, the previous name, description
        // and image stay, and only the choices are listed.
        if (list.Count == 1)
        {
            SetEventText(list[0]);
        }
        // Each option adds up to three choices, so two options can show six.
        for (int i = 0; i < list.Count; i++)
        {
            AddEventDists(list[i]);
        }
        isInitEvent = true;
    }

    public void InitActionEvent(EventData data)
    {
        // The eBattle event opens no event screen: it becomes a general battle at once, with no
        // shutter.
        if (data.eKey == EventKey.eBattle)
        {
            LoadActionBattle(TaskKey.eEvent, false, 0f, 0f);
            return;
        }

        eNowSceneTypeMain = SceneType.eEvent;
        nTempEventSuccess = -1;
        GC.current.eLastActionEventKey = data.eKey;
        // listEvent holds each event once, however often it comes up.
        if (!GC.current.listEvent.Contains(data.eKey))
        {
            GC.current.listEvent.Add(data.eKey);
        }
        // The item log gets an entry every time the event comes up, even when listEvent already
        // has it.
        GC.AddItemLog(ItemType.eEvent, data.eKey);

        HideActionEventItems();
        SetEventText(data);
        AddEventDists(data);
        isInitEvent = true;
    }

    private void HideActionEventItems()
    {
        goEventRewardDetail.SetActive(false);
        for (int i = 0; i < listEventItem.Count; i++)
        {
            // The inner goItem is hidden as well as the choice itself.
            listEventItem[i].goItem.SetActive(false);
            listEventItem[i].gameObject.SetActive(false);
        }
    }

    private void SetEventText(EventData data)
    {
        textEventName.text = data.strName;
        textEventDesc.text = data.strDesc;
        imgEvent.sprite = data.sprite;
        // An event without a sprite hides the image instead of showing an empty one.
        imgEvent.gameObject.SetActive(data.sprite != null);
    }

    private void AddEventDists(EventData data)
    {
        // The three fixed choice slots are offered in order; empty slots are dropped by
        // AddEventDist.
        AddEventDist(data.strDist01, data.arrCmd01, data.arrNextKey01, data.arrCmdTerms01, data.arrCmdTermsValue01);
        AddEventDist(data.strDist02, data.arrCmd02, data.arrNextKey02, data.arrCmdTerms02, data.arrCmdTermsValue02);
        AddEventDist(data.strDist03, data.arrCmd03, data.arrNextKey03, data.arrCmdTerms03, data.arrCmdTermsValue03);
    }

    // A choice with no name and no command is not part of the event.
    private void AddEventDist(string strDist, string[] aryCmd, EventKey[] aryNext, EventTerms[] arrTerms, string[] arrTermsValue)
    {
        if (string.IsNullOrEmpty(strDist) && (aryCmd == null || aryCmd.Length == 0))
        {
            return;
        }
        // NextScene reads a success and a fail key; a single key serves both.
        EventKey eFirst = aryNext != null && aryNext.Length > 0 ? aryNext[0] : EventKey.eNone;
        // Example: [E5] gives {E5, E5}, null or empty gives {eNone, eNone}, and two or more keys
        // are used as given.
        EventKey[] aryKey = aryNext != null && aryNext.Length > 1 ? aryNext : new EventKey[] { eFirst, eFirst };
        EventDistItem item = GetActionEventItem();
        item.gameObject.SetActive(true);
        // A choice with commands but no name shows an empty name.
        item.InitDist(strDist ?? string.Empty, aryCmd, aryKey, arrTerms, arrTermsValue);
    }

    /// <summary>
    /// Shows the cards a choice names (a tap on the same choice again hides them).
    /// </summary>
    public void InitEventRewardDetail(string[] aryCmd)
    {
        if (goEventRewardDetail.activeSelf)
        {
            goEventRewardDetail.SetActive(false);
            return;
        }
        for (int i = 0; i < listEventReward.Count; i++)
        {
            listEventReward[i].gameObject.SetActive(false);
        }
        // A null aryCmd shows an empty, open detail.
        for (int i = 0; aryCmd != null && i < aryCmd.Length; i++)
        {
            string[] aryValue = aryCmd[i].Split(',');
            // Entries read "EventCmd,value", for instance "eGainSpecificMonster,12". An entry
            // without a value is skipped.
            if (aryValue.Length < 2)
            {
                continue;
            }
            // A name that is not an EventCmd makes Enum.Parse throw. Known commands without a case
            // here add no card.
            switch ((EventCmd)Enum.Parse(typeof(EventCmd), aryValue[0]))
            {
                case EventCmd.eGainSpecificMonster:
                    // Each card is built from new data made from the key, for display only.
                    ShowEventReward().InitUnitCard(CardCmd.eUnitDetail, GC.GetNewPlayerMonsterData(short.Parse(aryValue[1])));
                    break;
                case EventCmd.eGainSpecificRoom:
                case EventCmd.eShrine:
                    ShowEventReward().InitRoomCard(CardCmd.eRoomDetail, GC.GetNewPlayerRoom((RoomKey)Enum.Parse(typeof(RoomKey), aryValue[1])));
                    break;
                case EventCmd.eGainSpecificRelic:
                    ShowEventReward().InitRelicCard(CardCmd.eRelicDetail, (RelicKey)Enum.Parse(typeof(RelicKey), aryValue[1]));
                    break;
                case EventCmd.eGainSpecificEquip:
                    ShowEventReward().InitEquipmentCard(CardCmd.eEquipmentDetail, GC.GetNewPlayerEquipmentData(short.Parse(aryValue[1])));
                    break;
                case EventCmd.eGainSpecificBook:
                    ShowEventReward().InitBookCard(CardCmd.eBook, (BookKey)Enum.Parse(typeof(BookKey), aryValue[1]));
                    break;
            }
        }
        goEventRewardDetail.SetActive(true);
    }

    private ScrollItemCard ShowEventReward()
    {
        ScrollItemCard item = itemEventReward;
        item.gameObject.SetActive(true);
        return item;
    }
    #endregion

    #region 옵션
    /// <summary>
    /// Escape: closes the tutorial or the dungeon detail first, otherwise opens or closes the options.
    /// </summary>
    public void OnClickOptionMenu()
    {
        // Escape closes one layer per press: the tutorial, then the dungeon detail, and only then
        // the options.
        if (goTutorial.activeSelf)
        {
            CloseTutorial();
        }
        else if (goDungeonInfoDetail.activeSelf)
        {
            CloseDungeonInfoDetail();
        }
        else
        {
            goOptionMenu.SetActive(!goOptionMenu.activeSelf);
        }
        // The click sound plays in every branch.
        PlaySoundOneShot("Pickup&Clicks114_btClick");
    }

    public void OnOptionMute()
    {
        GC.option.bMute = !GC.option.bMute;
        SaveOptionValue();
    }

    public void OnOptionBgmVolume(float fVolume)
    {
        // The slider value is clamped to 0 through 1, so 1.2 is stored as 1.
        GC.option.fBgmVolume = Mathf.Clamp(fVolume, 0f, 1f);
        SaveOptionValue();
    }

    public void OnOptionEffectVolume(float fVolume)
    {
        GC.option.fEffectVolume = Mathf.Clamp(fVolume, 0f, 1f);
        SaveOptionValue();
    }

    public void OnOptionShowEffect()
    {
        GC.option.bShowEffect = !GC.option.bShowEffect;
        SaveOptionValue();
    }

    public void OnOptionShowBuffText()
    {
        GC.option.bShowBuffText = !GC.option.bShowBuffText;
        SaveOptionValue();
    }

    private void SaveOptionValue()
    {
        // Every option change is applied through SetOptionValue and written to SaveOption.json at
        // once.
        SetOptionValue();
        SaveManager.OptionDataSave();
    }

    public void OnOptionRetire()
    {
        // Retiring asks first through SetYesOrNo under "Retire".
        SetYesOrNo("Retire", BData.GetStrings("ui_retire"));
    }
    #endregion

    #region 확인 응답
    public void RealRetire()
    {
        // The option menu closes before GC.OnRetire is called.
        goOptionMenu.SetActive(false);
        GC.OnRetire();
    }

    // The demon lord rests for 30 % of his HP, as the question shows.
    public void RealRest()
    {
        // GC.HealMawangByRate(0.3f) matches the 30 % the question shows. Example: 1000 HP heals
        // 300.
        GC.HealMawangByRate(0.3f);
        GC.SetQuestFail(QuestType.eSurvivalNoRest);
        RefreshTopMWHP();
        PlaySoundOneShot("PowerUp68_getReward");
        eNowSceneTypeMain = SceneType.eNone;
        NextScene(true);
    }

    public void RealEnoughSoul()
    {
        // OnSacrifice, PlayerMonsterReBatch and SaveMonsterBatch are each called again here with
        // true.
        OnSacrifice(true);
    }

    public void RealMonRebatch()
    {
        PlayerMonsterReBatch(true);
    }

    public void RealMonsterBatch()
    {
        SaveMonsterBatch(true);
    }

    public void RealNoneMonEquipChange()
    {
        // Also ends a finished swap (OnEquipmentChange): the picks clear, the sub scene resets and
        // the flow goes on with the shutter.
        dataEquipChangeMonster.Clear();
        eNowSceneTypeSub = SceneType.eNone;
        NextScene(true);
    }

    public void RealReview()
    {
        // Opens the platform store's page for this app, found by Application.identifier.
        Application.OpenURL("market://details?id=" + Application.identifier);
    }
    #endregion
}
