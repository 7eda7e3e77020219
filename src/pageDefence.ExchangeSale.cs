/*
 * Drives several actions on the defence page: a paged tutorial, the special-monster recipe,
 * succession after rebirth, dungeon-visit skill buffs, the auto-power toggle and battle speed,
 * room exchange and room upgrade, hero-upgrade card effects, area damage and area buffs, and the
 * monster, equipment and free-item sale screens. Most features follow the same pattern: an Init or
 * Select method fills pooled card items and page fields, an Add/Remove/Select step edits a
 * selection list or dictionary and calls a Refresh method to redraw, and a Start or Sale method
 * hands the selection to GC, then changes the UI through SettingUI or NextScene and often saves.
 * All state is shared through page fields, so a Start or Sale method only works after its Init or
 * Select step has filled those fields.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CALMENO;

public partial class pageDefence : UIMgr 
{
    /// <summary>
    /// tutorial
    /// </summary>
    /// 
    #region tutorial
    public void OnClickTutorialNextButton()
    {
        // Moves forward one page. Stepping past the last text closes the tutorial instead of
        // indexing out of range; for example, with 3 texts the position goes 0, 1, 2 and then 3,
        // which closes it.
        this.tutorialTextListPos++;
        if (this.tutorialTextListPos >= this.tutorialTextList.Count)
        {
            this.CloseTutorial();
            return;
        }
        this.TextTutorial.text = this.tutorialTextList[this.tutorialTextListPos];
        // Images match texts by index and may be fewer. A page with an image puts the text at the
        // bottom; a page without one hides the image and puts the text at the top. With 3 texts
        // and 1 image, only page 0 shows a picture.
        if (this.tutorialImageList.Count > this.tutorialTextListPos)
        {
            this.imgTutorial.sprite = this.tutorialImageList[this.tutorialTextListPos];
            this.imgTutorial.gameObject.SetActive(true);
            this.TextTutorial.alignment = TextAnchor.LowerCenter;
        }
        else
        {
            this.imgTutorial.gameObject.SetActive(false);
            this.TextTutorial.alignment = TextAnchor.UpperCenter;
        }
        // Back appears as soon as the reader leaves page 0. Next is hidden on the last page, so
        // reaching the end leaves only Back.
        if (this.tutorialTextListPos > 0)
        {
            this.goTutoBackButton.SetActive(true);
        }
        if (this.tutorialTextListPos == (this.tutorialTextList.Count - 1))
        {
            this.goTutoNextButton.SetActive(false);
        }
    }
    public void OnClickTutorialBackButton()
    {
        // Mirrors the Next handler. Going back from page 0 gives -1, which closes the tutorial
        // rather than indexing out of range.
        this.tutorialTextListPos--;
        if (this.tutorialTextListPos < 0)
        {
            this.CloseTutorial();
            return;
        }
        this.TextTutorial.text = this.tutorialTextList[this.tutorialTextListPos];
        if (this.tutorialImageList.Count > this.tutorialTextListPos)
        {
            this.imgTutorial.sprite = this.tutorialImageList[this.tutorialTextListPos];
            this.imgTutorial.gameObject.SetActive(true);
            this.TextTutorial.alignment = TextAnchor.LowerCenter;
        }
        else
        {
            this.imgTutorial.gameObject.SetActive(false);
            this.TextTutorial.alignment = TextAnchor.UpperCenter;
        }
        // Any step back leaves a later page, so Next is always shown again; Back hides once page 0
        // is reached.
        this.goTutoNextButton.SetActive(true);
        if (this.tutorialTextListPos == 0)
        {
            this.goTutoBackButton.SetActive(false);
        }
    }
    #endregion
    /// <summary>
    /// special monster make
    /// </summary>
    /// 

    #region special monster make
    //상함반 들어오면 세팅해줘야함
    public void InitSpecialModiMonsterMake()
    {
        // objSeleItem must hold the selected PlayerMonsterData, because it is cast below. Having
        // nothing selected is a silent no-op.
        if (objSeleItem == null)
            return;

        // Gold is only checked against the store price here and is not spent at this point.
        if (GC.nRefGold < GC.GetStorePrice(ActionStoreKey.eMonModi))
        {
            UIMgr.SetMsg(BData.GetStrings("UI0028"), true, false, string.Empty);
            return;
        }

        txtSpecialMonsterModiStart.text = BData.GetStrings("UI0223");
        textSpecialMonsterModiBack.text = BData.GetStrings("UI0203");

        PlayerMonsterData data = (PlayerMonsterData)(objSeleItem);
        sSpecialMonsterModiMain = data.sID;
        // Stops with a message when GC reports the main unit as already handled by
        // CheckSpecialModiMonster, so the screen never opens for it.
        if (GC.CheckSpecialModiMonster(sSpecialMonsterModiMain))
        {
            UIMgr.SetMsg(BData.GetStrings("UI0286"), true, false, string.Empty);
            return;
        }

        // Every material slot is hidden before InitItem rebuilds the recipe board for the chosen
        // unit. The candidate list is then rebuilt only after SettingUI has opened the screen.
        for (int i = 0; i < itemSpecialMonsterModi.listMaterialItem.Count; i++)
        {
            itemSpecialMonsterModi.listMaterialItem[i].gameObject.SetActive(false);
        }

        itemSpecialMonsterModi.InitItem(BData.GetUnit(sSpecialMonsterModiMain), rtTopBoard);

        SettingUI(UIActionType.eMonsterSpeicalModi, true, string.Empty);
        RefreshSpecialMonsterModiMaterial();
    }

    public void RefreshSpecialMonsterModiMaterial()
    {
        // Rebuilds the pool of candidate cards: it hides all of them, then shows owned monsters
        // whose unit ID is in the main unit's recipe.
        for (int i = 0; i < listSpecialMonsterModiMaterial.Count; i++)
        {
            listSpecialMonsterModiMaterial[i].gameObject.SetActive(false);
        }

        UnitData tUD = BData.GetUnit(sSpecialMonsterModiMain);
        List<PlayerMonsterData> tPMDList = GC.GetPlayerMonsterList(true);

        List<short> tMaterList = new List<short>();
        // Collects the unit IDs of slots that already hold a monster (uSelectID above 0).
        // Filtering is by unit ID, not by UID, so once one monster of an ID is placed, every other
        // owned monster of that ID leaves the list, even if the recipe lists that ID twice.
        for (int i = 0; i < itemSpecialMonsterModi.listMaterialItem.Count; i++)
        {
            long tSelectUID = itemSpecialMonsterModi.listMaterialItem[i].uSelectID;
            if (tSelectUID > 0)
            {
                tMaterList.Add(itemSpecialMonsterModi.listMaterialItem[i].sUnitID);
            }
        }

        for (int i = 0; i < tPMDList.Count; i++)
        {
            if (tUD.listRecipe.Contains(tPMDList[i].sID) == false)
                continue;

            if (tMaterList.Contains(tPMDList[i].sID))
                continue;

            itemSpecialMonsterModiMaterial.InitUnitCard(CardCmd.eMonModiMaterial, tPMDList[i], null, false);
        }
    }

    public void StartSpecialMonsterModi()
    {
        List<short> tUnitIDList = BData.GetUnit(sSpecialMonsterModiMain).listRecipe;
        List<PlayerMonsterData> tPMDList = new List<PlayerMonsterData>();
        // Reads the slots in order and stops at the first one that is empty or whose UID no longer
        // resolves to a monster, so slots after a gap are ignored. Slots holding a unit ID that is
        // not in the recipe are skipped.
        for (int i = 0; i < itemSpecialMonsterModi.listMaterialItem.Count; i++)
        {
            long tSelectUID = itemSpecialMonsterModi.listMaterialItem[i].uSelectID;
            if (0 == tSelectUID || null == GC.GetPlayerMonster(tSelectUID))
                break;

            if (false == tUnitIDList.Contains(itemSpecialMonsterModi.listMaterialItem[i].sUnitID))
                continue;

            tPMDList.Add(GC.GetPlayerMonster(tSelectUID));
        }

        // Requires at least as many valid materials as recipe entries. For example, a 3-entry
        // recipe with only slots 0 and 1 filled gives 2 < 3, so the lack message is shown and GC
        // is never called.
        if (tUnitIDList.Count > tPMDList.Count)
        {
            UIMgr.SetMsg(BData.GetStrings("ui_lack_specialmonster_material"), true, false, string.Empty);
            return;
        }



        GC.MakeSpecialModiMonster(sSpecialMonsterModiMain, tPMDList);
    }
    #endregion
    /// <summary>
    /// succession
    /// </summary>
    /// 

    #region succession
    public void Succession()
    {
        // Carried-over monsters and rooms are handled independently. Which list is non-empty
        // decides the next screen: rooms go to dungeon setup first, and monsters alone go straight
        // to monster setup.
        bool bMon = GC.listSuccMonster.Count > 0;
        bool bRoom = GC.listSuccRoom.Count > 0;

        if (bMon)
        {
            PlayerMonsterData tPlayerMonsterData;
            // The number of levels to pre-grant to each monster, read from the rebirth store
            // factor.
            int tLevCnt = (int)GC.GetRebirthStoreFactor(ValueKey.eSuccessionMonsterLv);
            List<PlayerMonsterData> tList = new List<PlayerMonsterData>();

            // Works on a copy, so the loop is not iterating GC.listSuccMonster directly while the
            // dictionaries below change.
            tList.AddRange(GC.listSuccMonster);

            long nNeedExp = 0;
            bool bMonUpgrade = GC.GetBool(ValueKey.eSuccMonsterUpgrade);
            for (int i = 0; i < tList.Count; i++)
            {
                nNeedExp = 0;
                tPlayerMonsterData = tList[i];

                // Each monster leaves the saved-monster store and is reset to a fresh level-0
                // state under a newly issued UID before it joins dictMonster. The Add below is
                // keyed by that new UID.
                GC.current.dictSaveMonster.Remove(tPlayerMonsterData);

                tPlayerMonsterData.uID = GC.AddLong(ValueKey.eMonsterUID);
                tPlayerMonsterData.uBattleArea = 0;
                tPlayerMonsterData.nNewExp = 0;
                tPlayerMonsterData.nLevel = 0;
                tPlayerMonsterData.bUpgrade = false;
                tPlayerMonsterData.dictLevelUp.Clear();
                tPlayerMonsterData.listNewEquipment.Clear();


                if (tLevCnt > 0)
                {
                    nNeedExp = 0;
                    // Sums the exp for levels 0 through tLevCnt inclusive, which is tLevCnt+1
                    // terms, because nLevel was just set to 0. With tLevCnt = 2 it adds
                    // CalcNeedExpMonster for levels 0, 1 and 2. AutoLevelUpMonster then turns that
                    // exp into levels.
                    for (int j = 0; j <= tLevCnt; j++)
                    {
                        nNeedExp += GC.CalcNeedExpMonster(tPlayerMonsterData.nLevel + j, tPlayerMonsterData.byGrade);
                    }

                    tPlayerMonsterData.nNewExp += nNeedExp;
                    GC.AutoLevelUpMonster(tPlayerMonsterData, true);
                }

                GC.current.dictMonster.Add(tPlayerMonsterData.uID, tPlayerMonsterData);

                // The upgrade flag is read once before the loop and applies to every carried
                // monster. It is cleared afterwards whether or not any monsters existed.
                if (bMonUpgrade)
                {
                    GC.UpgradePlayerMonster(tPlayerMonsterData);
                }
            }
        }

        GC.SetBool(ValueKey.eSuccMonsterUpgrade, false);

        if (bRoom)
        {
            List<PlayerAreaData> tList = new List<PlayerAreaData>();
            tList.AddRange(GC.listSuccRoom);

            // Each carried room gets the same flat exp from the rebirth store factor and is
            // auto-levelled before it is queued into listDungeonSetData for the dungeon-setup
            // screen.
            if (GC.GetRebirthStoreFactor(ValueKey.eSuccessionRoomExp) > 0)
            {
                int nExpForNeeded = (int)GC.GetRebirthStoreFactor(ValueKey.eSuccessionRoomExp);
                for (int i = 0; i < tList.Count; i++)
                {
                    PlayerAreaData t = tList[i];
                    t.nNewExp += nExpForNeeded;

                    GC.AutoLevelUpRoom(t);
                }
            }

            GC.listDungeonSetData.AddRange(tList);
            SettingUI(UIActionType.eDungeonSet, true, string.Empty);

            //던전구성->몬스터구성인지
            GC.bDungeonSetToMonSet = bMon;
        }
        else
        {
            if (bMon)
            {
                SettingUI(UIActionType.eMonsterSet, true, string.Empty);
            }
        }
    }
    #endregion
    /// <summary>
    /// dungeonVisit
    /// </summary>
    /// 

    #region dungeonVisit
    public void RefreshDungeonVisitBuff()
    {
        // Recomputes the totals from scratch on every call. Only living units' skills of type
        // eDungeonVisit count, and each buff key's values are summed across all units through
        // AddDungeonVisitBuff.
        dictDungeonVisitBuff.Clear();

        List<Unit> listAllHero = listAllMonster;
        SkillData tSD = null;
        for (int i = 0; i < listAllHero.Count; i++)
        {
            if (listAllHero[i].isDead)
                continue;

            for (int j = 0; j < listAllHero[i].listSkill.Count; j++)
            {
                tSD = BData.GetSkill(listAllHero[i].listSkill[j]);
                if (SkillType.eDungeonVisit != tSD.eType)
                    continue;

                for (int k = 0; k < tSD.arrBuffKey.Length; k++)
                {
                    // The amount is the skill's base value plus, when the attack factor is
                    // positive, the ceiling of factor × fixed attack. For example, base 10, factor
                    // 0.5 and attack 101 give 10 + ceil(50.5) = 61.
                    AddDungeonVisitBuff(tSD.arrBuffKey[k], tSD.arrBuffValue[k] + (tSD.arrBuffAtkFac[k] > 0f ? (long)System.Math.Ceiling((double)tSD.arrBuffAtkFac[k] * listAllHero[i].fFixAtk) : 0L));
                }
            }
        }
    }
    public void AddDungeonVisitBuff(BuffKey eID, long nValue)
    {
        // Starts a missing key at 0, so repeated calls for the same buff add up instead of
        // replacing each other.
        if (dictDungeonVisitBuff.ContainsKey(eID) == false)
            dictDungeonVisitBuff.Add(eID, 0);

        dictDungeonVisitBuff[eID] += nValue;
    }
    #endregion
    /// <summary>
    /// mwhp, autopowerattack
    /// </summary>
    /// 

    #region mwhp, autopowerattack
    void toggleAutoAtkStateChange()
    {
        // The auto-attack toggle exists only once the eAutoPower rebirth item is bought. Otherwise
        // it is hidden and the option is left as it is.
        bool bBuy = GC.CheckBuyRebirthStoreItem(ValueKey.eAutoPower);
        goAutoAtkElt.SetActive(bBuy);
        if (false == bBuy)
            return;

        bMWAutoAtk = GC.option.isAutoMWAtk;

        // Off: black knob at x = -40 and no auto power. On: purple knob at x = 0, auto-using the
        // last power used, or the selected power if no power was used last.
        if (false == bMWAutoAtk)
        {
            clAutoAtk = Color.black;
            v3AutoAtk.x = -40f;
            RefreshPowerAuto(PowerKey.eNone);
        }
        else
        {
            clAutoAtk.r = 0.3411f;
            clAutoAtk.g = 0.2235f;
            clAutoAtk.b = 0.6431f;
            v3AutoAtk.x = 0f;

            RefreshPowerAuto(GC.eLastPower != PowerKey.eNone ? GC.eLastPower : eSelectedPower);
        }

        imgToggleAutoAtk.color = clAutoAtk;
        trToggleAutoAtk.localPosition = v3AutoAtk;
    }

    public void toggledAutoAtk()
    {
        // Flips the saved option, then re-applies the visuals and the auto power from it.
        GC.option.isAutoMWAtk = GC.option.isAutoMWAtk == true ? false : true;
        toggleAutoAtkStateChange();
    }

    // The speed button: the speed after the one shown, kept for the next battles.
    public void OnGameSpeed()
    {
        // Cycles through listAttackSpd and wraps around. If the current speed is not in the list,
        // IndexOf returns -1 and the first entry is chosen. For example, with [1, 2, 3] and a
        // speed of 3 it moves to 1.
        nAttackSpdIdx = (listAttackSpd.IndexOf(fBattleSpeed) + 1) % listAttackSpd.Count;
        fBattleSpeed = listAttackSpd[nAttackSpdIdx];
        PlayerPrefs.SetFloat("BattleSpeed", fBattleSpeed);
    }
    #endregion
    /// <summary>
    /// exchange room
    /// </summary>
    /// 

    #region exchange room
    public void RefreshRoomExchange()
    {
        // Redraws the exchange panel: the save button is hidden, two slot cards are drawn (filled
        // from the selection in dictionary order or left empty), and each room on the map is
        // marked.
        goSaveExchangeRoom.SetActive(false);

        for (int i = 0; i < listSelectedRoomExchangeItem.Count; i++)
        {
            listSelectedRoomExchangeItem[i].gameObject.SetActive(false);
        }

        List<PlayerAreaData> tPADList = new List<PlayerAreaData>(dictSelectRoomExchange.Values);

        for (int i = 0; i < 2; i++)
        {
            ScrollItemPlayerRoom tTarget = nextSelectRoomExchange;
            tTarget.ItemActive();

            if (i >= tPADList.Count)
                continue;

            tTarget.InitItem(tPADList[i]);
        }

        List<Area> tAreaList = new List<Area>(dictArea.Values);
        for (int i = 0; i < tAreaList.Count; i++)
        {
            // Empty areas, areas with no room and shrine rooms are never marked or offered for
            // exchange.
            if (null == tAreaList[i].scRoom)
                continue;

            if (RoomKey.eNone == tAreaList[i].scRoom.eRoom)
                continue;

            if (BData.GetRoom(tAreaList[i].scRoom.eRoom).eRoomType == RoomType.eShrine)
                continue;

            // A selected room gets a green marker. Others get red markers, which are shown only
            // while fewer than 2 are selected, so the map stops offering choices once the pair is
            // complete.
            if (dictSelectRoomExchange.ContainsKey(tAreaList[i].uAreaUID))
            {
                tAreaList[i].goBuildChk.SetActive(true);
                tAreaList[i].srBuildChk.color = new Color(0, 0.3f, 0.13f);
            }
            else
            {
                tAreaList[i].srBuildChk.color = new Color(0.44f, 0, 0);
                if (dictSelectRoomExchange.Count < 2)
                {
                    tAreaList[i].goBuildChk.SetActive(true);
                }
                else
                {
                    tAreaList[i].goBuildChk.SetActive(false);
                }
            }
        }


        // The exchange can start only once exactly two rooms are chosen; SelectExchangeRoom
        // refuses a third.
        goExchangeRoom.SetActive(dictSelectRoomExchange.Count >= 2);
    }

    public void SelectExchangeRoom(long uID)
    {
        if (dictSelectRoomExchange.Count >= 2)
        {
            UIMgr.SetMsg(BData.GetStrings("UI0303"), true, false, string.Empty);
            return;
        }

        // Only previews the room in the left card and keeps it pending. Nothing joins the
        // selection until SaveExchangeRoom confirms.
        dataTempSelectExchnRoom = GC.GetPlayerAreaData(uID);
        SettingLeftCard(ItemType.eRoom, dataTempSelectExchnRoom);

        goSaveExchangeRoom.SetActive(true);
    }

    public void SaveExchangeRoom()
    {
        goSaveExchangeRoom.SetActive(false);
        // Needs SelectExchangeRoom to run first, since it reads the pending room and then clears
        // it. The selection stores a copy keyed by UID, and Dictionary.Add throws if that UID is
        // already selected.
        dictSelectRoomExchange.Add(dataTempSelectExchnRoom.uID, dataTempSelectExchnRoom.copy);
        dataTempSelectExchnRoom = null;
        itemLeftCard.gameObject.SetActive(false);
        RefreshRoomExchange();
    }

    public void RemoveExchangeRoom(ScrollItemPlayerRoom item)
    {
        // Removing a room that is not selected does nothing except redraw.
        if (dictSelectRoomExchange.ContainsKey(item.data.uID))
            dictSelectRoomExchange.Remove(item.data.uID);

        RefreshRoomExchange();
    }

    public void StartExchangeRoom()
    {
        goExchangeRoom.SetActive(false);

        // The copies stored at selection time go to GC.ExchangeRoom, and their UIDs are queued for
        // the placement particle effect on the redrawn dungeon.
        List<PlayerAreaData> tPADList = new List<PlayerAreaData>(dictSelectRoomExchange.Values);

        List<PlayerAreaData> tList = new List<PlayerAreaData>();
        tList.AddRange(tPADList);

        GC.ExchangeRoom(tList);

        for (int i = 0; i < tPADList.Count; i++)
        {
            listBatchParticleArea.Add(tPADList[i].uID);
        }

        RefreshDungeon(false);

        // The flag sends the flow on to monster setup. Both the room/monster view coroutine and
        // the NextScene call wait 1.5 seconds.
        GC.bDungeonSetToMonSet = true;
        StartCoroutine(ViewBatchRoomMonster(false, 1.5f));

        WaitAndActionEnter(1.5f, "NextScene", null, true);
    }
    #endregion
    /// <summary>
    /// hero upgrade card effect
    /// </summary>
    /// 

    #region hero upgrade card effect
    public void SetHeroUpgradeCard(Unit unit)
    {
        List<HeroUpgradeKey> tList;

        // Applies the player's hero-upgrade cards to a unit as it is set up. Heroes get
        // immunities, flat buffs, buffs scaled by max HP and by day count, and status buffs;
        // monsters get flat and HP-scaled buffs; any other unit gets nothing.
        if (unit.isHero)
        {
            tList = GC.GetPlayerHeroUpgradeCardByCmd(HeroUpgradeCmd.eUpgHeroImmune);
            for (int i = 0; i < tList.Count; i++)
            {
                unit.AddImmune(BData.GetHeroUpgradeData(tList[i]).eBuffkey);
            }

            tList = GC.GetPlayerHeroUpgradeCardByCmd(HeroUpgradeCmd.eUpgHeroGiveBuff);
            for (int i = 0; i < tList.Count; i++)
            {
                unit.AddBuff(BData.GetHeroUpgradeData(tList[i]).eBuffkey, (long)BData.GetHeroUpgradeData(tList[i]).fValue);
            }

            tList = GC.GetPlayerHeroUpgradeCardByCmd(HeroUpgradeCmd.eUpgHeroBuffByHP);
            for (int i = 0; i < tList.Count; i++)
            {
                // Scaled amounts are truncated by the cast to long. For example, max HP 1200 with
                // a value of 0.05 gives a buff of 60.
                unit.AddBuff(BData.GetHeroUpgradeData(tList[i]).eBuffkey, (long)(unit.fFixMaxHP * BData.GetHeroUpgradeData(tList[i]).fValue), true);
            }

            tList = GC.GetPlayerHeroUpgradeCardByCmd(HeroUpgradeCmd.eUpgHeroBuffByDay);
            for (int i = 0; i < tList.Count; i++)
            {
                unit.AddBuff(BData.GetHeroUpgradeData(tList[i]).eBuffkey, (long)(GC.nRefDay * BData.GetHeroUpgradeData(tList[i]).fValue), true);
            }

            tList = GC.GetPlayerHeroUpgradeCardByCmd(HeroUpgradeCmd.eUpgHeroStatus);
            for (int i = 0; i < tList.Count; i++)
            {
                unit.AddBuff(BData.GetHeroUpgradeData(tList[i]).eBuffkey, (long)BData.GetHeroUpgradeData(tList[i]).fValue);
            }
        }
        else
        {
            //몬스터
            if (unit.isMonster)
            {
                tList = GC.GetPlayerHeroUpgradeCardByCmd(HeroUpgradeCmd.eUpgMonGiveBuff);
                for (int i = 0; i < tList.Count; i++)
                {
                    unit.AddBuff(BData.GetHeroUpgradeData(tList[i]).eBuffkey, (long)BData.GetHeroUpgradeData(tList[i]).fValue);
                }

                tList = GC.GetPlayerHeroUpgradeCardByCmd(HeroUpgradeCmd.eUpgMonBuffByHP);
                for (int i = 0; i < tList.Count; i++)
                {
                    unit.AddBuff(BData.GetHeroUpgradeData(tList[i]).eBuffkey, (long)(unit.fFixMaxHP * BData.GetHeroUpgradeData(tList[i]).fValue));
                }
            }
        }
    }
    #endregion
    /// <summary>
    /// mb buff
    /// </summary>
    /// 

    #region mb buff
    public void RefreshMWBuff()
    {
        // Without a demon-lord unit there is nothing to draw. Otherwise all buff icons are hidden
        // and then refilled from the unit's buff list, with stacks and the currently selected buff
        // passed to Refresh.
        if (null == MWUnit)
            return;

        for (int i = 0; i < listMWBuff.Count; i++)
        {
            listMWBuff[i].gameObject.SetActive(false);
        }

        for (int j = 0; j < MWUnit.listUnitBuff.Count; ++j)
        {
            if (listMWBuff.Count < j)//처음으로 생성한건지?
            {
                listMWBuff[j].Refresh(MWUnit.listUnitBuff[j], MWUnit.GetBuffStack(MWUnit.listUnitBuff[j]), null != itemSelectBuff && itemSelectBuff.eKey == MWUnit.listUnitBuff[j]);
            }
            else
            {
                itemMWBuff.Refresh(MWUnit.listUnitBuff[j], MWUnit.GetBuffStack(MWUnit.listUnitBuff[j]), false);
            }
        }
    }

    public void SelectMWBuff(ScrollItemPlayerBuff item)
    {
        // Highlights the tapped buff, shows its name and description in the tooltip, and remembers
        // it as selected for RefreshMWBuff.
        item.imgPick.gameObject.SetActive(true);

        itemBuffDesc.InitTooltipItem(BData.GetBuff(item.eKey).strName, GC.GetBuffDesc(item.eKey));

        itemSelectBuff = item;
    }
    public void ShowBuffText(BuffKey eKey, int nCnt, int nTotal, Unit unit)
    {
        // Floating buff text is shown only when the player option allows it, and never for
        // eHardSkin. nCnt > 0 is passed on as a flag.
        if (false == GC.option.bShowBuffText)
            return;

        if (BuffKey.eHardSkin == eKey)
            return;

        nextBuffText.SetBuffText(eKey, nCnt > 0, nTotal, unit.transform.position);
    }
    #endregion
    /// <summary>
    /// attack to area
    /// </summary>
    /// 

    #region attack to area butterfly effect
    public void DealDamageToArea(bool isHero, long uAreaID, float fDmg, bool bBookDeadManCity = false)
    {
        // Works on a copy of the area's units for the given side. Null and dead units are skipped,
        // and each remaining unit takes fDmg after its own CalcTakeDamage.
        List<Unit> tUnitList = new List<Unit>();
        tUnitList.AddRange(GetUnitInArea(uAreaID, isHero));

        for (int i = 0; i < tUnitList.Count; i++)
        {
            if (null == tUnitList[i])
                continue;

            if (tUnitList[i].isDead)
                continue;

            tUnitList[i].SetDamage(tUnitList[i].CalcTakeDamage(fDmg, SkillKey.eNone));

            // The optional book effect applies only to heroes in the area, even though every
            // living unit is damaged.
            if (tUnitList[i].isHero && bBookDeadManCity)
                tUnitList[i].AddBuff(BookKey.eDeadManCity);
        }
    }

    public void GiveBuffToArea(bool isHero, long uAreaID, BuffKey eID, long nBuff)
    {
        // Same filtering as DealDamageToArea: the given buff amount goes only to non-null, living
        // units of the given side in the area.
        List<Unit> tUnitList = new List<Unit>();
        tUnitList.AddRange(GetUnitInArea(uAreaID, isHero));

        for (int i = 0; i < tUnitList.Count; i++)
        {
            if (null == tUnitList[i])
                continue;

            if (tUnitList[i].isDead)
                continue;

            tUnitList[i].AddBuff(eID, nBuff);
        }
    }
    #endregion
    /// <summary>
    /// room upgrade
    /// </summary>
    /// 

    #region room upgrade
    public void SelectRoomUpgrade(long uID)
    {
        // Resets every area marker to red first, so only the chosen room can end up green.
        PlayerAreaData data = GC.GetPlayerAreaData(uID);

        List<Area> tAreaList = new List<Area>(dictArea.Values);
        for (int i = 0; i < tAreaList.Count; i++)
        {
            tAreaList[i].srBuildChk.color = new Color(0.44f, 0, 0);
        }

        // Empty, shrine or non-upgradable rooms clear both preview cards, hide the confirm button
        // and are still recorded as the selected item.
        if (data.eRoomID == RoomKey.eNone || RoomKey.eNone == data.eRoomID || BData.GetRoom(data.eRoomID).eRoomType == RoomType.eShrine || data.isUpgradable == false)
        {
            SettingLeftCard(ItemType.eRoom);
            SettingRightCard(ItemType.eRoom);
            SetSelectItem(ItemType.eUID, data.uID, true);
            goRoomUpgradeConfirm.SetActive(false);
            return;
        }

        if (dictArea.ContainsKey(uID))
            dictArea[uID].srBuildChk.color = new Color(0, 0.3f, 0.13f);

        SetSelectItem(ItemType.eUID, data.uID, false);

        SettingLeftCard(ItemType.eRoom, data);
        // The right card shows the upgrade result by upgrading a copy, so the real room is not
        // changed until StartRoomUpgrade.
        PlayerAreaData tPAD = data.copy;
        GC.UpgradePlayerAreaRoom(tPAD);
        SettingRightCard(ItemType.eRoom, tPAD);
        goRoomUpgradeConfirm.SetActive(true);
    }

    public void StartRoomUpgrade()
    {
        SettingLeftCard(ItemType.eRoom);
        SettingRightCard(ItemType.eRoom);

        // objSeleItem must hold the room UID as a boxed long, which SelectRoomUpgrade records.
        // Without it, only the confirm button is hidden.
        if (null == objSeleItem)
        {
            goRoomUpgradeConfirm.SetActive(false);
            return;
        }

        GC.UpgradePlayerAreaRoom(GC.GetPlayerAreaData((long)objSeleItem));

        ShowUpgradeRoom(GC.GetPlayerAreaData((long)objSeleItem));

        WaitAndSettingUIUnder(0, 0.25f, 2, 1, true, UIActionType.eNone);
    }
    #endregion
    /// <summary>
    /// equipment sale
    /// </summary>
    /// 

    #region equipment sale
    public void InitMonsterSale()
    {
        for (int i = 0; i < listMonsterSaleItem.Count; i++)
        {
            listMonsterSaleItem[i].gameObject.SetActive(false);
        }

        List<long> v = null;
        // The sort manager's UID list is built once and reused on later calls. It is sorted in
        // place and then paged, and only UIDs that still resolve to a monster get a card.
        if (null == mgrSortMonsterSale.objItems)
        {
            mgrSortMonsterSale.objItems = GC.GetPlayerMonsterListByUID(true);
        }

        v = (List<long>)mgrSortMonsterSale.objItems;

        mgrSortMonsterSale.Sort(v, ItemType.ePlayerMonster);

        List<long> tPaging = mgrPageMonsterSale.Paging(v);
        for (int i = 0; i < tPaging.Count; i++)
        {
            PlayerMonsterData pmd = GC.GetPlayerMonster(tPaging[i]);
            if (null == pmd)
                continue;

            ScrollItemActionStore tTarget = nextMonsterSaleItem;
            tTarget.InitMonsterSale(pmd);
            // A card shows as picked when its UID is already in the sale list, so selections
            // survive paging and re-sorting.
            tTarget.itemCard.isClick = listSaleMonsterUID.Contains(pmd.uID);
        }

        RefreshSaleMosnterPrice();
    }


    public void InitEquipmentSale()
    {
        for (int i = 0; i < listEquipmentSaleItem.Count; i++)
        {
            listEquipmentSaleItem[i].gameObject.SetActive(false);
        }

        // Copies the cached list so that the -100 inserted below never ends up in the sort
        // manager's cached list.
        List<long> v = new List<long>();
        if (null == mgrSortEquipmentSale.objItems)
        {
            mgrSortEquipmentSale.objItems = GC.GetPlayerMonsterListByUID(true);
        }

        v.AddRange((List<long>)mgrSortEquipmentSale.objItems);

        mgrSortEquipmentSale.Sort(v, ItemType.ePlayerMonster);

        // -100 is a marker UID for the demon lord's own data. It is placed first, after sorting,
        // and only when the demon lord holds new equipment.
        if (GC.current.dataMW.listNewEquipment.Count > 0)
            v.Insert(0, -100);

        List<long> tPaging = mgrPageEquipmentSale.Paging(v);
        for (int i = 0; i < tPaging.Count; i++)
        {
            PlayerMonsterData pmd = tPaging[i] == -100 ? GC.current.dataMW : GC.GetPlayerMonster(tPaging[i]);
            // Only monsters carrying new equipment are listed. Each card stands for the first
            // piece in its listNewEquipment.
            if (null == pmd || pmd.listNewEquipment.Count == 0)
                continue;

            ScrollItemActionStore tTarget = nextEquipmentSaleItem;
            tTarget.InitEquipmentSale(pmd);
            tTarget.itemCard.isClick = listSaleEquipmentUID.Contains(pmd);
        }

        RefreshSaleEquipmentPrice();
    }

    public void BackEquipmentSale()
    {
        eNowSceneTypeSub = CALMENO.SceneType.eNone;
        NextScene(true);
    }

    public void OnEquipmentSale()
    {
        if (listSaleEquipmentUID.Count == 0)
            return;

        // Collects the first new equipment piece of each chosen owner before GC.EquipmentSale
        // runs, for the removal animation, and notes whether the demon lord was among them.
        bool mw = false;
        List<PlayerEquipmentData> tList = new List<PlayerEquipmentData>();
        for (int i = 0; i < listSaleEquipmentUID.Count; i++)
        {
            tList.Add(listSaleEquipmentUID[i].listNewEquipment[0]);
            if (mw == false)
                mw = listSaleEquipmentUID[i] == GC.current.dataMW;
        }

        int nPrice = GC.EquipmentSale(listSaleEquipmentUID);

        // The popup with the card and gold animations opens only when the sale returned a positive
        // price.
        if (nPrice > 0)
        {
            PopupCardAnimation tPopup = (PopupCardAnimation)UIMgr.AddPage("PopupCardAnimation");
            tPopup.StartRemoveEquipmentCardAni(tList);
            tPopup.StartGetGoodsAni(ItemType.eGold, nPrice);
            tPopup.ExitPopup(4);
        }

        // Selling the demon lord's equipment changes its stats, so they are recomputed and the top
        // HP display is redrawn.
        if (mw && MWUnit != null)
        {
            obj.MWUnit.GetStat();
            obj.RefreshTopMWHP();
        }

        SettingUI(UIActionType.eEquipmentSale, true, string.Empty);

        SaveData();
    }
    #endregion
    /// <summary>
    /// monster sale
    /// </summary>
    /// 

    #region monster sale
    public void RefreshSaleMosnterPrice()
    {
        // Sums the sale price of every selected monster. A total of 0 shows a string from BData;
        // otherwise the total is formatted with group separators, for example 12500 becomes
        // "12,500G" in an English culture.
        int nPrice = 0;
        for (int i = 0; i < listSaleMonsterUID.Count; i++)
        {
            nPrice += GC.GetMonsterSalePrice(GC.GetPlayerMonster(listSaleMonsterUID[i]));
        }

        if (nPrice == 0)
            textMonsterSaleBtn.text = BData.GetStrings("UI0329");
        else
            textMonsterSaleBtn.text = nPrice.ToString("N0") + "G";
    }

    public void RefreshSaleEquipmentPrice()
    {
        // Owners with no new equipment are skipped, and only the first piece of each owner is
        // priced, which matches what OnEquipmentSale sells.
        int nPrice = 0;
        for (int i = 0; i < listSaleEquipmentUID.Count; i++)
        {
            List<PlayerEquipmentData> tList = listSaleEquipmentUID[i].listNewEquipment;
            if (tList.Count == 0)
                continue;

            nPrice += GC.GetEquipmentSalePrice(tList[0]);
        }

        if (nPrice == 0)
            textEquipmentSaleBtn.text = BData.GetStrings("UI0329");
        else
            textEquipmentSaleBtn.text = nPrice.ToString("N0") + "G";
    }

    public void AddSaleEquipment(PlayerMonsterData UID)
    {
        // Adding ignores duplicates, and removing an owner that is not in the list only redraws.
        // Both update the price label.
        if (listSaleEquipmentUID.Contains(UID) == false)
            listSaleEquipmentUID.Add(UID);

        RefreshSaleEquipmentPrice();
    }

    public void RemoveSaleEquipment(PlayerMonsterData UID)
    {
        if (listSaleEquipmentUID.Contains(UID))
            listSaleEquipmentUID.Remove(UID);

        RefreshSaleEquipmentPrice();
    }

    public void AddSaleMonster(long UID)
    {
        // Same rules as the equipment list, keyed by monster UID.
        if (listSaleMonsterUID.Contains(UID) == false)
            listSaleMonsterUID.Add(UID);

        RefreshSaleMosnterPrice();
    }

    public void RemoveSaleMonster(long UID)
    {
        if (listSaleMonsterUID.Contains(UID))
            listSaleMonsterUID.Remove(UID);

        RefreshSaleMosnterPrice();
    }

    public void MonsterSale()
    {
        if (listSaleMonsterUID.Count == 0)
            return;

        // Copies of the monsters are taken before GC.MonsterSale runs, so the removal animation
        // has data to draw from; each UID must still resolve, because the result is dereferenced.
        List<PlayerMonsterData> tList = new List<PlayerMonsterData>();
        for (int i = 0; i < listSaleMonsterUID.Count; i++)
        {
            tList.Add(GC.GetPlayerMonster(listSaleMonsterUID[i]).copy);
        }

        int nPrice = GC.MonsterSale(listSaleMonsterUID);

        if (nPrice > 0)
        {
            PopupCardAnimation tPopup = (PopupCardAnimation)UIMgr.AddPage("PopupCardAnimation");
            tPopup.StartRemoveCardAni(tList);
            tPopup.StartGetGoodsAni(CALMENO.ItemType.eGold, nPrice);
            tPopup.ExitPopup(4);
        }

        // After the sale, the placed monsters are redrawn, the sale screen is refreshed and the
        // game is saved.
        RefreshBatchMonster();

        SettingUI(UIActionType.eMonsterSale, true, string.Empty);
        SaveData();
    }
    #endregion
    /// <summary>
    /// free select item
    /// </summary>
    /// 

    #region 
    public void OnFreeSelectItem(DicKinds eType)
    {
        // Opens the free-pick screen and clears any earlier pick. Monsters are sorted by HP and
        // rooms and equipment by grade; any other kind keeps the previous sort type and sets no
        // top description.
        SettingUI(UIActionType.eFreeSelectItem, true, string.Empty);

        itemSelectFreeItem = null;
        eFreeSelectKind = eType;

        switch (eType)
        {
            case DicKinds.eMonster:
                {
                    eFreeSelectSortType = SortType.eHP;
                    SetTopDesc(true, BData.GetStrings("UI0257"));
                }
                break;
            case DicKinds.eRoom:
                {
                    eFreeSelectSortType = SortType.eGrade;
                    SetTopDesc(true, BData.GetStrings("UI0258"));
                }
                break;
            case DicKinds.eEquipment:
                {
                    eFreeSelectSortType = SortType.eGrade;
                    SetTopDesc(true, BData.GetStrings("UI0334"));
                }
                break;
            default:
                break;
        }

        RefreshFreeSelectItemList(eType);
    }
    #endregion
}
