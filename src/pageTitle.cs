/*
 * Runs the title page's succession and container screens for monsters and rooms, plus the language
 * picker and the skin preview for the selected Mawang. The Init methods filter the room list and
 * give the pager and sorter a refresh callback. The Refresh methods take the sorter's item list,
 * sort and page it, and fill pooled cards with a state: 0 for unselected, 1 for succession, 2 for
 * container. The Select methods move an item in and out of two shared lists per kind:
 * listSelect…Data for succession and listSelectSave…Data for containers. They keep an item from
 * sitting in both, and StateMgr.nowState decides which list a tap edits.
 */
using System;
using System.Collections.Generic;
using CALMENO;
using UnityEngine;
using UnityEngine.UI;

public partial class pageTitle : UIMgr
{
    /// <summary>
    /// Prepares the room container screen. The room list is filtered, and the pager and sorter are
    /// set up so that any page or sort change calls RefreshRoomContainer.
    /// </summary>
    public void InitRoomContainer(bool bBack = false)
    {
        // Scrolls back to the left edge, so a list that was reopened starts at its first column.
        srRoomSuccession.horizontalNormalizedPosition = 0;

        goRoomSucc.SetActive(true);
        
        List<PlayerAreaData> listUpCasting = new List<PlayerAreaData>();

        for (int home = 0; home < listAllRoom.Count; home++)
        {
            // Rooms whose eRoomID is eNone or the enum's zero value are skipped, so they never get
            // a card or count toward the page total.
            if(listAllRoom[home].eRoomID == RoomKey.eNone || listAllRoom[home].eRoomID == (RoomKey)0)
                continue;
            
            listUpCasting.Add(listAllRoom[home]);
        }
        
        List<SortMgr.SortType> listSort = new List<SortMgr.SortType>();
        // The sort options are copied from the monster sorter's listRoomSortStan into a new list,
        // so the room sorter does not share that list instance.
        listSort.AddRange(mgrSortMonsterSucc.listRoomSortStan);
        // Both managers get this same callback, so a page flip or a sort change rebuilds the
        // visible cards the same way.
        Action actionRefresh = () =>
        {
            RefreshRoomContainer();
        };
        // The pager is given the count of the filtered rooms, not listAllRoom.Count, so the page
        // count matches the cards that can be shown.
        mgrPageRoomSucc.Init(listUpCasting.Count, actionRefresh, listUpCasting, false, true, 5);
        mgrSortRoomSucc.Init(listSort, SortMgr.SortType.eNone, "RoomContainer", actionRefresh, listUpCasting, false);
    }
    
    /// <summary>
    /// Does the same setup as InitRoomContainer, except that the callback is RefreshRoomSuccession
    /// and the sorter key is "RoomSucc".
    /// </summary>
    public void InitRoomSuccession(bool bBack = false)
    {
        srRoomSuccession.horizontalNormalizedPosition = 0;

        goRoomSucc.SetActive(true);
        
        List<PlayerAreaData> listUpCasting = new List<PlayerAreaData>();

        for (int home = 0; home < listAllRoom.Count; home++)
        {
            if(listAllRoom[home].eRoomID == RoomKey.eNone || listAllRoom[home].eRoomID == (RoomKey)0)
                continue;
            
            listUpCasting.Add(listAllRoom[home]);
        }
        
        List<SortMgr.SortType> listSort = new List<SortMgr.SortType>();
        listSort.AddRange(mgrSortMonsterSucc.listRoomSortStan);
        Action actionRefresh = () =>
        {
            RefreshRoomSuccession();
        };
        mgrPageRoomSucc.Init(listUpCasting.Count, actionRefresh, listUpCasting, false, true, 5);
        mgrSortRoomSucc.Init(listSort, SortMgr.SortType.eNone, "RoomSucc", actionRefresh, listUpCasting, false);
    }


