/*
 * Fills the title page's pre-battle summary panel and moves between title-screen states.
 * InitBattlePreview reads progress values from GC and the page's selection lists to write count
 * labels. It fills the icon grids with one InitSimple call per slot, then stacks the ban sections
 * vertically by computing each section's height and position from the one above it. The three
 * Goto*Scroll methods move the shared content rect to a section title and recolor the three jump
 * buttons. OnNext checks the current state's selection before advancing, and for the two preview
 * states gathers unmet quotas to either open a confirm popup or start a new game; OnBack steps to
 * the back state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class pageTitle : UIMgr
{

    #region 전투 프리뷰

    /// <summary>
    /// Rebuilds every label, icon grid and ban-section size from the current selections, so it can
    /// be called again after selections change; it finishes by scrolling the content back to the
    /// top.
    /// </summary>
    public void InitBattlePreview()
    {
        // All three jump buttons start gray; only the Goto*Scroll methods below color one of them.
        goBattlePreview.SetActive(true);
        imgBattlePreviewGotoBan.color = Color.gray;
        imgBattlePreviewGotoSucc.color = Color.gray;
        imgBattlePreviewGotoContainer.color = Color.gray;

        // Both operands are cast to float so the ratio is not cut to 0 by integer division; for
        // example 250 exp of 1000 needed gives 0.25, which P0 formats as 25 percent. The level is
        // shown plus one, so the stored level counts from zero.
        float nFloat = (float)GC.nUserRebirthExp / (float)GC.CalcNeedExpUserRebirth(GC.nUserRebirthLv);
        textBattlePreviewUserRebirth.text = BData.GetStrings("UI0019") + " Lv." + (GC.nUserRebirthLv + 1) + " (" + nFloat.ToString("P0") + ")";
        textBattlePreviewMWLv.text = BData.GetMawang(eSelectedMawang).strName + " Lv." + (GC.GetMWRebirthData(eSelectedMawang).nRebirthLv + 1);
        // The label's rect is resized to its text's preferred width plus 10 units so the box fits
        // the text with a small margin.
        textBattlePreviewMWLv.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textBattlePreviewMWLv.preferredWidth + 10f);
        
        // 초월 버프를 받았으면 초기화
        if (GC.GetMWRebirthData(eSelectedMawang).isBeyond)
        {
            // The beyond line appears only for a mawang whose rebirth data has isBeyond set.
            goBattlePreviewBeyond.SetActive(true);
            float fFloat = (float)GC.uUserBeyondExp / (float)GC.CalcNeedExpBeyond(GC.nUserBeyondLv);
            // The last bracket shows the sum of the four category stat counts against the beyond
            // level plus one; with nUserBeyondLv 2 and one stat chosen it reads (1/3). OnNext uses
            // the same sum and limit to raise the MWBeyond alert.
            textBattlePreviewBeyond.text = BData.GetStrings("ui_beyond") + " Lv." + (GC.nUserBeyondLv + 1) + " (" + fFloat.ToString("P0") + ") (" + (nCategory_1_TotalStatCnt + nCategory_2_TotalStatCnt + nCategory_3_TotalStatCnt + nCategory_4_TotalStatCnt).ToString() + "/" + (GC.nUserBeyondLv + 1).ToString() + ")";
            textBattlePreviewBeyond.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textBattlePreviewBeyond.preferredWidth + 10f);
        }
        else
        {
            goBattlePreviewBeyond.SetActive(false);
        }

        // The icon sprite name is "mi" followed by the mawang's sMonID.
        imgBattlePreviewMWIcon.sprite = ResourceMgr.GetEtcSprite("mi" + BData.GetMawang(eSelectedMawang).sMonID);

        // The icon comes from the type of nTempDiff's difficulty data, while the name and exp rate
        // are looked up by nTempDiff itself.
        CALMENO.DifficultType mDiff = BData.GetDifficultData(nTempDiff).eType;
        imgBattlePreviewDiffIcon.sprite = GC.GetDifficultIcon(mDiff);
        textBattlePreviewDifficult.text = GC.GetDifficultName(nTempDiff, true, true);
        // The exp rate is formatted with P0, so a value of 1.5 shows as 150 percent.
        textBattlePreviewDifficult.text += " (" + BData.GetStrings("UI0019") + " " + BData.GetStrings("UI0059") + " " + GC.GetDifficultExp(nTempDiff).ToString("P0") + ")";
        textBattlePreviewDifficult.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textBattlePreviewDifficult.preferredWidth + 10f);

        //전투 환경
        textBattlePreviewSuccMonCnt.text = BData.GetStrings("UI0313") + " (" + listSelectMonsterData.Count.ToString("N0") + "/" + GC.nMaxSuccessionMon.ToString("N0") + ") " + BData.GetStrings("UI0309") + " (" + listSelectSaveMonsterData.Count.ToString("N0") + "/" + GC.nMaxMonsterContainer + ") " + BData.GetStrings("UI0321") + " (" + listSelectBanMonster.Count.ToString("N0") + "/" + GC.nMaxBanMonster + ")";
        // Rooms follow the same three-part layout as the monster line: succession, container and
        // ban counts, each against its GC maximum.
        textBattlePreviewSuccRoomCnt.text = BData.GetStrings("UI0313") + " (" + listSelectRoomData.Count.ToString("N0") + "/" + GC.nMaxSuccessionRoom.ToString("N0") + ") " + BData.GetStrings("UI0309") + " (" + listSelectSaveRoomData.Count.ToString("N0") + "/" + GC.nMaxRoomContainer + ") " + BData.GetStrings("UI0321") + " (" + listSelectBanRoom.Count.ToString("N0") + "/" + GC.nMaxBanRoom + ")";
        // Unlock-ban counts for relics and equipment have no maximum in the text, only the count.
        textBattlePreviewSuccRelicCnt.text = BData.GetStrings("UI0321") + " (" + listSelectBanRelic.Count.ToString("N0") + "/" + GC.nMaxBanRelic + ") " + BData.GetStrings("ui_unlock_ban") + " (" + listSelectBanUnlockRelic.Count.ToString("N0") + ")";
        textBattlePreviewSuccEquipCnt.text = BData.GetStrings("ui_unlock_ban") + " (" + listSelectBanUnlockEquip.Count.ToString("N0") + ")";

        //전투 프리뷰 상세
        for (int i = 0; i < listBattlePreviewSuccMonDetail.Count; i++)
            listBattlePreviewSuccMonDetail[i].gameObject.SetActive(false);
        // Together with the loop above and the loops below, every existing detail entry in all
        // eight lists is hidden before the grids are refilled, so nothing from an earlier call
        // stays visible.
        for (int i = 0; i < listBattlePreviewSuccRoomDetail.Count; i++)
            listBattlePreviewSuccRoomDetail[i].gameObject.SetActive(false);
        for (int i = 0; i < listBattlePreviewContainerRoomDetail.Count; i++)
            listBattlePreviewContainerRoomDetail[i].gameObject.SetActive(false);
        for (int i = 0; i < listBattlePreviewContainerMonDetail.Count; i++)
            listBattlePreviewContainerMonDetail[i].gameObject.SetActive(false);
        for (int i = 0; i < listBattlePreviewBanMonDetail.Count; i++)
            listBattlePreviewBanMonDetail[i].gameObject.SetActive(false);
        for (int i = 0; i < listBattlePreviewBanRoomDetail.Count; i++)
            listBattlePreviewBanRoomDetail[i].gameObject.SetActive(false);
        for (int i = 0; i < listBattlePreviewBanRelicDetail.Count; i++)
            listBattlePreviewBanRelicDetail[i].gameObject.SetActive(false);
        for (int i = 0; i < listBattlePreviewBanEquipDetail.Count; i++)
            listBattlePreviewBanEquipDetail[i].gameObject.SetActive(false);

        // Scroll 길이 조절
        {
            // The GC maxima are read once into locals and reused for the titles and for the slot
            // loops below.
            int maxSuccessionMon = GC.nMaxSuccessionMon;
            int maxSuccessionRoom = GC.nMaxSuccessionRoom;
            int maxMonsterContainer = GC.nMaxMonsterContainer;
            int maxRoomContainer = GC.nMaxRoomContainer;

            textBattlePreviewSuccMonDetailTitle.text = BData.GetStrings("UI0012") + " (" + listSelectMonsterData.Count.ToString("N0") + "/" + maxSuccessionMon.ToString("N0") + ")";
            textBattlePreviewSuccRoomDetailTitle.text = BData.GetStrings("UI0065") + " (" + listSelectRoomData.Count.ToString("N0") + "/" + maxSuccessionRoom.ToString("N0") + ")";
            textBattlePreviewSaveMonDetailTitle.text = BData.GetStrings("UI0012") + " (" + listSelectSaveMonsterData.Count.ToString("N0") + "/" + maxMonsterContainer.ToString("N0") + ")";
            textBattlePreviewSaveRoomDetailTitle.text = BData.GetStrings("UI0065") + " (" + listSelectSaveRoomData.Count.ToString("N0") + "/" + maxRoomContainer.ToString("N0") + ")";
            // These titles are sized to their exact preferred width, without the 10-unit margin
            // used for the summary labels.
            textBattlePreviewSuccMonDetailTitle.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textBattlePreviewSuccMonDetailTitle.preferredWidth);
            textBattlePreviewSuccRoomDetailTitle.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textBattlePreviewSuccRoomDetailTitle.preferredWidth);
            textBattlePreviewSaveMonDetailTitle.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textBattlePreviewSaveMonDetailTitle.preferredWidth);
            textBattlePreviewSaveRoomDetailTitle.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textBattlePreviewSaveRoomDetailTitle.preferredWidth);

            // 계승
            for (int i = 0; i < BData.nTotalSuccessionMon; ++i)
            {
                // Each of the BData.nTotalSuccessionMon slots takes one of three forms. Slots
                // below the maximum that hold a selection show the unit icon in a gold frame with
                // "white". Slots below the maximum with no selection show no icon, a white frame
                // and "gray". Slots at or past the maximum get the same gray look plus a trailing
                // true argument. For example, with 6 total, a maximum of 4 and 2 selected, the
                // result is 2 filled, 2 empty and 2 flagged.
                if (i < maxSuccessionMon)
                {
                    // The selected entry's sID is turned into a unit through BData.GetUnit to
                    // fetch its icon.
                    if (i < listSelectMonsterData.Count)
                        nextBattlePreviewSuccMonDetail.InitSimple(CALMENO.DicKinds.eMonster, BData.GetUnit(listSelectMonsterData[i].sID).imgIcon, ResourceMgr.GetEtcSprite("frame_gold"), "white");
                    else
                        nextBattlePreviewSuccMonDetail.InitSimple(CALMENO.DicKinds.eMonster, null, ResourceMgr.GetEtcSprite("frame_white"), "gray");
                }
                else
                    nextBattlePreviewSuccMonDetail.InitSimple(CALMENO.DicKinds.eMonster, null, ResourceMgr.GetEtcSprite("frame_white"), "gray", true);
            }
            // Rooms use the same three-way slot rule, with the room image and a purple frame for
            // filled slots.
            for (int i = 0; i < BData.nTotalSuccessionRoom; ++i)
            {
                if (i < maxSuccessionRoom)
                {
                    if (i < listSelectRoomData.Count)
                        nextBattlePreviewSuccRoomDetail.InitSimple(CALMENO.DicKinds.eRoom, BData.GetRoom(listSelectRoomData[i].eRoomID).imgRoom, ResourceMgr.GetEtcSprite("frame_purple"), "white");
                    else
                        nextBattlePreviewSuccRoomDetail.InitSimple(CALMENO.DicKinds.eRoom, null, ResourceMgr.GetEtcSprite("frame_white"), "gray");
                }
                else
                    nextBattlePreviewSuccRoomDetail.InitSimple(CALMENO.DicKinds.eRoom, null, ResourceMgr.GetEtcSprite("frame_white"), "gray", true);
            }

            // 방어
            for (int i = 0; i < BData.nTotalMonsterContainer; ++i)
            {
                // The container monster and room grids repeat the succession rule against the
                // container maxima and the save-selection lists.
                if (i < maxMonsterContainer)
                {
                    if (i < listSelectSaveMonsterData.Count)
                        nextBattlePreviewContainerMonDetail.InitSimple(CALMENO.DicKinds.eMonster, BData.GetUnit(listSelectSaveMonsterData[i].sID).imgIcon, ResourceMgr.GetEtcSprite("frame_gold"), "white");
                    else
                        nextBattlePreviewContainerMonDetail.InitSimple(CALMENO.DicKinds.eMonster, null, ResourceMgr.GetEtcSprite("frame_white"), "gray");
                }
                else
                    nextBattlePreviewContainerMonDetail.InitSimple(CALMENO.DicKinds.eMonster, null, ResourceMgr.GetEtcSprite("frame_white"), "gray", true);
            }
            // Container rooms are looked up by eRoomID, as the succession rooms are.
            for (int i = 0; i < BData.nTotalRoomContainer; ++i)
            {
                if (i < maxRoomContainer)
                {
                    if (i < listSelectSaveRoomData.Count)
                        nextBattlePreviewContainerRoomDetail.InitSimple(CALMENO.DicKinds.eRoom, BData.GetRoom(listSelectSaveRoomData[i].eRoomID).imgRoom, ResourceMgr.GetEtcSprite("frame_purple"), "white");
                    else
                        nextBattlePreviewContainerRoomDetail.InitSimple(CALMENO.DicKinds.eRoom, null, ResourceMgr.GetEtcSprite("frame_white"), "gray");
                }
                else
                    nextBattlePreviewContainerRoomDetail.InitSimple(CALMENO.DicKinds.eRoom, null, ResourceMgr.GetEtcSprite("frame_white"), "gray", true);
            }

            // Event and skill ban maxima are not read here; they are only checked in OnNext.
            int maxBanMonster = GC.nMaxBanMonster;
            int maxBanRoom = GC.nMaxBanRoom;
            int maxBanRelic = GC.nMaxBanRelic;
            // Ban titles show count over maximum, while unlock-ban titles show only a count
            // because those lists have no maximum.
            textBattlePreviewBanMonDetailTitle.text = BData.GetStrings("UI0012") + " " + BData.GetStrings("UI0321") + " (" + listSelectBanMonster.Count.ToString("N0") + "/" + maxBanMonster.ToString("N0") + ")";
            textBattlePreviewBanUnlockMonDetailTitle.text = BData.GetStrings("ui_unlock_ban") + " (" + listSelectBanUnlockMonster.Count.ToString("N0") + ")";
            textBattlePreviewBanRoomDetailTitle.text = BData.GetStrings("UI0065") + " " + BData.GetStrings("UI0321") + " (" + listSelectBanRoom.Count.ToString("N0") + "/" + maxBanRoom.ToString("N0") + ")";
            textBattlePreviewBanUnlockRoomDetailTitle.text = BData.GetStrings("ui_unlock_ban") + " (" + listSelectBanUnlockRoom.Count.ToString("N0") + ")";
            textBattlePreviewBanRelicDetailTitle.text = BData.GetStrings("UI0010") + " " + BData.GetStrings("UI0321") + " (" + listSelectBanRelic.Count.ToString("N0") + "/" + maxBanRelic.ToString("N0") + ")";
            textBattlePreviewBanUnlockRelicDetailTitle.text = BData.GetStrings("ui_unlock_ban") + " (" + listSelectBanUnlockRelic.Count.ToString("N0") + ")";
            textBattlePreviewBanEquipDetailTitle.text = BData.GetStrings("UI0156") + " " + BData.GetStrings("ui_unlock_ban") + " (" + listSelectBanUnlockEquip.Count.ToString("N0") + ")";
            // Each ban and unlock-ban title is resized to its preferred width so the titles fit
            // their text.
            textBattlePreviewBanMonDetailTitle.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textBattlePreviewBanMonDetailTitle.preferredWidth);
            textBattlePreviewBanRoomDetailTitle.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textBattlePreviewBanRoomDetailTitle.preferredWidth);
            textBattlePreviewBanRelicDetailTitle.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textBattlePreviewBanRelicDetailTitle.preferredWidth);
            textBattlePreviewBanEquipDetailTitle.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textBattlePreviewBanEquipDetailTitle.preferredWidth);
            textBattlePreviewBanUnlockMonDetailTitle.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textBattlePreviewBanUnlockMonDetailTitle.preferredWidth);
            textBattlePreviewBanUnlockRoomDetailTitle.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textBattlePreviewBanUnlockRoomDetailTitle.preferredWidth);
            textBattlePreviewBanUnlockRelicDetailTitle.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textBattlePreviewBanUnlockRelicDetailTitle.preferredWidth);

            // The ban monster list holds IDs that go straight into BData.GetUnit, unlike the
            // succession lists, which hold data objects with an sID.
            for (int i = 0; i < BData.nTotalBanMonster; ++i)
            {
                if (i < maxBanMonster)
                {
                    if (i < listSelectBanMonster.Count)
                        nextBattlePreviewBanMonDetail.InitSimple(CALMENO.DicKinds.eMonster, BData.GetUnit(listSelectBanMonster[i]).imgIcon, ResourceMgr.GetEtcSprite("frame_gold"), "white");
                    else
                        nextBattlePreviewBanMonDetail.InitSimple(CALMENO.DicKinds.eMonster, null, ResourceMgr.GetEtcSprite("frame_white"), "gray");
                }
                else
                    nextBattlePreviewBanMonDetail.InitSimple(CALMENO.DicKinds.eMonster, null, ResourceMgr.GetEtcSprite("frame_white"), "gray", true);
            }
            // Unlock-ban monsters are appended after all BData.nTotalBanMonster slots, each filled
            // and uncapped, and the row count below includes them.
            for (int i = 0; i < listSelectBanUnlockMonster.Count; ++i)
            {
                nextBattlePreviewBanMonDetail.InitSimple(CALMENO.DicKinds.eMonster, BData.GetUnit(listSelectBanUnlockMonster[i]).imgIcon, ResourceMgr.GetEtcSprite("frame_gold"), "white");
            }

            // Ban rooms repeat the three-way slot rule with room images and a purple frame.
            for (int i = 0; i < BData.nTotalBanRoom; ++i)
            {
                if (i < maxBanRoom)
                {
                    if (i < listSelectBanRoom.Count)
                        nextBattlePreviewBanRoomDetail.InitSimple(CALMENO.DicKinds.eRoom, BData.GetRoom(listSelectBanRoom[i]).imgRoom, ResourceMgr.GetEtcSprite("frame_purple"), "white");
                    else
                        nextBattlePreviewBanRoomDetail.InitSimple(CALMENO.DicKinds.eRoom, null, ResourceMgr.GetEtcSprite("frame_white"), "gray");
                }
                else
                    nextBattlePreviewBanRoomDetail.InitSimple(CALMENO.DicKinds.eRoom, null, ResourceMgr.GetEtcSprite("frame_white"), "gray", true);
            }
            // Unlock-ban rooms are appended after the fixed room slots, always shown as filled.
            for (int i = 0; i < listSelectBanUnlockRoom.Count; ++i)
            {
                nextBattlePreviewBanRoomDetail.InitSimple(CALMENO.DicKinds.eRoom, BData.GetRoom(listSelectBanUnlockRoom[i]).imgRoom, ResourceMgr.GetEtcSprite("frame_purple"), "white");
            }

            // Ban relics use the relic sprite and a blue frame for filled slots.
            for (int i = 0; i < BData.nTotalBanRelic; ++i)
            {
                if (i < maxBanRelic)
                {
                    if (i < listSelectBanRelic.Count)
                        nextBattlePreviewBanRelicDetail.InitSimple(CALMENO.DicKinds.eRelic, BData.GetRelic(listSelectBanRelic[i]).sprite, ResourceMgr.GetEtcSprite("frame_blue"), "white");
                    else
                        nextBattlePreviewBanRelicDetail.InitSimple(CALMENO.DicKinds.eRelic, null, ResourceMgr.GetEtcSprite("frame_white"), "gray");
                }
                else
                    nextBattlePreviewBanRelicDetail.InitSimple(CALMENO.DicKinds.eRelic, null, ResourceMgr.GetEtcSprite("frame_white"), "gray", true);
            }
            // Unlock-ban relics are appended after the fixed relic slots in the same grid.
            for (int i = 0; i < listSelectBanUnlockRelic.Count; ++i)
            {
                nextBattlePreviewBanRelicDetail.InitSimple(CALMENO.DicKinds.eRelic, BData.GetRelic(listSelectBanUnlockRelic[i]).sprite, ResourceMgr.GetEtcSprite("frame_blue"), "white");
            }

            // Equipment has no fixed ban slots, so only the unlock-ban entries are added, each
            // with a green frame.
            for (int i = 0; i < listSelectBanUnlockEquip.Count; ++i)
            {
                nextBattlePreviewBanEquipDetail.InitSimple(CALMENO.DicKinds.eEquipment, BData.GetEquipment(listSelectBanUnlockEquip[i]).sprite, ResourceMgr.GetEtcSprite("frame_Green"), "white");
            }

            // Rows assume five icons per row: the slot count plus the unlock count is divided by 5
            // and rounded up. The height is 60 plus 100 per row plus 15 between rows. For example,
            // 7 slots and 2 unlocks give 2 rows and 60+200+15 = 275; zero rows gives a fixed 50.
            int nBanMonRow = UnityEngine.Mathf.CeilToInt((BData.nTotalBanMonster + listSelectBanUnlockMonster.Count) / 5f);
            rtBattlePreviewBanMon.sizeDelta = new Vector2(rtBattlePreviewBanMon.sizeDelta.x, nBanMonRow > 0 ? 60 + nBanMonRow * 100 + (nBanMonRow - 1) * 15 : 50);
            // When there are rows, the detail area's top edge is pulled down 50 units; offsetMin
            // at zero pins its bottom-left corner to the parent.
            rtBattlePreviewBanMonDetail.offsetMax = new Vector2(0, nBanMonRow > 0 ? -50 : 0);
            rtBattlePreviewBanMonDetail.offsetMin = Vector2.zero;

            // The room section uses the same row and height formula as monsters.
            int nBanRoomRow = UnityEngine.Mathf.CeilToInt((BData.nTotalBanRoom + listSelectBanUnlockRoom.Count) / 5f);
            rtBattlePreviewBanRoom.sizeDelta = new Vector2(rtBattlePreviewBanRoom.sizeDelta.x, nBanRoomRow > 0 ? 60 + nBanRoomRow * 100 + (nBanRoomRow - 1) * 15 : 50);
            // The room section sits 10 units below the monster section's height, so the monster
            // height must be set first.
            rtBattlePreviewBanRoom.anchoredPosition = new Vector2(rtBattlePreviewBanRoom.anchoredPosition.x, -rtBattlePreviewBanMon.sizeDelta.y - 10f);
            rtBattlePreviewBanRoomDetail.offsetMax = new Vector2(0, nBanRoomRow > 0 ? -50 : 0);
            rtBattlePreviewBanRoomDetail.offsetMin = Vector2.zero;

            // The relic section uses the same row and height formula, counting fixed slots plus
            // unlock-ban relics.
            int nBanRelicRow = UnityEngine.Mathf.CeilToInt((BData.nTotalBanRelic + listSelectBanUnlockRelic.Count) / 5f);
            rtBattlePreviewBanRelic.sizeDelta = new Vector2(rtBattlePreviewBanRelic.sizeDelta.x, nBanRelicRow > 0 ? 60 + nBanRelicRow * 100 + (nBanRelicRow - 1) * 15 : 50);
            // Each section is placed 10 units below the bottom of the one above, so this order
            // must be kept. For example, a room section at -285 that is 160 tall puts relics at
            // -455.
            rtBattlePreviewBanRelic.anchoredPosition = new Vector2(rtBattlePreviewBanRelic.anchoredPosition.x, -rtBattlePreviewBanRoom.sizeDelta.y + rtBattlePreviewBanRoom.anchoredPosition.y - 10f);
            rtBattlePreviewBanRelicDetail.offsetMax = new Vector2(0, nBanRelicRow > 0 ? -50 : 0);
            rtBattlePreviewBanRelicDetail.offsetMin = Vector2.zero;

            // Equipment rows count only unlock-ban equipment, since there are no fixed equipment
            // slots.
            int nBanEquipRow = UnityEngine.Mathf.CeilToInt((listSelectBanUnlockEquip.Count) / 5f);
            rtBattlePreviewBanEquip.sizeDelta = new Vector2(rtBattlePreviewBanEquip.sizeDelta.x, nBanEquipRow > 0 ? 60 + nBanEquipRow * 100 + (nBanEquipRow - 1) * 15 : 50);
            // Equipment is placed 10 units below the bottom of the relic section, so the relic
            // size and position must already be final.
            rtBattlePreviewBanEquip.anchoredPosition = new Vector2(rtBattlePreviewBanEquip.anchoredPosition.x, -rtBattlePreviewBanRelic.sizeDelta.y + rtBattlePreviewBanRelic.anchoredPosition.y - 10f);
            rtBattlePreviewBanEquipDetail.offsetMax = new Vector2(0, nBanEquipRow > 0 ? -50 : 0);
            rtBattlePreviewBanEquipDetail.offsetMin = Vector2.zero;

            // The ban container is sized to reach the bottom of the equipment section plus 20
            // units, so it encloses all four stacked sections.
            rtBattlePreviewBan.sizeDelta = new Vector2(rtBattlePreviewBan.sizeDelta.x, rtBattlePreviewBanEquip.sizeDelta.y + Mathf.Abs(rtBattlePreviewBanEquip.anchoredPosition.y) + 20);

            // Resets the scroll to the top, matching the gray jump buttons set at the start.
            rtBattlePreviewContent.anchoredPosition = new Vector2(rtBattlePreviewContent.anchoredPosition.x, 0);
        }
    }

    /// <summary>
    /// Scrolls so the ban title is in view: the target is the title's depth minus half its height.
    /// A title at -800 with height 60 gives 770. The ban button turns red and the others gray.
    /// </summary>
    public void GotoBanScroll()
    {
        rtBattlePreviewContent.anchoredPosition = new Vector2(rtBattlePreviewContent.anchoredPosition.x, Mathf.Abs(rtBattlePreviewBanTitle.anchoredPosition.y) - rtBattlePreviewBanTitle.sizeDelta.y * 0.5f);
        imgBattlePreviewGotoBan.color = Color.red;
        imgBattlePreviewGotoSucc.color = Color.gray;
        imgBattlePreviewGotoContainer.color = Color.gray;
    }

    /// <summary>
    /// Same calculation for the succession title; that button turns orange.
    /// </summary>
    public void GotoSuccScroll()
    {
        rtBattlePreviewContent.anchoredPosition = new Vector2(rtBattlePreviewContent.anchoredPosition.x, Mathf.Abs(rtBattlePreviewSuccTitle.anchoredPosition.y) - rtBattlePreviewSuccTitle.sizeDelta.y * 0.5f);
        imgBattlePreviewGotoBan.color = Color.gray;
        imgBattlePreviewGotoSucc.color = new Color(1f, 0.4f, 0f);
        imgBattlePreviewGotoContainer.color = Color.gray;
    }

    /// <summary>
    /// Same calculation for the save title; the container button turns a blue tone.
    /// </summary>
    public void GotoContainerScroll()
    {
        rtBattlePreviewContent.anchoredPosition = new Vector2(rtBattlePreviewContent.anchoredPosition.x, Mathf.Abs(rtBattlePreviewSaveTitle.anchoredPosition.y) - rtBattlePreviewSaveTitle.sizeDelta.y * 0.5f);
        imgBattlePreviewGotoBan.color = Color.gray;
        imgBattlePreviewGotoSucc.color = Color.gray;
        imgBattlePreviewGotoContainer.color = new Color(0f, 0.55f, 0.74f);
    }

    #endregion

    /// <summary>
    /// Advances to the next title state after the current state's checks pass; any failed check
    /// returns without changing panel.
    /// </summary>
    public void OnNext(bool bSkip = false)
    {
        // 화면오픈
        if (!StateMgr.isInit)
        {
            // On the first call the state machine is initialized and the current state's panel is
            // shown; nothing advances.
            InitState();
            SetPanel((State)StateMgr.nowState);
            return;
        }

        // 버튼 처리
        switch ((State)StateMgr.nowState)
        {
            // A battle mode must be chosen before advancing.
            case State.eSelectBattleMode:
                {
                    // 미선택
                    if (eSelectBattleMode == CALMENO.BattleMode.eNone)
                        return;

                    break;
                }
            // The character must be unlocked and a skin chosen. The error message shows only when
            // the skin is unlocked but the character is not, with extra text for a character from
            // hero mode.
            case State.eCharSelect:
                {
                    // 캐릭터 선택 안됨
                    if (!isUnlockedChar)
                    {
                        // 히어로 모드의 캐릭터에서 넘어온 플레이어 캐릭터는 마왕으로 플레이할 수 없음.
                        if (isUnlockedSkin)
                            UIMgr.SetMsg(BData.GetStrings("UI0366") + (isHeromodeChar ? BData.GetStrings("ui_error_mw_from_heromode") : string.Empty), true);
                        // Advancing stops whenever the character is not unlocked, whether or not a
                        // message was shown.
                        return;
                    }

                    // 스킨 선택 안됨
                    if (!isUnlockedSkin)
                        return;

                    // 초월 완료, 초월 보상 선택화면 이동
                    StateMgr.RemoveState(State.eMWBeyond);
                    // eMWBeyond is removed first and added back only for a mawang with isBeyond.
                    // This keeps a single entry across repeated calls and drops the state for
                    // mawangs without it. eSelectBattleMode is passed as the second argument.
                    if (GC.GetMWRebirthData(eSelectedMawang).isBeyond)
                        StateMgr.AddState(State.eMWBeyond, State.eSelectBattleMode);

                    break;
                }
            // Advancing needs a selected mawang whose unit, found through its sMonID, is in
            // BData.listUnlockMawang.
            case State.eDifficult:
                {
                    // 미선택
                    if (eSelectedMawang == CALMENO.MawangKey.eNone)
                        return;

                    // 잠금해제 안됨
                    if (eSelectedMawang != CALMENO.MawangKey.eNone && !BData.listUnlockMawang.Contains(BData.GetUnit(BData.GetMawang(eSelectedMawang).sMonID)))
                        return;

                    break;
                }
            // Both preview states share the same final check, which ends in a popup or a new game
            // instead of the usual next state.
            case State.eBattlePreview:
            case State.eChallengeBattlePreview:
                {
                    // 선택 몬스터 제한
                    int maxSuccessionMon = GC.nMaxSuccessionMon;
                    // Event and skill ban maxima are checked here even though the preview panel
                    // does not show them.
                    int maxSuccessionRoom = GC.nMaxSuccessionRoom;
                    int maxMonsterContainer = GC.nMaxMonsterContainer;
                    int maxRoomContainer = GC.nMaxRoomContainer;
                    int maxBanMonster = GC.nMaxBanMonster;
                    int maxBanRelic = GC.nMaxBanRelic;
                    int maxBanRoom = GC.nMaxBanRoom;
                    int maxBanEvent = GC.nMaxBanEvent;
                    int maxBanSkill = GC.nMaxBanSkill;

                    // 미선택 몬스터
                    Dictionary<string, string> dicAlert = new Dictionary<string, string>();
                    // An alert is added only when the maximum is above zero and the selection is
                    // below it, so a quota of 0 never raises an alert. For example, a maximum of 3
                    // with 1 selected adds "SuccMon" with value "1/3". Each key is added at most
                    // once per call.
                    if (maxSuccessionMon > 0 && maxSuccessionMon > listSelectMonsterData.Count)
                        dicAlert.Add("SuccMon", listSelectMonsterData.Count.ToString("N0") + "/" + maxSuccessionMon.ToString("N0"));
                    if (maxSuccessionRoom > 0 && maxSuccessionRoom > listSelectRoomData.Count)
                        dicAlert.Add("SuccRoom", listSelectRoomData.Count.ToString("N0") + "/" + maxSuccessionRoom.ToString("N0"));
                    if (maxMonsterContainer > 0 && maxMonsterContainer > listSelectSaveMonsterData.Count)
                        dicAlert.Add("MonContainer", listSelectSaveMonsterData.Count.ToString("N0") + "/" + maxMonsterContainer.ToString("N0"));
                    if (maxRoomContainer > 0 && maxRoomContainer > listSelectSaveRoomData.Count)
                        dicAlert.Add("RoomContainer", listSelectSaveRoomData.Count.ToString("N0") + "/" + maxRoomContainer.ToString("N0"));
                    if (maxBanMonster > 0 && maxBanMonster > listSelectBanMonster.Count)
                        dicAlert.Add("MonsterBan", listSelectBanMonster.Count.ToString("N0") + "/" + maxBanMonster.ToString("N0"));
                    if (maxBanRelic > 0 && maxBanRelic > listSelectBanRelic.Count)
                        dicAlert.Add("RelicBan", listSelectBanRelic.Count.ToString("N0") + "/" + maxBanRelic.ToString("N0"));
                    if (maxBanRoom > 0 && maxBanRoom > listSelectBanRoom.Count)
                        dicAlert.Add("RoomBan", listSelectBanRoom.Count.ToString("N0") + "/" + maxBanRoom.ToString("N0"));
                    if (maxBanEvent > 0 && maxBanEvent > listSelectBanEvent.Count)
                        dicAlert.Add("EventBan", listSelectBanEvent.Count.ToString("N0") + "/" + maxBanEvent.ToString("N0"));
                    if (maxBanSkill > 0 && maxBanSkill > listSelectBanSkill.Count)
                        dicAlert.Add("SkillBan", listSelectBanSkill.Count.ToString("N0") + "/" + maxBanSkill.ToString("N0"));

                    // 미선택 초월 보상
                    if (GC.GetMWRebirthData(eSelectedMawang).isBeyond && (nCategory_1_TotalStatCnt + nCategory_2_TotalStatCnt + nCategory_3_TotalStatCnt + nCategory_4_TotalStatCnt) < (GC.nUserBeyondLv + 1))
                        dicAlert.Add("MWBeyond", (nCategory_1_TotalStatCnt + nCategory_2_TotalStatCnt + nCategory_3_TotalStatCnt + nCategory_4_TotalStatCnt).ToString("N0") + "/" + (GC.nUserBeyondLv + 1).ToString("N0"));

                    // 전투 확인 Popup
                    if (dicAlert.Count > 0)
                    {
                        // The popup gets the alert dictionary; OnNewGame runs only when no quota
                        // is left unmet.
                        PopupBattleConfirm pop = (PopupBattleConfirm)UIMgr.AddPage("PopupBattleConfirm");
                        pop.Init(dicAlert);
                    }
                    // 다음
                    else
                        OnNewGame();

                    // Returns so the shared advance to nextState below is skipped for the preview
                    // states.
                    return;
                }
        }

        // Every other case that passes its checks breaks out of the switch and moves to the state
        // machine's next state.
        SetPanel((State)StateMgr.nextState);
    }

    /// <summary>
    /// Uses the same first-call guard as OnNext, then shows the back state's panel.
    /// </summary>
    public void OnBack()
    {
        // 화면오픈
        if (!StateMgr.isInit)
        {
            InitState();
            SetPanel((State)StateMgr.nowState);
            return;
        }

        SetPanel((State)StateMgr.backState);
    }
}
