/*
 * Runs the setup pages of a title screen as an ordered list of states. InitState chooses which
 * pages appear, using the limits in GC and counts over the player's unlocked lists, and hands that
 * order to StateMgr. SetPanel then shows the panel and buttons for one state, and OnEdit jumps
 * straight to a state through both. The battle mode buttons rewrite the end of the sequence,
 * swapping the difficulty and preview pages for the challenge list and challenge preview. Points
 * spent on beyond stats live in dictSetBeyondStat, with a cached total per category that
 * AddBeyondStat checks against the GC cap. Coroutines drive the frame color pulse, the arrow
 * animation and the achievement upload.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public partial class pageTitle : UIMgr
{
    public static pageTitle obj = null;
    /// <summary>
    /// The int values are fixed, but the order in which pages are visited comes from the list
    /// InitState builds, not from these numbers; eMonSucc (1), for example, is visited after
    /// eSelectBattleMode (9).
    /// </summary>
    public enum State : int
    {
        eMain = 0,
        eMonSucc = 1,
        eRoomSucc = 2,
        eMonContainer = 3,
        eRoomContainer = 4,
        eDifficult = 5,
        eCharSelect = 6,
        eMonsterBan = 7,
        eBattlePreview = 8,
        eSelectBattleMode = 9,
        eBattleModeList = 10,
        eChallengeBattlePreview = 11,
        eUnlockMonsterBan = 12,
        eRelicBan = 13,
        eUnlockRelicBan = 14,
        eRoomBan = 15,
        eUnlockRoomBan = 16,
        eUnlockEquipmentBan = 17,
        eUnlockSkillBan = 18,
        eMWBeyond = 19,
        eEventBan = 20,
        eUnlockEventBan = 21,
        eSkillBan = 22,
    }
    /// <summary>
    /// Builds the page sequence for StateMgr. Main, character select and battle mode selection are
    /// always first, and difficulty plus battle preview are always last. Each optional page in
    /// between is added only when its GC limit or its computed count is above zero. Example:
    /// nMaxBanMonster is 0, and three units are unlocked, one of them with recipes; illegalUnitCntU
    /// ends at 2, so the monster ban page is left out and the unlock monster ban page is added.
    /// </summary>
    public void InitState()
    {
        // Starts from the full unlocked count and subtracts one for each unit that meets any of the
        // conditions. The unlock-ban page is added only while the result stays above zero.
        int illegalUnitCntU = GC.current.listUnlockUnit.Count;
        for (int i = 0; i < GC.current.listUnlockUnit.Count; i++)
        {
            // The checks form an if/else chain, so a unit that matches an earlier branch skips the
            // later ones and lowers the count at most once.
            if (BData.GetUnit(GC.current.listUnlockUnit[i]).listRecipe.Count > 0)
            {
                illegalUnitCntU--;
            }
            else if (BData.GetUnit(GC.current.listUnlockUnit[i]).bEvent)
            {
                illegalUnitCntU--;
            }
            else if (BData.GetUnit(GC.current.listUnlockUnit[i]).eUnitType == CALMENO.UnitType.eHeroFallen || !BData.GetUnit(GC.current.listUnlockUnit[i]).isMonster)
            {
                // Fallen heroes and non-monster units also lower the count. What remains counts
                // monster units that have no recipe and no event flag.
                illegalUnitCntU--;
            }
        }
        
        // Same count for rooms: what remains is the unlocked rooms with no recipe and no event
        // flag.
        int illegalRoomCntU = GC.current.listUnlockRoom.Count;
        for (int i = 0; i < GC.current.listUnlockRoom.Count; i++)
        {
            if (BData.GetRoom(GC.current.listUnlockRoom[i]).listRecipe.Count > 0)
            {
                illegalRoomCntU--;
            }
            else if (BData.GetRoom(GC.current.listUnlockRoom[i]).bEvent)
            {
                illegalRoomCntU--;
            }
        }

        // Equipment whose sOriginMonID is 20000 or more is taken off the count, as is event
        // equipment.
        int illegalEquipCntU = GC.current.listUnlockEquip.Count;
        for (int i = 0; i < GC.current.listUnlockEquip.Count; i++)
        {
            if (BData.GetEquipment(GC.current.listUnlockEquip[i]).sOriginMonID >= 20000)
            {
                illegalEquipCntU--;
            }
            else if (BData.GetEquipment(GC.current.listUnlockEquip[i]).bEvent)
            {
                illegalEquipCntU--;
            }
        }

        // Relics are checked only for the event flag.
        int illegalRelicCntU = GC.current.listUnlockRelic.Count;
        for (int i = 0; i < GC.current.listUnlockRelic.Count; i++)
        {
            if (BData.GetRelic(GC.current.listUnlockRelic[i]).bEvent)
            {
                illegalRelicCntU--;
            }
        }

        // Skills and events are not filtered, so any unlocked entry puts their unlock ban page in
        // the list.
        int nUnlockSkillCnt = GC.current.listUnlockSkill.Count;
        int nUnlockEventCnt = GC.current.listUnlockEvent.Count;

        // The order of the Add calls below is the order in which the pages are visited.
        List<State> listState = new List<State>();
        listState.Add(State.eMain);
        listState.Add(State.eCharSelect);
        listState.Add(State.eSelectBattleMode);
        // A GC maximum of zero or less leaves its page out of the sequence.
        if (GC.nMaxSuccessionMon > 0) listState.Add(State.eMonSucc);
        if (GC.nMaxMonsterContainer > 0) listState.Add(State.eMonContainer);
        if (GC.nMaxSuccessionRoom > 0) listState.Add(State.eRoomSucc);
        if (GC.nMaxRoomContainer > 0) listState.Add(State.eRoomContainer);
        if (GC.nMaxBanMonster > 0) listState.Add(State.eMonsterBan);
        if (illegalUnitCntU > 0) listState.Add(State.eUnlockMonsterBan);
        if (GC.nMaxBanRelic > 0) listState.Add(State.eRelicBan);
        if (illegalRelicCntU > 0) listState.Add(State.eUnlockRelicBan);
        if (GC.nMaxBanRoom > 0) listState.Add(State.eRoomBan);
        if (illegalRoomCntU > 0) listState.Add(State.eUnlockRoomBan);
        if (illegalEquipCntU > 0) listState.Add(State.eUnlockEquipmentBan);
        if (nUnlockSkillCnt > 0) listState.Add(State.eUnlockSkillBan);
        if (GC.nMaxBanEvent > 0) listState.Add(State.eEventBan);
        if (GC.nMaxBanSkill > 0) listState.Add(State.eSkillBan);
        if (nUnlockEventCnt > 0) listState.Add(State.eUnlockEventBan);
        listState.Add(State.eDifficult);
        listState.Add(State.eBattlePreview);
        // StateMgr takes this list as the page sequence. SelectNormalBattle and
        // SelectChallengeBattle later remove and re-add the states at its end.
        StateMgr.Init(listState);
    }
    /// <summary>
    /// Shows the panel for one state. ResetMenu runs first; then each case activates Back and
    /// either Next or Game Start as it needs. eMain activates none of these buttons here, and
    /// eBattleModeList activates only Back. All eleven ban and unlock-ban states share the same
    /// OnBanList call.
    /// </summary>
    public void SetPanel(State state)
    {
        ResetMenu();

        PlaySoundOneShot("DropScroll02");

		// Stops any running arrow coroutine before the new panel is drawn.
		if (crArrow != null)
			StopCoroutine(crArrow);

        switch (state)
        {
            case State.eMain:
                OnMainMenu(0.0f);
                break;
            case State.eCharSelect:
                goBack.SetActive(true);
                goNext.SetActive(true);
                OnCharSelect();
                break;
            case State.eDifficult:
                goBack.SetActive(true);
                goNext.SetActive(true);
                OnDiffSelect();
                break;
            case State.eMonsterBan:
            case State.eUnlockMonsterBan:
            case State.eRelicBan:
            case State.eUnlockRelicBan:
            case State.eRoomBan:
            case State.eUnlockRoomBan:
            case State.eUnlockEquipmentBan:
            case State.eUnlockSkillBan:
            case State.eEventBan:
            case State.eUnlockEventBan:
            case State.eSkillBan:
                goBack.SetActive(true);
                goNext.SetActive(true);
                OnBanList();
                break;
            case State.eMonSucc:
                goBack.SetActive(true);
                goNext.SetActive(true);
                InitSuccession(false);
                break;
            case State.eRoomSucc:
                goBack.SetActive(true);
                goNext.SetActive(true);
                InitRoomSuccession(false);
                break;
            case State.eBattlePreview:
                goBack.SetActive(true);
                goGameStart.SetActive(true);
                InitBattlePreview();
                break;
            case State.eMonContainer:
                goBack.SetActive(true);
                goNext.SetActive(true);
                InitMonContainer(false);
                break;
            case State.eRoomContainer:
                goBack.SetActive(true);
                goNext.SetActive(true);
                InitRoomContainer(false);
                break;
            case State.eSelectBattleMode:
                goBack.SetActive(true);
                goNext.SetActive(true);
                goSelectBattleMode.SetActive(true);
                // The battle mode tutorial appears once: the PlayerPrefs flag is set to 1 right
                // after it is shown, so later visits skip it.
                if (PlayerPrefs.GetInt("TutorialBattleMode", 0) == 0)
                {
                    ShowTutorialBattleMode();
                    PlayerPrefs.SetInt("TutorialBattleMode", 1);
                }
                // 그리고 있던 연출 멈추기
                if (crClick != null)
                    StopCoroutine(crClick);
                // Restarts the pulse on the frame of the mode already chosen, so coming back to
                // this page shows the selection again. For any other mode, no pulse is started.
                if (eSelectBattleMode == CALMENO.BattleMode.eNormal)
                {
                    crClick = StartCoroutine(ClickAnimation(imgNormalBattleFrame, 0.56f, 0.33f, 0.19f));
                }
                else if (eSelectBattleMode == CALMENO.BattleMode.eChallenge)
                {
                    crClick = StartCoroutine(ClickAnimation(imgChallengeBattleFrame, 0.56f, 0.33f, 0.19f));
                }
                break;
            case State.eBattleModeList:
                goBack.SetActive(true);
                // Shows the challenge entry at nChallengeIdx in listChallengeData.
                InitBattleModeList(listChallengeData[nChallengeIdx]);
                break;
            case State.eChallengeBattlePreview:
                goBack.SetActive(true);
                goGameStart.SetActive(true);
                InitChallengeBattlePreview();
                break;
            case State.eMWBeyond:
                goBack.SetActive(true);
                goNext.SetActive(true);
                InitMWBeyond();
                break;
        }
    }
    #region 전초기지
    /// <summary>
    /// Fills the beyond page for the selected Mawang. The description and title are always set. If
    /// that Mawang's rebirth data is not marked isBeyond, the method returns before the level line
    /// and the stat widgets are filled. Up to four categories come from data.listBeyondTS. A
    /// category absent from that list stays null, and its widgets are not touched.
    /// </summary>
    public void InitMWBeyond()
    {
        int nLv = GC.nUserBeyondLv;
        long exp = GC.uUserBeyondExp;

        // The shown level is one above nLv, so a stored level of 0 reads as 1; the level line
        // below does the same.
        textBeyondDesc.text = BData.GetStrings("ui_beyond_point") + " : " + (nLv + 1) + "\n" + BData.GetStrings("ui_beyond_desc");

        goMWBeyond.SetActive(true);
        CALMENO.MawangData data = BData.GetMawang(eSelectedMawang);
        textBeyondTitle.text = data.strName + " " + BData.GetStrings("ui_beyond_ts");

        CALMENO.PlayerRebirthData player = GC.GetMWRebirthData(eSelectedMawang);

        if(!player.isBeyond)
        {
            return;
        }

        // Each category's widgets are indexed by position in its key list, so listBeyondCategory_N
        // needs at least as many entries as that category has keys.
        List<CALMENO.BeyondTSKey> categoryStat_1 = data.listBeyondTS.Count > 0 ? data.listBeyondTS[0] : null;
        List<CALMENO.BeyondTSKey> categoryStat_2 = data.listBeyondTS.Count > 1 ? data.listBeyondTS[1] : null;
        List<CALMENO.BeyondTSKey> categoryStat_3 = data.listBeyondTS.Count > 2 ? data.listBeyondTS[2] : null;
        List<CALMENO.BeyondTSKey> categoryStat_4 = data.listBeyondTS.Count > 3 ? data.listBeyondTS[3] : null;

        // Progress toward the next level. For example, exp 250 against a need of 1000 gives 0.25,
        // which P0 formats as 25 percent. Zero exp skips the division and shows 0.
        float expPercent = exp > 0 ? ( float )exp / ( float )GC.CalcNeedExpBeyond(nLv) : 0f;
        textMWBeyondLV.text = BData.GetStrings("ui_beyond") + " Lv." + ( nLv + 1).ToString("N0") + " (" + expPercent.ToString("P0")+ ")";
        // The label is widened to its preferred width plus 10. Then rtMWBeyondLV's x is set to
        // minus half that width, so its position follows the label's length.
        textMWBeyondLV.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textMWBeyondLV.preferredWidth + 10);
        rtMWBeyondLV.anchoredPosition = new Vector2(textMWBeyondLV.rectTransform.sizeDelta.x * 0.5f * -1f, rtMWBeyondLV.anchoredPosition.y);

        if (categoryStat_1 != null)
        {
            for (int nIdx = 0; nIdx < categoryStat_1.Count; nIdx++)
            {
                CALMENO.BeyondTSKey eType = categoryStat_1[nIdx];
                // Keys never set show 0. Values come from dictSetBeyondStat, which AddBeyondStat
                // updates.
                int nVal = dictSetBeyondStat.ContainsKey(eType) ? dictSetBeyondStat[eType] : 0;
                listBeyondCategory_1[nIdx].Init(eType, nVal, 1);
            }
            // Recomputing after the widgets are set also refreshes the cached total that
            // AddBeyondStat checks.
            RefreshBeyondCategoryTotalStatCnt(1);
        }

        if (categoryStat_2 != null)
        {
            for (int nIdx = 0; nIdx < categoryStat_2.Count; nIdx++)
            {
                CALMENO.BeyondTSKey eType = categoryStat_2[nIdx];
                int nVal = dictSetBeyondStat.ContainsKey(eType) ? dictSetBeyondStat[eType] : 0;
                listBeyondCategory_2[nIdx].Init(eType, nVal, 2);
            }
            RefreshBeyondCategoryTotalStatCnt(2);
        }      
        
        if (categoryStat_3 != null)
        {
            for (int nIdx = 0; nIdx < categoryStat_3.Count; nIdx++)
            {
                CALMENO.BeyondTSKey eType = categoryStat_3[nIdx];
                int nVal = dictSetBeyondStat.ContainsKey(eType) ? dictSetBeyondStat[eType] : 0;
                listBeyondCategory_3[nIdx].Init(eType, nVal, 3);
            }
            RefreshBeyondCategoryTotalStatCnt(3);
        }      
        
        if (categoryStat_4 != null)
        {
            for (int nIdx = 0; nIdx < categoryStat_4.Count; nIdx++)
            {
                CALMENO.BeyondTSKey eType = categoryStat_4[nIdx];
                int nVal = dictSetBeyondStat.ContainsKey(eType) ? dictSetBeyondStat[eType] : 0;
                listBeyondCategory_4[nIdx].Init(eType, nVal, 4);
            }
            RefreshBeyondCategoryTotalStatCnt(4);
        }
    }
    /// <summary>
    /// Sums nStat over every widget of one category, writes "total/max" to its label and stores the
    /// sum as that category's cached total. An index other than 1 to 4 does nothing. Example:
    /// widgets holding 3, 0 and 5 with a max of 10 give the label 8/10 and a cached total of 8.
    /// </summary>
    public void RefreshBeyondCategoryTotalStatCnt(int nCateIdx)
    {
        int nTotalPoint = 0;

        if (nCateIdx == 1)
        {
            nTotalPoint = 0;

            for (int nIdx = 0; nIdx < listBeyondCategory_1.Count; nIdx++)
            {
                nTotalPoint += listBeyondCategory_1[nIdx].nStat;
            }

            textBeyondCategory_1_StatPoint.text = nTotalPoint.ToString("N0") + "/" + GC.GetBeyondCategoryMax(nCateIdx).ToString("N0");
            nCategory_1_TotalStatCnt = nTotalPoint;
        }
        else if (nCateIdx == 2)
        {
            nTotalPoint = 0;

            for (int nIdx = 0; nIdx < listBeyondCategory_2.Count; nIdx++)
            {
                nTotalPoint += listBeyondCategory_2[nIdx].nStat;
            }

            textBeyondCategory_2_StatPoint.text = nTotalPoint.ToString("N0") + "/" + GC.GetBeyondCategoryMax(nCateIdx).ToString("N0");
            nCategory_2_TotalStatCnt = nTotalPoint;
        }
        else if (nCateIdx == 3)
        {
            nTotalPoint = 0;

            for (int nIdx = 0; nIdx < listBeyondCategory_3.Count; nIdx++)
            {
                nTotalPoint += listBeyondCategory_3[nIdx].nStat;
            }

            textBeyondCategory_3_StatPoint.text = nTotalPoint.ToString("N0") + "/" + GC.GetBeyondCategoryMax(nCateIdx).ToString("N0");
            nCategory_3_TotalStatCnt = nTotalPoint;
        }
        else if (nCateIdx == 4)
        {
            nTotalPoint = 0;

            for (int nIdx = 0; nIdx < listBeyondCategory_4.Count; nIdx++)
            {
                nTotalPoint += listBeyondCategory_4[nIdx].nStat;
            }

            textBeyondCategory_4_StatPoint.text = nTotalPoint.ToString("N0") + "/" + GC.GetBeyondCategoryMax(nCateIdx).ToString("N0");
            nCategory_4_TotalStatCnt = nTotalPoint;
        }
    }
    /// <summary>
    /// Applies a change of nVal points to one stat and returns the stat's value afterwards. If the
    /// cached category total plus nVal would pass the category max, the whole request is refused
    /// and the unchanged value is returned. Otherwise the stat is clamped between 0 and its own
    /// nMax. Example: a stat at 4 with nMax 5, a category total of 6 of 10, and nVal 3. Since 6 + 3
    /// does not pass 10, the stat clamps to 5 and the total grows by only 1, to 7. A negative nVal
    /// is never refused.
    /// </summary>
    public int AddBeyondStat(CALMENO.BeyondTSKey eKey, int nVal, int nCate)
    {
        // A missing key is added at 0, so the dictionary reads below always find it.
        if(!dictSetBeyondStat.ContainsKey(eKey))
        {
            dictSetBeyondStat.Add(eKey, 0);
        }

        int nOrigin = dictSetBeyondStat[eKey];

        // The cap check reads the cached category total, which RefreshBeyondCategoryTotalStatCnt
        // recomputes from the widgets. Each change kept below is added to it too, so several calls
        // before a refresh stay under the cap. Categories are 1 to 4.
        if (nCate == 1 && nCategory_1_TotalStatCnt + nVal > GC.GetBeyondCategoryMax(nCate))
        {
            return dictSetBeyondStat[eKey];
        }
        else if (nCate == 2 && nCategory_2_TotalStatCnt + nVal > GC.GetBeyondCategoryMax(nCate))
        {
            return dictSetBeyondStat[eKey];
        }
        else if (nCate == 3 && nCategory_3_TotalStatCnt + nVal > GC.GetBeyondCategoryMax(nCate))
        {
            return dictSetBeyondStat[eKey];
        }
        else if (nCate == 4 && nCategory_4_TotalStatCnt + nVal > GC.GetBeyondCategoryMax(nCate))
        {
            return dictSetBeyondStat[eKey];
        }

        // At the stat's own bounds the change is clamped, not refused: lowering a stat at 1 by 3
        // leaves it at 0.
        if (nOrigin + nVal < 0)
        {
            nOrigin = 0;
        }
        else if (nOrigin + nVal > BData.GetBeyondData(eKey).nMax)
        {
            nOrigin = BData.GetBeyondData(eKey).nMax;
        }
        else
        {
            nOrigin += nVal;
        }

        // The total moves by the real change after clamping, not by nVal; in the case above it
        // drops by 1, not 3. These lines read the old value from the dictionary, so they must run
        // before it is overwritten.
        if (nCate == 1) nCategory_1_TotalStatCnt += nOrigin - dictSetBeyondStat[eKey];
        else if (nCate == 2) nCategory_2_TotalStatCnt += nOrigin - dictSetBeyondStat[eKey];
        else if (nCate == 3) nCategory_3_TotalStatCnt += nOrigin - dictSetBeyondStat[eKey];
        else if (nCate == 4) nCategory_4_TotalStatCnt += nOrigin - dictSetBeyondStat[eKey];
        dictSetBeyondStat[eKey] = nOrigin;

        return dictSetBeyondStat[eKey];
    }
    #endregion
    #region 도전의땅
    /// <summary>
    /// Fills the challenge preview from eSelectChallengeKey and nSelectChallengeDiff, which
    /// SelectChallenge stores before moving on. The difficulty badge color is set for values 0 to
    /// 3; any other value keeps the badge's current color.
    /// </summary>
    public void InitChallengeBattlePreview()
    {
        goChallengeBattlePreview.SetActive(true);

        // The shown level is nRebirthLv plus 1, and the icon comes from the skin that dictMWSkin
        // holds for the selected Mawang.
        textChallengeBattlePreviewMWLv.text = BData.GetMawang(eSelectedMawang).strName + "\nLv." + (GC.GetMWRebirthData(eSelectedMawang).nRebirthLv + 1);
        imgChallengeBattlePreviewMWIcon.sprite = BData.GetUnitSkinData(dictMWSkin[eSelectedMawang]).imgIcon;

        CALMENO.ChallengeBattleData sData = BData.GetChallengeBattle(eSelectChallengeKey);

        textSelectChallengeBattleName.text = sData.strName;
        imgSelectChallengeBattleThumb.sprite = sData.thumb;
        if (nSelectChallengeDiff == 0)
        {                                               
            imgSelectChallengeBattleDiff.color = new Color(1f / 255f, 153f / 255f, 70f / 255f, 0.7f);
        }                                               
        else if (nSelectChallengeDiff == 1)
        {                                               
            imgSelectChallengeBattleDiff.color = new Color(255f / 255f, 174f / 255f, 0f / 255f, 0.7f);
        }                                               
        else if (nSelectChallengeDiff == 2)
        {                                               
            imgSelectChallengeBattleDiff.color = new Color(255f / 255f, 174f / 255f, 0f / 255f, 0.7f);
        }                                               
        else if (nSelectChallengeDiff == 3)             
        {                                               
            imgSelectChallengeBattleDiff.color = new Color(104f / 255f, 0f / 255f, 255f / 255f, 0.7f);
        }

        textChallengeBattlePreviewStatDiff.text = GC.GetChallengeBattleDiffiDesc(sData.eKey, nSelectChallengeDiff);
        // Each text box is resized to its preferred size after its text is set, so the box matches
        // the new text: width for the difficulty line, height for the description.
        textChallengeBattlePreviewStatDiff.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textChallengeBattlePreviewStatDiff.preferredWidth);
        string strDesc = GC.GetChallengeBattleDesc(sData.eKey, nSelectChallengeDiff, true, true, true);
        textChallengeBattlePreviewStatDesc.text = strDesc;
        textChallengeBattlePreviewStatDesc.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, textChallengeBattlePreviewStatDesc.preferredHeight);
    }
    /// <summary>
    /// Shows one challenge entry. The next arrow is active only when an entry follows
    /// nChallengeIdx, and the back arrow only when the index is above 0. The description uses the
    /// current nSelectChallengeDiff. The check marks and inner marks for difficulties 0 to 3 use
    /// the same clear test, so each pair is shown or hidden together.
    /// </summary>
    public void InitBattleModeList(CALMENO.ChallengeBattleData data)
    {
        goBattleModeList.SetActive(true);
        goNextChallenge.SetActive(listChallengeData.Count - 1 > nChallengeIdx);
        goBackChallenge.SetActive(nChallengeIdx > 0);

        CALMENO.PlayerChallengeBattle player = GC.GetPlayerChallengeBattle(data.eKey);

        imgShowChallengeThumb.sprite = data.thumb;
        textNowChallengeName.text = data.strName;

        string strDesc = GC.GetChallengeBattleDesc(data.eKey, nSelectChallengeDiff, true, true, false);
        textNowChallengeDesc.text = strDesc;

        goChallengeDiffChkEasy.SetActive(GC.CheckChallengeBattleClear(player, 0));
        goChallengeDiffChkNormal.SetActive(GC.CheckChallengeBattleClear(player, 1));
        goChallengeDiffChkHard.SetActive(GC.CheckChallengeBattleClear(player, 2));
        goChallengeDiffChkLegend.SetActive(GC.CheckChallengeBattleClear(player, 3));

        goChallengeDiffInnerEasy.SetActive(GC.CheckChallengeBattleClear(player, 0));
        goChallengeDiffInnerNormal.SetActive(GC.CheckChallengeBattleClear(player, 1));
        goChallengeDiffInnerHard.SetActive(GC.CheckChallengeBattleClear(player, 2));
        goChallengeDiffInnerLegend.SetActive(GC.CheckChallengeBattleClear(player, 3));
    }
    /// <summary>
    /// Moves one entry forward and redraws the list page.
    /// </summary>
    public void NextChallenge()
    {
        if(nChallengeIdx >= listChallengeData.Count)
        {
            nChallengeIdx = listChallengeData.Count - 1;
        }
        else
        {
            nChallengeIdx++;
        }

        InitBattleModeList(listChallengeData[nChallengeIdx]);
    }
    /// <summary>
    /// Moves one entry back and redraws the list page.
    /// </summary>
    public void BackChallenge()
    {
        if (nChallengeIdx < 0)
        {
            nChallengeIdx = 0;
        }
        else
        {
            nChallengeIdx--;
        }

        InitBattleModeList(listChallengeData[nChallengeIdx]);
    }
    #endregion
    #region 설정편집
    /// <summary>
    /// Most of these handlers test the same GC limit InitState used for that page. The unlock ban
    /// handlers test only that the unlocked list is not empty, without the filtering InitState
    /// applies.
    /// </summary>
    public void OnEditMonSucc()
    {
        if(GC.nMaxSuccessionMon > 0)
             OnEdit(State.eMonSucc);
    }
    public void OnEditRoomSucc()
    {
        if (GC.nMaxSuccessionRoom > 0)
            OnEdit(State.eRoomSucc);
    }
    public void OnEditMonContainer()
    {
        if (GC.nMaxMonsterContainer > 0)
            OnEdit(State.eMonContainer);
    }
    public void OnEditRoomContainer()
    {
        if (GC.nMaxRoomContainer > 0)
            OnEdit(State.eRoomContainer);
    }
    public void OnEditMonBan()
    {
        if (GC.nMaxBanMonster > 0)
            OnEdit(State.eMonsterBan);
    }
    public void OnEditMonUnlockBan()
    {
        if (GC.current.listUnlockUnit.Count > 0)
            OnEdit(State.eUnlockMonsterBan);
    }
    public void OnEditRoomBan()
    {
        if (GC.nMaxBanRoom > 0)
            OnEdit(State.eRoomBan);
    }
    public void OnEditRoomUnlockBan()
    {
        if (GC.current.listUnlockRoom.Count > 0)
            OnEdit(State.eUnlockRoomBan);
    }
    public void OnEditRelicBan()
    {
        if (GC.nMaxBanRelic > 0)
            OnEdit(State.eRelicBan);
    }
    public void OnEditRelicUnlockBan()
    {
        if (GC.current.listUnlockRelic.Count > 0)
            OnEdit(State.eUnlockRelicBan);
    }
    public void OnEditEquipUnlockBan()
    {
        if (GC.current.listUnlockEquip.Count > 0)
            OnEdit(State.eUnlockEquipmentBan);
    }
    public void OnEditBeyond()
    {
        OnEdit(State.eMWBeyond);
    }
    public void OnEditMW()
    {
        OnEdit(State.eCharSelect);
    }
    public void OnEditDifficult()
    {
        OnEdit(State.eDifficult);
    }
    /// <summary>
    /// Sets StateMgr's current state before drawing its panel, so both agree on which page is
    /// shown.
    /// </summary>
    public void OnEdit(State state)
    {
        StateMgr.SetState(state);
        SetPanel(state);
    }
    #endregion
    #region 게임시작
    /// <summary>
    /// Picks normal mode and clears any chosen challenge key and difficulty. All four end states
    /// are removed first, so repeated clicks or a switch back from challenge mode leave no
    /// duplicates. Difficulty and battle preview are then added back, in that order.
    /// </summary>
    public void SelectNormalBattle()
    {
        eSelectBattleMode = CALMENO.BattleMode.eNormal;

        // 그리고 있던 연출 멈추기
        if (crClick != null)
            StopCoroutine(crClick);
        // 색 지속연출 처리
        crClick = StartCoroutine(ClickAnimation(imgNormalBattleFrame, 0.56f, 0.33f, 0.19f));
        PlaySoundOneShot("DropBones01_selectCard");
        eSelectChallengeKey = CALMENO.ChallengeBattleKey.eNone;
        nSelectChallengeDiff = 0;

        StateMgr.RemoveState(State.eBattleModeList);
        StateMgr.RemoveState(State.eChallengeBattlePreview);
        StateMgr.RemoveState(State.eDifficult);
        StateMgr.RemoveState(State.eBattlePreview);
        StateMgr.AddState(State.eDifficult);
        StateMgr.AddState(State.eBattlePreview);
    }
    public void SelectChallengeBattle()
    {
        // Challenge mode needs nClearDiff of at least 10. Below that, a message is shown and the
        // mode and sequence stay unchanged.
        if(GC.nClearDiff < 10)
        {
            SetMsg(BData.GetStrings("UI0363"), true);
            return;
        }

        eSelectBattleMode = CALMENO.BattleMode.eChallenge;

        // 그리고 있던 연출 멈추기
        if (crClick != null)
            StopCoroutine(crClick);
        // 색 지속연출 처리
        crClick = StartCoroutine(ClickAnimation(imgChallengeBattleFrame, 0.56f, 0.33f, 0.19f));
        PlaySoundOneShot("DropBones01_selectCard");

        StateMgr.RemoveState(State.eBattleModeList);
        StateMgr.RemoveState(State.eChallengeBattlePreview);
        StateMgr.RemoveState(State.eDifficult);
        StateMgr.RemoveState(State.eBattlePreview);
        // Replaces the normal end pages with the challenge list, added with eSelectBattleMode as a
        // second argument, followed by the challenge preview.
        StateMgr.AddState(State.eBattleModeList, State.eSelectBattleMode);
        StateMgr.AddState(State.eChallengeBattlePreview);
    }

    /// <summary>
    /// Pulses one frame's color for as long as that frame is active in the hierarchy. Both frames
    /// are reset to the base color first, so only the chosen one glows. It uses unscaled time:
    /// fTime climbs 1.5 per second, so a cycle takes about 0.67 seconds. sin(pi * fTime) rises from
    /// 0 to 1 and back. With the base passed here, the color peaks at about 1.0, 0.98 and 0.78.
    /// </summary>
    IEnumerator ClickAnimation(Image img, float _fR, float _fG, float _fB)
    {
        // 다른 프레임은 기본 모드로 초기화
        imgChallengeBattleFrame.color = new Color(0.56f, 0.33f, 0.19f);
        imgNormalBattleFrame.color = new Color(0.56f, 0.33f, 0.19f);

        float fTime = 0.0f;
        float fRate = 0.0f;
        float fDefR = _fR;
        float fDefG = _fG;
        float fDefB = _fB;
        float fR = 0.44f;
        float fG = 0.65f;
        float fB = 0.59f;

        while (img.gameObject.activeInHierarchy)
        {
            // fTime is capped at 1 before wrapping, so each cycle ends exactly at sin(pi) = 0, the
            // base color, before the next starts.
            if (fTime >= 1.0f)
                fTime = 0.0f;
            fTime = Mathf.Min(fTime + Time.unscaledDeltaTime * 1.5f, 1.0f);
            fRate = Mathf.Sin(Mathf.PI * fTime);
            img.color = new Color(fDefR + fR * fRate, fDefG + fG * fRate, fDefB + fB * fRate);
            yield return null;
        }
    }
    public void SelectUnknownBattle()
    {
        SetMsg(BData.GetStrings("UI0072"), true);
    }
    /// <summary>
    /// Opens the challenge popup at the lowest difficulty from 0 to 2 that the player has not
    /// cleared for the current entry. When 0 to 2 are all cleared, it opens at 2.
    /// </summary>
    public void ViewChallengeBattle()
    {
        if (!GC.CheckChallengeBattleClear(listChallengeData[nChallengeIdx].eKey, 0))
        {
            nSelectChallengeDiff = 0;
        }
        else if(!GC.CheckChallengeBattleClear(listChallengeData[nChallengeIdx].eKey, 1))
        {
            nSelectChallengeDiff = 1;
        }
        else if (!GC.CheckChallengeBattleClear(listChallengeData[nChallengeIdx].eKey, 2))
        {
            nSelectChallengeDiff = 2;
        }
        else
        {
             nSelectChallengeDiff = 2;
        }

        PopupChallengeBattle map = UIMgr.AddPage("PopupChallengeBattle") as PopupChallengeBattle;
        map.InitSelectChallenge(listChallengeData[nChallengeIdx].eKey, nSelectChallengeDiff);
    }
    /// <summary>
    /// Stores the key and difficulty that InitChallengeBattlePreview and ViewChallengeDifficult
    /// read, then calls OnNext(false).
    /// </summary>
    public void SelectChallenge(CALMENO.ChallengeBattleKey eKey, int nDiff)
    {
        eSelectChallengeKey = eKey;
        nSelectChallengeDiff = nDiff;

        OnNext(false);
    }
    public void OnEditChallenge()
    {
        OnEdit(State.eBattleModeList);
    }
    /// <summary>
    /// Does nothing until a challenge key is chosen. Otherwise it opens the difficulty popup for
    /// the entry at nSelectChallengeDiff in that challenge's listDifficult.
    /// </summary>
    public void ViewChallengeDifficult()
    {
        if (eSelectChallengeKey == CALMENO.ChallengeBattleKey.eNone)
            return;

        PopupDifficult map = UIMgr.AddPage("PopupDifficult") as PopupDifficult;
        map.Init(BData.GetChallengeBattle(eSelectChallengeKey).listDifficult[nSelectChallengeDiff], false);
    }
    #endregion

    public void ShowTutorialBattleMode()
    {
        Tutorial.ShowTutorial(CALMENO.TutorialKinds.eBattleMode);
    }

    #region 스킨
    /// <summary>
    /// Returns without a prompt when uMaseog is below the skin's price. Otherwise it asks for
    /// confirmation under the key BuySkin, filling [V1] with the price, [V2] with the skin name and
    /// [V3] with the GetReturnMaseogCost value. RealBuySkin performs the purchase.
    /// </summary>
    public void OnBuySkin()
    {
        if (GC.uMaseog < BData.GetSkinPrice(listMWSkin[nMWSkin]))
            return;

        SetYesOrNo("BuySkin", BData.GetStrings("UI0368").Replace("[V1]", BData.GetSkinPrice(listMWSkin[nMWSkin]).ToString("N0")).Replace("[V2]", BData.GetUnitSkinData(listMWSkin[nMWSkin]).strName).Replace("[V3]", GC.GetReturnMaseogCost(BData.GetRebirthStoreSkinIitem(listMWSkin[nMWSkin])).ToString("N0")));
    }
    /// <summary>
    /// Buys the skin at the current nMWSkin index in listMWSkin.
    /// </summary>
    public void RealBuySkin()
    {
        GC.BuyUnitSkin(listMWSkin[nMWSkin]);
    }
    #endregion
    public void Reset()
    {
    }

    // 업적
    public void CallUploadQuest()
    {
        // After an upload has started, every later call returns here.
        if (bUploadQuest)
            return;

        if (crUploadQuest != null)
            StopCoroutine(crUploadQuest);
        if (GPGSMgr.isLogin)
            crUploadQuest = StartCoroutine(UploadQuest());

        // The flag is set only when the upload started, so a later call after logging in uploads.
        bUploadQuest = GPGSMgr.isLogin;
    }
    /// <summary>
    /// Reports every quest entry to GPGSMgr, then each rebirth entry whose nExp is not zero. It
    /// waits one frame after each report, so the calls are spread over frames instead of all
    /// running in one.
    /// </summary>
    IEnumerator UploadQuest()
    {
        var iter = GC.current.dictQuest.GetEnumerator();
        while (iter.MoveNext())
        {
            GPGSMgr.single.CheckAchievement(iter.Current.Key, iter.Current.Value);
            yield return null;
        }

        var iterR = GC.current.dictRebirth.GetEnumerator();
        while (iterR.MoveNext())
        {
            // Rebirth entries with zero experience are skipped without waiting a frame.
            if (iterR.Current.Value.nExp == 0)
                continue;
            else
            {
                GPGSMgr.single.CheckAchievementMawang(iterR.Current.Key);
                yield return null;
            }
        }
        yield break;
    }
    // 출석
    public void OpenAttend()
    {
        UIMgr.AddPage("PopupAttend");
    }
    // 레시피
    public void OpenRecipe()
    {
        UIMgr.AddPage("PopupRecipe");
    }

    /// <summary>
    /// Loops while isMoveArrow is true, and each pass runs five timed phases of unscaled time.
    /// First the height eases from 1 + scale down to 1; then comes a pause. Next the height shrinks
    /// to 1 - scale while the width grows to 1 + scale. Then the width falls to 1 - 0.1 × scale
    /// while the height rises to 1 + 1.2 × scale. A half-length phase ends the pass. Both arrows
    /// always get the same sizes. Example with a scale of 0.2: the first phase goes from 1.2 tall
    /// to 1.0.
    /// </summary>
    IEnumerator ArrowAnimation()
    {
        float fTime = 0.0f;
        float fRateW = 0.0f;
        float fRateH = 0.0f;

        // isMoveArrow is checked only between passes, so clearing it lets the current pass finish.
        while (isMoveArrow)
        {
            fTime = 0.0f;
            while (fTime < moveArrowTime)
            {
                // fTime is capped at moveArrowTime, so the last frame of a phase lands exactly on
                // that phase's end size.
                fTime = Mathf.Min(moveArrowTime, fTime + Time.unscaledDeltaTime);
                moveArrowR.resizeHeight(1.0f + moveArrowScale - moveArrowScale * (fTime / moveArrowTime));
                moveArrowL.resizeHeight(1.0f + moveArrowScale - moveArrowScale * (fTime / moveArrowTime));
                yield return null;
            }
            fTime = 0.0f;
            while (fTime < moveArrowTime)
            {
                fTime = Mathf.Min(moveArrowTime, fTime + Time.unscaledDeltaTime);
                yield return null;
            }
            fTime = 0.0f;
            while (fTime < moveArrowTime)
            {
                fTime = Mathf.Min(moveArrowTime, fTime + Time.unscaledDeltaTime);
                moveArrowR.resizeHeight(1.0f - moveArrowScale * (fTime / moveArrowTime));
                moveArrowL.resizeHeight(1.0f - moveArrowScale * (fTime / moveArrowTime));
                moveArrowR.resizeWidth(1.0f + moveArrowScale * (fTime / moveArrowTime));
                moveArrowL.resizeWidth(1.0f + moveArrowScale * (fTime / moveArrowTime));
                yield return null;
            }
            fTime = 0.0f;
            while (fTime < moveArrowTime)
            {
                fTime = Mathf.Min(moveArrowTime, fTime + Time.unscaledDeltaTime);
                moveArrowR.resizeWidth(1.0f + moveArrowScale - moveArrowScale * (fTime / moveArrowTime) * 1.1f);
                moveArrowL.resizeWidth(1.0f + moveArrowScale - moveArrowScale * (fTime / moveArrowTime) * 1.1f);
                moveArrowR.resizeHeight(1.0f + moveArrowScale * (fTime / moveArrowTime) * 1.2f);
                moveArrowL.resizeHeight(1.0f + moveArrowScale * (fTime / moveArrowTime) * 1.2f);
                yield return null;
            }
            fTime = 0.0f;
            // This phase ends at half of moveArrowTime. With a scale of 0.2, the width it sets
            // rises from just above 1 to about 1.02.
            while (fTime < moveArrowTime*0.5f)
            {
                fTime = Mathf.Min(moveArrowTime, fTime + Time.unscaledDeltaTime);
                moveArrowR.resizeWidth(1.0f + moveArrowScale * (fTime / moveArrowTime) * 0.2f);
                moveArrowL.resizeWidth(1.0f + moveArrowScale * (fTime / moveArrowTime) * 0.2f);
                yield return null;
            }
        }
    }
}