    /// <summary>
    /// 계승 테이블 표시
    /// </summary>
    public void RefreshMonSuccession()
    {
        textSuccMonTitle.text = BData.GetStrings("UI0022");
        // In challenge mode a different description string is used, and its [V1] placeholder is
        // filled with another localized string.
        string strDesc = eSelectBattleMode == BattleMode.eChallenge ? BData.GetStrings("ui_succession_desc_for_challenge") : BData.GetStrings("ui_succession_desc");
        textSuccMonDesc.text = strDesc.Replace("[V1]", BData.GetStrings("UI0012"));
        goSucc.SetActive(true);
        goRecipe.SetActive(true);

        // Every pooled card is hidden and its outline is cleared first, so cards from an earlier
        // page or filter do not stay visible.
        for (int i = 0; i < listMonsterSucc.Count; i++)
        {
            listMonsterSucc[i].gameObject.SetActive(false);
            listMonsterSucc[i].itemCard.isClick = false;
        }

        List<PlayerMonsterData> listUpCasting = new List<PlayerMonsterData>();

        // On the first refresh, the sorter's item source is seeded with listAllMonster. After
        // that, whatever list the sorter holds is used.
        if (mgrSortMonsterSucc.objItems == null)
            mgrSortMonsterSucc.objItems = listAllMonster;
        // The sorter's items are copied into a fresh list, and the sort and paging below work on
        // this copy. The cast needs objItems to hold a List<PlayerMonsterData>.
        listUpCasting.AddRange((List<PlayerMonsterData>) mgrSortMonsterSucc.objItems);
        // With no monsters, the middle text shows an empty-list message. The loop below then does
        // nothing.
        if (listUpCasting.Count == 0)
        {
            textMiddle.gameObject.SetActive(true);
            textMiddle.text = BData.GetStrings("UI0335");
        }

        mgrSortMonsterSucc.Sort(listUpCasting);

        List<PlayerMonsterData> listPaged = mgrPageMonsterSucc.Paging(listUpCasting);

        for (int i = 0; i < listPaged.Count; i++)
        {
            PlayerMonsterData data = listPaged[i];
            // The succession list is checked first, so state 1 wins over 2. The Select methods
            // keep an item out of both lists at once anyway.
            int state = 0;

            if (listSelectMonsterData.Contains(data))
                state = 1;

            else if (listSelectSaveMonsterData.Contains(data))
                state = 2;
            else
                state = 0;

            // A card is taken from nextSuccCard for each item on the current page. Only those
            // cards are set up, so the rest stay hidden from the loop above.
            ScrollItemSuccPlayerMon item = nextSuccCard;
            item.InitItem(data, state);
            // On the succession screen, only cards in the succession selection get the outline.
            // Cards chosen for the container show state 2 but no outline.
            if (state == 1)
                item.itemCard.isClick = true;
        }

        // Shows selected over maximum, e.g. 3 selected of 10 gives "3/10". N0 adds culture group
        // separators to large maximums.
        textSuccCnt.text = listSelectMonsterData.Count + "/" + GC.nMaxSuccessionMon.ToString("N0");
    }

    /// <summary>
    /// 컨테이너 테이블 표시
    /// </summary>
    public void RefreshMonContainer()
    {
        textSuccMonTitle.text = BData.GetStrings("UI0325");
        textSuccMonDesc.text = BData.GetStrings("ui_container_desc").Replace("[V1]", BData.GetStrings("UI0012"));
        
        goSave.SetActive(true);
        goRecipe.SetActive(true);

        for (int i = 0; i < listMonsterSucc.Count; i++)
        {
            listMonsterSucc[i].gameObject.SetActive(false);
            listMonsterSucc[i].itemCard.isClick = false;
        }

        List<PlayerMonsterData> listUpCasting = new List<PlayerMonsterData>();

        if (mgrSortMonsterSucc.objItems == null)
            mgrSortMonsterSucc.objItems = listAllMonster;
        listUpCasting.AddRange((List<PlayerMonsterData>) mgrSortMonsterSucc.objItems);
        if (listUpCasting.Count == 0)
        {
            textMiddle.gameObject.SetActive(true);
            textMiddle.text = BData.GetStrings("UI0335");
        }

        mgrSortMonsterSucc.Sort(listUpCasting);

        List<PlayerMonsterData> listPaged = mgrPageMonsterSucc.Paging(listUpCasting);

        for (int i = 0; i < listPaged.Count; i++)
        {
            PlayerMonsterData data = listPaged[i];
            int state = 0;

            if (listSelectMonsterData.Contains(data))
                state = 1;

            else if (listSelectSaveMonsterData.Contains(data))
                state = 2;
            else
                state = 0;

            ScrollItemSuccPlayerMon item = nextSuccCard;
            item.InitItem(data, state);
            if (state == 2)
                item.itemCard.isClick = true;
        }

        // The counter shows the container selection against GC.nMaxMonsterContainer.
        textSaveCnt.text = listSelectSaveMonsterData.Count + "/" + GC.nMaxMonsterContainer.ToString("N0");
    }

