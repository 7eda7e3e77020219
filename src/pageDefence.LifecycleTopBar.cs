/*
 * Runs the defence page's startup, per-frame loop, top-bar display and monster placement. Awake
 * fills localized labels, the quest list and the battle-speed choices. Start uses
 * GC.eDungeonUIType to open the start-option pick, resume the last action or show the current UI,
 * then replays queued messages. Update redraws the top bar when bRefreshTopbar is set and, during
 * battle, spawns heroes on a randomized timer. Messages go to listWaitOpening when a box is free,
 * or to GC.listWaitMessage when none is, and MessageOpeningDelay opens them one at a time;
 * RefreshBatchMonster rebuilds placed units and sets bRefreshTopbar so the next Update redraws the
 * top bar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using CALMENO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public partial class pageDefence : UIMgr
{
    /// <summary>
    /// Setting the speed also sets Time.timeScale, so it changes every scaled timer in the game,
    /// including Time.deltaTime and WaitForSeconds. A value of 0 freezes them, which stalls the
    /// hero spawn timer in Update and the message coroutines below.
    /// </summary>
    private float fBattleSpeed
    {
        get
        {
            return this.fBattleSpeedValue;
        }
        set
        {
            this.fBattleSpeedValue = value;
            Time.timeScale = this.fBattleSpeedValue;
            // The label is "x" plus the raw float, so 0.5 shows as "x0.5" and 2 shows as "x2".
            this.AttachTxt.text = "x" + this.fBattleSpeedValue;
        }
    }

    /// <summary>
    /// Update and MessageOpeningDelay check this, so input handling, battle ticking and message
    /// pacing only run while this page holds UIMgr.focused.
    /// </summary>
    public bool isFocusedMain
    {
        get
        {
            return UIMgr.focused == this;
        }
    }

    /// <summary>
    /// Two per difficulty level plus one per started ten days, rounded up. For example, difficulty
    /// 3 on day 15 gives 6 + ceil(1.5) = 8, and day 0 adds nothing.
    /// </summary>
    public int nPortalCnt
    {
        get
        {
            return GC.nDifficult * 2 + Mathf.CeilToInt((int)GC.nRefDay * 0.1f);
        }
    }

    /// <summary>
    /// Pooled getter: reuses the first card that is inactive in the hierarchy, otherwise clones
    /// listShowCard[0], so the list must hold at least one template card. Each call resets the card
    /// to a centred, unrotated, unscaled, fully opaque, non-clickable state and activates it.
    /// </summary>
    public ScrollItemCard NextShowCard
    {
        get
        {
            ScrollItemCard scrollItemCard = null;
            for (int i = 0; i < this.listShowCard.Count; i++)
            {
                // activeInHierarchy also reads false when a parent is inactive, so with a hidden
                // parent the first card in the list counts as free.
                if (!this.listShowCard[i].gameObject.activeInHierarchy)
                {
                    scrollItemCard = this.listShowCard[i];
                    break;
                }
            }
            if (scrollItemCard == null)
            {
                // The clone is added to the pool, so later calls can reuse it once it is
                // deactivated.
                GameObject goClone = UnityEngine.Object.Instantiate<GameObject>(this.listShowCard[0].gameObject);
                scrollItemCard = goClone.GetComponent<ScrollItemCard>();
                this.listShowCard.Add(scrollItemCard);
            }
            RectTransform rectTransform = scrollItemCard.transform as RectTransform;
            // worldPositionStays is false, so the anchor, pivot and position resets below are
            // applied in the parent's local space.
            rectTransform.SetParent(this.listShowCard[0].transform.parent, false);
            rectTransform.anchorMax = Vector2.one * 0.5f;
            rectTransform.anchorMin = Vector2.one * 0.5f;
            rectTransform.pivot = Vector2.one * 0.5f;
            rectTransform.anchoredPosition = Vector2.zero;
            rectTransform.localRotation = Quaternion.Euler(0f, 0f, 0f);
            rectTransform.localScale = Vector3.one;
            // Alpha is reset because a reused card may still carry the fade value from its last
            // showing.
            CanvasGroup cgCard = scrollItemCard.gameObject.GetComponent<CanvasGroup>();
            if (cgCard != null)
            {
                cgCard.alpha = 1f;
            }
            // Both buttons are disabled so a card shown through this path cannot be clicked.
            scrollItemCard.btnCard.enabled = false;
            // The equipment button is looked up lazily from imgMonEquipment and cached on the
            // card, so GetComponent runs only on the first use.
            if (scrollItemCard.btnMonEquipment == null)
            {
                scrollItemCard.btnMonEquipment = scrollItemCard.imgMonEquipment.GetComponent<Button>();
            }
            scrollItemCard.btnMonEquipment.enabled = false;
            scrollItemCard.gameObject.SetActive(true);
            return scrollItemCard;
        }
    }

    /// <summary>
    /// Same pooling and reset as NextShowCard, but for goods images: it reuses an inactive image or
    /// clones listShowGoods[0].
    /// </summary>
    public Image NextShowGoods
    {
        get
        {
            Image image = null;
            for (int i = 0; i < this.listShowGoods.Count; i++)
            {
                if (!this.listShowGoods[i].gameObject.activeInHierarchy)
                {
                    image = this.listShowGoods[i];
                    break;
                }
            }
            if (image == null)
            {
                GameObject goClone = UnityEngine.Object.Instantiate<GameObject>(this.listShowGoods[0].gameObject);
                image = goClone.GetComponent<Image>();
                this.listShowGoods.Add(image);
            }
            RectTransform rectTransform = image.transform as RectTransform;
            // Goods are parented under the card template's parent, so this needs a non-empty
            // listShowCard as well as listShowGoods.
            rectTransform.SetParent(this.listShowCard[0].transform.parent, false);
            rectTransform.anchorMax = Vector2.one * 0.5f;
            rectTransform.anchorMin = Vector2.one * 0.5f;
            rectTransform.pivot = Vector2.one * 0.5f;
            rectTransform.anchoredPosition = Vector2.zero;
            rectTransform.localRotation = Quaternion.Euler(0f, 0f, 0f);
            rectTransform.localScale = Vector3.one;
            image.gameObject.SetActive(true);
            return image;
        }
    }

    /// <summary>
    /// Prepares data and static text before Start runs. Start relies on listAttackSpd, the
    /// localized labels and the hidden message boxes set up here.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // Stores this page in obj before the data refresh calls below run.
        obj = this;
        this.listQuest.Clear();
        // Takes a snapshot of every quest definition; RefreshTopBar walks this list to
        // auto-complete finished quests.
        this.listQuest.AddRange(BData.dictQuest.Values);
        BData.ResetMWUnlockItem();
        BData.RefreshGameData();
        GC.RefreshAbsent();
        GC.RefreshHeroUpgrade();
        // Fixed card size in UI units (294 by 420).
        this.fCardWidth = 294f;
        this.fCardHeight = 420f;
        // Hides every pooled card so NextShowCard sees them all as free.
        if (this.listShowCard != null)
        {
            for (int i = 0; i < this.listShowCard.Count; i++)
            {
                this.listShowCard[i].gameObject.SetActive(false);
            }
        }
        this.textDarkDealerMainNext.text = BData.GetStrings("UI0100");
        this.textCardSkip.text = BData.GetStrings("UI0100");
        this.textCardSelect.text = BData.GetStrings("UI0101");
        this.txtBack.text = BData.GetStrings("UI0203");
        this.txtActionStoreSelect.text = BData.GetStrings("UI0064");
        this.txtStoreBuy.text = BData.GetStrings("UI0100");
        this.textPlayerCardListNext.text = BData.GetStrings("UI0100");
        this.textPlayerCardListSkip.text = BData.GetStrings("UI0203");
        this.textPlayerCardListSelect.text = BData.GetStrings("UI0101");
        this.textMWComposeBack.text = BData.GetStrings("UI0203");
        this.textMWComposeConfirm.text = BData.GetStrings("UI0101");
        this.textMWComposeNext.text = BData.GetStrings("UI0100");
        this.textRoomSpecialModiListTitle.text = "- " + BData.GetStrings("UI0185") + " -";
        this.textRoomSpecialModiListNext.text = BData.GetStrings("UI0203");
        this.textRoomSpecialModiListSelect.text = BData.GetStrings("UI0207");
        this.textMonsterSpecialModiListTitle.text = "- " + BData.GetStrings("UI0219") + " -";
        this.textMonsterSpecialModiListNext.text = BData.GetStrings("UI0203");
        this.textMonsterSpecialModiListSelect.text = BData.GetStrings("UI0222");
        this.textBattleResultNext.text = BData.GetStrings("UI0100");
        this.textAutoBatch.text = BData.GetStrings("UI0209");
        this.textReBatch.text = BData.GetStrings("UI0208");
        this.textChoiceConfirm.text = BData.GetStrings("UI0101");
        this.textSkillCng.text = BData.GetStrings("UI0160");
        this.textAutoAtkDesc.text = BData.GetStrings("UI0259");
        this.txtMonsterComposeConfirm.text = BData.GetStrings("UI0101");
        this.txtMonsterComposeBack.text = BData.GetStrings("UI0100");
        this.textSkillCngBack.text = BData.GetStrings("UI0203");
        this.textSaveExchangeRoom.text = BData.GetStrings("UI0101");
        this.textExchangeRoom.text = BData.GetStrings("UI0304");
        this.textChoiceBack.text = BData.GetStrings("UI0203");
        this.textExchangeBack.text = BData.GetStrings("UI0203");
        this.textHeroUpgradeConfirm.text = BData.GetStrings("UI0101");
        this.textRoomUpgradeBack.text = BData.GetStrings("UI0203");
        this.textRoomUpgradeConfirm.text = BData.GetStrings("UI0101");
        this.textMonsterSaleBtn.text = BData.GetStrings("UI0329");
        this.textMonsterSaleBack.text = BData.GetStrings("UI0203");
        this.textEquipmentSaleBtn.text = BData.GetStrings("UI0329");
        this.textEquipmentSaleBack.text = BData.GetStrings("UI0203");
        this.textFreeSelectAdd.text = BData.GetStrings("UI0332");
        this.textFreeSelectClose.text = BData.GetStrings("UI0333");
        this.textBattleResultMon.text = BData.GetStrings("ui_levelup_mon");
        this.textBattleResultRoom.text = BData.GetStrings("ui_levelup_room");
        this.textBattleResultRelicGet.text = BData.GetStrings("UI0332");
        this.textBattleResultRelicGiveUp.text = BData.GetStrings("UI0142");
        this.txtBattleResultTitle.text = BData.GetStrings("UI0018");
        this.textBackTorture.text = BData.GetStrings("UI0203");
        this.textNextTorture.text = BData.GetStrings("UI0161");
        this.textStartTorture.text = BData.GetStrings("UI0086");
        this.textDarkDealerSelect.text = BData.GetStrings("UI0101");
        this.textDarkDealerBack.text = BData.GetStrings("UI0203");
        this.textEquipChangeNext.text = BData.GetStrings("UI0100");
        this.textEquipChangeSelect.text = BData.GetStrings("UI0304");
        // Records the gold label's starting anchored position.
        this.vGoldTextPos = this.textGoldText.transform.GetComponent<RectTransform>().anchoredPosition;
        this.SetOptionValue();
        this.goEndBossBattle.SetActive(false);
        // The speed choices are kept in order: 0.5, 1 and 2, then 3 only when the rebirth-store
        // item is bought, then 0 last. Without the item the list is [0.5, 1, 2, 0].
        this.listAttackSpd = new List<float>();
        this.listAttackSpd.Add(0.5f);
        this.listAttackSpd.Add(1f);
        this.listAttackSpd.Add(2f);
        if (GC.CheckBuyRebirthStoreItem(ValueKey.eBattleSpeedx3))
        {
            this.listAttackSpd.Add(3f);
        }
        this.listAttackSpd.Add(0f);
        // Hides all message boxes so the first SetMessageBox call finds free boxes.
        this.AllMessageBoxOff();
        this.textTopDungeonInfoDiffDesc.text = GC.GetDifficultName(GC.nDifficult, true, true);
        this.imgTopDunGeonInfoDiffIcon.sprite = GC.GetDifficultIcon(BData.GetDifficultData(GC.nDifficult).eType);
    }

    /// <summary>
    /// Order matters here: the top bar and minimap are filled before any UI state is opened. The
    /// start-option branch returns early, so it skips the message replay and leaves GC.bLoadDefence
    /// unchanged.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        this.SetDay(false);
        this.RefreshTopBar();
        this.SettingActionMiniMap();
        // New-run path: the action card tree is shown first, and the start-option panel is then
        // layered over it.
        if (GC.eDungeonUIType == UIActionType.eStartOption)
        {
            this.actionTreeCanvas.InitActionTree(true);
            this.SettingUI(UIActionType.eActionCardTree, true, string.Empty);
            this.SettingUI(UIActionType.eStartOption, true, string.Empty);
            List<StartOptionData> list = new List<StartOptionData>();
            // Draws three distinct options by rejection: each draw repeats until it is not already
            // in the list. The random pool must therefore contain at least three distinct
            // StartOptionData values.
            for (int i = 0; i < 3; i++)
            {
                StartOptionData item;
                do
                {
                    item = BData.eRandomStartOption;
                } while (list.Contains(item));
                list.Add(item);
            }
            this.InitStartOptionEvnet(list);
            GC.current.bBossKill = false;
            return;
        }
        else if (GC.eDungeonUIType.Equals(UIActionType.eActionCardTree))
        {
            this.actionTreeCanvas.InitActionTree(true);
        }
        else
        {
            // Only for UI types other than the two above: shows the game-over score with thousands
            // separators, for example 12345 becomes "12,345 pt".
            this.textTopDUngeonInfoScore.text = GC.uGameOverPT.ToString("N0") + "<color=orange> pt</color>";
        }

        // Takes the fresh-entry path when the page was already loaded this session or when no last
        // action point is saved. Otherwise it resumes the saved action.
        if (GC.bLoadDefence || GC.current.arrLastActionPoint == null)
        {
            // The succession popup is skipped in challenge mode and when there are no inherited
            // rooms or monsters.
            if (GC.current.eBattleMode != BattleMode.eChallenge && (GC.listSuccRoom.Count > 0 || GC.listSuccMonster.Count > 0))
            {
                UIMgr.AddPage("PopupSuccession");
            }
            // The start-relic notice shows once. Clearing bNewGame stops it from repeating on
            // later loads.
            if (GC.bNewGame && GC.CheckBuyRebirthStoreItem(ValueKey.eStartRelic))
            {
                UIMgr.SetMsg(BData.GetStrings("UI0267"), true, false, string.Empty);
                UIMgr.PlaySoundOneShot("PowerUp68_getReward");
                GC.bNewGame = false;
            }
            this.SettingUI(GC.eDungeonUIType, true, string.Empty);
        }
        else
        {
            TaskKey taskCard = GC.GetTaskCard(GC.current.arrLastActionPoint[0, 0], GC.current.arrLastActionPoint[0, 1]);
            // Battle tasks, including events saved as eBattle, resume through LoadActionBattle;
            // every other task resumes as a card action.
            if (taskCard == TaskKey.eGeneralBattle || taskCard == TaskKey.eSpecialBattle || taskCard == TaskKey.eBossBattle || (taskCard == TaskKey.eEvent && GC.current.eLastActionEventKey == EventKey.eBattle))
            {
                this.LoadActionBattle(taskCard, false, 1f, 1f);
            }
            else
            {
                this.LoadActionCard(taskCard, 0f, 0f);
            }
        }
        // Set after the branch above, so later Start calls this session take the fresh-entry path.
        GC.bLoadDefence = true;
        // Works on a copy because SetMessageBox can add the same message back to
        // GC.listWaitMessage when no box is free. Iterating the live list would then modify it
        // mid-loop.
        if (GC.listWaitMessage.Count > 0)
        {
            List<MessageContent> listMessage = new List<MessageContent>();
            listMessage.AddRange(GC.listWaitMessage);
            for (int j = 0; j < listMessage.Count; j++)
            {
                MessageContent messageContent = listMessage[j];
                ItemType eType = messageContent.eType;
                string strName = messageContent.strName;
                string strMessageType = messageContent.strMessageType;
                // Each message is removed before being resent, so one that still finds no box ends
                // up queued exactly once.
                GC.listWaitMessage.Remove(messageContent);
                this.SetMessageBox(eType, strName, strMessageType);
            }
        }
    }

    /// <summary>
    /// The top-bar refresh runs even without focus. Everything after the focus check runs only
    /// while this page is focused, and the battle section also needs goUIBattle active and a living
    /// MWUnit.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        if (this.bRefreshTopbar)
        {
            this.RefreshTopBar();
            this.bRefreshTopbar = false;
        }
        if (!this.isFocusedMain)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
        {
            this.OnClickOptionMenu();
        }
        // A click during the relic-get animation skips it: the coroutine stops and
        // WaitAndSettingUIUnder runs with zero delays. The relic item is hidden even when no
        // coroutine is stored.
        if (this.bGetRelicAni && Input.GetMouseButtonDown(0))
        {
            if (this.crGetRelicAni != null)
            {
                base.StopCoroutine(this.crGetRelicAni);
                this.WaitAndSettingUIUnder(0f, 0f, 0f, 0f, true, UIActionType.eNone);
                this.bGetRelicAni = false;
            }
            this.itemGetRelic.gameObject.SetActive(false);
        }
        // From here on, only live battle frames continue.
        if (!GC.eDungeonUIType.Equals(UIActionType.eBattle) || !this.goUIBattle.activeSelf)
        {
            return;
        }
        if (this.MWUnit != null && this.MWUnit.isDead)
        {
            return;
        }
        // Heroes in listTempCreateHero spawn one per interval. The timer adds scaled deltaTime and
        // fires at fHeroCreateCycle times a factor drawn from 0.4 to 1.6.
        if (this.nCreateHeroListIdx < this.listTempCreateHero.Count)
        {
            this.fTempHeroCreateTime += Time.deltaTime;
            // For example, with a 2 s cycle and a factor of 0.5, the next hero comes after 1 s of
            // game time; at speed x2 that is 0.5 s of real time.
            if (this.fTempHeroCreateTime >= this.fHeroCreateCycle * this.fHeroCreateRandFactor)
            {
                short charID = this.listTempCreateHero[this.nCreateHeroListIdx];
                this.CreateHero(charID);
                this.fTempHeroCreateTime = 0f;
                this.fHeroCreateRandFactor = GC.GetRandom(0.4f, 1.6f);
            }
        }
        if (this.bManaChanged)
        {
            this.RefreshMana();
            this.bManaChanged = false;
        }
        // Auto attack fires the last clicked power once per set flag, then clears the flag.
        if (this.bAutoAtk)
        {
            this.OnActivePower(this.eLastClickPower, null);
            this.bAutoAtk = false;
        }
    }

    /// <summary>
    /// During battle this reads the live Mawang unit; otherwise it reads the saved HP and the
    /// calculated max HP from GC.
    /// </summary>
    public void RefreshTopMWHP()
    {
        this.fMWHPRate = 0f;
        this.sbMWHP = new StringBuilder();
        if (GC.eDungeonUIType == UIActionType.eBattle && this.MWUnit != null)
        {
            this.fCurrentMWHP = this.MWUnit.fCurrentHP;
            this.fMaxMWHP = this.MWUnit.fFixMaxHP;
            // The ratio is forced to 0 when either value is not positive, which also avoids
            // dividing by zero.
            this.fMWHPRate = ((this.MWUnit.fCurrentHP > 0f && this.MWUnit.fFixMaxHP > 0f) ? (this.MWUnit.fCurrentHP / this.MWUnit.fFixMaxHP) : 0f);
        }
        else
        {
            this.fCurrentMWHP = (float)GC.current.fMWHP;
            this.fMaxMWHP = GC.statMW.fCalcHP;
            this.fMWHPRate = ((this.fCurrentMWHP > 0f && this.fMaxMWHP > 0f) ? (this.fCurrentMWHP / this.fMaxMWHP) : 0f);
        }
        this.sbMWHP.AppendFormat("{0}/{1}", GC.ConvertNumber(this.fCurrentMWHP), GC.ConvertNumber(this.fMaxMWHP));
        this.textMawangHP.text = this.sbMWHP.ToString();
        // For example, 300 of 1200 HP gives 0.25, so the bar's right anchor moves to 25% width and
        // the fill image also shows 0.25. The y anchor is kept unchanged.
        this.v2Temp.x = this.fMWHPRate;
        this.v2Temp.y = this.rtMawngHP.anchorMax.y;

        this.rtMawngHP.anchorMax = this.v2Temp;

        this.imgHpGage.fillAmount = this.fMWHPRate;
    }

    /// <summary>
    /// nextMessageBox returning null means no box is free. In that case the message waits in
    /// GC.listWaitMessage until NextWaitMessageBox or the next Start replays it.
    /// </summary>
    public void SetMessageBox(ItemType eType, string strName, string strMessageType)
    {
        ScrollItemMessageBox scrollItemMessageBox = this.nextMessageBox;
        MessageContent item = new MessageContent(eType, strName, strMessageType);
        if (scrollItemMessageBox == null)
        {
            GC.listWaitMessage.Add(item);
        }
        else
        {
            scrollItemMessageBox.Init(item, false, true);
            this.listWaitOpening.Add(scrollItemMessageBox);
        }
        // While the opening coroutine runs, it keeps looping over listWaitOpening and will pick up
        // the entry just added, so no restart is needed.
        if (this.isPlayingMessage)
        {
            return;
        }
        if (this.coOpeningMessages != null)
        {
            base.StopCoroutine(this.coOpeningMessages);
        }
        this.coOpeningMessages = base.StartCoroutine(this.MessageOpeningDelay());
    }

    /// <summary>
    /// Opens queued boxes oldest first, 0.3 s apart. These waits use scaled time, so at battle
    /// speed 0 the queue stops until the speed changes.
    /// </summary>
    private IEnumerator MessageOpeningDelay()
    {
        this.isPlayingMessage = true;
        while (this.listWaitOpening.Count > 0)
        {
            // Unfocused pages wait 2 s once per box and then open it, even if focus has not
            // returned.
            if (!this.isFocusedMain)
            {
                yield return new WaitForSeconds(2f);
            }
            // While a card animation is showing, the box waits a single frame before it opens.
            if (this.goShowCardBG.activeSelf && this.isCardAnimationPlay)
            {
                yield return null;
            }
            this.listWaitOpening[0].OpenAni();
            this.listWaitOpening.RemoveAt(0);
            yield return new WaitForSeconds(0.3f);
        }
        this.isPlayingMessage = false;
        yield break;
    }
    //메시지 큐가 비면 플레이토글을 꺼줌

    public void NextWaitMessageBox()
    {
        base.StartCoroutine(this.AllMessageItem());
    }

    /// <summary>
    /// Closes boxes from index 3 down to 0, waiting 0.1 s after each closed box and 0.2 s after the
    /// last one. listMessageBox must hold at least four entries.
    /// </summary>
    private IEnumerator AllMessageItem()
    {
        if (this.listMessageBox[3].gameObject.activeSelf)
        {
            this.listMessageBox[3].SimpleCloseAni();
            yield return new WaitForSeconds(0.1f);
        }
        if (this.listMessageBox[2].gameObject.activeSelf)
        {
            this.listMessageBox[2].SimpleCloseAni();
            yield return new WaitForSeconds(0.1f);
        }
        if (this.listMessageBox[1].gameObject.activeSelf)
        {
            this.listMessageBox[1].SimpleCloseAni();
            yield return new WaitForSeconds(0.1f);
        }
        if (this.listMessageBox[0].gameObject.activeSelf)
        {
            this.listMessageBox[0].SimpleCloseAni();
            yield return new WaitForSeconds(0.2f);
        }
        if (GC.listWaitMessage.Count == 0)
        {
            yield break;
        }
        // Refills up to four boxes from the head of GC.listWaitMessage. It stops early when the
        // queue is empty or no box is free.
        for (int i = 0; i < 4; i++)
        {
            if (GC.listWaitMessage.Count == 0)
            {
                yield break;
            }
            ScrollItemMessageBox scrollItemMessageBox = this.nextMessageBox;
            if (scrollItemMessageBox == null)
            {
                yield break;
            }
            // This passes true and false where SetMessageBox passes false and true.
            scrollItemMessageBox.Init(GC.listWaitMessage[0], true, false);
        }
        UnityEngine.Debug.Log("남은 메세지 수 : " + GC.listWaitMessage.Count);
        yield break;
    }
    //메시지 박스를 모두 비우고 남은 메시지(최대 4개)를 뿌려줌

    public void AllMessageBoxOff()
    {
        for (int i = 0; i < this.listMessageBox.Count; i++)
        {
            this.listMessageBox[i].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Recomputes global bonuses before gold and soul, then updates the Mawang icon, name and HP.
    /// It also auto-completes quests and totals relics.
    /// </summary>
    public void RefreshTopBar()
    {
        GC.RefreshGlobalBonus();
        this.RefreshTopGold();
        this.RefreshTopSoul();
        CALMENO.UnitData unit = BData.GetUnit(GC.current.dataMW.sID);
        this.imgMawangSym.sprite = (this.imgTopDungeonInfoMWIcon.sprite = unit.imgSymbol);
        this.textMawangName.text = BData.GetStrings(unit.strName);
        // Sizes the name box to the text's preferred width so longer names are not clipped.
        this.textMawangName.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, this.textMawangName.preferredWidth);
        this.RefreshTopMWHP();
        // Quests whose completed step has reached the number of listMax entries are already
        // finished and skipped. Any other quest completes when CheckQuest reports progress of 1 or
        // more.
        for (int i = 0; i < this.listQuest.Count; i++)
        {
            int playerQuestCompleteStep = GC.GetPlayerQuestCompleteStep(this.listQuest[i].eType);
            if (playerQuestCompleteStep >= this.listQuest[i].listMax.Count)
            {
                continue;
            }
            if (GC.CheckQuest(this.listQuest[i], -1) >= 1f)
            {
                GC.CompleteQuest(this.listQuest[i]);
            }
        }
        // Counts only positive relic counts. For example, counts {2, 0, 3} show "x5".
        List<ObscuredInt> list = new List<ObscuredInt>(GC.current.dictRelic.Values);
        int nRelicTotal = 0;
        for (int j = 0; j < list.Count; j++)
        {
            if ((int)list[j] > 0)
            {
                nRelicTotal += (int)list[j];
            }
        }
        this.textTopDungeonInfoHaveRelicCount.text = "x" + nRelicTotal.ToString("N0");
    }

    /// <summary>
    /// Gold passes through long and then float before ConvertNumber formats it.
    /// </summary>
    public void RefreshTopGold()
    {
        this.textGoldText.text = GC.ConvertNumber((float)((long)GC.nRefGold));
    }

    /// <summary>
    /// Shown as current soul over the dungeon's soul cap.
    /// </summary>
    public void RefreshTopSoul()
    {
        this.textSoulText.text = GC.ConvertNumber((float)((long)GC.uRefSoul)) + "/" + GC.ConvertNumber((float)GC.nDungeonMaxSoul);
    }

    /// <summary>
    /// Rebuilds all placed units in five steps: trim over-capacity placements, clear old units,
    /// spawn the Mawang and monsters while tracking the top three, apply room auras, then update
    /// the log and quests. The top bar is redrawn on the next Update.
    /// </summary>
    public void RefreshBatchMonster()
    {
        this.listAreaData.Clear();
        this.listAreaData.AddRange(GC.current.dictAreaBlueprint.Values);
        List<PlayerMonsterData> playerMonsterList = GC.GetPlayerMonsterList(true);
        int nBatchLeft = 0;
        // Capacity pass: in each usable area, monsters are kept in list order up to the room's
        // nBatchMonster limit. The rest get uBattleArea 0 and are not placed.
        for (int i = 0; i < this.listAreaData.Count; i++)
        {
            if (!this.listAreaData[i].isUsable)
            {
                continue;
            }
            if (this.listAreaData[i].eRoomID != RoomKey.eNone)
            {
                this.dictArea[this.listAreaData[i].uID].scRoom.listMonster.Clear();
                this.dictArea[this.listAreaData[i].uID].scRoom.listBatchMosnterData.Clear();
            }
            // For example, with capacity 2 and three monsters assigned to the area, the first two
            // stay and the third is unassigned.
            nBatchLeft = BData.GetRoom(this.listAreaData[i].eRoomID).nBatchMonster;
            for (int j = 0; j < playerMonsterList.Count; j++)
            {
                if (playerMonsterList[j].uBattleArea != this.listAreaData[i].uID)
                {
                    continue;
                }
                if (nBatchLeft > 0)
                {
                    nBatchLeft--;
                }
                else
                {
                    playerMonsterList[j].uBattleArea = 0L;
                }
            }
        }
        // Deactivates every existing unit before the lists are cleared, so old objects do not stay
        // on screen.
        for (int k = 0; k < this.listAllUnit.Count; k++)
        {
            this.listAllUnit[k].gameObject.SetActive(false);
        }
        this.listAllUnit.Clear();
        this.listAllMonster.Clear();
        this.listAllHero.Clear();
        if (this.MWUnit != null)
        {
            this.MWUnit.gameObject.SetActive(false);
            this.MWRoom.listMonster.Clear();
        }
        // The Mawang unit is recreated each time, and its stats and buffs are refreshed before the
        // monsters spawn.
        this.MWUnit = this.MWRoom.CreateMonster(GC.current.dataMW);
        this.MWUnit.RefreshStat();
        this.RefreshMWBuff();
        int nBatchMonCount = 0;
        GC.nBatchFallenHeroCount = 0;
        PlayerMonsterData dataTop1 = null;
        PlayerMonsterData dataTop2 = null;
        PlayerMonsterData dataTop3 = null;
        int nLevelSum = 0;
        int nLevelCount = 0;
        // Placement pass: every monster with a non-zero area is looked up in dictArea. A
        // uBattleArea that is not a key there throws.
        for (int k = 0; k < playerMonsterList.Count; k++)
        {
            if (playerMonsterList[k].uBattleArea == 0L)
            {
                continue;
            }
            // Fallen heroes are counted before the room check, so they count even when their area
            // is not a fight room.
            if (BData.GetUnit(playerMonsterList[k].sID).eUnitType == UnitType.eHeroFallen)
            {
                GC.nBatchFallenHeroCount++;
            }
            Area area = this.dictArea[playerMonsterList[k].uBattleArea];
            if (!(area.scRoom == null) && area.scRoom.eType.Equals(RoomType.eFight))
            {
                Unit unit = area.scRoom.CreateMonster(playerMonsterList[k]);
                this.SetHeroUpgradeCard(unit);
                nBatchMonCount++;
                // The thresholds stack: a grade 3 monster fails both the grade-2 and grade-3
                // survival quests.
                if (playerMonsterList[k].byGrade > 1)
                {
                    GC.SetQuestFail(QuestType.eSurvivalLeastGradeMonster2);
                }
                if (playerMonsterList[k].byGrade > 2)
                {
                    GC.SetQuestFail(QuestType.eSurvivalLeastGradeMonster3);
                }
                if (playerMonsterList[k].byGrade > 3)
                {
                    GC.SetQuestFail(QuestType.eSurvivalLeastGradeMonster4);
                }
                if (playerMonsterList[k].byGrade > 4)
                {
                    GC.SetQuestFail(QuestType.eSurvivalLeastGradeMonster5);
                }
                float fNewExpRate = playerMonsterList[k].fNewExpRate;
                int nMonLevel = (int)playerMonsterList[k].nLevel;
                // Keeps the top three by level, with higher new-exp rate breaking ties. A new
                // leader shifts the old first and second down one place.
                if (dataTop1 == null || (int)dataTop1.nLevel < nMonLevel || ((int)dataTop1.nLevel == nMonLevel && dataTop1.fNewExpRate < fNewExpRate))
                {
                    dataTop3 = dataTop2;
                    dataTop2 = dataTop1;
                    dataTop1 = playerMonsterList[k];
                }
                else if (dataTop2 == null || (int)dataTop2.nLevel < nMonLevel || ((int)dataTop2.nLevel == nMonLevel && dataTop2.fNewExpRate < fNewExpRate))
                {
                    dataTop3 = dataTop2;
                    dataTop2 = playerMonsterList[k];
                }
                else if (dataTop3 == null || (int)dataTop3.nLevel < nMonLevel || ((int)dataTop3.nLevel == nMonLevel && dataTop3.fNewExpRate < fNewExpRate))
                {
                    dataTop3 = playerMonsterList[k];
                }
                // Levels are stored 0-based, so 1 is added for display. Stored levels 4 and 6
                // average to "Avg Lv. 6"; N0 rounds the float.
                nLevelSum += nMonLevel + 1;
                nLevelCount++;
            }
        }
        this.textTopDungeonInfoHaveMonsterCount.text = "x" + GC.current.dictMonster.Count.ToString("N0");
        this.textTopDungeonInfoBatchMonster.text = "x" + nBatchMonCount.ToString("N0");
        this.imgTopDungeonInfoBatchMonTop1.gameObject.SetActive(dataTop1 != null);
        this.imgTopDungeonInfoBatchMonTop2.gameObject.SetActive(dataTop2 != null);
        this.imgTopDungeonInfoBatchMonTop3.gameObject.SetActive(dataTop3 != null);
        if (dataTop1 != null)
        {
            this.imgTopDungeonInfoBatchMonTop1.sprite = BData.GetUnit(dataTop1.sID).imgIcon;
            this.textTopDungeonInfoBatchMonTop1Lv.text = "Lv." + ((int)dataTop1.nLevel + 1).ToString("N0");
        }
        if (dataTop2 != null)
        {
            this.imgTopDungeonInfoBatchMonTop2.gameObject.SetActive(true);
            this.imgTopDungeonInfoBatchMonTop2.sprite = BData.GetUnit(dataTop2.sID).imgIcon;
            this.textTopDungeonInfoBatchMonTop2Lv.text = "Lv." + ((int)dataTop2.nLevel + 1).ToString("N0");
        }
        if (dataTop3 != null)
        {
            this.imgTopDungeonInfoBatchMonTop3.gameObject.SetActive(true);
            this.imgTopDungeonInfoBatchMonTop3.sprite = BData.GetUnit(dataTop3.sID).imgIcon;
            this.textTopDungeonInfoBatchMonTop3Lv.text = "Lv." + ((int)dataTop3.nLevel + 1).ToString("N0");
        }
        this.textTopDungeonInfoBatchMonAvgLv.text = "Avg Lv. " + ((nLevelSum > 0 && nLevelCount > 0) ? ((float)nLevelSum / (float)nLevelCount) : 0f).ToString("N0");
        List<Area> list = new List<Area>(this.dictArea.Values);
        List<Unit> listAdjacent = new List<Unit>();
        for (int k = 0; k < list.Count; k++)
        {
            if (list[k].scRoom == null)
            {
                continue;
            }
            // Aura rooms give every adjacent unit a buff worth the room's fValue1, rounded: Dark
            // Veil gives block, Tree of Life gives absorb, and Steel Shield or Iron Wall give
            // shield.
            switch (list[k].scRoom.eRoom)
            {
                case RoomKey.eDarkVeil:
                    listAdjacent = this.GetAdjacentUnit(list[k].uAreaUID, false);
                    for (int l = 0; l < listAdjacent.Count; l++)
                    {
                        listAdjacent[l].AddBuff(BuffKey.eBlock, (long)Mathf.RoundToInt(list[k].scRoom.fValue1), false);
                    }
                    break;
                case RoomKey.eTreeofLife:
                    listAdjacent = this.GetAdjacentUnit(list[k].uAreaUID, false);
                    for (int l = 0; l < listAdjacent.Count; l++)
                    {
                        listAdjacent[l].AddBuff(BuffKey.eAbsorb, (long)Mathf.RoundToInt(list[k].scRoom.fValue1), false);
                    }
                    break;
                case RoomKey.eSteelShield:
                case RoomKey.eIronWall:
                    listAdjacent = this.GetAdjacentUnit(list[k].uAreaUID, false);
                    for (int l = 0; l < listAdjacent.Count; l++)
                    {
                        listAdjacent[l].AddBuff(BuffKey.eShield, (long)Mathf.RoundToInt(list[k].scRoom.fValue1), false);
                    }
                    break;
            }
        }
        // The log keeps only the highest placed-monster count seen.
        if (GC.GetLog(LogKey.eBatchMonsterCnt) < nBatchMonCount)
        {
            GC.SetLog(LogKey.eBatchMonsterCnt, nBatchMonCount);
        }
        GC.RefreshHaveUnit();
        GC.CompleteQuest(QuestType.eMonsterBatch);
        // Defers the top-bar redraw to the next Update instead of calling RefreshTopBar here.
        this.bRefreshTopbar = true;
    }

    /// <summary>
    /// For each monster that has any of the listed skills, the matching effects go to every monster
    /// in listAllMonster, itself included. Several holders of one skill apply it once each.
    /// </summary>
    public void RefreshMonsterStartBuff()
    {
        bool bNatureSeed = false;
        bool bDarkSeed = false;
        bool bFireGreatElemental = false;
        bool bWaterGreatElemental = false;
        bool bNatureGreatElemental = false;
        bool bLightGreatElemental = false;
        bool bDarkGreatElemental = false;
        int nFallenEmperor = 0;
        for (int j = 0; j < this.listAllMonster.Count; j++)
        {
            // The flags are reassigned for every monster, so they describe only the current source
            // monster, not all monsters so far.
            bNatureSeed = this.listAllMonster[j].CheckSkill(SkillKey.eNatureSeed);
            bDarkSeed = this.listAllMonster[j].CheckSkill(SkillKey.eDarkSeed);
            bFireGreatElemental = this.listAllMonster[j].CheckSkill(SkillKey.eFireGreatElemental);
            bWaterGreatElemental = this.listAllMonster[j].CheckSkill(SkillKey.eWaterGreatElemental);
            bNatureGreatElemental = this.listAllMonster[j].CheckSkill(SkillKey.eNatureGreatElemental);
            bLightGreatElemental = this.listAllMonster[j].CheckSkill(SkillKey.eLightGreatElemental);
            bDarkGreatElemental = this.listAllMonster[j].CheckSkill(SkillKey.eDarkGreatElemental);
            nFallenEmperor = this.listAllMonster[j].GetSkillValue01ToInt(SkillKey.eFallenEmperor);
            if (!bNatureSeed && !bDarkSeed && !bFireGreatElemental && !bWaterGreatElemental && !bNatureGreatElemental && !bLightGreatElemental && !bDarkGreatElemental && nFallenEmperor <= 0)
            {
                continue;
            }
            // Each great elemental swaps a harmful buff for a beneficial one through
            // AddReplaceBuff: burn or shock for rage, slow or fear for hate, and poison for regen.
            // The seed skills add a buff linked back to the source monster.
            for (int k = 0; k < this.listAllMonster.Count; k++)
            {
                if (bFireGreatElemental)
                {
                    this.listAllMonster[k].AddReplaceBuff(BuffKey.eBurn, BuffKey.eRage);
                }
                if (bWaterGreatElemental)
                {
                    this.listAllMonster[k].AddReplaceBuff(BuffKey.eSlow, BuffKey.eHate);
                }
                if (bNatureGreatElemental)
                {
                    this.listAllMonster[k].AddReplaceBuff(BuffKey.ePoison, BuffKey.eRegen);
                }
                if (bLightGreatElemental)
                {
                    this.listAllMonster[k].AddReplaceBuff(BuffKey.eShock, BuffKey.eRage);
                }
                if (bDarkGreatElemental)
                {
                    this.listAllMonster[k].AddReplaceBuff(BuffKey.eFear, BuffKey.eHate);
                }
                if (bNatureSeed)
                {
                    this.listAllMonster[k].AddBuff(SkillKey.eNatureSeed, this.listAllMonster[j]);
                }
                if (bDarkSeed)
                {
                    this.listAllMonster[k].AddBuff(SkillKey.eDarkSeed, this.listAllMonster[j]);
                }
                // The Fallen Emperor value becomes both an immune and a shield buff of the same
                // size on each monster.
                if (nFallenEmperor > 0)
                {
                    this.listAllMonster[k].AddBuff(BuffKey.eImmune, (long)nFallenEmperor, false);
                    this.listAllMonster[k].AddBuff(BuffKey.eShield, (long)nFallenEmperor, false);
                }
            }
        }
    }
}
