/*
 * Drives several panels of the defence page: a free-pick list of monsters, rooms and equipment,
 * the action mini map, the battle reward relic choice, a three-step torture setup and the dark
 * dealer lists. Free-pick lists are built by merging logged and unlocked IDs, sorting them
 * high-to-low by the chosen stat, filtering them and writing them into pooled cards; opening one
 * shows a detail card, and claiming it creates the player-owned object. The torture steps share
 * dataTempTorture and nTortureProcessIdx: the Select methods edit that draft and rebuild through
 * InitTorture, Next and Back move the step, and StartTorture passes the finished draft to a popup.
 * The sort and page managers cache their item lists in objItems and call the Refresh methods back
 * to redraw a page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class pageDefence : UIMgr
{
    public void RefreshFreeSelectItemList(CALMENO.DicKinds eType)
    {
        // Every pooled card is deactivated before the rebuild, so a card from an earlier, longer
        // list is not left showing unless it is filled again below.
        for (int i = 0; i < this.listFreeSelectItem.Count; i++)
        {
            this.listFreeSelectItem[i].gameObject.SetActive(false);
        }
        // The sort label is refreshed on every rebuild, so it stays in step with
        // eFreeSelectSortType after SortFreeSelectItem advances it.
        this.SettingSortText(this.textFreeSelectSortType, this.eFreeSelectSortType);
        switch (eType)
        {
            case CALMENO.DicKinds.eMonster:
            {
                // The logged unit IDs come first, and any unlocked ID not already present is
                // appended, so an unlocked unit appears once next to the logged ones.
                List<short> list = new List<short>();
                list.AddRange(GC.current.listLogUnit);
                for (int k = 0; k < BData.listUnlockMonster.Count; k++)
                {
                    if (!list.Contains(BData.listUnlockMonster[k].sID))
                    {
                        list.Add(BData.listUnlockMonster[k].sID);
                    }
                }
                // The comparator returns 1 when x is smaller, so the list sorts from high to low.
                // For example, ATK values 30 and 50 put the 50 unit first. eLv and eGet leave both
                // values at 0, so every pair compares equal and List.Sort, which is not stable,
                // gives no fixed order.
                list.Sort(delegate(short x, short y)
                {
                    CALMENO.UnitData unitX = BData.GetUnit(x);
                    CALMENO.UnitData unitY = BData.GetUnit(y);
                    float fX = 0f;
                    float fY = 0f;
                    if (this.eFreeSelectSortType == pageDefence.SortType.eAtk)
                    {
                        fX = unitX.fATKBase;
                        fY = unitY.fATKBase;
                    }
                    else if (this.eFreeSelectSortType == pageDefence.SortType.eHP)
                    {
                        fX = unitX.fHPBase;
                        fY = unitY.fHPBase;
                    }
                    else if (this.eFreeSelectSortType == pageDefence.SortType.eDef)
                    {
                        fX = unitX.fDEFBase;
                        fY = unitY.fDEFBase;
                    }
                    else if (this.eFreeSelectSortType == pageDefence.SortType.eGrade)
                    {
                        fX = (float)unitX.byGrade;
                        fY = (float)unitY.byGrade;
                    }
                    if (fX < fY)
                    {
                        return 1;
                    }
                    if (fY < fX)
                    {
                        return -1;
                    }
                    return 0;
                });
                // A unit is shown only when it has no recipe, is not of type eHeroFallen, is not
                // an event unit and its ID is not 21. Every other ID in the merged list is skipped
                // without a card.
                foreach (short sUnitID in list)
                {
                    CALMENO.UnitData unit = BData.GetUnit(sUnitID);
                    if (unit.listRecipe.Count <= 0)
                    {
                        if (unit.eUnitType != CALMENO.UnitType.eHeroFallen)
                        {
                            if (!unit.bEvent)
                            {
                                if (unit.sID != 21)
                                {
                                    this.nextFreeSelectItem.InitMonster(eType, unit, false, false);
                                }
                            }
                        }
                    }
                }
                break;
            }
            case CALMENO.DicKinds.eRoom:
            {
                // Rooms are merged the same way: logged keys first, then unlocked keys not yet
                // listed.
                List<CALMENO.RoomKey> listRoomKey = new List<CALMENO.RoomKey>();
                listRoomKey.AddRange(GC.current.listLogRoom);
                for (int l = 0; l < BData.listUnlockRoom.Count; l++)
                {
                    if (!listRoomKey.Contains(BData.listUnlockRoom[l].eRoomKey))
                    {
                        listRoomKey.Add(BData.listUnlockRoom[l].eRoomKey);
                    }
                }
                // Only eGrade sets a value for rooms. Under any other sort type every room scores
                // 0 and the order is not fixed. A higher grade sorts first.
                listRoomKey.Sort(delegate(CALMENO.RoomKey x, CALMENO.RoomKey y)
                {
                    CALMENO.RoomData roomX = BData.GetRoom(x);
                    CALMENO.RoomData roomY = BData.GetRoom(y);
                    float fX = 0f;
                    float fY = 0f;
                    if (this.eFreeSelectSortType == pageDefence.SortType.eGrade)
                    {
                        fX = (float)roomX.byGrade;
                        fY = (float)roomY.byGrade;
                    }
                    if (fX < fY)
                    {
                        return 1;
                    }
                    if (fY < fX)
                    {
                        return -1;
                    }
                    return 0;
                });
                foreach (CALMENO.RoomKey eRoomKey in listRoomKey)
                {
                    CALMENO.RoomData room = BData.GetRoom(eRoomKey);
                    // Both the eNone key and the raw value 0 are excluded before the room flags
                    // are checked.
                    if (eRoomKey != CALMENO.RoomKey.eNone && eRoomKey != (CALMENO.RoomKey)0)
                    {
                        // Shrines, rooms with recipes, and rooms flagged bAlter, bPrison or bEvent
                        // are left out of the free pick.
                        if (BData.GetRoom(eRoomKey).eRoomType != CALMENO.RoomType.eShrine)
                        {
                            if (room.listRecipe.Count <= 0)
                            {
                                if (!room.bAlter)
                                {
                                    if (!room.bPrison)
                                    {
                                        if (!room.bEvent)
                                        {
                                            this.nextFreeSelectItem.InitRoom(eType, room, false, false);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                break;
            }
            case CALMENO.DicKinds.eEquipment:
            {
                // Equipment merges three sources: logged IDs, unlocked normal equipment and
                // unlocked rare equipment. An ID found in an earlier source is not added again.
                List<short> listEquipID = new List<short>();
                listEquipID.AddRange(GC.current.listLogEquipment);
                for (int m = 0; m < BData.listUnlockEquipment.Count; m++)
                {
                    if (!listEquipID.Contains(BData.listUnlockEquipment[m].sID))
                    {
                        listEquipID.Add(BData.listUnlockEquipment[m].sID);
                    }
                }
                for (int n = 0; n < BData.listUnlockRareEquip.Count; n++)
                {
                    if (!listEquipID.Contains(BData.listUnlockRareEquip[n].sID))
                    {
                        listEquipID.Add(BData.listUnlockRareEquip[n].sID);
                    }
                }
                // This uses the same high-to-low rule as the other comparators, but on integer
                // stats. eLv and eGet compare every pair as equal.
                listEquipID.Sort(delegate(short x, short y)
                {
                    CALMENO.EquipmentData equipX = BData.GetEquipment(x);
                    CALMENO.EquipmentData equipY = BData.GetEquipment(y);
                    int nX = 0;
                    int nY = 0;
                    if (this.eFreeSelectSortType == pageDefence.SortType.eAtk)
                    {
                        nX = equipX.nAttack;
                        nY = equipY.nAttack;
                    }
                    else if (this.eFreeSelectSortType == pageDefence.SortType.eHP)
                    {
                        nX = equipX.nHP;
                        nY = equipY.nHP;
                    }
                    else if (this.eFreeSelectSortType == pageDefence.SortType.eDef)
                    {
                        nX = equipX.nDefence;
                        nY = equipY.nDefence;
                    }
                    else if (this.eFreeSelectSortType == pageDefence.SortType.eGrade)
                    {
                        nX = (int)equipX.byGrade;
                        nY = (int)equipY.byGrade;
                    }
                    if (nX < nY)
                    {
                        return 1;
                    }
                    if (nY < nX)
                    {
                        return -1;
                    }
                    return 0;
                });
                // Unlike monsters and rooms, equipment is not filtered, so every merged ID gets a
                // card.
                foreach (short sEquipID in listEquipID)
                {
                    CALMENO.EquipmentData equipment = BData.GetEquipment(sEquipID);
                    this.nextFreeSelectItem.InitEquipment(eType, equipment, false, false);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Shows the detail panel for the tapped card and remembers that item in itemSelectFreeItem.
    /// GetFreeSelectItem later reads it to decide what to create.
    /// </summary>
    public void OnFreeSelectItemDetail(DicItem item)
    {
        this.goFreeSelectDetail.SetActive(true);
        this.itemFreeSelectDetail.btnCard.enabled = true;
        this.itemFreeSelectDetail.isClick = true;
        // The card is drawn at 0.95 scale, using the data field that matches the item's DicKind. A
        // kind not listed leaves the detail card as it was.
        switch (item.DicKind)
        {
            case CALMENO.DicKinds.eMonster:
                this.itemFreeSelectDetail.InitUnitCardForDic(item.unitData, 0.95f, false, true, false);
                break;
            case CALMENO.DicKinds.eRoom:
                this.itemFreeSelectDetail.InitRoomCardForDic(item.roomData.eRoomKey, 0.95f);
                break;
            case CALMENO.DicKinds.eEquipment:
                this.itemFreeSelectDetail.InitEquipmentCardForDic(item.equipmentData, 0.95f);
                break;
        }
        // strTooltip is read only after the card has been initialised for this item, and a tooltip
        // is raised only when it holds text.
        if (this.itemFreeSelectDetail.strTooltip.Length > 0)
        {
            GC.SetTooltip(this.itemFreeSelectDetail.strTooltip, this.itemFreeSelectDetail.rtTransform, this.rtTopBoard, false, null, 0f, true);
        }
        this.itemSelectFreeItem = item;
    }

    /// <summary>
    /// Clearing itemSelectFreeItem here makes a later GetFreeSelectItem call only hide the panel.
    /// </summary>
    public void OnFreeSelectItemDetailClose()
    {
        this.itemSelectFreeItem = null;
        this.goFreeSelectDetail.SetActive(false);
    }

    public void GetFreeSelectItem()
    {
        // With nothing selected, the call just closes the detail panel.
        if (this.itemSelectFreeItem == null)
        {
            this.goFreeSelectDetail.SetActive(false);
            return;
        }
        switch (this.itemSelectFreeItem.DicKind)
        {
            case CALMENO.DicKinds.eMonster:
                // A new monster is built from the unit's ID, with the other arguments left at
                // their defaults, and the UI then moves to the monster-set screen.
                GC.CreateNewPlayerMonster(GC.GetNewPlayerMonsterData(this.itemSelectFreeItem.unitData.sID, 0L, -1, null, -1L, false, -1, 0), true);
                this.SettingUI(CALMENO.UIActionType.eMonsterSet, true, string.Empty);
                break;
            case CALMENO.DicKinds.eRoom:
                // The new room goes straight into GC.listDungeonSetData before the dungeon-set
                // screen opens.
                GC.listDungeonSetData.Add(GC.GetNewPlayerRoom(this.itemSelectFreeItem.roomData.eRoomKey, -1, -1));
                UIMgr.PlaySoundOneShot("DropAmuletGemsRingsSounds07_getReward");
                this.SettingUI(CALMENO.UIActionType.eDungeonSet, true, string.Empty);
                break;
            case CALMENO.DicKinds.eEquipment:
                // Equipment is not added directly: it is held in GC.dataTempEquipment, and the
                // compare list opens with that temporary item so the player can choose where it
                // goes.
                GC.dataTempEquipment = GC.GetNewPlayerEquipmentData(this.itemSelectFreeItem.equipmentData.sID);
                this.SettingUI(CALMENO.UIActionType.eCompareAndList, true, string.Empty);
                this.InitCompareList(CALMENO.CardCmd.eEquipmentDetail, GC.dataTempEquipment, CALMENO.CardCmd.eMonEquipmentSet);
                this.SetTopDesc(true, BData.GetStrings("UI0157"));
                UIMgr.PlaySoundOneShot("DropAmuletGemsRingsSounds07_getReward");
                break;
        }
    }

    /// <summary>
    /// Each call moves to the next sort type for the current kind and wraps at the end. It returns
    /// without change when no kind is set or the current type is not one this kind offers.
    /// </summary>
    public void SortFreeSelectItem()
    {
        if (this.eFreeSelectKind == CALMENO.DicKinds.eNone)
        {
            return;
        }
        List<pageDefence.SortType> list = new List<pageDefence.SortType>();
        // Monsters and equipment cycle HP, ATK, DEF, Grade. Rooms offer only Grade, so for rooms
        // the cycle always stays on Grade.
        if (this.eFreeSelectKind == CALMENO.DicKinds.eMonster)
        {
            list.Add(pageDefence.SortType.eHP);
            list.Add(pageDefence.SortType.eAtk);
            list.Add(pageDefence.SortType.eDef);
            list.Add(pageDefence.SortType.eGrade);
        }
        else if (this.eFreeSelectKind == CALMENO.DicKinds.eRoom)
        {
            list.Add(pageDefence.SortType.eGrade);
        }
        else if (this.eFreeSelectKind == CALMENO.DicKinds.eEquipment)
        {
            list.Add(pageDefence.SortType.eHP);
            list.Add(pageDefence.SortType.eAtk);
            list.Add(pageDefence.SortType.eDef);
            list.Add(pageDefence.SortType.eGrade);
        }
        if (!list.Contains(this.eFreeSelectSortType))
        {
            return;
        }
        // Example: eDef is at index 2 and moves to 3, eGrade. eGrade at index 3 becomes 4, which
        // equals Count, so it wraps to 0, eHP.
        int nSortIdx = list.IndexOf(this.eFreeSelectSortType);
        nSortIdx++;
        if (nSortIdx >= list.Count)
        {
            nSortIdx = 0;
        }
        this.eFreeSelectSortType = list[nSortIdx];
        this.RefreshFreeSelectItemList(this.eFreeSelectKind);
    }

    /// <summary>
    /// Each sort type maps to a localised label key. Any type not listed falls back to the HP
    /// label.
    /// </summary>
    public void SettingSortText(Text text, pageDefence.SortType eType)
    {
        switch (eType)
        {
            case pageDefence.SortType.eAtk:
                text.text = BData.GetStrings("UI0150");
                break;
            case pageDefence.SortType.eHP:
                text.text = BData.GetStrings("UI0149");
                break;
            case pageDefence.SortType.eDef:
                text.text = BData.GetStrings("UI0151");
                break;
            case pageDefence.SortType.eLv:
                text.text = BData.GetStrings("UI0173");
                break;
            case pageDefence.SortType.eGet:
                text.text = BData.GetStrings("UI0174");
                break;
            case pageDefence.SortType.eGrade:
                text.text = BData.GetStrings("UI0175");
                break;
            default:
                text.text = BData.GetStrings("UI0149");
                break;
        }
    }

    /// <summary>
    /// Rebuilds the mini map from GC.current.eTaskTree. Dimension 0 is used as the column (x) index
    /// and dimension 1 as the row (y) index. The scroll view then moves to the current row.
    /// </summary>
    public void SettingActionMiniMap()
    {
        for (int i = 0; i < this.listMiniMapImg.Count; i++)
        {
            this.listMiniMapImg[i].gameObject.SetActive(false);
        }
        int nTreeCols = GC.current.eTaskTree.GetLength(0);
        int nTreeRows = GC.current.eTaskTree.GetLength(1);
        // Content height is (rows - 1) × (cell height + spacing). For example, 10 rows with cells
        // of 100 and spacing of 20 give 9 × 120 = 1080.
        float fContentHeight = (float)(nTreeRows - 1) * this.glgMiniMapScroll.cellSize.y + (float)(nTreeRows - 1) * this.glgMiniMapScroll.spacing.y;
        int nNowTaskTreeY = GC.nNowTaskTreeY;
        int nNowTaskTreeX = GC.nNowTaskTreeX;
        // Rows run from the last to the first and columns from right to left, so cells are handed
        // out in that reverse order. Boss battle cells get no map item.
        for (int j = nTreeRows - 1; j >= 0; j--)
        {
            for (int k = nTreeCols - 1; k >= 0; k--)
            {
                CALMENO.TaskKey taskCard = GC.GetTaskCard(k, j);
                if (taskCard != CALMENO.TaskKey.eBossBattle)
                {
                    // The second argument is true only in the eUnknownFate challenge, for rows
                    // more than one past the current row. The third marks the current cell. The
                    // fourth is true for rows up to and including the current one.
                    this.nextMiniMapItem.Init(taskCard, GC.current.eChallengeBatteKey == CALMENO.ChallengeBattleKey.eUnknownFate && j > nNowTaskTreeY + 1, j == nNowTaskTreeY && k == nNowTaskTreeX, j < nNowTaskTreeY + 1);
                }
            }
        }
        // Another 200 units are added on top of the computed cell height, and the same 200 is used
        // again in the scroll fraction below.
        this.rtMiniMapContent.sizeDelta = new Vector2(this.rtMiniMapContent.sizeDelta.x, 200f + fContentHeight);
        float height = this.srMiniMap.viewport.rect.height;
        // Continuing the example, with current row 3, a viewport of 600 and the 1280 content
        // height, the offset is 3 × 100 + 2 × 20 = 340 and the position is 340 / (1280 - 600) =
        // 0.5. The result is not clamped to 0..1.
        float fScrollOffset = (float)nNowTaskTreeY * this.glgMiniMapScroll.cellSize.y + (float)(nNowTaskTreeY - 1) * this.glgMiniMapScroll.spacing.y;
        this.miniMapPos = fScrollOffset / (fContentHeight + 200f - height);
        this.srMiniMap.verticalNormalizedPosition = this.miniMapPos;
    }

    /// <summary>
    /// Stores the chosen relic key and shows the decide card. The relic is not applied until
    /// GetBattleRewardRelic runs.
    /// </summary>
    public void SelectBattleRewardRelic(CALMENO.RelicKey eKey)
    {
        this.eSelectBattleResultRelicKey = eKey;
        this.itemBattleResultDecideCard.InitRelicCard(CALMENO.CardCmd.eRelicDetail, eKey, true);
        this.goBattleResultDecide.SetActive(true);
    }

    /// <summary>
    /// Claiming applies the chosen relic and then opens the card selector if that relic queued any
    /// choices. Either way the single-relic reward entry is removed, so it is not offered again.
    /// </summary>
    public void GetBattleRewardRelic(bool bGiveUp = false)
    {
        if (!bGiveUp)
        {
            GC.listBattleReward.Remove(CALMENO.ItemType.eRelicOne);
            this.GetRelic(this.eSelectBattleResultRelicKey);
            if (GC.listCardSelector.Count > 0)
            {
                this.SettingUI(CALMENO.UIActionType.eCardSelector, true, string.Empty);
            }
        }
        else
        {
            // Giving up discards the reward entry without applying the relic or opening the card
            // selector.
            GC.listBattleReward.Remove(CALMENO.ItemType.eRelicOne);
        }
        this.goBattleResultDecide.SetActive(false);
    }

    public void ShowBattleInfo()
    {
        UIMgr.AddPage("PopupBattleInfo");
    }

    /// <summary>
    /// Rebuilds the torture setup for the current step. Step 0 picks a prisoner, step 1 a tool and
    /// step 2 the torturer monster. dataTempTorture is read without a null check, so it must
    /// already exist.
    /// </summary>
    public void InitTorture(bool bRefreshPage = false)
    {
        for (int i = 0; i < this.listTortureMaterialCard.Count; i++)
        {
            this.listTortureMaterialCard[i].gameObject.SetActive(false);
        }
        Action regenAction = null;
        this.mgrSortTorture.gameObject.SetActive(false);
        this.mgrPageTorture.gameObject.SetActive(false);
        // The Next button appears on steps 0 and 1 and the Start button only on step 2, so a
        // torture can only start from the last step.
        this.goNextTorture.SetActive(this.nTortureProcessIdx == 0 || this.nTortureProcessIdx == 1);
        this.goStartTorture.SetActive(this.nTortureProcessIdx == 2);
        // The expected term is shown only once a tool is chosen, formatted with group separators.
        // Until then "???" is shown.
        this.textTortureExpectDay.text = "D-\n" + ((this.dataTempTorture.eTortureKey != CALMENO.TortureToolKey.eNone) ? GC.GetTortureTerm(this.dataTempTorture.eTortureKey, this.dataTempTorture.uTortureMonsterID).ToString("N0") : "???");
        // Each empty slot of the draft shows a placeholder sprite instead of an icon.
        this.imgTorturePrisoner.sprite = ((this.dataTempTorture.uPrisonerID != 0L) ? BData.GetUnit(GC.GetPlayerPrisoner(this.dataTempTorture.uPrisonerID).sID).imgIcon : ResourceMgr.GetEtcSprite("slot_h"));
        this.imgTortureTool.sprite = ((this.dataTempTorture.eTortureKey != CALMENO.TortureToolKey.eNone) ? BData.GetTortureToolData(this.dataTempTorture.eTortureKey).icon : ResourceMgr.GetEtcSprite("slot_t"));
        this.imgTorturer.sprite = ((this.dataTempTorture.uTortureMonsterID != 0L) ? BData.GetUnit(GC.GetPlayerMonster(this.dataTempTorture.uTortureMonsterID).sID).imgIcon : ResourceMgr.GetEtcSprite("slot_m"));
        this.imgTortureDefMental.fillAmount = 0f;
        List<long> list = new List<long>();
        if (this.nTortureProcessIdx == 0)
        {
            // regenAction is passed to both managers so that paging or re-sorting redraws the list
            // for this step.
            regenAction = delegate()
            {
                this.RefreshTorturePrisonerList();
            };
            List<SortMgr.SortType> listPrisonerSort = new List<SortMgr.SortType>();
            listPrisonerSort.AddRange(this.mgrSortTorture.listPrisonerSrotStan);
            list.AddRange(GC.GetPlayerPrisonerListByUID(true));
            this.mgrPageTorture.Init(list.Count, regenAction, list, false, bRefreshPage, 5);
            this.mgrSortTorture.Init(listPrisonerSort, SortMgr.SortType.eNone, "TorturePrisoner", regenAction, list, false);
        }
        else if (this.nTortureProcessIdx == 1)
        {
            regenAction = delegate()
            {
                this.RefreshTortureToolList();
            };
            // Tools offered are the basic tools plus the unlocked ones, minus those in use.
            // List.Remove drops only the first match of each used key.
            List<CALMENO.TortureToolKey> listTool = new List<CALMENO.TortureToolKey>();
            listTool.AddRange(BData.listBasicTortureTool);
            listTool.AddRange(GC.current.listUnlockTortureTool);
            for (int j = 0; j < GC.current.listUseTortureTool.Count; j++)
            {
                listTool.Remove(GC.current.listUseTortureTool[j]);
            }
            // The tool step does not set up the sort manager, so only paging is available for
            // tools.
            this.mgrPageTorture.Init(listTool.Count, regenAction, listTool, true, bRefreshPage, 5);
        }
        else if (this.nTortureProcessIdx == 2)
        {
            regenAction = delegate()
            {
                this.RefreshTortureMonsterList();
            };
            List<SortMgr.SortType> listMonsterSort = new List<SortMgr.SortType>();
            listMonsterSort.AddRange(this.mgrSortTorture.listMonsterSortStan);
            // The monster step adds the eNonBatch sort option on top of the standard monster
            // sorts.
            listMonsterSort.Add(SortMgr.SortType.eNonBatch);
            list.AddRange(GC.GetPlayerMonsterListByUID(true));
            this.mgrPageTorture.Init(list.Count, regenAction, list, false, bRefreshPage, 5);
            this.mgrSortTorture.Init(listMonsterSort, SortMgr.SortType.eNone, "TortureMonster", regenAction, list, false);
        }
        // The mental gauge is recomputed on every rebuild, so it follows each change to the draft.
        this.RefreshTortureExpectMental(this.dataTempTorture);
    }

    public void RefreshTortureToolList()
    {
        for (int i = 0; i < this.listTortureMaterialCard.Count; i++)
        {
            this.listTortureMaterialCard[i].gameObject.SetActive(false);
        }
        List<CALMENO.TortureToolKey> list = new List<CALMENO.TortureToolKey>();
        // The tool list is built and cached on the page manager only when nothing is cached yet.
        // After that, the cached list is reused for paging.
        if (this.mgrPageTorture.objItems == null)
        {
            list.AddRange(BData.listBasicTortureTool);
            list.AddRange(GC.current.listUnlockTortureTool);
            for (int j = 0; j < GC.current.listUseTortureTool.Count; j++)
            {
                list.Remove(GC.current.listUseTortureTool[j]);
            }
            this.mgrPageTorture.objItems = list;
        }
        list = (List<CALMENO.TortureToolKey>)this.mgrPageTorture.objItems;
        List<CALMENO.TortureToolKey> listPageTool = this.mgrPageTorture.Paging(list);
        int k = 0;
        while (k < listPageTool.Count)
        {
            // Used tools are checked again on each page, so a tool marked as used after the list
            // was cached still gets no card.
            if (!GC.current.listUseTortureTool.Contains(listPageTool[k]))
            {
                CALMENO.TortureToolData tortureToolData = BData.GetTortureToolData(listPageTool[k]);
                ScrollItemCard scrollItemCard = this.itemTortureMaterial;
                scrollItemCard.InitSimpleCard(CALMENO.CardCmd.eMaterialTortureTool, tortureToolData.strName, BData.GetStrings("ui_torturetool"), tortureToolData.strDesc, tortureToolData.icon, GC.vComposeCardSize, 0.8f, listPageTool[k]);
                // The card of the tool already in the draft is marked as clicked.
                scrollItemCard.isClick = (this.dataTempTorture.eTortureKey == listPageTool[k]);
            }
            k++;
        }
    }

    public void RefreshTorturePrisonerList()
    {
        for (int i = 0; i < this.listTortureMaterialCard.Count; i++)
        {
            if (this.listTortureMaterialCard[i].gameObject.activeSelf)
            {
                this.listTortureMaterialCard[i].gameObject.SetActive(false);
            }
        }
        List<long> list = null;
        // The prisoner UID list is cached in the sort manager's objItems, sorted in place and then
        // paged, so paging always follows the current sort.
        if (this.mgrSortTorture.objItems == null)
        {
            this.mgrSortTorture.objItems = GC.GetPlayerPrisonerListByUID(true);
        }
        list = (List<long>)this.mgrSortTorture.objItems;
        this.mgrSortTorture.Sort(list, CALMENO.ItemType.ePlayerPrisoner);
        List<long> objs = this.mgrPageTorture.Paging(list);
        for (int j = 0; j < objs.Count; j++)
        {
            CALMENO.PlayerPrisonerData playerPrisoner = GC.GetPlayerPrisoner(objs[j]);
            // A UID that no longer resolves to a prisoner is skipped and gives no card.
            if (playerPrisoner != null)
            {
                ScrollItemCard scrollItemCard = this.itemTortureMaterial;
                scrollItemCard.InitPrisonerCard(CALMENO.CardCmd.eMaterialPrisoner, playerPrisoner.sID, playerPrisoner.uID, 0.8f, false);
                scrollItemCard.isClick = (this.dataTempTorture.uPrisonerID == playerPrisoner.uID);
            }
        }
    }

    public void RefreshTortureMonsterList()
    {
        for (int i = 0; i < this.listTortureMaterialCard.Count; i++)
        {
            if (this.listTortureMaterialCard[i].gameObject.activeSelf)
            {
                this.listTortureMaterialCard[i].gameObject.SetActive(false);
            }
        }
        List<long> list = null;
        // Monsters use the same cache, sort and page order as prisoners, with the result marked by
        // uTortureMonsterID.
        if (this.mgrSortTorture.objItems == null)
        {
            this.mgrSortTorture.objItems = GC.GetPlayerMonsterListByUID(true);
        }
        list = (List<long>)this.mgrSortTorture.objItems;
        this.mgrSortTorture.Sort(list, CALMENO.ItemType.ePlayerMonster);
        List<long> objs = this.mgrPageTorture.Paging(list);
        for (int j = 0; j < objs.Count; j++)
        {
            CALMENO.PlayerMonsterData playerMonster = GC.GetPlayerMonster(objs[j]);
            if (playerMonster != null)
            {
                ScrollItemCard scrollItemCard = this.itemTortureMaterial;
                scrollItemCard.InitUnitCard(CALMENO.CardCmd.eMaterialTortureMonster, playerMonster, null, false, 0, 0, 0, 0, -1f, 0.8f, null, null, null, false);
                scrollItemCard.isClick = (this.dataTempTorture.uTortureMonsterID == playerMonster.uID);
            }
        }
    }

    /// <summary>
    /// On the first step Back leaves the torture setup for the dungeon card selector. Otherwise it
    /// steps back and rebuilds with bRefreshPage true. The draft keeps its selections.
    /// </summary>
    public void BackTorture()
    {
        if (this.nTortureProcessIdx == 0)
        {
            this.ReturnToDungeonCardSelector();
            return;
        }
        this.nTortureProcessIdx--;
        this.InitTorture(true);
    }

    /// <summary>
    /// Next refuses to pass the last step, leave step 0 without a prisoner, or leave step 1 without
    /// a tool. The monster is not required here because StartTorture checks it.
    /// </summary>
    public void NextTorture()
    {
        if (this.nTortureProcessIdx == 2)
        {
            return;
        }
        if (this.nTortureProcessIdx == 0 && this.dataTempTorture.uPrisonerID <= 0L)
        {
            return;
        }
        if (this.nTortureProcessIdx == 1 && this.dataTempTorture.eTortureKey == CALMENO.TortureToolKey.eNone)
        {
            return;
        }
        this.nTortureProcessIdx++;
        this.InitTorture(true);
    }

    /// <summary>
    /// Creates the draft on first use. bNull clears the prisoner instead of setting it. Later
    /// selections are left as they are, and the current step is rebuilt.
    /// </summary>
    public void SelectTorturePrisoner(long uID, bool bNull = false)
    {
        if (this.dataTempTorture == null)
        {
            this.dataTempTorture = new CALMENO.PlayerTortureData();
        }
        if (bNull)
        {
            this.dataTempTorture.uPrisonerID = 0L;
        }
        else
        {
            this.dataTempTorture.uPrisonerID = uID;
        }
        this.InitTorture(false);
    }

    public void SelectTortureTool(CALMENO.TortureToolKey eKey, bool bNull = false)
    {
        if (this.dataTempTorture == null)
        {
            this.dataTempTorture = new CALMENO.PlayerTortureData();
        }
        if (bNull)
        {
            this.dataTempTorture.eTortureKey = CALMENO.TortureToolKey.eNone;
        }
        else
        {
            this.dataTempTorture.eTortureKey = eKey;
        }
        this.InitTorture(false);
    }

    /// <summary>
    /// Both gauges and the effect icon are reset first, so a null draft or a draft with no prisoner
    /// leaves them empty.
    /// </summary>
    public void RefreshTortureExpectMental(CALMENO.PlayerTortureData data)
    {
        this.imgTortureExpectMental.fillAmount = 0f;
        this.imgTortureDefMental.fillAmount = 0f;
        this.imgTortureExpectEffect.gameObject.SetActive(false);
        if (data == null)
        {
            return;
        }
        int nDmgMental = 0;
        int nMental = 0;
        int nMaxMental = 0;
        int nTortureEffect = -1;
        float fExpectFill = 0f;
        float fillAmount = 0f;
        CALMENO.PlayerPrisonerData dataPrisoner = null;
        bool bExperienced = false;
        if (data.uPrisonerID > 0L)
        {
            dataPrisoner = GC.GetPlayerPrisoner(data.uPrisonerID);
            if (dataPrisoner != null)
            {
                nMental = dataPrisoner.nMental;
                nMaxMental = dataPrisoner.nMaxMental;
                nDmgMental = dataPrisoner.nDmgMental;
                // The current fill is mental / max mental. For example, 80 of 100 gives 0.8.
                fillAmount = (float)nMental / (float)nMaxMental;
            }
        }
        if (data.eTortureKey != CALMENO.TortureToolKey.eNone)
        {
            CALMENO.PlayerMonsterData playerMonster = GC.GetPlayerMonster(data.uTortureMonsterID);
            bool isSadism = false;
            if (playerMonster != null)
            {
                // The torturer's eSadism skill is passed into the damage calculation. With no
                // monster chosen, the flag stays false.
                isSadism = playerMonster.listSkill.Contains(CALMENO.SkillKey.eSadism);
            }
            if (dataPrisoner != null)
            {
                nTortureEffect = BData.GetTortureEffect(dataPrisoner.sID, data.eTortureKey);
                bExperienced = GC.GetExperienceTorture(dataPrisoner.sID, data.eTortureKey);
                if (bExperienced)
                {
                    // A prediction exists only for a tool this prisoner has already experienced.
                    // Example: mental 80, stored damage 5, base damage 20 and bonus 0.25 give 80 -
                    // (5 + round(20 × 1.25)) = 50, or 0.5 of a 100 maximum. A negative result is
                    // clamped to 0.
                    int nExpectMental = nMental - (nDmgMental + Mathf.RoundToInt(GC.GetTortureDmgValue(data.eTortureKey, nTortureEffect, isSadism) * (1f + GC.GetTortureDmgBonus(data.eTortureKey))));
                    nExpectMental = ((nExpectMental >= 0) ? nExpectMental : 0);
                    fExpectFill = (float)nExpectMental / (float)nMaxMental;
                }
            }
        }
        if (data.uPrisonerID > 0L && data.eTortureKey != CALMENO.TortureToolKey.eNone)
        {
            // Without experience, the current fill goes on the expect bar and the effect icon is
            // the generic tl_0. With experience, the current fill moves to the def bar, the
            // prediction goes on the expect bar, and the icon follows the effect value.
            if (!bExperienced)
            {
                this.imgTortureExpectMental.fillAmount = fillAmount;
                this.imgTortureDefMental.fillAmount = 0f;
            }
            else
            {
                this.imgTortureDefMental.fillAmount = fillAmount;
                this.imgTortureExpectMental.fillAmount = fExpectFill;
            }
            this.imgTortureExpectEffect.gameObject.SetActive(true);
            this.imgTortureExpectEffect.sprite = ((!bExperienced) ? ResourceMgr.GetEtcSprite("tl_0") : ResourceMgr.GetEtcSprite("tl_" + nTortureEffect));
        }
        else if (data.uPrisonerID > 0L)
        {
            this.imgTortureExpectMental.fillAmount = fillAmount;
            this.imgTortureDefMental.fillAmount = 0f;
        }
    }

    /// <summary>
    /// Works like SelectTorturePrisoner but sets the torturer monster UID.
    /// </summary>
    public void SelectTortureMosnter(long uID, bool bNull = false)
    {
        if (this.dataTempTorture == null)
        {
            this.dataTempTorture = new CALMENO.PlayerTortureData();
        }
        if (bNull)
        {
            this.dataTempTorture.uTortureMonsterID = 0L;
        }
        else
        {
            this.dataTempTorture.uTortureMonsterID = uID;
        }
        this.InitTorture(false);
    }

    public void StartTorture()
    {
        // All three parts of the draft must be set. The popup then receives the same draft object
        // that this page holds.
        if (this.dataTempTorture == null || this.dataTempTorture.uPrisonerID <= 0L || this.dataTempTorture.eTortureKey == CALMENO.TortureToolKey.eNone || this.dataTempTorture.uTortureMonsterID <= 0L)
        {
            return;
        }
        PopupTorture popupTorture = (PopupTorture)UIMgr.AddPage("PopupTorture");
        popupTorture.InitStart(this.dataTempTorture);
    }

    /// <summary>
    /// Resets the selections and disables the confirm button, then sets up the sort and page
    /// managers for the chosen action. Consciousness lists monsters, while decadence and sacrifice
    /// list prisoners. Any other command only resets.
    /// </summary>
    public void InitDarkDealer(CALMENO.CardCmd cardcmd)
    {
        this.eNowDarkDealerAction = cardcmd;
        this.listSelectDarkDealerItemMonster.Clear();
        this.listSelectDarkDealerItemPrisoner.Clear();
        this.btnDarkDealerSelect.interactable = false;
        List<SortMgr.SortType> list = new List<SortMgr.SortType>();
        Action regenAction = delegate()
        {
            this.RefreshDarkDealerItem();
        };
        if (cardcmd == CALMENO.CardCmd.eMonConsciousness)
        {
            // Monster UIDs are copied into a new list, while the prisoner branches pass on the
            // list that GC returns.
            List<long> listMonsterUID = new List<long>();
            listMonsterUID.AddRange(GC.GetPlayerMonsterListByUID(true));
            this.SetTopDesc(true, BData.GetStrings("ui_consciousness_action_desc"));
            list.AddRange(this.mgrSortDarkDealer.listMonsterSortStan);
            this.mgrPageDarkDealer.Init(listMonsterUID.Count, regenAction, listMonsterUID, false, true, 5);
            this.mgrSortDarkDealer.Init(list, SortMgr.SortType.eNone, "DDConsciousness", regenAction, listMonsterUID, false);
            return;
        }
        if (cardcmd == CALMENO.CardCmd.ePrisonerDeca)
        {
            List<long> playerPrisonerListByUID = GC.GetPlayerPrisonerListByUID(true);
            this.SetTopDesc(true, BData.GetStrings("ui_decadence_action_desc"));
            list.AddRange(this.mgrSortDarkDealer.listPrisonerSrotStan);
            this.mgrPageDarkDealer.Init(playerPrisonerListByUID.Count, regenAction, playerPrisonerListByUID, false, true, 5);
            this.mgrSortDarkDealer.Init(list, SortMgr.SortType.eNone, "DDDecadence", regenAction, playerPrisonerListByUID, false);
            return;
        }
        if (cardcmd == CALMENO.CardCmd.ePrisonerSacrifice)
        {
            List<long> playerPrisonerListByUID = GC.GetPlayerPrisonerListByUID(true);
            this.SetTopDesc(true, BData.GetStrings("ui_sacrifice_action_desc"));
            list.AddRange(this.mgrSortDarkDealer.listPrisonerSrotStan);
            this.mgrPageDarkDealer.Init(playerPrisonerListByUID.Count, regenAction, playerPrisonerListByUID, false, true, 5);
            this.mgrSortDarkDealer.Init(list, SortMgr.SortType.eNone, "DDSacrifice", regenAction, playerPrisonerListByUID, false);
        }
    }

    /// <summary>
    /// Redraws the current dark dealer page. The cached objItems list is used if present, and
    /// otherwise a fresh list is fetched without being cached. The list is sorted in place, then
    /// paged.
    /// </summary>
    public void RefreshDarkDealerItem()
    {
        for (int i = 0; i < this.listDarkStoreCard.Count; i++)
        {
            this.listDarkStoreCard[i].gameObject.SetActive(false);
        }
        List<long> list = null;
        List<long> listPage = null;
        if (this.eNowDarkDealerAction == CALMENO.CardCmd.eMonConsciousness)
        {
            if (this.mgrSortDarkDealer.objItems != null)
            {
                list = (List<long>)this.mgrSortDarkDealer.objItems;
            }
            else
            {
                list = GC.GetPlayerMonsterListByUID(true);
            }
            this.mgrSortDarkDealer.Sort(list, CALMENO.ItemType.ePlayerMonster);
            listPage = this.mgrPageDarkDealer.Paging(list);
            for (int j = 0; j < listPage.Count; j++)
            {
                CALMENO.PlayerMonsterData playerMonster = GC.GetPlayerMonster(listPage[j]);
                if (playerMonster != null)
                {
                    ScrollItemDarkStore scrollItemDarkStore = this.nextDarkStoreCard;
                    // Each monster card shows its consciousness price. The prisoner branches use
                    // the decadence or sacrifice price instead.
                    scrollItemDarkStore.InitStoreItem(this.eNowDarkDealerAction, playerMonster, (long)GC.GetConsciousnessPrice(playerMonster.sID));
                    // Selection is found by value in the selection collection, and both the store
                    // item and its inner card are marked so they show the same state.
                    bool bSelected = this.listSelectDarkDealerItemMonster.ContainsValue(playerMonster);
                    scrollItemDarkStore.itemCard.isClick = bSelected;
                    scrollItemDarkStore.isClick = bSelected;
                }
            }
        }
        else if (this.eNowDarkDealerAction == CALMENO.CardCmd.ePrisonerDeca)
        {
            if (this.mgrSortDarkDealer.objItems != null)
            {
                list = (List<long>)this.mgrSortDarkDealer.objItems;
            }
            else
            {
                list = GC.GetPlayerPrisonerListByUID(true);
            }
            this.mgrSortDarkDealer.Sort(list, CALMENO.ItemType.ePlayerPrisoner);
            listPage = this.mgrPageDarkDealer.Paging(list);
            for (int k = 0; k < listPage.Count; k++)
            {
                CALMENO.PlayerPrisonerData playerPrisoner = GC.GetPlayerPrisoner(listPage[k]);
                if (playerPrisoner != null)
                {
                    ScrollItemDarkStore scrollItemDarkStore = this.nextDarkStoreCard;
                    scrollItemDarkStore.InitStoreItem(this.eNowDarkDealerAction, playerPrisoner, (long)GC.GetDecadencePrice(playerPrisoner.sID));
                    bool bSelected = this.listSelectDarkDealerItemPrisoner.ContainsValue(playerPrisoner);
                    scrollItemDarkStore.itemCard.isClick = bSelected;
                    scrollItemDarkStore.isClick = bSelected;
                }
            }
        }
        else if (this.eNowDarkDealerAction == CALMENO.CardCmd.ePrisonerSacrifice)
        {
            if (this.mgrSortDarkDealer.objItems != null)
            {
                list = (List<long>)this.mgrSortDarkDealer.objItems;
            }
            else
            {
                list = GC.GetPlayerPrisonerListByUID(true);
            }
            this.mgrSortDarkDealer.Sort(list, CALMENO.ItemType.ePlayerPrisoner);
            listPage = this.mgrPageDarkDealer.Paging(list);
            for (int l = 0; l < listPage.Count; l++)
            {
                CALMENO.PlayerPrisonerData playerPrisoner = GC.GetPlayerPrisoner(listPage[l]);
                if (playerPrisoner != null)
                {
                    ScrollItemDarkStore scrollItemDarkStore = this.nextDarkStoreCard;
                    scrollItemDarkStore.InitStoreItem(this.eNowDarkDealerAction, playerPrisoner, (long)GC.GetSacrificePrice(playerPrisoner.sID));
                    bool bSelected = this.listSelectDarkDealerItemPrisoner.ContainsValue(playerPrisoner);
                    scrollItemDarkStore.itemCard.isClick = bSelected;
                    scrollItemDarkStore.isClick = bSelected;
                }
            }
        }
        // The confirm button is enabled once either selection collection has at least one entry.
        this.btnDarkDealerSelect.interactable = (this.listSelectDarkDealerItemMonster.Count > 0 || this.listSelectDarkDealerItemPrisoner.Count > 0);
    }
}