    /// <summary>
    /// Room version of the succession refresh. The difference is that the room list is filtered
    /// once before it is handed to the sorter.
    /// </summary>
    public void RefreshRoomSuccession()
    {
        textSuccRoomTitle.text = BData.GetStrings("UI0261");
        string strDesc = eSelectBattleMode == BattleMode.eChallenge ? BData.GetStrings("ui_succession_desc_for_challenge") : BData.GetStrings("ui_succession_desc");
        textSuccRoomDesc.text = strDesc.Replace("[V1]", BData.GetStrings("UI0065"));
        goSucc.SetActive(true);
        goRecipe.SetActive(true);

        for (int i = 0; i < listRoomSucc.Count; i++)
        {
            listRoomSucc[i].gameObject.SetActive(false);
            listRoomSucc[i].itemCard.isClick = false;
        }

        List<PlayerAreaData> listUpCasting = new List<PlayerAreaData>();

        // On the first refresh, the filtered rooms become the sorter's item source. Later
        // refreshes reuse that list.
        if (mgrSortRoomSucc.objItems == null)
        {
            for (int home = 0; home < listAllRoom.Count; home++)
            {
                if(listAllRoom[home].eRoomID == RoomKey.eNone || listAllRoom[home].eRoomID == (RoomKey)0)
                    continue;
                
                listUpCasting.Add(listAllRoom[home]);
            }
            
            mgrSortRoomSucc.objItems = listUpCasting;
        }

        // Here listUpCasting refers to the sorter's own list, not a copy, so the Sort call works
        // on the list the sorter holds.
        listUpCasting = (List<PlayerAreaData>)mgrSortRoomSucc.objItems;
        
        if (listUpCasting.Count == 0)
        {
            textMiddle.gameObject.SetActive(true);
            textMiddle.text = BData.GetStrings("UI0336");
        }

        mgrSortRoomSucc.Sort(listUpCasting);

        List<PlayerAreaData> listPaged = mgrPageRoomSucc.Paging(listUpCasting);

        for (int i = 0; i < listPaged.Count; i++)
        {
            PlayerAreaData data = listPaged[i];
            int state = 0;

            // The state is worked out as in the monster refresh: succession membership is 1,
            // container membership is 2, and anything else is 0.
            if (listSelectRoomData.Contains(data))
                state = 1;

            else if (listSelectSaveRoomData.Contains(data))
                state = 2;
            else
                state = 0;

            ScrollItemSuccPlayerRoom item = nextRoomSuccCard;
            item.InitItem(data, state);
            if (state == 1)
                item.itemCard.isClick = true;
            
        }
        
        textSuccCnt.text = listSelectRoomData.Count + "/" + GC.nMaxSuccessionRoom.ToString("N0");
    }
    
    /// <summary>
    /// Room container refresh. The empty-list message depends on listAllRoom before filtering, so a
    /// list of only eNone rooms shows no message.
    /// </summary>
    public void RefreshRoomContainer()
    {
        textSuccRoomTitle.text = BData.GetStrings("UI0326");
        textSuccRoomDesc.text = BData.GetStrings("ui_container_desc").Replace("[V1]", BData.GetStrings("UI0065"));
        
        goSave.SetActive(true);
        goRecipe.SetActive(true);

        if (listAllRoom.Count == 0)
        {
            textMiddle.gameObject.SetActive(true);
            textMiddle.text = BData.GetStrings("UI0336");
        }
        
        for (int i = 0; i < listRoomSucc.Count; i++)
        {
            listRoomSucc[i].gameObject.SetActive(false);
            listRoomSucc[i].itemCard.isClick = false;
        }

        List<PlayerAreaData> listUpCasting = new List<PlayerAreaData>();

        if (mgrSortRoomSucc.objItems == null)
        {
            for (int home = 0; home < listAllRoom.Count; home++)
            {
                if(listAllRoom[home].eRoomID == RoomKey.eNone || listAllRoom[home].eRoomID == (RoomKey)0)
                    continue;
                
                listUpCasting.Add(listAllRoom[home]);
            }
        }
        
        
        
        // The list that is sorted and paged comes from mgrSortRoomSucc.objItems.
        listUpCasting = (List<PlayerAreaData>)mgrSortRoomSucc.objItems;

        mgrSortRoomSucc.Sort(listUpCasting);

        List<PlayerAreaData> listPaged = mgrPageRoomSucc.Paging(listUpCasting);

        for (int i = 0; i < listPaged.Count; i++)
        {
            PlayerAreaData data = listPaged[i];
            int state = 0;

            if (listSelectRoomData.Contains(data))
                state = 1;

            else if (listSelectSaveRoomData.Contains(data))
                state = 2;
            else
                state = 0;

            ScrollItemSuccPlayerRoom item = nextRoomSuccCard;
            item.InitItem(data, state);
            // On the container screen, only cards whose state is 2 get the outline.
            if (state == 2)
                item.itemCard.isClick = true;
        }

        textSaveCnt.text = listSelectSaveRoomData.Count + "/" + GC.nMaxRoomContainer.ToString("N0");
    }
    
