/*
 * Drives one reusable UI card that can show a unit, room, relic, equipment, skill, book, action,
 * store item, prisoner or simple item, and reacts to clicks according to the CardCmd it was given.
 * The Init methods start from ResetCard to restore the default layout, keep the ids or data they
 * need in the card's fields, fill texts and images, and then activate the GameObject. OnClick
 * later reads those same fields, toggles the isClick selection and passes the choice to
 * pageDefence.obj, while the isClick setter recolours the frame through RefreshCardFrame. Unit and
 * room cards build strTooltip strings with '@' separators and "SkillKey…," entries, and these
 * strings are handed to GC.SetTooltip. Coroutines run the click scaling, the action-card pop, the
 * acquire pop-in and the disappear fly-out.
 */
using UnityEngine;
using UnityEngine.UI;
using CALMENO;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class ScrollItemCard : FontMgr
{
	/// <summary>
	/// Price of a store card, set by InitStoreCard. In the eStore click branch it is compared with
	/// GC.nRefGold to decide whether the buy button is interactable. ResetCard leaves it unchanged.
	/// </summary>
	[HideInInspector] public ObscuredInt nPrice = 0;

	/// <summary>
	/// Base uniform scale chosen by ResetCard from fResize. ClickAni and the end of a click
	/// animation scale relative to it, so a resized card keeps its size ratio when it grows on
	/// click.
	/// </summary>
	private Vector2 vDefSize;
	/// <summary>
	/// Backing field of isClick. Write it through the property so the frame colour follows.
	/// </summary>
	private bool bClickFlag;
	private Coroutine cr;
	/// <summary>
	/// Highlight flag set by isNew and cleared by ResetCard. RefreshCardFrame only uses it when the
	/// card is neither a highlighted demon-lord card nor clicked.
	/// </summary>
	private bool bNew;
	/// <summary>
	/// Handle of the running ClickAnimation. RefreshCardFrame stops it before starting a new one so
	/// that two pulses never fight over the frame colour, and OnDisable stops it as well.
	/// </summary>
	private Coroutine crClick;
	/// <summary>
	/// Decides which branch OnClick, OnUnClick and RefreshCardFrame take. Every Init method that
	/// represents a clickable item overwrites it. The ForDic initialisers and
	/// InitUnlockSkillCardForDic leave the previous value in place.
	/// </summary>
	[HideInInspector] public CardCmd eCardCmd;

	// BookKey.
	private BookKey eBookKey;
	
	// SkillKey.
	private SkillKey eSkillkeyCard;

	// BattleReward.
	private ItemType eBattleRewardType;
	private object objBattleRewardVal;
	private int nSeedFac;

	// UnlockEquipment.
	private ValueKey eUnlockEquipment;

	// PlayerEquipment.
	private PlayerEquipmentData dataPlayerEquipment;
	private PlayerEquipmentData dataPlayerEquipmentAfter;

	// LevelUpKey.
	private LevelUpKey eLevelUpKey;

	// StoreItemCard.
	private ItemType eStoreItemType;
	/// <summary>
	/// Boxed key passed to SetSelectItem and SettingLeftCard in the eStore click branch.
	/// InitStoreCard stores an ActionStoreKey here.
	/// </summary>
	private object objStoreItem;

	// PlayerArea.
	[HideInInspector] public PlayerAreaData dataPlayerArea;

	// PlayerMonster.
	private long uUnitID;
	/// <summary>
	/// Snapshot of the unit taken by RefreshMonDesc from dataPlayerMonster. When dataPlayerMonster
	/// is null, RefreshMonDesc reuses whatever these fields already hold.
	/// </summary>
	private short sUnitID;
	private int nUnitLv;
	private bool bUnitUpgrade;
	private List<SkillKey> listUnitSkill;
	private List<PlayerEquipmentData> listUnitEquipment;
	/// <summary>
	/// Unit shown on the card and used by most unit click branches. InitMonComposeCard sets it to
	/// null, which makes that card a placeholder with no unit.
	/// </summary>
	[HideInInspector] public PlayerMonsterData dataPlayerMonster;
	private byte byUnitGrade;
	[HideInInspector] public string strTooltip = string.Empty;
	/// <summary>
	/// Holds "PlayerEquipment'&lt;uID&gt;'" for unit cards. OnClickMonEquipment sends it to
	/// GC.SetTooltip.
	/// </summary>
	[HideInInspector] public string strEquipTooltip = string.Empty;
	/// <summary>
	/// True when the unit table marks the unit as UnitType.eMawang. RefreshMonDesc sets it,
	/// ResetCard clears it, and RefreshCardFrame gives such cards their own frame colour unless the
	/// command is eRebirthStoreDetail.
	/// </summary>
	private bool isMW;
	private CALMENO.UnitSkinKey eUnitSkin = CALMENO.UnitSkinKey.eNone;

	// PlayerRelic.
	[HideInInspector] public RelicKey eRelicKey;

	// PlayerEgg.
	private short sEggID;

	// ActionData.
	private ActionData dataAction;
	/// <summary>
	/// Node coordinates in the action tree. OnClick forwards them to selectActionTree for eAction
	/// cards.
	/// </summary>
	private int nActionCardIdxX;
	private int nActionCardIdxY;
	[HideInInspector] public int actionCardLoc = 1;

	// PlayerPrisoner
	private long uPrisonerID;
	/// <summary>
	/// sPrisonerID is the unit-table id used to look up art and names. uPrisonerID is the player's
	/// prisoner instance; InitPrisonerCard only queries mental state and torture data when it is
	/// above 0.
	/// </summary>
	private short sPrisonerID;

	// SimpleValue
	private object objSimpleValue;

	// Button.
	public Button btnCard;

	// RectTransform.
	public RectTransform rtTransform;

	// Image.
	public Image imgCardFrame;
	public RectTransform rtThumb;
	public Image imgMonBatchState;
	public Image mwLabel;
	public Image imgDescBg;
	public Image imgRoom;
	public RectTransform rtRoomBG;
	public RectTransform rtEggBG;
	public Image imgMon;
	public Image imgRelic;
	public Image imgEquipment;
	public Image imgMonEquipment;
	public Image imgCompose;
	public Image imgBattleReward;
	public Image imgMonCompose;
	public Image imgRebirthStoreIcon; // Rebirth AbilityCard.
	/// <summary>
	/// Grade stars. RefreshGradeStar turns on indices 0 to the grade, and ResetCard turns all of
	/// them off.
	/// </summary>
	public List<Image> listGradeStar;
	public Image imgMental;

	// Text.
	public Text txtName;
	public Text txtDesc;
	public Text textType;
	public Text textMonDescL;
	public Text textMonDescR;
	public Text textMental;

	// SixGradeStar
	public Image sixGradeStar;

	public Image imgGetNew;

	[HideInInspector]
	public Button btnMonEquipment;

	// 아군 유닛 능력치 공개 연출.
	[Header("NewStatUI")]
	public GameObject goNewStat;
	public Text textNewHP;
	public Text textNewAtk;
	public Text textNewDef;
	public Text textNewSkillName;
	public Text textNewSkillDesc;

	/// <summary>
	/// Speed factor for ClickAni. At 10 the 0-to-1 ramp finishes in about 0.1 unscaled seconds.
	/// </summary>
	float fTimeClickAni = 10f;
	/// <summary>
	/// Setting this always runs RefreshCardFrame, even with an unchanged value. Setting true again
	/// on a clicked card restarts the pulse coroutine.
	/// </summary>
	public bool isClick
	{
		get { return bClickFlag; }
		set 
		{ 
			bClickFlag = value;
			RefreshCardFrame(); 
		}
	}

	/// <summary>
	/// Registers every text in listText, which belongs to the FontMgr base class, before
	/// FontConvert runs so the conversion covers them. The two skill texts get size 19 first.
	/// </summary>
	public void Start()
	{
		listText = new List<Text>();
		listText.Add(txtName);
		listText.Add(txtDesc);
		listText.Add(textType);
		listText.Add(textMonDescL);
		listText.Add(textMonDescR);
		listText.Add(textMental);
		listText.Add(textNewHP);
		listText.Add(textNewAtk);
		listText.Add(textNewDef);
		listText.Add(textNewSkillDesc);
		listText.Add(textNewSkillName);

		if (textNewSkillDesc != null)
		{
			textNewSkillDesc.fontSize = 19;
		}

		if (textNewSkillName != null)
		{
			textNewSkillName.fontSize = 19;
		}

		FontConvert();

		// Moving the equipment icon to the last sibling makes Unity UI draw it on top of the
		// card's other children.
		if (imgMonEquipment != null)
			imgMonEquipment.transform.SetAsLastSibling();
	}

	/// <summary>
	/// Returns the card to its default layout so that a card reused for another item keeps no
	/// images, stars, tooltips or selection from its last use. fResize becomes the uniform scale of
	/// both the card and its thumbnail.
	/// </summary>
	public void ResetCard(float fResize = 1.0f)
	{
		bNew = false;
		// The setter runs RefreshCardFrame while isMW may still hold the previous unit's value.
		// The frame colour is therefore set again explicitly further down.
		isClick = false;
		strTooltip = string.Empty;
		strEquipTooltip = string.Empty;

		txtName.gameObject.SetActive(true);
		imgDescBg.gameObject.SetActive(true);
		txtDesc.gameObject.SetActive(true);
		textType.gameObject.SetActive(true);
		rtRoomBG.gameObject.SetActive(false);
		rtEggBG.gameObject.SetActive(false);
		imgMon.gameObject.SetActive(false);
		imgRelic.gameObject.SetActive(false);
		textMonDescR.gameObject.SetActive(false);
		textMonDescL.gameObject.SetActive(false);
		imgEquipment.gameObject.SetActive(false);
		imgMonEquipment.gameObject.SetActive(false);
		imgCompose.gameObject.SetActive(false);
		imgMonBatchState.gameObject.SetActive(false);
		imgBattleReward.gameObject.SetActive(false);
		if (imgMonCompose != null)
		{
			imgMonCompose.gameObject.SetActive(false);
		}
		if (imgRebirthStoreIcon != null)
		{
			imgRebirthStoreIcon.gameObject.SetActive(false);
			imgRebirthStoreIcon.rectTransform.localScale = new Vector2(1f, 1f);
		}
		if (imgGetNew != null)
			imgGetNew.gameObject.SetActive(false);
		txtDesc.enabled = true;
		txtName.color = Color.white;

		sixGradeStar.gameObject.SetActive(false);
		for (int i = 0; i < listGradeStar.Count; i++)
		{
			listGradeStar[i].gameObject.SetActive(false);
		}

		if (mwLabel != null)
		{
			mwLabel.gameObject.SetActive(false);
		}

		if (imgMental != null)
		{
			imgMental.gameObject.SetActive(false);
		}

		// Fixed card size of 294 by 420. Callers change the size only through fResize.
		rtTransform.sizeDelta = new Vector2(294, 420);
		imgMonBatchState.sprite = ResourceMgr.GetEtcSprite("ddmon");

		// Stops the coroutine stored in cr, if there is one, before the card is reused.
		if (cr != null)
		{
			StopCoroutine(cr);
		}

		vDefSize = new Vector2(fResize, fResize);
		rtTransform.localScale = vDefSize;
		rtThumb.localScale = vDefSize;

		isMW = false;
		// Default frame colour, the same one RefreshCardFrame uses for an unselected, non-new
		// card.
		imgCardFrame.color = new Color(0.56f, 0.33f, 0.19f);
		imgCardFrame.sprite = ResourceMgr.GetEtcSprite("card1");

		if(goNewStat != null)
		{
			goNewStat.gameObject.SetActive(false);
		}

		// Puts the name and type texts back at their default heights, keeping their current x.
		txtName.rectTransform.anchoredPosition = new Vector2(txtName.rectTransform.anchoredPosition.x, 25);
		textType.rectTransform.anchoredPosition = new Vector2(textType.rectTransform.anchoredPosition.x, 7);
	}

	// 몬스터 융합카드 초기화.
	public void InitMonComposeCard(CardCmd _eCardCmd)
	{
		ResetCard();

		eCardCmd = _eCardCmd;

		txtName.text = BData.GetStrings("UI0263"); // 몬스터 융합!
		textType.text = BData.GetStrings("UI0012"); // 몬스터유닛
		dataPlayerMonster = null;

		imgMonCompose.gameObject.SetActive(true);

		textMonDescL.gameObject.SetActive(true);
		textMonDescR.gameObject.SetActive(true);
		rtRoomBG.gameObject.SetActive(false);

		if (txtDesc.enabled == true)
		{
			txtDesc.enabled = false;
		}

		textMonDescL.text = BData.GetStrings("UI0096") + "\n" + BData.GetStrings("UI0094") + "\n" + BData.GetStrings("UI0095");
		// The right column has one "???" per label line so the rows stay aligned with the HP,
		// attack and defence labels.
		textMonDescR.text = "???" + "\n" + "???" + "\n" + "???";
		
		gameObject.SetActive(true);
	}

    // 유물 카드 초기화.
    public void InitRelicCard(CardCmd _eCardCmd, RelicKey _eRelicKey, bool bTooltip = true)
    {
        ResetCard();

        eCardCmd = _eCardCmd;

        // 유물.
        RefreshRelic(_eRelicKey, bTooltip);

        gameObject.SetActive(true);
    }

	// 유닛 스탯 수치 툴팁 세팅
	public void SetUnitTooltip(string strLevel, float fHp, float fAtk, float fDef, List<SkillKey> listSkill, int nGrowHp = 0, int nGrowAtk = 0, int nGrowDef = 0, bool bInherit = true)
	{
		strTooltip = string.Empty;

		strTooltip += bInherit;
		strTooltip += "@";
		strTooltip += strLevel;
		strTooltip += "\n" + BData.GetStrings("UI0096") + " : " + fHp.ToString("N0") + (nGrowHp > 0 ? "<color='#00ff00'> (▲" + nGrowHp.ToString("N0") : (nGrowHp < 0 ? "<color='red'> (▼" + Mathf.Abs(nGrowHp).ToString("N0") : "<color='gray'> (-")) + ")</color>";
		strTooltip += "\n" + BData.GetStrings("UI0094") + " : " + fAtk.ToString("N0") + (nGrowAtk > 0 ? "<color='#00ff00'> (▲" + nGrowAtk.ToString("N0") : (nGrowAtk < 0 ? "<color='red'> (▼" + Mathf.Abs(nGrowAtk).ToString("N0") : "<color='gray'> (-")) + ")</color>";
		strTooltip += "\n" + BData.GetStrings("UI0095") + " : " + fDef.ToString("N0") + (nGrowDef > 0 ? "<color='#00ff00'> (▲" + nGrowDef.ToString("N0") : (nGrowDef < 0 ? "<color='red'> (▼" + Mathf.Abs(nGrowDef).ToString("N0") : "<color='gray'> (-")) + ")</color>";
		strTooltip += "@";	// StrTool - Tooltip.Cs - 의 분리자역할. 
		// A trailing comma follows every skill key, including the last one, and an empty list
		// leaves the string ending in '@'.
		for (int i =0; i < listSkill.Count; i++)
		{
			strTooltip += "SkillKey" + listSkill[i] + ",";
		}
	}

	/// <summary>
	/// Builds a three-part tooltip, inherit flag, level text and room description, separated by
	/// '@'.
	/// </summary>
	public void SetRoomTooltip(string strLevel, string strRoomDesc, bool bInherit)
	{
		strTooltip = string.Empty;
		strTooltip += bInherit;
		strTooltip += "@";
		strTooltip += strLevel;
		strTooltip += "@";
		strTooltip += strRoomDesc;
	}

	// 부하유닛 카드 초기화.
	public void InitUnitCard(CardCmd _eCardCmd, PlayerMonsterData pData, PlayerMonsterData pAfterActionData = null, bool bCompare = false, int nGrowLv = 0, int nGrowHP = 0, int nGrowAtk = 0, int nGrowDef = 0, float fFixExp = -1f, float fResize = 1f, PlayerEquipmentData pAfterEquipment = null, List<CALMENO.SkillKey> _listTempSkill = null, CALMENO.BattleStat dataFixBattleStat = null, bool _isClick = false)
	{
		if (pData == null)
		{
			return;
		}
		
		ResetCard(fResize);

		eCardCmd = _eCardCmd;

		// 유닛의 플레이어 데이터.
		dataPlayerMonster = pData;
		dataPlayerEquipmentAfter = pAfterEquipment;
		// The temporary skill list takes precedence. Without one the unit's own list is shown.
		List<SkillKey> listInputSkill = _listTempSkill ?? pData.listSkill;
		for (int i = 0; i < listInputSkill.Count; i++)
		{
			strTooltip += "SkillKey" + listInputSkill[i] + ",";
		}
		strEquipTooltip = "PlayerEquipment" + "'" + dataPlayerMonster.uID + "'";

		List<PlayerEquipmentData> listTempEquipment = null;
		// In equipment-set mode the candidate item GC.dataTempEquipment is passed as a one-item
		// list, so the stat texts show the difference from the unit's current first item.
		if(eCardCmd == CardCmd.eMonEquipmentSet)
		{
			listTempEquipment = new List<PlayerEquipmentData>();
			listTempEquipment.Add(GC.dataTempEquipment);
		}

		// The deployment icon is turned off for the two rebirth-store commands through the
		// bBatchIcon argument. RefreshMonDesc also rebuilds strTooltip with SetUnitTooltip.
		RefreshMonDesc(false, listTempEquipment, bCompare, nGrowLv, nGrowHP, nGrowAtk, nGrowDef, fFixExp, (eCardCmd != CardCmd.eRebirthStoreUnlock && eCardCmd != CardCmd.eRebirthStoreDetail), listInputSkill, 0, dataFixBattleStat);

		gameObject.SetActive(true);
		// Applied after SetActive. Unity cannot start a coroutine on an inactive GameObject, and
		// the setter may start ClickAnimation.
		isClick = _isClick;
	}

	// 배울 수 있는 스킬 카드 초기화.
	public void InitUnlockSkillCard(CardCmd _eCardCmd, SkillKey eKey)
	{
		ResetCard();

		eCardCmd = _eCardCmd;
		eSkillkeyCard = eKey;

		SkillData sData = BData.GetSkill(eKey);
        strTooltip = sData.strDesc;

		txtName.text = sData.strName;
		txtDesc.text = GC.GetSkillDesc(eKey);
		textType.text = BData.GetStrings("UI0001") + " " + BData.GetStrings("UI0130"); // 스킬 - 환생마궁

		imgRebirthStoreIcon.gameObject.SetActive(true);
		imgRebirthStoreIcon.sprite = ResourceMgr.GetEtcSprite("CardSkill");

		gameObject.SetActive(true);
	}


	/// <summary>
	/// Same content as InitUnlockSkillCard, but the icon goes on imgCompose and eCardCmd keeps
	/// whatever it held before.
	/// </summary>
	public void InitUnlockSkillCardForDic(SkillKey eKey)
	{
		ResetCard();

		eSkillkeyCard = eKey;

		SkillData sData = BData.GetSkill(eKey);
		strTooltip = sData.strDesc;

		txtName.text = sData.strName;
		txtDesc.text = GC.GetSkillDesc(eKey);
		textType.text = BData.GetStrings("UI0001") + " " + BData.GetStrings("UI0130"); // 스킬 - 환생마궁

		imgCompose.gameObject.SetActive(true);
		imgCompose.sprite = ResourceMgr.GetEtcSprite("CardSkill");

		gameObject.SetActive(true);
	}
	
	// 마방 카드 초기화.
	public void InitRoomCard(CardCmd _eCardCmd, PlayerAreaData pData, bool bCompare = false, int nGrowLv = 0, float fFixExp = 0f, float fResize = 1f)
	{
		ResetCard(fResize);

		// Rooms keyed eNone or eDarkRoad hide the card and return before eCardCmd or
		// dataPlayerArea change.
		if (pData.eRoomID.Equals(RoomKey.eNone) || pData.eRoomID.Equals(RoomKey.eDarkRoad))
		{
			gameObject.SetActive(false);
			return;
		}

		eCardCmd = _eCardCmd;

		// 마방.
		dataPlayerArea = pData;
		RefreshRoomDesc(dataPlayerArea.eRoomID, (int)dataPlayerArea.nLevel, dataPlayerArea.bRoomUpgrade, false, bCompare, nGrowLv, fFixExp, dataPlayerArea.nUpgrade);

		gameObject.SetActive(true);
	}

	// 레벨업 아이템 초기화.
	public void InitLevelUpKey(CardCmd _eCardCmd, LevelUpKey eKey)
	{
		ResetCard();

		eCardCmd = _eCardCmd;
		eLevelUpKey = eKey;
		txtName.text = BData.GetLevelUp(eKey).strName;
		txtName.color = Color.white;
		textType.text = BData.GetStrings("UI0132");
		txtDesc.text = BData.GetLevelUp(eKey).strDesc;

		gameObject.SetActive(true);
	}

	// 컬렉션 북 for 장비, 영웅 - 새능력치 체크.
	private void SetEquipmentStatNewText(EquipmentData data, List<SkillKey> listSkill = null)
	{
		if (data.sID < 1000)
		{
			txtName.text = data.strName;
		}
		else if (1000 <= data.sID && data.sID < 2000)
		{
			txtName.text = BData.GetStrings("ui_monster_equip").Replace("[V1]", BData.GetUnit((short)(data.sID - 1000)).strName);
		}
		else if (2000 <= data.sID && data.sID < 3000)
		{
			txtName.text = BData.GetStrings("ui_monster_equip").Replace("[V1]", BData.GetStrings("ui_fallen").Replace("[V1]", BData.GetUnit((short)(data.sID - 2000 + 10000)).strName));
		}

		goNewStat.SetActive(true);

		textNewHP.text = GC.ConvertNumber(data.nHP);
		textNewAtk.text = GC.ConvertNumber(data.nAttack);
		textNewDef.text = GC.ConvertNumber(data.nDefence);

		textNewSkillName.text = (listSkill != null && listSkill.Count > 0) ? BData.GetStrings("UI0001") : string.Empty;
		// Sets the label width to its preferred width so the "skill" header takes only the space
		// its text needs. It collapses when the label is empty.
		textNewSkillName.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textNewSkillName.preferredWidth);

		textNewSkillDesc.text = string.Empty;
		if (listSkill != null)
		{
			for (int i = 0; i < listSkill.Count; i++)
			{
				// Skill lines are joined with "\n", with no newline after the last one.
				textNewSkillDesc.text += BData.GetSkill(listSkill[i]).strName + "(" + GC.GetSkillGrade(BData.GetSkill(listSkill[i]).nGrade) + ")" + (i != listSkill.Count - 1 ? "\n" : string.Empty);
				strTooltip += "SkillKey" + listSkill[i].ToString() + ",";
			}
		}
	}

	// 컬렉션 북 for 장비, 영웅 - 기존방식.
	private void SetEquipmentStatOldText(EquipmentData data, List<SkillKey> listSkill = null)
	{
		if (data.sID < 1000)
		{
			txtName.text = data.strName;
		}
		else if (1000 <= data.sID && data.sID < 2000)
		{
			txtName.text = BData.GetStrings("ui_monster_equip").Replace("[V1]", BData.GetUnit((short)(data.sID - 1000)).strName);
		}
		else if (2000 <= data.sID && data.sID < 3000)
		{
			txtName.text = BData.GetStrings("ui_monster_equip").Replace("[V1]", BData.GetStrings("ui_fallen").Replace("[V1]", BData.GetUnit((short)(data.sID - 2000 + 10000)).strName));
		}

		textMonDescL.gameObject.SetActive(true);
		textMonDescR.gameObject.SetActive(true);

		textMonDescL.text = BData.GetStrings("UI0096") + "\n" + BData.GetStrings("UI0094") + "\n" + BData.GetStrings("UI0095");
		textMonDescR.text = data.nHP.ToString("N0") + "\n" + data.nAttack.ToString("N0") + "\n" + data.nDefence.ToString("N0");

		if (listSkill != null)
		{
			for (int i = 0; i < listSkill.Count; i++)
			{
				// Each skill adds one label row on the left and one value row on the right, which
				// keeps the two columns aligned line by line.
				textMonDescL.text += "\n" + BData.GetStrings("UI0001"); // 스킬
				textMonDescR.text += "\n" + BData.GetSkill(listSkill[i]).strName + "(" + GC.GetSkillGrade(BData.GetSkill(listSkill[i]).nGrade) + ")";
				strTooltip += "SkillKey" + listSkill[i].ToString() + ",";
			}
		}
	}

	// 장비 카드 초기화.
	public void InitEquipmentCard(CardCmd _eCardCmd, PlayerEquipmentData _dataEquipment)
	{
		ResetCard();

		txtDesc.gameObject.SetActive(false);

		eCardCmd = _eCardCmd;

		// 장비 데이터.
		dataPlayerEquipment = _dataEquipment;

		// 장비.
		EquipmentData data = BData.GetEquipment(_dataEquipment.sID);

		// Chooses the stat layout that matches the prefab, depending on whether goNewStat is
		// assigned.
		if (goNewStat == null)
		{
			SetEquipmentStatOldText(data, dataPlayerEquipment.listSkill);
		}
		else
		{
			SetEquipmentStatNewText(data, dataPlayerEquipment.listSkill);
		}

		textType.text = BData.GetStrings("UI0156");
		imgEquipment.gameObject.SetActive(true);
		imgEquipment.sprite = data.sprite;

		RefreshGradeStar(data.byGrade);

		gameObject.SetActive(true);
	}

	// 장비 잠금해제 카드 초기화.
	public void InitUnlockEquipment(CardCmd _eCardCmd, ValueKey eKey)
	{
		ResetCard();

		eCardCmd = _eCardCmd;
		eUnlockEquipment = eKey;
		RebirthStoreData rData = BData.GetRebirthStore(eKey);
		EquipmentData data = BData.GetEquipment((short)rData.fValue);

		txtName.text = GC.GetRebirthStoreName(eKey);
		txtDesc.gameObject.SetActive(false);

		if (goNewStat == null)
		{
			SetEquipmentStatOldText(data, data.listSkill);
		}
		else
		{
			SetEquipmentStatNewText(data, data.listSkill);
		}

		RefreshGradeStar(data.byGrade);

		textType.text = BData.GetStrings("UI0156") + " " + BData.GetStrings("UI0130"); // 장비 - 환생마궁
		imgEquipment.gameObject.SetActive(true);
		imgEquipment.sprite = data.sprite;

		gameObject.SetActive(true);        
	}

	// 아이템 대강 지정.
	public void InitSimpleCard(CardCmd _eCardCmd, string strName, string strType, string strDesc,Sprite spIcon, Vector2 vIconSize, float fResize = 1.0f, object _objValue = null)
	{
		ResetCard(fResize);

		eCardCmd = _eCardCmd;
		objSimpleValue = _objValue;

		txtName.text = strName;
		txtDesc.text = strDesc;
		textType.text = strType;
		
		imgCompose.sprite = spIcon;
		imgCompose.rectTransform.sizeDelta = vIconSize;
		imgCompose.gameObject.SetActive(true);

		gameObject.SetActive(true);
	}

	// 행동 상점 아이템: 이름과 가격.
	public void InitStoreCard(ActionStoreKey eKey, string strName, int _nPrice)
	{
		// The price is shown in the type line as "N0" plus "G". For example 1500 becomes "1,500G"
		// with an English culture. The icon sprite is looked up by the key's name.
		InitSimpleCard(CardCmd.eStore, strName, _nPrice.ToString("N0") + "G", string.Empty, ResourceMgr.GetEtcSprite(eKey.ToString()), GC.vComposeCardSize);
		nPrice = _nPrice;
		// Marks the card as a store item so the eStore click branch calls SetSelectItem with
		// ItemType.eStoreItem and the stored key.
		eStoreItemType = ItemType.eStoreItem;
		objStoreItem = eKey;
	}

	// 행동력 트리 카드 초기화 (트리의 x, y 노드).
	public void InitActionCard(ActionData data, int x, int y)
	{
		ResetCard();
		eCardCmd = CardCmd.eAction;
		dataAction = data;
		nActionCardIdxX = x;
		nActionCardIdxY = y;

		txtName.text = data.strName;
		txtDesc.text = data.strDesc;
		textType.text = BData.GetStrings("UI0145"); // 행동

		imgCompose.gameObject.SetActive(true);
		imgCompose.sprite = data.spriteMini;
		gameObject.SetActive(true);
	}

	// 월드 잠금해제 카드 초기화.
	public void InitWorldCard(CardCmd _eCardCmd, WorldKey eWorld)
	{
		ResetCard();
		eCardCmd = _eCardCmd;

		txtName.text = BData.GetWorld(eWorld).strName;
		txtDesc.text = GC.GetWorldDesc(eWorld);
		textType.text = BData.GetStrings("ui_world"); // 월드해금

		imgRebirthStoreIcon.gameObject.SetActive(true);
		imgRebirthStoreIcon.sprite = BData.GetWorld(eWorld).icon;
		gameObject.SetActive(true);
	}

    // 환생 의식 이벤트 카드 초기화
    public void InitEventCard(CardCmd _eCardCmd, RebirthStoreData data, EventKey eEvent)
    {
        ResetCard();
        eCardCmd = _eCardCmd;

        txtName.text = GC.GetRebirthStoreName(data.eKey);
        txtDesc.text = GC.GetRebirthStoreDesc(data.eKey);
        textType.text = BData.GetStrings("UI0113");

        imgRebirthStoreIcon.gameObject.SetActive(true);
        imgRebirthStoreIcon.sprite = BData.GetEvent(eEvent).sprite;

        gameObject.SetActive(true);
    }

	// 환생 카드 초기화.
	public void InitAbilityCard(CardCmd _eCardCmd, RebirthStoreData data)
	{
		ResetCard();
		eCardCmd = _eCardCmd;

		txtName.text = GC.GetRebirthStoreName(data.eKey);
		txtDesc.text = GC.GetRebirthStoreDesc(data.eKey);
		textType.text = BData.GetStrings("UI0213") + " " + BData.GetStrings("UI0130");
		imgRebirthStoreIcon.gameObject.SetActive(true);
		imgRebirthStoreIcon.sprite = data.icon;

		// Demon-lord awakening and skin unlock icons are drawn at 1.8× scale. ResetCard sets the
		// scale back to 1 on the next reuse.
		if (data.eSubCategory == RebirthStoreCategory.eWakeMW || data.eSubCategory == RebirthStoreCategory.eUnlockSkin)
		{
			imgRebirthStoreIcon.rectTransform.localScale = Vector2.one * 1.8f;
		}

		gameObject.SetActive(true);
	}

	// 꾸미기 카드 초기화.
	public void InitFunctionCard(CardCmd _eCardCmd, RebirthStoreData data)
	{
		ResetCard();
		eCardCmd = _eCardCmd;

		txtName.text = GC.GetRebirthStoreName(data.eKey);
		txtDesc.text = GC.GetRebirthStoreDesc(data.eKey);
		textType.text = BData.GetStrings("UI0214") + " " + BData.GetStrings("UI0130");
		imgRebirthStoreIcon.gameObject.SetActive(true);
		imgRebirthStoreIcon.sprite = data.icon;
		gameObject.SetActive(true);
	}

	// 악마의 서 백과에 사용되는 카드.
	public void InitBookCard(CardCmd _eCardCmd, BookKey eKey)
	{
		ResetCard();
		strTooltip = BData.GetBook(eKey).strDesc;
		eCardCmd = _eCardCmd;

		eBookKey = eKey;

		txtName.text = GC.GetBookName(eKey);
		textType.text = BData.GetStrings("ui_book"); // 악마의 서
		imgBattleReward.sprite = BData.GetBook(eKey).icon;
		txtDesc.text = GC.GetBookDesc(eKey);

		imgBattleReward.gameObject.SetActive(true);
		gameObject.SetActive(true);
	}

	// 유물 데이터 갱신.
	private void RefreshRelic(RelicKey eID, bool bTooltip = false)
	{
		RelicData data = BData.GetRelic(eID);
		eRelicKey = eID;

		txtName.text = data.strName;
		txtDesc.color = Color.white;
		txtDesc.text = GC.GetRelicDesc(data.eKey);

		imgRelic.gameObject.SetActive(true);
		imgRelic.sprite = data.sprite;

		RefreshGradeStar(BData.GetRelic(eID).byGrade);

		switch (data.byGrade)
		{
			case 0:
				textType.text = BData.GetStrings("UI0033"); // 민간 유물
				break;

			case 1:
				textType.text = BData.GetStrings("UI0104"); // 일반 유물
				break;

			case 2:
				textType.text = BData.GetStrings("UI0032"); // 희귀 유물
				break;

			case 3:
				textType.text = BData.GetStrings("UI0031"); // 영웅 유물
				break;

			case 4:
				textType.text = BData.GetStrings("UI0029"); // 전설 유물
				break;

			case 5:
				textType.text = BData.GetStrings("UI0030"); // 저주 유물
				break;
		}

		if (bTooltip)
		{
			strTooltip = "RelicKey" + eRelicKey.ToString();
		}
	}

	// 몬스터 유닛 데이터 갱신.
	public void RefreshMonDesc(bool bTryUpgrade = false, List<PlayerEquipmentData> listTempEquipment = null, bool bCompare = false, int nGrowLv = 0, int nGrowHP = 0, int nGrowAtk = 0, int nGrowDef = 0, float fFixExp = -1f, bool bBatchIcon = true, List<SkillKey> listTempSkill = null, int nUpgrade = 0, CALMENO.BattleStat dataFixBattleStat = null)
	{
		isMW = false;
		Dictionary<LevelUpKey, ObscuredInt> dictLevelUp = new Dictionary<LevelUpKey, ObscuredInt>();
		long u전투지역 = 0L;

		if (dataPlayerMonster != null)
		{
			// 유닛.
			uUnitID = dataPlayerMonster.uID;
			sUnitID = dataPlayerMonster.sID;
			nUnitLv = dataPlayerMonster.nLevel;
			bUnitUpgrade = dataPlayerMonster.bUpgrade;
			// The nUpgrade argument is replaced by the unit's own value whenever there is a unit.
			// The argument only matters when dataPlayerMonster is null.
			nUpgrade = dataPlayerMonster.nUpgrade;
			listUnitEquipment = dataPlayerMonster.listNewEquipment;
			listUnitSkill = dataPlayerMonster.listSkill;
			dictLevelUp = dataPlayerMonster.dictLevelUp;
			byUnitGrade = dataPlayerMonster.byGrade;
			eUnitSkin = dataPlayerMonster.eSkinKey;

			// 마왕 확인.
			isMW = BData.GetUnit(dataPlayerMonster.sID).eUnitType == UnitType.eMawang;
			if (mwLabel != null) mwLabel.gameObject.SetActive(isMW && eCardCmd != CardCmd.eRebirthStoreDetail);
			if (isMW && eCardCmd != CardCmd.eRebirthStoreDetail)
				imgCardFrame.color = new Color(1f, 0f, 0.23f);

			// 유닛 배치 표시.
			u전투지역 = dataPlayerMonster.uBattleArea;
			// The deployment icon appears when allowed and the unit is either placed in a battle
			// area (demon lords excepted) or under torture. The torture sprite replaces the
			// default one in that case.
			bool bIcon = (bBatchIcon && ((dataPlayerMonster.uBattleArea > 0 && !isMW) || dataPlayerMonster.isTorture));
			Sprite spTorture = dataPlayerMonster.isTorture ? ResourceMgr.GetEtcSprite("ddtorture") : ResourceMgr.GetEtcSprite("ddmon");
			imgMonBatchState.gameObject.SetActive(bIcon);
			imgMonBatchState.sprite = spTorture;
		}
		// A temporary skill list, such as the one InitUnitCard passes, overrides the unit's skills
		// for the stat text and CalcBaseStat.
		if(listTempSkill != null)
		{
			listUnitSkill = listTempSkill;
		}
		// 유닛 테이블.
		UnitData dataUnit = BData.GetUnit(sUnitID);

		if (txtDesc.enabled == true)
		{
			txtDesc.enabled = false;
		}

		rtRoomBG.gameObject.SetActive(false);
		imgMon.gameObject.SetActive(true);
		// A skin sprite is used only for a demon lord whose skin is set and matches its unit id.
		// Every other case uses the table's idle sprite.
		if (isMW && eUnitSkin != CALMENO.UnitSkinKey.eNone && GC.IsSkinMatch(eUnitSkin, sUnitID))
		{
			imgMon.sprite = BData.GetUnitSkinData(eUnitSkin).imgIdle;
		}
		else
			imgMon.sprite = dataUnit.imgIdle;

		// Only the first equipped item's sprite is shown.
		if (listUnitEquipment.Count > 0)
		{
			imgMonEquipment.sprite = BData.GetEquipment(listUnitEquipment[0].sID).sprite;
			imgMonEquipment.gameObject.SetActive(true);
		}

		RefreshGradeStar(byUnitGrade);

		int nUpgPlus = 0;
		// Previewing an upgrade adds one level only when the unit is already upgraded. For
		// example, nUpgrade 2 with bUnitUpgrade and bTryUpgrade both true gives the name "…+3".
		// With bTryUpgrade alone it stays "+2", but the name still switches to the upgraded form
		// below.
		if (bTryUpgrade && bUnitUpgrade)
		{
			nUpgPlus = 1;
		}

		int nRefUpgrade = nUpgrade + nUpgPlus;

		if (bTryUpgrade || bUnitUpgrade)
		{
			txtName.text = BData.GetStrings("UI0098").Replace("[1]", dataUnit.strName) + (nRefUpgrade > 0 ? " +" + nRefUpgrade.ToString() : string.Empty);
			txtName.color = new Color(0.75f, 0.06f, 1f);
		}
		else
		{
			txtName.text = dataUnit.strName;
			txtName.color = Color.white;
		}
		if (isMW)
		{
			textType.text = BData.GetStrings("UI0014");
		}
		else if (dataUnit.isHero)
		{
			textType.text = BData.GetStrings("UI0103");
		}
		else
		{
			textType.text = BData.GetStrings("UI0012"); // 몬스터유닛
		}

		// Levels are stored from 0 and shown as nUnitLv + 1. In compare mode a coloured level
		// change follows: green ▲, red ▼ with its absolute value, or a gray "(-)" for no change.
		textType.text += " Lv." + (nUnitLv + 1) + (bCompare ? (nGrowLv > 0 ? "<color='#00ff00'> (▲" + nGrowLv : (nGrowLv < 0 ? "<color='red'> (▼" + Mathf.Abs(nGrowLv) : "<color='gray'> (-")) + ")</color>" : string.Empty);

		// At level 99998 the experience part reads "Max" instead of a percentage.
		if (nUnitLv == 99998)
		{
			textType.text += "(" + (bCompare ? "<color='#00ff00'>Max</color>" : "Max") + ")";
		}
		else
		{
			// Without compare mode, experience is nNewExp divided by CalcNeedExpMonster and
			// formatted "P1". For example, 50 of 200 shows "25.0 %" or "25.0%" depending on
			// culture. In compare mode the caller's fFixExp is shown in green.
			textType.text += "(" + (bCompare ? "<color='#00ff00'>" + fFixExp.ToString("P1") + "</color>" : ((float)dataPlayerMonster.nNewExp / (float)GC.CalcNeedExpMonster(nUnitLv, byUnitGrade)).ToString("P1")) + ")";
		}

		// A caller-supplied BattleStat skips the calculation. The demon-lord merge preview passes
		// the before stats here together with the diffs, so the displayed value is the before
		// value plus the growth.
		BattleStat cStat = dataFixBattleStat;
		if (cStat == null)
			cStat = GC.CalcBaseStat(dataUnit.sID, bUnitUpgrade || bTryUpgrade, nRefUpgrade, dataUnit.isHero, isMW, nUnitLv, byUnitGrade, listUnitSkill, dictLevelUp, listUnitEquipment, u전투지역);

		if (goNewStat == null)
		{
			SetUnitStatOldText(dataUnit.isHero, cStat.fCalcHP, cStat.fCalcAtk, cStat.fCalcDef, listUnitSkill, listTempEquipment, nGrowHP, nGrowAtk, nGrowDef, bCompare, bTryUpgrade, false);
		}
		else
		{
			SetUnitStatNewText(dataUnit.isHero, cStat.fCalcHP, cStat.fCalcAtk, cStat.fCalcDef, listUnitSkill, listTempEquipment, nGrowHP, nGrowAtk, nGrowDef, bCompare, bTryUpgrade, false);
		}

		// The tooltip's level part is the finished textType text, so it includes the type label,
		// level and experience.
		SetUnitTooltip(textType.text, cStat.fCalcHP, cStat.fCalcAtk, cStat.fCalcDef, dataPlayerMonster.listSkill, nGrowHP, nGrowAtk, nGrowDef, BData.GetUnit(dataUnit.sID).bInherit);
	}

	// 아군 유닛의 능력치 정보 갱신.
	private void SetUnitStatNewText(bool bHero, float fCalcHP, float fCalcAtk, float fCalcDef, List<SkillKey> listSkill, List<PlayerEquipmentData> listTempEquipment, int nGrowHP, int nGrowAtk, int nGrowDef, bool bCompare, bool bUpg, bool bHeroStat = false)
	{
		goNewStat.SetActive(true);
		textNewSkillDesc.text = string.Empty;

		if (bHero && !bHeroStat)
		{
			textNewHP.text = "?";
			textNewAtk.text = "?";
			textNewDef.text = "?";

			if(textNewSkillName != null)
			{
				textNewSkillName.text = string.Empty;
			}
		}
		else
		{
			// The equipment change is the candidate item's first entry minus the unit's current
			// first item, with 0 when either list is missing or empty. For example, a candidate
			// with 120 HP replacing an item with 100 gives +20.
			int nEquipmentHP = listTempEquipment != null && listTempEquipment.Count > 0 ? BData.GetEquipment(listTempEquipment[0].sID).nHP - (listUnitEquipment != null && listUnitEquipment.Count > 0 ? BData.GetEquipment(listUnitEquipment[0].sID).nHP : 0) : 0;
			int nEquipmentAtk = listTempEquipment != null && listTempEquipment.Count > 0 ? BData.GetEquipment(listTempEquipment[0].sID).nAttack - (listUnitEquipment != null && listUnitEquipment.Count > 0 ? BData.GetEquipment(listUnitEquipment[0].sID).nAttack : 0) : 0;
			int nEquipmentDef = listTempEquipment != null && listTempEquipment.Count > 0 ? BData.GetEquipment(listTempEquipment[0].sID).nDefence - (listUnitEquipment != null && listUnitEquipment.Count > 0 ? BData.GetEquipment(listUnitEquipment[0].sID).nDefence : 0) : 0;

			// The equipment change is added only when a candidate list was passed, and the growth
			// only in compare mode.
			string textHP = GC.ConvertNumber(fCalcHP + (listTempEquipment != null ? nEquipmentHP : 0) + (bCompare ? nGrowHP : 0));
			string textAtk = GC.ConvertNumber(fCalcAtk + (listTempEquipment != null ? nEquipmentAtk : 0) + (bCompare ? nGrowAtk : 0));
			string textDef = GC.ConvertNumber(fCalcDef + (listTempEquipment != null ? nEquipmentDef : 0) + (bCompare ? nGrowDef : 0));

			// Equipment arrows take precedence over compare arrows when both apply, and the text
			// is gray when the change is 0.
			if (listTempEquipment != null)
			{
				textNewHP.text = (nEquipmentHP > 0 ? "<color='#00ff00'>▲" + textHP : (nEquipmentHP < 0 ? "<color='red'>▼" + textHP : "<color='gray'>" + textHP)) + "</color>";
				textNewAtk.text = (nEquipmentAtk > 0 ? "<color='#00ff00'>▲" + textAtk : (nEquipmentAtk < 0 ? "<color='red'>▼" + textAtk : "<color='gray'>" + textAtk)) + "</color>";
				textNewDef.text = (nEquipmentDef > 0 ? "<color='#00ff00'>▲" + textDef : (nEquipmentDef < 0 ? "<color='red'>▼" + textDef : "<color='gray'>" + textDef)) + "</color>";
			}
			else if (bCompare)
			{
				textNewHP.text = (nGrowHP > 0 ? "<color='#00ff00'>▲" + textHP : nGrowHP < 0 ? "<color='red'>▼" + textHP : "<color='gray'>" + textHP) + "</color>";
				textNewAtk.text = (nGrowAtk > 0 ? "<color='#00ff00'>▲" + textAtk : nGrowAtk < 0 ? "<color='red'>▼" + textAtk : "<color='gray'>" + textAtk) + "</color>";
				textNewDef.text = (nGrowDef > 0 ? "<color='#00ff00'>▲" + textDef : nGrowDef < 0 ? "<color='red'>▼" + textDef : "<color='gray'>" + textDef) + "</color>";
			}
			else
			{
				textNewHP.text = textHP;
				textNewAtk.text = textAtk;
				textNewDef.text = textDef;
			}

			// Upgraded or upgrade-preview units get an extra green wrapper around whatever
			// colouring is already there.
			if (bUpg || bUnitUpgrade)
			{
				textNewHP.text = "<color='#00ff00'>" + textNewHP.text + "</color>";
				textNewAtk.text = "<color='#00ff00'>" + textNewAtk.text + "</color>";
				textNewDef.text = "<color='#00ff00'>" + textNewDef.text + "</color>";
			}
		}

		textNewSkillName.text = (textNewSkillName != null && listSkill.Count > 0) ? BData.GetStrings("UI0001") : string.Empty;
		textNewSkillName.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textNewSkillName.preferredWidth);

		for (int i = 0; i < listSkill.Count; i++)
		{
			textNewSkillDesc.text += BData.GetSkill(listSkill[i]).strName + "(" + GC.GetSkillGrade(BData.GetSkill(listSkill[i]).nGrade) + ")" + (i != listSkill.Count - 1 ? "\n" : string.Empty);
		}

		if (textNewSkillDesc != null)
		{
			textNewSkillDesc.lineSpacing = 1.3f;
		}
		
		// All three stat texts are set to the smallest of their current font sizes so they match.
		// Sizes here only ever go down.
		int nMinFontSize = textNewHP.fontSize;
		nMinFontSize = nMinFontSize > textNewAtk.fontSize ? textNewAtk.fontSize : nMinFontSize;
		nMinFontSize = nMinFontSize > textNewDef.fontSize ? textNewDef.fontSize : nMinFontSize;

		textNewHP.fontSize = nMinFontSize;
		textNewAtk.fontSize = nMinFontSize;
		textNewDef.fontSize = nMinFontSize;
	}

	// 유닛의 능력치 정보 갱신 - 기존 방식.
	private void SetUnitStatOldText(bool bHero, float fCalcHP, float fCalcAtk, float fCalcDef, List<SkillKey> listSkill, List<PlayerEquipmentData> listTempEquipment, int nGrowHP, int nGrowAtk, int nGrowDef, bool bCompare, bool bUpg, bool bHeroStat = false)
	{
		// 기본 능력치 출력.
		textMonDescL.gameObject.SetActive(true);
		textMonDescR.gameObject.SetActive(true);

		textMonDescL.text = BData.GetStrings("UI0096") + "\n" + BData.GetStrings("UI0094") + "\n" + BData.GetStrings("UI0095");   // 체력 / 공격력 / 방어력
		int nEquipmentHP = listTempEquipment != null && listTempEquipment.Count > 0 ? BData.GetEquipment(listTempEquipment[0].sID).nHP - (listUnitEquipment != null && listUnitEquipment.Count > 0 ? BData.GetEquipment(listUnitEquipment[0].sID).nHP : 0) : 0;
		int nEquipmentAtk = listTempEquipment != null && listTempEquipment.Count > 0 ? BData.GetEquipment(listTempEquipment[0].sID).nAttack - (listUnitEquipment != null && listUnitEquipment.Count > 0 ? BData.GetEquipment(listUnitEquipment[0].sID).nAttack : 0) : 0;
		int nEquipmentDef = listTempEquipment != null && listTempEquipment.Count > 0 ? BData.GetEquipment(listTempEquipment[0].sID).nDefence - (listUnitEquipment != null && listUnitEquipment.Count > 0 ? BData.GetEquipment(listUnitEquipment[0].sID).nDefence : 0) : 0;
		if (bHero && !bHeroStat)
		{
			textMonDescR.text = "?" + "\n" +
								"?" + "\n" +
								"?";
		}
		else
		{
			// Each line is the value in "N0", then the equipment change if a candidate list was
			// given, then the growth if in compare mode. For example, HP 500 with an equipment
			// change of −30 gives "500<color='red'> (▼30)</color>".
			textMonDescR.text = fCalcHP.ToString("N0") + (listTempEquipment != null ? (nEquipmentHP > 0 ? "<color='#00ff00'> (▲" + nEquipmentHP : (nEquipmentHP < 0 ? "<color='red'> (▼" + Mathf.Abs(nEquipmentHP) : "<color='gray'> (-")) + ")</color>" : string.Empty) + (bCompare ? (nGrowHP > 0 ? "<color='#00ff00'> (▲" + nGrowHP : nGrowHP < 0 ? "<color='red'> (▼" + Mathf.Abs(nGrowHP) : "<color='gray'> (-") + ")</color>" : string.Empty) + "\n" +
								fCalcAtk.ToString("N0") + (listTempEquipment != null ? (nEquipmentAtk > 0 ? "<color='#00ff00'> (▲" + nEquipmentAtk : (nEquipmentAtk < 0 ? "<color='red'> (▼" + Mathf.Abs(nEquipmentAtk) : "<color='gray'> (-")) + ")</color>" : string.Empty) + (bCompare ? (nGrowAtk > 0 ? "<color='#00ff00'> (▲" + nGrowAtk : nGrowAtk < 0 ? "<color='red'> (▼" + Mathf.Abs(nGrowAtk) : "<color='gray'> (-") + ")</color>" : string.Empty) + "\n" +
								fCalcDef.ToString("N0") + (listTempEquipment != null ? (nEquipmentDef > 0 ? "<color='#00ff00'> (▲" + nEquipmentDef : (nEquipmentDef < 0 ? "<color='red'> (▼" + Mathf.Abs(nEquipmentDef) : "<color='gray'> (-")) + ")</color>" : string.Empty) + (bCompare ? (nGrowDef > 0 ? "<color='#00ff00'> (▲" + nGrowDef : nGrowDef < 0 ? "<color='red'> (▼" + Mathf.Abs(nGrowDef) : "<color='gray'> (-") + ")</color>" : string.Empty);

			if (bUpg || bUnitUpgrade)
			{
				textMonDescR.text = "<color='#00ff00'>" + textMonDescR.text + "</color>"; // 초록색
			}

			// 스킬 목록 출력.
			for (int i = 0; i < listSkill.Count; i++)
			{
				textMonDescL.text += "\n" + BData.GetStrings("UI0001");
				textMonDescR.text += "\n" + BData.GetSkill(listSkill[i]).strName + "(" + GC.GetSkillGrade(BData.GetSkill(listSkill[i]).nGrade) + ")";
			}
		}
	}

	// 마방 데이터 갱신.
	private void RefreshRoomDesc(RoomKey eID, int nLv = 0, bool bOriUpgrade = false, bool bTryUpgrade = false, bool bCompare = false, int nGrowLv = 0, float fFixExp = 0, int nUpgrade = 0)
	{
		imgDescBg.gameObject.SetActive(true);
		txtDesc.gameObject.SetActive(true);
		rtRoomBG.gameObject.SetActive(true);

		RefreshGradeStar(BData.GetRoom(eID).byGrade);
		txtName.text = BData.GetRoom(eID).strName;
		txtName.color = Color.white;

		switch (BData.GetRoom(eID).eRoomType)
		{
			case RoomType.eFight:
				textType.text = BData.GetStrings("UI0002"); // 전투 마방
				break;

			case RoomType.eTrap:
				textType.text = BData.GetStrings("UI0004"); // 함정 마방
				break;

			case RoomType.eFunction:
				textType.text = BData.GetStrings("UI0006"); // 기능 마방
				break;
			
			case RoomType.eShrine:
				textType.text = BData.GetStrings("UI0008"); // 보석 마방
				break;

			// Unknown room types leave the type label empty before the level is appended.
			default:
				textType.text = string.Empty;
				break;
		}

		int nRefUpgrade = nUpgrade;
		if(bOriUpgrade && bTryUpgrade)
		{
			nRefUpgrade += 1;
		}

		bool bIsUpgrade = bOriUpgrade || bTryUpgrade;
		// Upgraded or previewed rooms get the upgraded name form in green. A positive upgrade
		// count is then appended as " +N".
		if (bIsUpgrade)
		{
			txtName.text = BData.GetStrings("UI0099").Replace("[1]", BData.GetRoom(eID).strName);
			txtName.color = Color.green;
		}

		if(nRefUpgrade > 0)
		{
			txtName.text += " +" + nRefUpgrade.ToString();
		}

		textType.text += " Lv." + (nLv + 1);
		if (bCompare)
		{
			textType.text += (bCompare ? (nGrowLv > 0 ? "<color='#00ff00'> (▲" + nGrowLv : (nGrowLv < 0 ? "<color='red'> (▼" + Mathf.Abs(nGrowLv) : "<color='gray'> (-")) + ")</color>" : string.Empty);
		}

		if (nLv == 99998)
		{
			textType.text += "(" + (bCompare ? "<color='#00ff00'>Max</color>" : "Max") + ")";
		}
		else
		{
			// The division runs only when the required experience and nNewExp are both above 0;
			// otherwise 0 is shown as a percentage. That avoids dividing by zero at levels that
			// need no experience.
			textType.text += "(" + (bCompare ? "<color='#00ff00'>" + fFixExp.ToString("P1") + "</color>" : (GC.CalcNeedExpRoom(dataPlayerArea.eRoomID, nLv) > 0 && dataPlayerArea.nNewExp > 0 ? ((float)dataPlayerArea.nNewExp / (float)GC.CalcNeedExpRoom(dataPlayerArea.eRoomID, nLv)).ToString("P1") : 0.ToString("P1"))) + ")";
		}

		// 강화 되었을 경우 업데이트 된 수치를 설명에 표시해준다.
		BattleAreaData defaultData = GC.GetBattleAreaData(dataPlayerArea.uID);
		// When a battle area record exists for this room uID and still holds the same room, a copy
		// with the previewed level and upgrade is passed through GC.UpgradeBattleArea. The
		// description then flags which values rose compared with the current record. Otherwise the
		// generic description at level nLv + nGrowLv is used.
		if (defaultData != null && defaultData.eRoomID == dataPlayerArea.eRoomID)
		{
			PlayerAreaData tempData = dataPlayerArea.copy;
			tempData.nLevel += nGrowLv;
			tempData.nUpgrade = nRefUpgrade;
			BattleAreaData upgradeData = GC.UpgradeBattleArea(defaultData, tempData);
			txtDesc.text = GC.GetRoomDesc(upgradeData, bIsUpgrade, nRefUpgrade, upgradeData.fValue1 - defaultData.fValue1 > 0 ? true : false, upgradeData.fValue2 - defaultData.fValue2 > 0 ? true : false, upgradeData.fDamage - defaultData.fDamage > 0 ? true : false, upgradeData.fValue2 - defaultData.fValue2 > 0 ? true : false);
		}
		else
		{
			txtDesc.text = GC.GetRoomDesc(eID, nLv + nGrowLv, bIsUpgrade, nRefUpgrade);
		}

		SetRoomTooltip(textType.text, BData.GetRoom(eID).strDesc, BData.GetRoom(eID).bInherit);
		imgRoom.sprite = ResourceMgr.GetRoomSprite(eID.ToString());
	}

	// 카드 선택을 해제해준다. (UI는 변함이 없이 조건만 해제됨)
	public void OnUnClick()
	{
		switch (eCardCmd)
		{
			case CardCmd.eRoomUpgradeItem:
				RefreshRoomDesc(dataPlayerArea.eRoomID, dataPlayerArea.nLevel, dataPlayerArea.bRoomUpgrade, false, false, 0, 0f, dataPlayerArea.nUpgrade);
				break;

			case CardCmd.eMonUpgradeItem:
				RefreshMonDesc(false, null, false, 0, 0, 0, 0, -1f, true);
				break;
		}

		isClick = false;
	}

	// 카드 클릭.
	public void OnClick()
	{
		// 카드 상세 트루팁 present.
		if (eCardCmd.Equals(CardCmd.eRoomDetail) || eCardCmd.Equals(CardCmd.eUnitDetail) || eCardCmd.Equals(CardCmd.eRelicDetail) || eCardCmd.Equals(CardCmd.ePlayerMonsterDetail) || eCardCmd.Equals(CardCmd.eEquipmentDetail))
		{
			// Hides any open tooltip before showing this card's, so only one is visible.
			if (pageDefence.obj.tooltip != null)
			{
				pageDefence.obj.tooltip.gameObject.SetActive(false);
			}

			if (strTooltip.Length > 0 && pageDefence.obj != null)
			{
				GC.SetTooltip(strTooltip, rtTransform, pageDefence.obj.rtTopBoard);
			}
		}
		else if (eCardCmd == CardCmd.eMonModiMaterial)
		{
			// 특수기능
			// 몬스터 개조재료 선택.
			short sSelectID = dataPlayerMonster.sID;

			// Puts this unit's uID into the first material slot whose sUnitID matches its table
			// id. Other matching slots are left alone.
			for (int i = 0; i < pageDefence.obj.itemSpecialMonsterModi.listMaterialItem.Count; i++)
			{
				if(pageDefence.obj.itemSpecialMonsterModi.listMaterialItem[i].sUnitID == sSelectID)
				{
					pageDefence.obj.itemSpecialMonsterModi.listMaterialItem[i].uSelectID = dataPlayerMonster.uID;
					break;
				}
			}

			pageDefence.obj.RefreshSpecialMonsterModiMaterial();
		}
		else if (eCardCmd == CardCmd.eRebirthStoreDetail)
		{
		}
		else if (isClick)
		{
			// Clears the selection and any upgrade preview before the command-specific undo. Most
			// cases repeat the select branch's call with true as the last argument.
			OnUnClick();

			switch (eCardCmd)
			{
				case CardCmd.eMonComposeItem: // 부하융합 몬스터 선택.
					if (pageDefence.obj.listComposeMon.Contains(dataPlayerMonster))
					{
						pageDefence.obj.listComposeMon.Remove(dataPlayerMonster);
					}
					else
					{
						pageDefence.obj.listComposeMon.Add(dataPlayerMonster);
					}

					pageDefence.obj.SortMonsterComposeList(false);
					break;

				case CardCmd.eEquipSaleItem:
					pageDefence.obj.RemoveSaleEquipment(dataPlayerMonster);
					break;

				case CardCmd.eEquipChangeItem:
					pageDefence.obj.RemoveEquipmentChangeUnit(this);
					break;

				case CardCmd.eMaterialTortureMonster:
					pageDefence.obj.SelectTortureMosnter(uUnitID, true);
					break;

				case CardCmd.eMaterialTortureTool:
					pageDefence.obj.SelectTortureTool((TortureToolKey)objSimpleValue, true);
					break;

				case CardCmd.eMaterialPrisoner:
					pageDefence.obj.SelectTorturePrisoner(uPrisonerID, true);
					break;

				case CardCmd.ePrisoner:
					pageDefence.obj.SetSelectItem(ItemType.eHero, sPrisonerID, true);
					pageDefence.obj.goCardSelectSave.SetActive(false);
					break;

				case CardCmd.eMonSaleItem:
					pageDefence.obj.RemoveSaleMonster(dataPlayerMonster.uID);
					break;

				// Removes the sacrifice, hides the confirm button when none is left, and resets
				// the preview card to the current demon lord.
				case CardCmd.eMWComposeItem: // 마왕 소환 몬스터 선택.
					pageDefence.obj.listComposeMon.Remove(dataPlayerMonster);

					// 상단 대사.
					pageDefence.obj.SetTopDesc(true, BData.GetStrings("UI0155")); // 부하 몬스터 제물 리스트.

					// 마왕 소환 버튼.
					if (pageDefence.obj.listComposeMon.Count < 1)
					{
						pageDefence.obj.goMWComposeConfirm.SetActive(false);
					}

					pageDefence.obj.itemMWComposeCard.InitUnitCard(CardCmd.eUnitDetail, GC.current.dataMW);
					break;

				case CardCmd.eMonEquipmentSet:
					pageDefence.obj.goMWComposeConfirm.SetActive(false);
					pageDefence.obj.SetSelectItem(ItemType.eUnit, dataPlayerMonster, true);
					break;
				case CardCmd.eMonComposeChoice:
					// isClick is already false at this point, having been cleared by OnUnClick.
					pageDefence.obj.SelectMonComposeChoice(null, isClick);
					break;
                case CardCmd.eSpAstrologerMon:
                    pageDefence.obj.goPlayerCardListSelect.SetActive(false);
                    pageDefence.obj.SetSelectItem(ItemType.eUnit, dataPlayerMonster, true);
                    break;
				case CardCmd.eMonsterLvUpItem:
					pageDefence.obj.goPlayerCardListSelect.SetActive(false);
					pageDefence.obj.SetSelectItem(ItemType.eUnit, dataPlayerMonster, true);
					break;

				case CardCmd.eRoomLvUpItem:
					pageDefence.obj.goPlayerCardListSelect.SetActive(false);
					pageDefence.obj.SetSelectItem(ItemType.eRoom, dataPlayerArea, true);
					break;

				case CardCmd.eRoomChangeItem:
				case CardCmd.eRoomDestroyItem:
				case CardCmd.eRoomPromoteItem:
                case CardCmd.eRoomDestroyPromoteFailItem:
					pageDefence.obj.SetSelectItem(ItemType.eUID, dataPlayerArea.uID, true);
					pageDefence.obj.goPlayerCardListSelect.SetActive(false);
					break;

				case CardCmd.eMonChangeItem:
				case CardCmd.eMonDestroyItem:
				case CardCmd.eMonPromoteItem:
				case CardCmd.ePrisonerNowFallen:
					pageDefence.obj.SetSelectItem(ItemType.eUID, dataPlayerMonster.uID, true);

					pageDefence.obj.goPlayerCardListSelect.SetActive(false);
					break;

				case CardCmd.eRoom:
					pageDefence.obj.SetSelectItem(ItemType.eRoom, dataPlayerArea, true);
					pageDefence.obj.goCardSelectSave.SetActive(false);
					break;

				case CardCmd.eCulture:
					pageDefence.obj.SetSelectItem(ItemType.eUnit, dataPlayerMonster, true);
					pageDefence.obj.goCardSelectSave.SetActive(false);
					break;

				case CardCmd.eEgg:
					pageDefence.obj.SetSelectItem(ItemType.eEgg, sEggID, true);
					pageDefence.obj.goCardSelectSave.SetActive(false);
					break;

				case CardCmd.eMWCompose:
					pageDefence.obj.goCardSelectSave.SetActive(false);
					break;

				case CardCmd.eEquipment:
				case CardCmd.eRareEquipment:
					pageDefence.obj.goCardSelectSave.SetActive(false);
					pageDefence.obj.SetSelectItem(ItemType.eEquipment, dataPlayerEquipment, true);
					break;

				case CardCmd.eRoomUpgradeItem:
					pageDefence.obj.SetSelectItem(ItemType.eUID, dataPlayerArea.uID, true);
					break;

				case CardCmd.eMonUpgradeItem:
					pageDefence.obj.SetSelectItem(ItemType.eUnit, dataPlayerMonster, true);
					pageDefence.obj.goPlayerCardListSelect.SetActive(false);
					break;

				case CardCmd.eMonCompose:
					pageDefence.obj.goCardSelectSave.SetActive(false);
					break;

				case CardCmd.eRelicDestroyItem:
				case CardCmd.eRelic:
					pageDefence.obj.SetSelectItem(ItemType.eRelic, eRelicKey, true);
					pageDefence.obj.goCardSelectSave.SetActive(false);
					break;

				case CardCmd.eBook:
					pageDefence.obj.SetSelectItem(ItemType.eBook, eBookKey, true);
					pageDefence.obj.goCardSelectSave.SetActive(false);
					break;
			}
		}
		else
		{
			// Tooltip.
			if (strTooltip.Length > 0)
			{
				// Shows the tooltip before the selection logic whenever one exists.
				ShowTooltip();
			}

			// Deselects every other card except for merge material, which allows more than one
			// card to be picked.
			if (eCardCmd != CardCmd.eMonComposeItem)
			{
				if (pageDefence.obj != null)
				{
					pageDefence.obj.AllCardUnClick();
				}
			}

			isClick = true;

			if (pageDefence.obj != null)
			{
				// Records which command the page is now working with before the command-specific
				// calls below.
				pageDefence.obj.eCardSelectCmd = eCardCmd;
			}

			switch (eCardCmd)
			{
				case CardCmd.ePrisonerNowFallen:
					pageDefence.obj.goPlayerCardListSelect.SetActive(true);
					pageDefence.obj.SetSelectItem(ItemType.eUID, uPrisonerID, false);
					break;
				case CardCmd.eEquipSaleItem:
					pageDefence.obj.AddSaleEquipment(dataPlayerMonster);
					break;
				case CardCmd.eEquipChangeItem:
					pageDefence.obj.SelectEquipmentChangeUnit(dataPlayerMonster);
					break;
				case CardCmd.eRoomLvUpItem:
					pageDefence.obj.goPlayerCardListSelect.SetActive(true);
					pageDefence.obj.SetSelectItem(ItemType.eRoom, dataPlayerArea, false);
					break;

				case CardCmd.eMonsterLvUpItem:
					pageDefence.obj.goPlayerCardListSelect.SetActive(true);
					pageDefence.obj.SetSelectItem(ItemType.eUnit, dataPlayerMonster, false);
					break;

				case CardCmd.eMaterialTortureMonster:
					pageDefence.obj.SelectTortureMosnter(uUnitID, false);
					break;

				case CardCmd.eMaterialTortureTool:
					pageDefence.obj.SelectTortureTool((TortureToolKey)objSimpleValue, false);
					break;

				case CardCmd.eMaterialPrisoner:
					pageDefence.obj.SelectTorturePrisoner(uPrisonerID, false);
					break;

				case CardCmd.ePrisoner:
					pageDefence.obj.SetSelectItem(ItemType.eHero, sPrisonerID, false);
					pageDefence.obj.goCardSelectSave.SetActive(true);
					// The corrupted-hero tutorial runs once. A PlayerPrefs flag set to 1
					// suppresses it afterwards.
					if (PlayerPrefs.GetInt("TutorialCorruptedHero", 0) == 0)
					{
						pageDefence.obj.ShowTutorial(TutorialKinds.eCorruptedHero);
						PlayerPrefs.SetInt("TutorialCorruptedHero", 1);
					}
					break;

				case CardCmd.eMonSaleItem:
					pageDefence.obj.AddSaleMonster(dataPlayerMonster.uID);
					break;

                case CardCmd.eSpAstrologerMon:
                    pageDefence.obj.goPlayerCardListSelect.SetActive(true);
                    pageDefence.obj.SetSelectItem(ItemType.eUnit, dataPlayerMonster, false);
                    break;

				case CardCmd.eMonComposeChoice:
					pageDefence.obj.SelectMonComposeChoice(dataPlayerMonster, isClick);
					break;

				case CardCmd.eMonEquipmentSet:
					pageDefence.obj.goMWComposeConfirm.SetActive(true);
					pageDefence.obj.SetSelectItem(ItemType.eUnit, dataPlayerMonster, false);
					break;

				case CardCmd.eEquipment:
				case CardCmd.eRareEquipment:
					pageDefence.obj.goCardSelectSave.SetActive(true);
					pageDefence.obj.SetSelectItem(ItemType.eEquipment, dataPlayerEquipment, false);
					break;

				case CardCmd.eMWComposeItem: // 마왕 소환 몬스터 선택.
					// Demon-lord summoning takes one sacrifice, so the list is cleared before this
					// unit is added.
					pageDefence.obj.listComposeMon.Clear();
					pageDefence.obj.listComposeMon.Add(dataPlayerMonster);

					// 상단 대사.
					pageDefence.obj.SetTopDesc(false, string.Empty);

					// 마왕 소환 버튼.
					if (pageDefence.obj.goMWComposeConfirm.activeSelf == false && pageDefence.obj.listComposeMon.Count == 1)
					{
						pageDefence.obj.goMWComposeConfirm.SetActive(true);
					}

					// 마왕 테이블 on
					{
						// Simulates the merge on a copy of the current demon lord. The
						// after-minus-before differences are truncated to int, and the before
						// stats are passed as fixed stats, so the preview card shows before +
						// difference with coloured arrows.
						PlayerMonsterData dataMonsterBefore = GC.current.dataMW.copy;
						PlayerMonsterData dataMonsterAfter = GC.SimulateMWCompose(dataPlayerMonster);

						CALMENO.BattleStat beforeStat = GC.GetBaseStat(dataMonsterBefore, false, 0, true);
						CALMENO.BattleStat afterStat = GC.GetBaseStat(dataMonsterAfter, false, 0, true);

						int nDiffLv = dataMonsterAfter.nLevel - dataMonsterBefore.nLevel;
						int nDiffAtk = (int)(afterStat.fCalcAtk - beforeStat.fCalcAtk);
						int nDiffDef = (int)(afterStat.fCalcDef - beforeStat.fCalcDef);
						int nDiffHp = (int)(afterStat.fCalcHP - beforeStat.fCalcHP);



						long lNeedExp = GC.CalcNeedExpMonster(dataMonsterAfter.nLevel, dataMonsterAfter.byGrade);
						// Falls back to 0 when the new level needs no experience or none has been
						// gained, which avoids dividing by zero.
						float fFixExp = dataMonsterAfter.nNewExp > 0 && lNeedExp > 0 ? (float)dataMonsterAfter.nNewExp / (float)lNeedExp : 0.0f;

						pageDefence.obj.itemMWComposeCard.InitUnitCard(CardCmd.eUnitDetail, dataMonsterAfter, null, true, nDiffLv, nDiffHp, nDiffAtk, nDiffDef, fFixExp, 1f, null, null, beforeStat);
					}

					break;

				case CardCmd.eMWCompose:
					pageDefence.obj.goCardSelectSave.SetActive(true);
					break;

				case CardCmd.eMonComposeItem: // 부하융합 몬스터 선택.
					// With two merge materials already chosen, this card is released again and a
					// message is shown instead of adding a third.
					if (pageDefence.obj.listComposeMon.Count >= 2)
					{
						isClick = false;
						UIMgr.SetMsg(BData.GetStrings("UI0147"), true, false);
						return;
					}

					if (GC.tooltip != null)
					{
						GC.tooltip.gameObject.SetActive(false);
					}

					// 일반/몬스터 융합슬롯 모두 적용.
					if (pageDefence.obj.listComposeMon.Contains(dataPlayerMonster))
					{
						pageDefence.obj.listComposeMon.Remove(dataPlayerMonster);
					}
					else
					{
						pageDefence.obj.listComposeMon.Add(dataPlayerMonster);
					}

					pageDefence.obj.SortMonsterComposeList(true);
					break;

				case CardCmd.eMonCompose:
					pageDefence.obj.goCardSelectSave.SetActive(true);
					break;

				case CardCmd.eRoom:
					pageDefence.obj.SetSelectItem(ItemType.eRoom, dataPlayerArea, false);
					pageDefence.obj.goCardSelectSave.SetActive(true);
					break;

				case CardCmd.eAction:
					if (!pageDefence.obj.bTopActionCardMenu)
					{
						// 일반차원 우측 액션카드 선택.
						Vector2 vPosition = RectTransformUtility.WorldToScreenPoint(Camera.main, transform.position);
						// Picks the side from the card's screen position. Left of centre gives 2,
						// exactly centre gives 1, and right of centre gives 0. For example, on a
						// 1920-pixel screen a card at x 500 gives 2.
						int nLoc = vPosition.x < Screen.width * 0.5f ? 2 : (vPosition.x == Screen.width * 0.5f ? 1 : 0);
						pageDefence.obj.selectActionTree(dataAction.eKey, nActionCardIdxX, nActionCardIdxY, nLoc);
						// The chosen action card hides itself right after the tree selection.
						gameObject.SetActive(false);
					}
					else
					{
						// 차원 외곽 액션카드 선택.
						OnUnClick();
					}
					break;

				case CardCmd.eRelic:
				case CardCmd.eRelicDestroyItem:
					pageDefence.obj.SetSelectItem(ItemType.eRelic, eRelicKey, false);
					pageDefence.obj.goCardSelectSave.SetActive(true);
					break;

				case CardCmd.eEgg:
					pageDefence.obj.SetSelectItem(ItemType.eEgg, sEggID, false);
					pageDefence.obj.goCardSelectSave.SetActive(true);
					break;

				case CardCmd.eCulture:
					pageDefence.obj.SetSelectItem(ItemType.eUnit, dataPlayerMonster, false);
					pageDefence.obj.goCardSelectSave.SetActive(true);
                    break;
                case CardCmd.eRest:
                    // The confirmation text shows 30% of the demon lord's HP. For example, 1000 HP
                    // shows "300".
                    UIMgr.SetYesOrNo("Rest", BData.GetStrings("UI0075").Replace("[1]", "<color='#00ff00'>" + (GC.statMW.fCalcHP * 0.3f).ToString("N0") + "</color>"));
                    break;
				case CardCmd.eRoomUpgrade:
					break;

				case CardCmd.eMonUpgrade:
					pageDefence.obj.SettingUI(UIActionType.eViewCardList);
					pageDefence.obj.InitPlayerCardList(CardCmd.eMonUpgrade);
					break;

				case CardCmd.eRoomUpgradeItem:
					RefreshRoomDesc(dataPlayerArea.eRoomID, dataPlayerArea.nLevel, dataPlayerArea.bRoomUpgrade, true, false, 0, 0f, dataPlayerArea.nUpgrade);
					pageDefence.obj.SetSelectItem(ItemType.eUID, dataPlayerArea.uID, false);
					pageDefence.obj.goCardSelectSave.SetActive(true);
					break;

				case CardCmd.eMonUpgradeItem:
					RefreshMonDesc(true, null, false, 0, 0, 0, 0, -1f, true);
					pageDefence.obj.SetSelectItem(ItemType.eUnit, dataPlayerMonster, false);
					pageDefence.obj.goPlayerCardListSelect.SetActive(true);
					break;

				case CardCmd.eStore:
					if (eStoreItemType == ItemType.eRoom)
					{
						pageDefence.obj.SetSelectItem(ItemType.eRoom, objStoreItem, false);
					}
					else if (eStoreItemType == ItemType.eUnit)
					{
						pageDefence.obj.SetSelectItem(ItemType.eUnit, objStoreItem, false);
					}
					else if (eStoreItemType == ItemType.eRelic)
					{
						pageDefence.obj.SetSelectItem(ItemType.eRelic, objStoreItem, false);
					}
					else if (eStoreItemType == ItemType.eStoreItem)
					{
						pageDefence.obj.SetSelectItem(ItemType.eStoreItem, objStoreItem, false);
					}

					// 구입 버튼.
					pageDefence.obj.btnStoreBuy.gameObject.SetActive(true);
					// The buy button is pressable only when the price does not exceed the current
					// gold.
					pageDefence.obj.btnStoreBuy.interactable = (nPrice <= GC.nRefGold); // 구입 가능 골드
					pageDefence.obj.SettingLeftCard(pageDefence.obj.eSeleType, objStoreItem);
					break;

				case CardCmd.eRoomChangeItem:
				case CardCmd.eRoomDestroyItem:
				case CardCmd.eRoomPromoteItem:
                case CardCmd.eRoomDestroyPromoteFailItem:
					pageDefence.obj.SetSelectItem(ItemType.eUID, dataPlayerArea.uID, false);
					pageDefence.obj.goPlayerCardListSelect.SetActive(true);
					break;

				case CardCmd.eMonChangeItem:
				case CardCmd.eMonDestroyItem:
				case CardCmd.eMonPromoteItem:
					pageDefence.obj.SetSelectItem(ItemType.eUID, dataPlayerMonster.uID, false);
					pageDefence.obj.goPlayerCardListSelect.SetActive(true);
					break;

				case CardCmd.eBook:
					pageDefence.obj.SetSelectItem(ItemType.eBook, eBookKey, false);
					pageDefence.obj.goCardSelectSave.SetActive(true);
					break;

                case CardCmd.eRoomModi:
                case CardCmd.eBuildDeck:
                case CardCmd.ePlayerMonView:
                case CardCmd.ePlayerPrisonerView:
                    
                    break;
                // Any command not listed shows an error message naming the command and returns
                // before the select sound.
                default:
					UIMgr.SetMsg(BData.GetStrings("UI0072") + "\n(Error : " + eCardCmd + ")", true, false);
					return;
			}

			UIMgr.PlaySoundOneShot("DropBones01_selectCard");
		}
	}

	// 클릭 연출
	public IEnumerator ClickAni(bool bClick)
	{
		float fTime = 0f;
		float fSize = 0f;
		float fPlus = 0.1f;

		while (true)
		{
			fTime = Mathf.Min(1f, fTime + Time.unscaledDeltaTime * fTimeClickAni);

			if (bClick)
			{
				fSize = 1 + fTime * fPlus;
			}
			else
			{
				// The shrink path starts at 1.1 and loses fTime × 0.1, mirroring the grow path.
				fSize = 1 + fPlus - fTime * fPlus;
			}

			rtTransform.localScale = vDefSize * fSize;

			// fTime is clamped to 1, so the loop ends when the ramp is complete.
			if (fTime >= 1f)
			{
				break;
			}

			yield return null;
		}

		if (bClick)
		{
			rtTransform.localScale = vDefSize * (1 + fPlus);
		}
		else
		{
			rtTransform.localScale = vDefSize;
		}
	}

	public void StartActionCardSelectAni()
	{
		// Must run on an active card, because Unity cannot start a coroutine on an inactive
		// object.
		StartCoroutine(ActionSelectAni());
	}

	/// <summary>
	/// Plays the upgrade particle at the card's current spot. It then drops the card to y −500 and
	/// eases it back to y 0 over one unscaled second with Easing.Back.Out. After that it grows the
	/// card over another second by 4 × Easing.Exponential.Out(fTime) above its base size.
	/// </summary>
	private IEnumerator ActionSelectAni()
	{
		float fTime = 0f;
		pageDefence.obj.ShowUpgradeParticle(rtTransform.anchoredPosition);
		rtTransform.anchoredPosition = new Vector2(0, -500);

		while (fTime < 1f)
		{
			fTime = Mathf.Min(1f, fTime + Time.unscaledDeltaTime);
			rtTransform.anchoredPosition = new Vector2(0, -500 + 500 * Easing.Back.Out(fTime));
			yield return null;
		}

		fTime = 0f;
		while (fTime < 1f)
		{
			fTime = Mathf.Min(1f, fTime + Time.unscaledDeltaTime);
			rtTransform.localScale = Vector2.one * (1 + 4 * Easing.Exponential.Out(fTime));
			yield return null;
		}
	}

	// 사라지는 이펙트 보여주기.
	public void ShowDisappear()
	{
		// The card flies out from the anchored position of the dungeon top-bar button.
		RectTransform rtTarget = pageDefence.obj.btnTopBarDungeon.transform as RectTransform;

		// Anchors to the top-right corner. StartDisappear resets the pivot to the centre on its
		// first step.
		rtTransform.anchorMax = rtTransform.anchorMin = new Vector2(1f, 1f);
		rtTransform.pivot = new Vector2(0.5f, 5f);
		StartCoroutine(StartDisappear(rtTarget.anchoredPosition));
	}

	public void ShowDisappearRelic()
	{
    }

    /// <summary>
    /// Lays out acquired card nCnt of nMax around the centre and pops it in. A single card sits at
    /// the centre. Several cards without bOver are spaced 250 apart around 0; for example, nMax 3
    /// puts cards 0, 1 and 2 at x −250, 0 and 250. With bOver they start 125 in from the left
    /// screen edge and step by fFactor. An nMax of 0 or less leaves the position as it was.
    /// </summary>
    public void ShowAcquire(int nCnt, int nMax, bool bOver = false, float fFactor = 0f)
	{
		if (nMax == 1)
		{
			rtTransform.anchoredPosition = Vector2.zero;
		}
		else if (nMax > 1 && !bOver)
		{
			rtTransform.anchoredPosition = new Vector2(-125f * (nMax - 1) + 250f * nCnt, 0);
		}
		else if (nMax > 1 && bOver)
		{
			rtTransform.anchoredPosition = new Vector2(-GC.fScreenWidth * 0.5f + 125f + fFactor * nCnt, 0);
		}

		rtTransform.anchorMax = rtTransform.anchorMin = Vector2.one * 0.5f;
		StartCoroutine(StartAcquire());
	}

	/// <summary>
	/// Moves the card by a random offset to the lower left of vStartPos while it shrinks and fades.
	/// At 0.7× speed this takes about 1.4 unscaled seconds, and the card is disabled at the end.
	/// </summary>
	private IEnumerator StartDisappear(Vector2 vStartPos)
	{
		rtTransform.anchoredPosition = vStartPos;
		Vector2 vMovePos = new Vector2(-100 - GC.GetRandom(0, 200), -250 - GC.GetRandom(0, 150));
		CanvasGroup cg = GetComponent<CanvasGroup>();
		// Adds a CanvasGroup when there is none, with raycasts and interaction off, so the fading
		// card cannot catch clicks.
		if (cg == null)
		{
			cg = gameObject.AddComponent<CanvasGroup>();
			cg.blocksRaycasts = false;
			cg.interactable = false;
		}

		rtTransform.pivot = Vector2.one * 0.5f;
		cg.alpha = 1f;
		float fTime = 0f;
		float fRate = 0f;

		while (true)
		{
			fTime += Time.unscaledDeltaTime * 0.7f;
			fRate = Easing.Exponential.Out(fTime);
			cg.alpha = 1f - fTime;
			// Scale and offset both follow the eased rate. The scale peaks at 0.8 and the alpha
			// falls linearly to 0.
			rtTransform.localScale = Vector3.one * 0.8f * fRate;
			rtTransform.anchoredPosition = vStartPos + vMovePos * fRate;

			if (fTime >= 1f)
			{
				gameObject.SetActive(false);
				break;
			}

			yield return null;
		}
	}

	/// <summary>
	/// Pops the card in from scale 0 with a selection particle, holds it, fades it and then
	/// disables it. The CanvasGroup is reused or added without raycasts, as in StartDisappear.
	/// </summary>
	private IEnumerator StartAcquire()
	{
		CanvasGroup cg = GetComponent<CanvasGroup>();
		if (cg == null)
		{
			cg = gameObject.AddComponent<CanvasGroup>();
			cg.blocksRaycasts = false;
			cg.interactable = false;
		}

		cg.alpha = 1f;
		float fTime = 0f;
		float fRate = 0f;
		rtTransform.localScale = Vector3.zero;
		ParticleMgr.Play("UICardSelect", rtTransform.anchoredPosition);

		while (true)
		{
			// The pop-in takes about 0.5 s at double speed. The card then holds for 0.5 unscaled
			// seconds and fades over 1 s before being disabled.
			fTime += Time.unscaledDeltaTime * 2f;
			fRate = Easing.Exponential.Out(fTime);
			rtTransform.localScale = Vector3.one * fRate;

			if (fTime >= 1f)
			{
				break;
			}

			yield return null;
		}

		yield return new WaitForSecondsRealtime(0.5f);

		// Disapper.
		fTime = 0f;
		cg.alpha = 1f;

		while (true)
		{
			fTime += Time.unscaledDeltaTime;
			cg.alpha = 1f - fTime;

			if (fTime >= 1f)
			{
				break;
			}

			yield return null;
		}

		gameObject.SetActive(false);
	}

	/// <summary>
	/// Opens the equipment tooltip of the unit card. Non-unit cards, whose dataPlayerMonster is
	/// null, ignore the click.
	/// </summary>
	public void OnClickMonEquipment()
	{
		if (dataPlayerMonster == null)
		{
			return;
		}

		// 툴팁 오픈.

		if (strEquipTooltip.Length > 0)
		{
			GC.SetTooltip(strEquipTooltip, rtTransform, pageDefence.obj.rtTopBoard);
		}
	}

	// 장비 데이터 갱신.
	public void InitEquipmentCardForDic(EquipmentData data, float fReSize = 1.0f)
	{
		ResetCard(fReSize);

		txtName.text = data.strName;
		txtDesc.gameObject.SetActive(false); // 장비 효과는 능력치 상의 스킬로 대체.
		imgDescBg.gameObject.SetActive(true);

		if (goNewStat == null)
		{
			SetEquipmentStatOldText(data, data.listSkill);
		}
		else
		{
			SetEquipmentStatNewText(data, data.listSkill);
		}

		RefreshGradeStar(data.byGrade);

		textType.text = BData.GetStrings("UI0156");
		imgEquipment.gameObject.SetActive(true);
		imgEquipment.sprite = data.sprite;

		gameObject.SetActive(true);
	}

	// 마방 데이터 갱신.
	public void InitRoomCardForDic(RoomKey _eRoomKey, float fReSize = 1f)
	{
		ResetCard(fReSize);

		imgDescBg.gameObject.SetActive(true);
		txtDesc.gameObject.SetActive(true);
		textMonDescL.gameObject.SetActive(false);
		textMonDescR.gameObject.SetActive(false);
						
		rtRoomBG.gameObject.SetActive(true);
		imgMon.gameObject.SetActive(false);

		RefreshGradeStar(BData.GetRoom(_eRoomKey).byGrade);
		txtName.text = BData.GetRoom(_eRoomKey).strName;
		txtName.color = Color.white;

		// Without a default case, an unlisted room type keeps whatever textType held before.
		switch (BData.GetRoom(_eRoomKey).eRoomType)
		{
			case RoomType.eFight:
				textType.text = BData.GetStrings("UI0002"); // 전투 마방
				break;

			case RoomType.eTrap:
				textType.text = BData.GetStrings("UI0004"); // 함정 마방
				break;

			case RoomType.eFunction:
				textType.text = BData.GetStrings("UI0006"); // 기능 마방
				break;

			case RoomType.eShrine:
				textType.text = BData.GetStrings("UI0008"); // 보석 마방
				break;
		}

		txtDesc.text = GC.GetRoomDesc(_eRoomKey);
		imgRoom.sprite = ResourceMgr.GetRoomSprite(_eRoomKey.ToString());
		SetRoomTooltip(textType.text, BData.GetRoom(_eRoomKey).strDesc, BData.GetRoom(_eRoomKey).bInherit);
		gameObject.SetActive(true);
	}

	// 유물 데이터 갱신.
	public void InitRelicCardForDic(RelicKey _eRelicKey, bool bTooltip = false)
	{
		ResetCard();

		RefreshRelic(_eRelicKey, bTooltip);

		gameObject.SetActive(true);
	}

	//< NPC 설정 PrisonerKey를 입력해준다 >

	public void InitPrisonerCard(CardCmd eCardCmd, short sID, long uID = 0, float fResize = 1.0f, bool bTorture = false)
	{
		ResetCard(fResize);

		// The parameter has the same name as the field, so "this." is needed to store it.
		this.eCardCmd = eCardCmd;
		this.sPrisonerID = sID;
		this.uPrisonerID = uID;

		UnitData Prisoner = BData.GetUnit(sPrisonerID);

		imgMon.gameObject.SetActive(true);
		imgMon.sprite = Prisoner.imgPrisoner;

		txtName.text = Prisoner.strName;
		textType.text = BData.GetStrings("ui_prisoner");

		txtDesc.gameObject.SetActive(true);
		txtDesc.text = BData.GetStrings("ui_prisoner_desc");

		float fRateMental = -1;
		if (uPrisonerID > 0)
		{
			if(GC.GetPlayerPrisoner(uID) != null)
				fRateMental = GC.GetPlayerPrisoner(uID).fMentalPer;
		}

		bool bEnableTorture = fRateMental > -1 ? true : false;
		if (bEnableTorture && imgMental != null)
		{
			imgMental.gameObject.SetActive(true);

			Color color = GC.GetMentalColor(fRateMental);
			color.a = 0.7f;

			if (bTorture == false)
			{
				imgMental.color = color;
				textMental.text = fRateMental > -1 ? fRateMental.ToString("P0") : string.Empty;
			}
			else
			{
				imgMental.color = Color.gray;
				bool bCorrupt = false;
				if (uPrisonerID > 0)
				{
					List<PlayerTortureData> tempList = new List<PlayerTortureData>(GC.current.dictTorture.Values);

					for (int i = 0; i < tempList.Count; i++)
					{
						if(tempList[i].uPrisonerID == uPrisonerID)
						{
							// Days left are nEndDay − GC.nRefDay. For example, 10 − 7 shows "D-3".
							textMental.text = "D-" + (tempList[i].nEndDay - GC.nRefDay).ToString("N0");
							bCorrupt = true;
							break;
						}
					}
				}

				if (bCorrupt == false)
				{
					imgMental.color = Color.gray;
					textMental.text = "???";
				}
			}
		}

		imgMon.gameObject.SetActive(true);
		imgMonBatchState.gameObject.SetActive(bTorture);

		if (bTorture)
		{
			imgMonBatchState.sprite = ResourceMgr.GetEtcSprite("ddtorture");
		}

		RefreshGradeStar(Prisoner.byGrade);
		gameObject.SetActive(true);
	}

	//< 유닛 데이터 갱신 테스트 >

	public void InitUnitCardForDic(UnitData data, float fReSize = 1.0f, bool bHeroStat = false, bool bSkillTooltip = false, bool bTorture = false)
	{
		ResetCard(fReSize);

		if (data == null)
		{
			return;
		}
		// 유닛.
		imgMon.gameObject.SetActive(true);
		imgMon.sprite = data.imgIdle;

		txtName.text = data.strName;

		if (data.isHero)
		{
			textType.text = BData.GetStrings("UI0103"); // 영웅 유닛
		}
		else
		{
			textType.text = BData.GetStrings("UI0012"); // 몬스터유닛
		}

		txtDesc.gameObject.SetActive(false);

		if (goNewStat == null)
		{
			SetUnitStatOldText(data.isHero, data.fHPBase, data.fATKBase, data.fDEFBase, data.listStartSkill, null, 0, 0, 0, false, false, bHeroStat);
		}
		else
		{
			SetUnitStatNewText(data.isHero, data.fHPBase, data.fATKBase, data.fDEFBase, data.listStartSkill, null, 0, 0, 0, false, false, bHeroStat);
		}

		RefreshGradeStar(data.byGrade);

		if (bSkillTooltip)
		{
			for (int i = 0; i < data.listStartSkill.Count; i++)
			{
				strTooltip += "SkillKey" + data.listStartSkill[i] + ",";
			}
		}

		imgMon.gameObject.SetActive(true);
		imgMonBatchState.gameObject.SetActive(bTorture);

		if (bTorture)
		{
			imgMonBatchState.sprite = ResourceMgr.GetEtcSprite("ddtorture");
		}

		gameObject.SetActive(true);
	}

	//< 등급별 별 표시 >
	private void RefreshGradeStar(byte byGrade)
	{
		int nIndex = byGrade;

		if (nIndex == 5)
		{
			sixGradeStar.gameObject.SetActive(true);
		}
		else if (nIndex < 5)
		{
			sixGradeStar.gameObject.SetActive(false);

			for (int i = 0; i <= nIndex; i++)
			{
				if (i < listGradeStar.Count)
					listGradeStar[i].gameObject.SetActive(true);
			}
		}
	}

	//< 카드 테두리 >
	private void RefreshCardFrame()
	{
        if (isMW && eCardCmd != CardCmd.eRebirthStoreDetail)
        {
            if (isClick)
            {
                if (crClick != null)
                {
                    StopCoroutine(crClick);
                }

                crClick = StartCoroutine(ClickAnimation(1f, 0f, 0.23f));
            }
            else
            {
                imgCardFrame.color = new Color(1, 0, 0.23f);
            }
        }
		else if (isClick)
		{
			if (crClick != null)
			{
                StopCoroutine(crClick);
            }

            crClick = StartCoroutine(ClickAnimation(0.56f, 0.33f, 0.19f));
        }
		else if (bNew)
		{
			imgCardFrame.color = new Color(1f, 1f, 0.48f);
		}
		else
		{
			imgCardFrame.color = new Color(0.56f, 0.33f, 0.19f);
		}
	}

	//< Percent 정보 >

	public void SetUnitCompareDesc(PlayerMonsterData dataBefore, PlayerMonsterData dataAfter)
	{
		if (dataAfter == null)
		{
			RefreshMonDesc();
			return;
		}

		bool isMW = dataBefore == GC.current.dataMW;
		// GetBaseStat adds each unit's own nUpgrade, so no extra upgrades are passed.
		CALMENO.BattleStat beforeStat = GC.GetBaseStat(dataBefore, dataBefore.bUpgrade, 0, isMW);
		CALMENO.BattleStat afterStat = GC.GetBaseStat(dataAfter, dataAfter.bUpgrade, 0, isMW);

		int nDiffLv = dataAfter.nLevel - dataBefore.nLevel;
		// Adding 0.001 before rounding makes an exact .5 difference round up rather than to the
		// even neighbour, as Mathf.RoundToInt would otherwise do. For example, a difference of 2.5
		// shows as 3 instead of 2. The experience shown is dataAfter's rate.
		RefreshMonDesc(false, null, true, nDiffLv, Mathf.RoundToInt(afterStat.fCalcHP + 0.001f - beforeStat.fCalcHP), Mathf.RoundToInt(afterStat.fCalcAtk + 0.001f - beforeStat.fCalcAtk), Mathf.RoundToInt(afterStat.fCalcDef + 0.001f - beforeStat.fCalcDef), dataAfter.fNewExpRate);
	}

	//< 방 비교 카드 갱신 >
	public void SetRoomCompareDesc(PlayerAreaData dataBefore, PlayerAreaData dataAfter)
	{
		// A null dataAfter redraws the room without comparison. Otherwise the before level and
		// upgrade flag are combined with the after upgrade count, the level difference and the
		// after experience rate.
		if (dataAfter == null)
		{
			RefreshRoomDesc(dataBefore.eRoomID, dataBefore.nLevel, dataBefore.bRoomUpgrade, false, false, 0, 0, dataBefore.nUpgrade);
			return;
		}

		RefreshRoomDesc(dataBefore.eRoomID, dataBefore.nLevel, dataBefore.bRoomUpgrade, false, true, dataAfter.nLevel - dataBefore.nLevel, dataAfter.fNewExpRate, dataAfter.nUpgrade);
	}

	public void ShowTooltip()
	{
		// Uses the card's own transform as the second anchor when the page object is missing.
		GC.SetTooltip(strTooltip, rtTransform, pageDefence.obj != null ? pageDefence.obj.rtTopBoard : rtTransform);
	}

	#region new
	/// <summary>
	/// Cards without an imgGetNew badge ignore this, so bNew stays unchanged for them.
	/// </summary>
	public void isNew(bool bflag)
	{
		if (imgGetNew == null)
		{
			return;
		}

		imgGetNew.gameObject.SetActive(bflag);
		bNew = bflag;
		RefreshCardFrame();
	}

	/// <summary>
	/// Pulses the frame while isClick stays true. Each cycle lasts about 1/1.5 s, going from the
	/// base colour up by (0.44, 0.65, 0.59) on a sine curve and back. For example, the default red
	/// of 0.56 peaks at 1.0. The loop exits on the first frame after isClick turns false, without
	/// writing a colour, so the colour set by the setter's RefreshCardFrame stays.
	/// </summary>
	private IEnumerator ClickAnimation(float _fR, float _fG, float _fB)
	{
		float fTime = 0f;
		float fRate = 0f;

		float fDefR = _fR;
		float fDefG = _fG;
		float fDefB = _fB;
		float fR = 0.44f;
		float fG = 0.65f;
		float fB = 0.59f;

		while (isClick)
		{
			if (fTime >= 1f)
			{
				fTime = 0f;
			}

			fTime = Mathf.Min(fTime + Time.unscaledDeltaTime * 1.5f, 1f);
			fRate = Mathf.Sin(Mathf.PI * fTime);

			imgCardFrame.color = new Color(fDefR + fR * fRate, fDefG + fG * fRate, fDefB + fB * fRate);
			yield return null;
		}
	}

	// 해당 오브젝트가 비활성화 되어 있을 때 코루틴을 멈춘다.
	public void OnDisable()
	{
		if (crClick != null)
		{
			StopCoroutine(crClick);
		}
	}
	#endregion
}