    /// <summary>
    /// 선택한 계승 표시 갱신
    /// </summary>
    public void SelectSuccMon(ScrollItemSuccPlayerMon item, bool bSkip = false)
    {
        if (item == null)
            return;

        // A pending item left over from an earlier prompt is dropped, so only the prompt raised in
        // this call can refer to itemTempSuccMon.
        itemTempSuccMon = null;
        
        bool bOutlineVisible = false;
        // 아웃게임
        if (StateMgr.nowState.Equals(State.eMonSucc))
        {
            // 해당 몬스터가 선택되어 있다면
            if (listSelectMonsterData.Contains(item.data))
            {
                // 개수 감소
                listSelectMonsterData.Remove(item.data);
            }
            else
            {
                // The capacity check comes before the cross-list check. With a maximum of 5 and
                // five already selected, a sixth tap only shows a message, even if that monster is
                // in the container list.
                if (listSelectMonsterData.Count >= GC.nMaxSuccessionMon)
                {
                    // 최대 몬스터가 넘어가면 메시지를 출력함.
                    SetMsg(BData.GetStrings("UI0218"));
                    return;
                }
                // If the unit has at least one recipe, a second monster with the same sID is
                // refused. Units without recipes can be chosen more than once.
                if (BData.GetUnit(item.data.sID).listRecipe.Count > 0)
                {
                    for (int i = 0; i < listSelectMonsterData.Count; i++)
                    {
                        if (item.data.sID == listSelectMonsterData[i].sID)
                        {
                            SetMsg(BData.GetStrings("UI0367"));
                            return;
                        }
                    }
                }

                // A monster held in the container list is moved without a prompt when bSkip is
                // true. Otherwise the item is kept in itemTempSuccMon and a yes/no prompt named
                // CancelSaveMon is shown, and nothing changes yet.
                if (listSelectSaveMonsterData.Contains(item.data))
                {
                    if (bSkip)
                    {
                        listSelectSaveMonsterData.Remove(item.data);
                    }
                    else
                    {
                        itemTempSuccMon = item;
                        SetYesOrNo("CancelSaveMon", BData.GetStrings("UI0338"));
                        return;
                    }
                }
                
                PlaySoundOneShot("DropBones01_selectCard");
                listSelectMonsterData.Add(item.data);
            }

            // The outline follows actual membership after the toggle, so a removal hides it and an
            // addition shows it.
            bOutlineVisible = listSelectMonsterData.Contains(item.data);
        }
        // 아웃게임 몬스터 컨테이너
        else if (StateMgr.nowState.Equals(State.eMonContainer))
        {
            // Container mode mirrors the succession branch with the two lists swapped: the
            // container list is toggled, and a monster in the succession list is moved or prompted
            // for.
            if (listSelectSaveMonsterData.Contains(item.data))
            {
                listSelectSaveMonsterData.Remove(item.data);
            }
            else
            {
                if (listSelectSaveMonsterData.Count >= GC.nMaxMonsterContainer)
                {
                    // 최대 몬스터가 넘어가면 메시지를 출력함.
                    SetMsg(BData.GetStrings("UI0312"));
                    return;
                }

                if (listSelectMonsterData.Contains(item.data))
                {
                    if (bSkip)
                    {
                        listSelectMonsterData.Remove(item.data);
                    }
                    else
                    {
                        itemTempSuccMon = item;
                        SetYesOrNo("CancelSaveMon", BData.GetStrings("UI0337"));
                        return;
                    }
                }
                
                PlaySoundOneShot("DropBones01_selectCard");
                listSelectSaveMonsterData.Add(item.data);
            }
            bOutlineVisible = listSelectSaveMonsterData.Contains(item.data);
        }

        // The card state is worked out again from both lists. This also runs when nowState matches
        // neither screen; then no list changes, and the outline is turned off.
        int nState = 0;
        if (listSelectMonsterData.Contains(item.data))
            nState = 1;
        else if (listSelectSaveMonsterData.Contains(item.data))
            nState = 2;

        // A monster that ends up in neither list but exists in GC.current.dictSaveMonster is
        // marked in listRemoveSaveMonster, at most once. Selecting it again removes that mark.
        if (nState == 0 && GC.current.dictSaveMonster.ContainsKey(item.data) && !listRemoveSaveMonster.Contains(item.data))
            listRemoveSaveMonster.Add(item.data);
        else if (nState > 0 && listRemoveSaveMonster.Contains(item.data))
            listRemoveSaveMonster.Remove(item.data);
        
        item.SetState(nState);
        item.itemCard.isClick = bOutlineVisible;
        // The tooltip opens only for a card that is now outlined, placed relative to goMonSucc.
        if (bOutlineVisible)
            GC.SetTooltip(item.itemCard.strTooltip, item.itemCard.rtTransform, (RectTransform) goMonSucc.transform);
        
        // Both counters are updated, because a move between the lists changes both counts.
        textSuccCnt.text = listSelectMonsterData.Count + "/" + GC.nMaxSuccessionMon.ToString("N0");
        textSaveCnt.text = listSelectSaveMonsterData.Count + "/" + GC.nMaxMonsterContainer.ToString("N0");
    }

    /// <summary>
    /// Calls with just an item resolve to this overload, since C# prefers a candidate with no
    /// omitted optional arguments. It turns away units whose bInherit is false before going on to
    /// the toggle logic with bSkip false.
    /// </summary>
    public void SelectSuccMon(ScrollItemSuccPlayerMon item)
    {
        if (item == null)
            return;
        
        if(!BData.GetUnit(item.data.sID).bInherit)
        {
            SetMsg(BData.GetStrings("ui_not_inherit"));
            return;
        }
        
        SelectSuccMon(item, false);
    }
    
    /// <summary>
    /// 선택한 계승 표시 갱신
    /// </summary>
    public void SelectSuccRoom(ScrollItemSuccPlayerRoom item, bool bSkip = false)
    {
        if (item == null)
            return;

        itemTempSuccRoom = null;
        
        bool bOutlineVisible = false;
        // 아웃게임
        if (StateMgr.nowState.Equals(State.eRoomSucc))
        {
            if (listSelectRoomData.Contains(item.data))
            {
                // 개수 감소
                listSelectRoomData.Remove(item.data);
            }
            else
            {
                // Capacity is checked before the cross-list move. A full succession list turns the
                // room away even if it sits in the container list.
                if (listSelectRoomData.Count >= GC.nMaxSuccessionRoom)
                {
                    SetMsg(BData.GetStrings("UI0260"));
                    return;
                }

                if (listSelectSaveRoomData.Contains(item.data))
                {
                    if (bSkip)
                    {
                        listSelectSaveRoomData.Remove(item.data);
                    }
                    else
                    {
                        itemTempSuccRoom = item;
                        SetYesOrNo("CancelSaveRoom", BData.GetStrings("UI0338"));
                        return;
                    }
                }
                
                PlaySoundOneShot("DropBones01_selectCard");
                listSelectRoomData.Add(item.data);
            }

            bOutlineVisible = listSelectRoomData.Contains(item.data);
        }
        // 아웃게임 방 컨테이너
        else if (StateMgr.nowState.Equals(State.eRoomContainer))
        {
            // In container mode, taps toggle listSelectSaveRoomData. A room that is already in the
            // succession list is moved only when bSkip is true; otherwise a prompt is shown.
            if (listSelectSaveRoomData.Contains(item.data))
            {
                listSelectSaveRoomData.Remove(item.data);
            }
            else
            {
                if (listSelectSaveRoomData.Count >= GC.nMaxRoomContainer)
                {
                    SetMsg(BData.GetStrings("UI0312"));
                    return;
                }

                if (listSelectRoomData.Contains(item.data))
                {
                    if (bSkip)
                    {
                        listSelectRoomData.Remove(item.data);
                    }
                    else
                    {
                        itemTempSuccRoom = item;
                        SetYesOrNo("CancelSaveRoom", BData.GetStrings("UI0337"));
                        return;
                    }
                }
                
                PlaySoundOneShot("DropBones01_selectCard");
                listSelectSaveRoomData.Add(item.data);
            }
            bOutlineVisible = listSelectSaveRoomData.Contains(item.data);
        }

        int nState = 0;
        if (listSelectRoomData.Contains(item.data))
            nState = 1;
        else if (listSelectSaveRoomData.Contains(item.data))
            nState = 2;

        // A room left in neither list that exists in GC.current.dictSaveRoom is marked for
        // removal. Selecting it again clears the mark.
        if (nState == 0 && GC.current.dictSaveRoom.ContainsKey(item.data) && !listRemoveSaveRoom.Contains(item.data))
            listRemoveSaveRoom.Add(item.data);
        else if (nState > 0 && listRemoveSaveRoom.Contains(item.data))
            listRemoveSaveRoom.Remove(item.data);
        
        item.SetState(nState);
        item.itemCard.isClick = bOutlineVisible;
        if (bOutlineVisible)
            GC.SetTooltip(item.itemCard.strTooltip, item.itemCard.rtTransform, (RectTransform) goRoomSucc.transform);
        
        textSuccCnt.text = listSelectRoomData.Count + "/" + GC.nMaxSuccessionRoom.ToString("N0");
        textSaveCnt.text = listSelectSaveRoomData.Count + "/" + GC.nMaxRoomContainer.ToString("N0");
    }

    /// <summary>
    /// Single-argument calls land here. Rooms whose data has bInherit false get a message and are
    /// never toggled.
    /// </summary>
    public void SelectSuccRoom(ScrollItemSuccPlayerRoom item)
    {
        if (item == null)
            return;
        
        if(!BData.GetRoom(item.data.eRoomID).bInherit)
        {
            SetMsg(BData.GetStrings("ui_not_inherit"));
            return;
        }
        
        SelectSuccRoom(item, false);
    }

    public void OnclickLanuageButton()
    {
        // Each click flips the list between shown and hidden, then redraws it.
        isShowLanguageList = !isShowLanguageList;
        SettingLanguage();
    }

    void SettingLanguage()
    {
        // Beyond text is refreshed on every toggle, before the list is laid out.
        BData.RefreshBeyondText();
        if (isShowLanguageList)
        {
            goLanguageList.SetActive(true);
            // The button moves to a fixed local position that depends on whether the list is open:
            // (10, 90) when open, (10, -135) when closed.
            LanguageButton.transform.localPosition = new Vector2(10, 90);
            // While the list is open, the entry at index 3 is hidden. The loop below still
            // recolors it.
            ImagelanguageList[3].gameObject.SetActive(false);
        }
        else
        {
            goLanguageList.SetActive(false);
            LanguageButton.transform.localPosition = new Vector2(10, -135);
        }


        // Only the entry whose index equals GC.option.nLanguage gets the select color. If
        // nLanguage is outside the array, every entry gets the default color.
        for (int i = 0; i < ImagelanguageList.Length; i++)
        {
            if (i == GC.option.nLanguage)
            {
                ImagelanguageList[i].color = LanguageListSelectColor;
            }
            else
            {
                ImagelanguageList[i].color = LanguageListDefaultColor;
            }
        }
    }

    private bool isUnlockedChar
    {
        // True when the unit found through the selected Mawang's sMonID is in
        // BData.listUnlockMawang.
        get { return BData.listUnlockMawang.Contains(BData.GetUnit(BData.GetMawang(eSelectedMawang).sMonID)); }
    }

    private bool isUnlockedSkin
    {
        get
        {
            UnitSkinData skinData = BData.GetUnitSkinData(listMWSkin[nMWSkin]);
            MawangData mwData = BData.GetMawang(eSelectedMawang);
            // A skin counts as unlocked when it is the Mawang's default skin or is in the current
            // save's unlocked skin list.
            return mwData.eDefSkinKey == skinData.eKey || GC.current.listUnlockUnitSkin.Contains(skinData.eKey);
        }
    }

    private bool isHeromodeChar
    {
        // True only when eSelectedMawang is eMWTest8.
        get { return eSelectedMawang == MawangKey.eMWTest8; }
    }

    private bool isPreviewSkin
    {
        get
        {
            // These skin checks look up the skin at nMWSkin in the selected Mawang's preview, sale
            // and none-sale lists, so nMWSkin must be a valid index into listMWSkin.
            return BData.GetMawang(eSelectedMawang).listPreviewSkin.Contains(listMWSkin[nMWSkin]);
        }
    }

    private bool isSaleSkin
    {
        get
        {
            return BData.GetMawang(eSelectedMawang).listSaleSkin.Contains(listMWSkin[nMWSkin]);
        }
    }

    private bool isNoneSaleSkin
    {
        get { return BData.GetMawang(eSelectedMawang).listNoneSaleSkin.Contains(listMWSkin[nMWSkin]); }
    }

    /// <summary>
    /// nVal is added to the current skin index, e.g. -1 or +1 to step through listMWSkin. The
    /// result is used as an index straight away, so it has to stay within the list. The chosen skin
    /// is remembered for this Mawang in dictMWSkin.
    /// </summary>
    public void SelectSkin(int nVal)
    {
        nMWSkin += nVal;
        dictMWSkin[eSelectedMawang] = listMWSkin[nMWSkin];
        UnitSkinData skinName = BData.GetUnitSkinData((listMWSkin[nMWSkin]));
        // The animator controller is loaded by the skin's controller name with "_UI" added.
        aniMW.runtimeAnimatorController =
            ResourceMgr.GetUnitController(skinName.strController + "_UI");
        txtMWName.text = skinName.strName;

        // The lock overlay and the icon list are redrawn after the skin and name change, because
        // both read the new nMWSkin.
        RefreshMawangSelectImage();
        RefreshMWListIcon();
    }

    public void RefreshMawangSelectImage()
    {
        // The image shows at full color only when both the Mawang and the current skin are
        // unlocked. Otherwise it is dimmed to half gray, and one of three lock displays follows.
        bool bLock = isUnlockedChar;
        bool bSkin = isUnlockedSkin;
        
        if (bLock && bSkin)
        {
            imgMainMW.color = Color.white;
            goMainMWLock.gameObject.SetActive(false);
            btnSkinSale.gameObject.SetActive(false);
        }
        else
        {
            imgMainMW.color = new Color(0.5f, 0.5f, 0.5f, 1);
            if (isSaleSkin)
            {
                // For a sale skin, the buy button shows only if the skin is not yet unlocked. It
                // can be pressed when GC.uMaseog covers the price: with a price of 300 and 250
                // held, it stays disabled.
                btnSkinSale.gameObject.SetActive(!GC.current.listUnlockUnitSkin.Contains(listMWSkin[nMWSkin]));
                int nNeeds = BData.GetSkinPrice(listMWSkin[nMWSkin]);
                textSkinSalePrice.text = BData.GetSkinPrice(listMWSkin[nMWSkin]).ToString();
                
                if (GC.uMaseog >= nNeeds)
                    btnSkinSale.interactable = true;
                else
                    btnSkinSale.interactable = false;
                
                goMainMWLock.gameObject.SetActive(false);
            }
            else if (isPreviewSkin)
            {
                btnSkinSale.gameObject.SetActive(false);
                goMainMWLock.gameObject.SetActive(true);
                txtMainMWLock.text = BData.GetStrings("UI0197");
            }
            else
            {
                btnSkinSale.gameObject.SetActive(false);
                goMainMWLock.gameObject.SetActive(true);
                // Any other locked skin shows one of two lock messages, picked by the skin's
                // bChallenge flag.
                if (BData.GetUnitSkinData(listMWSkin[nMWSkin]).bChallenge)
                {
                    txtMainMWLock.text = BData.GetStrings("ui_error_mw_from_heromode");
                }
                else
                {
                    txtMainMWLock.text = BData.GetStrings("UI0265");
                }
            }
        }
    }

    public void OnSelectBanItem(DicItem item)
    {
        // The detail panel is opened, and its card's button is turned off so the card cannot be
        // clicked, before InitSelectBanItem fills it.
        goBanDetail.SetActive(true);
        itemBanDetailCard.btnCard.enabled = false;
        InitSelectBanItem(item);
    }
}
