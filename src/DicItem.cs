/*
 * Renders one cell of a collection catalogue for monsters, heroes, skills, relics, rooms,
 * equipment or events. Each Init method stores its data and calls ResetItem to wipe the previous
 * look. It then uses the BData unlock lists and the GC.current log lists to decide whether the
 * cell is locked (lock image, isUnock false), unseen (question mark, isShown false) or showing its
 * icon. Finally it sets the frame sprite, the grade stars and the name. OnClick opens the matching
 * PopupDic detail view only for cells that are both unlocked and shown.
 */
using CALMENO;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DicItem : FontMgr
{
	public Image Frame;
	public Image ImgItem;
	public Image ImgLock;
	public Image ImgQM;
	public List<Image> listGradeStar;
	public Image sixGradeStar;
	public Image ImgBg;

	/// <summary>
	/// Only the field matching the latest Init call is assigned; ResetItem leaves fields set by
	/// earlier calls as they were.
	/// </summary>
	[HideInInspector]
	public SkillData skillData;
	[HideInInspector]
	public UnitData unitData;
	[HideInInspector]
	public RelicData relicData;
	[HideInInspector]
	public RoomData roomData;
	[HideInInspector]
	public EquipmentData equipmentData;
	[HideInInspector]
	public EventData eventData;
	
	/// <summary>
	/// Chooses which PopupDic detail view OnClick opens.
	/// </summary>
	[HideInInspector]
	public DicKinds DicKind;
	
	public Text textName;

	[HideInInspector]
	public string strTooltip;
	/// <summary>
	/// False only when an Init picks the lock state; ResetItem sets it back to true.
	/// </summary>
	[HideInInspector]
	public bool isUnock = true;
	/// <summary>
	/// False when the cell is past the lock check but not yet in the log, so a question mark shows
	/// instead of the icon.
	/// </summary>
	[HideInInspector]
	public bool isShown = true;

	private void Awake ()
	{
		// Registers the name text in the list inherited from FontMgr.
		listText.Add(textName);
	}
	
	/// <summary>
	/// Returns the cell to a blank but visible state: both flags true, black background, white
	/// frame, and icon, lock, question mark, stars and name all hidden. Every Init calls it so
	/// nothing from the previous content remains.
	/// </summary>
	void ResetItem ()
	{
		isUnock = true;
		isShown = true;
		
		ImgBg.color = Color.black;
		Frame.color = Color.white;

		ImgItem.gameObject.SetActive(false);
		if (ImgLock != null) ImgLock.gameObject.SetActive(false);
		if (ImgQM != null) ImgQM.gameObject.SetActive(false);
		if (sixGradeStar != null) sixGradeStar.gameObject.SetActive(false);
		for (int i = 0; i < listGradeStar.Count; i++) listGradeStar[i].gameObject.SetActive(false);
		if (textName != null) textName.gameObject.SetActive(false);

		gameObject.SetActive(true);
	}

	/// <summary>
	/// Shows a bare icon and frame with no data or unlock lookup. A null icon stays hidden, any
	/// frame colour other than "white" or "gray" keeps the white set by ResetItem, and bLock only
	/// toggles the lock image without touching isUnock.
	/// </summary>
	public void InitSimple (DicKinds eKind, Sprite spIcon, Sprite spFrame, string strFrameColor = "white", bool bLock = false)
	{
		ResetItem();

		// Rooms get the same cream background that InitRoom gives a visible room icon.
		if (eKind == DicKinds.eRoom)
			ImgBg.color = new Color(1,0.92f,0.77f);

		if (spIcon == null) ImgItem.gameObject.SetActive(false);
		else
		{
			ImgItem.gameObject.SetActive(true);
			ImgItem.sprite = spIcon;
		}
		Frame.sprite = spFrame;
		switch (strFrameColor)
		{
			case "white":
				Frame.color = Color.white;
				break;
			case "gray":
				Frame.color = Color.gray;
				break;
		}
		if (ImgLock != null) ImgLock.gameObject.SetActive(bLock);

		gameObject.SetActive(true);
	}

	public void InitMonster (DicKinds kind, UnitData _unitData, bool bBlind = true, bool bShowName = false)
	{
		DicKind = kind;
		unitData = _unitData;
		ResetItem();
		bool bUnlock = false;
		// Fallen heroes are always unlocked. Monsters with a recipe are checked against the
		// modified-monster unlock list, and all others against the plain one.
		if (_unitData.eUnitType == UnitType.eHeroFallen) bUnlock = true;
		else bUnlock = _unitData.listRecipe.Count > 0 ? BData.listUnlockModiMonster.Contains(_unitData) : BData.listUnlockMonster.Contains(_unitData);

		// A logged unit ID also counts as unlocked, whatever the unlock lists say.
		if (GC.current.listLogUnit != null && GC.current.listLogUnit.Contains(_unitData.sID))
			bUnlock = true;

		if (bBlind && !bUnlock)
		{
			isUnock = false;
			ImgLock.gameObject.SetActive(true);
		}
		else
		{
			// An unlocked but never-logged monster stays a question mark; with bBlind false the
			// icon shows at once.
			if (bBlind && (GC.current.listLogUnit == null || !GC.current.listLogUnit.Contains(_unitData.sID)))
			{
				isShown = false;
				ImgQM.gameObject.SetActive(true);
			}
			else if(unitData.imgIcon != null)
			{
				ImgItem.sprite = unitData.imgIcon;
				ImgItem.gameObject.SetActive(true);
			}
		}

		Frame.sprite = ResourceMgr.GetEtcSprite("frame_gold");
		
		// Grades above 4 show the single six-star badge instead of a row. Otherwise grade n lights
		// stars 0 through n, so grade 2 shows three stars, and indexes past listGradeStar.Count
		// are skipped.
		if (unitData.byGrade > 4)
		{
			sixGradeStar.gameObject.SetActive(true);
		}
		else
		{
			sixGradeStar.gameObject.SetActive(false);
			for (int i = 0; i <= unitData.byGrade; i++)
			{
				if(i < listGradeStar.Count)
					listGradeStar[i].gameObject.SetActive(true);
			}
		}

		if (textName != null)
		{
			textName.gameObject.SetActive(bShowName);
			textName.text = unitData.strName;
		}

		gameObject.SetActive(true);
	}

	/// <summary>
	/// Always shows the generic skill card image; bBlind is not read here, so skill cells never get
	/// the lock or the question mark.
	/// </summary>
	public void InitSkill(DicKinds kind, SkillData _skillData, bool bBlind = true, bool bShowName = false)
	{
		DicKind = kind;
		skillData = _skillData;
		
		ResetItem();
		ImgItem.sprite = ResourceMgr.GetEtcSprite("CardSkill");
		ImgItem.gameObject.SetActive(true);

		Frame.sprite = ResourceMgr.GetEtcSprite("frame_white");
		
		if (skillData.nGrade > 4)
		{
			sixGradeStar.gameObject.SetActive(true);
		}
		else
		{
			sixGradeStar.gameObject.SetActive(false);
			for (int i = 0; i <= skillData.nGrade; i++)
			{
				if (i < listGradeStar.Count)
					listGradeStar[i].gameObject.SetActive(true);
			}
		}
		
		if (textName != null)
		{
			textName.gameObject.SetActive(bShowName);
			textName.text = skillData.strName;
		}
	}

	public void InitHero(DicKinds kind, UnitData _unitData, bool bBlind = true, bool bShowName = false)
	{
		DicKind = kind;
		unitData = _unitData;

		ResetItem();

		// Heroes have no unlock list: only the hero log decides between question mark and icon,
		// and isUnock stays true.
		if (bBlind && (GC.current.listLogHero == null || !GC.current.listLogHero.Contains(_unitData.sID)))
		{
			isShown = false;
			ImgQM.gameObject.SetActive(true);
		}
		else if(unitData.imgIcon != null)
		{
			ImgItem.sprite = unitData.imgIcon;
			ImgItem.gameObject.SetActive(true);
		}
		
		Frame.sprite = ResourceMgr.GetEtcSprite("frame_red");
		
		if (unitData.byGrade > 4)
		{
			sixGradeStar.gameObject.SetActive(true);
		}
		else
		{
			sixGradeStar.gameObject.SetActive(false);
			for (int i = 0; i <= unitData.byGrade; i++)
			{
				if (i < listGradeStar.Count)
					listGradeStar[i].gameObject.SetActive(true);
			}
		}
		
		if (textName != null)
		{
			textName.gameObject.SetActive(bShowName);
			textName.text = unitData.strName;
		}
	}

	public void InitRelic (DicKinds kind, RelicData _relicData, bool bBlind = true, bool bShowName = false)
	{
		DicKind = kind;
		relicData = _relicData;
		ResetItem();

		bool bUnlock = BData.listUnlockRelic.Contains(_relicData);

		// Locks only when blind, not unlocked, and a log exists that lacks the key. If the log
		// list is null the lock is skipped and the cell falls to the question mark below. An
		// unlocked relic missing from the log also shows a question mark.
		if (bBlind && !bUnlock && GC.current.listLogRelic != null && !GC.current.listLogRelic.Contains(_relicData.eKey))
		{
			isUnock = false;
			ImgLock.gameObject.SetActive(true);
		}
		else
		{
			if (bBlind && (GC.current.listLogRelic == null || !GC.current.listLogRelic.Contains(_relicData.eKey)))
			{
				isShown = false;
				ImgQM.gameObject.SetActive(true);
			}
			else if (relicData.sprite != null)
			{
				ImgItem.sprite = relicData.sprite;
				ImgItem.gameObject.SetActive(true);
			}
		}

		Frame.sprite = ResourceMgr.GetEtcSprite("frame_blue");

		// Relics have no six-star case; grade n lights stars 0 through n.
		for (int i = 0; i <= relicData.byGrade; i++)
		{
			listGradeStar[i].gameObject.SetActive(true);
		}

		if (textName != null)
		{
			textName.gameObject.SetActive(bShowName);
			textName.text = relicData.strName;
		}
	}

	public void InitEvent (DicKinds kind, EventData _eventData, bool bBlind = true, bool bShowName = false)
	{
		DicKind = kind;
		eventData = _eventData;
		ResetItem();

		bool bUnlock = BData.listUnlockEvent.Contains(_eventData);

		// Follows the same lock and question-mark rule as relics, keyed by the event's eKey.
		if (bBlind && !bUnlock && GC.current.listLogEvent != null && !GC.current.listLogEvent.Contains(_eventData.eKey))
		{
			isUnock = false;
			ImgLock.gameObject.SetActive(true);
		}
		else
		{
			if (bBlind && (GC.current.listLogEvent == null || !GC.current.listLogEvent.Contains(_eventData.eKey)))
			{
				isShown = false;
				ImgQM.gameObject.SetActive(true);
			}
			else if (eventData.sprite != null)
			{
				ImgItem.sprite = eventData.sprite;
				ImgItem.gameObject.SetActive(true);
			}
		}

		Frame.sprite = ResourceMgr.GetEtcSprite("frame_white");

		if (textName != null)
		{
			textName.gameObject.SetActive(bShowName);
			// Only the text before the first '~' is shown as the name; a name with no '~' is used
			// whole.
			string[] strSep = eventData.strName.Split('~');
			textName.text = strSep[0];
		}
	}

	public void InitRoom (DicKinds kind, RoomData _roomData, bool bBlind = true, bool bShowName = false)
	{
		DicKind = kind;
		roomData = _roomData;
		
		ResetItem();

		// Rooms with a recipe are checked against the modified-room unlock list.
		bool bUnlock = _roomData.listRecipe.Count > 0 ? BData.listUnlockModiRoom.Contains(_roomData) : BData.listUnlockRoom.Contains(_roomData);

		// Event rooms are never locked, even when they are not in an unlock list.
		if (bBlind && !bUnlock && !_roomData.bEvent)
		{
			isUnock = false;
			ImgLock.gameObject.SetActive(true);
		}
		else
		{
			if (bBlind && (GC.current.listLogRoom == null || !GC.current.listLogRoom.Contains(roomData.eRoomKey)))
			{
				isShown = false;
				ImgQM.gameObject.SetActive(true);
			}
			else if(roomData.imgRoom != null)
			{
				ImgItem.sprite = roomData.imgRoom;
				// Only a visible room icon gets the cream background; locked and question-mark
				// rooms keep the black one.
				ImgBg.color = new Color(1, 0.92f, 0.77f);
				ImgItem.gameObject.SetActive(true);
			}
		}

		Frame.sprite = ResourceMgr.GetEtcSprite("frame_purple");
		
		if (roomData.byGrade > 4)
		{
			sixGradeStar.gameObject.SetActive(true);
		}
		else
		{
			sixGradeStar.gameObject.SetActive(false);
			for (int i = 0; i <= roomData.byGrade; i++)
			{
				if (i < listGradeStar.Count)
					listGradeStar[i].gameObject.SetActive(true);
			}
		}

		if (textName != null)
		{
			textName.gameObject.SetActive(bShowName);
			textName.text = roomData.strName;
		}
	}

	public void InitEquipment(DicKinds kind, EquipmentData _equipmentData, bool bBlind = true, bool bShowName = false)
	{
		DicKind = kind;
		equipmentData = _equipmentData;

		ResetItem();
		
		// Grade 3 and above is checked against the rare-equipment unlock list.
		bool bUnlock = _equipmentData.byGrade >= 3 ? BData.listUnlockRareEquip.Contains(_equipmentData) : BData.listUnlockEquipment.Contains(_equipmentData);

		if (bBlind && !bUnlock && GC.current.listLogEquipment != null && !GC.current.listLogEquipment.Contains(_equipmentData.sID))
		{
			isUnock = false;
			ImgLock.gameObject.SetActive(true);
		}
		else
		{
			// Unlike the other kinds, unlocked equipment shows its icon even when it is not in the
			// log.
			if (bBlind && !bUnlock && (GC.current.listLogEquipment == null || !GC.current.listLogEquipment.Contains(_equipmentData.sID)))
			{
				isShown = false;
				ImgQM.gameObject.SetActive(true);
			}
			else if (equipmentData.sprite != null)
			{
				ImgItem.sprite = equipmentData.sprite;
				ImgItem.gameObject.SetActive(true);
			}
		}

		// For grades 0 and 1, a rebirth store factor of at least 1 overrides the states above and
		// reveals the item. For example, eReduceEquipGrade0Rate at 1 reveals every grade 0 item,
		// even a locked one.
		if (equipmentData.byGrade == 0)
		{
			if (GC.GetRebirthStoreFactor(ValueKey.eReduceEquipGrade0Rate) >= 1f)
			{
				isShown = true;
				ImgQM.gameObject.SetActive(false);
				isUnock = true;
				ImgLock.gameObject.SetActive(false);

				if (equipmentData.sprite != null)
				{
					ImgItem.sprite = equipmentData.sprite;
					ImgItem.gameObject.SetActive(true);
				}
			}
		}
		else if (equipmentData.byGrade == 1)
		{
			if (GC.GetRebirthStoreFactor(ValueKey.eReduceEquipGrade1Rate) >= 1f)
			{
				isShown = true;
				ImgQM.gameObject.SetActive(false);
				isUnock = true;
				ImgLock.gameObject.SetActive(false);

				if (equipmentData.sprite != null)
				{
					ImgItem.sprite = equipmentData.sprite;
					ImgItem.gameObject.SetActive(true);
				}
			}
		}

		Frame.sprite = ResourceMgr.GetEtcSprite("frame_green");

		if (equipmentData.byGrade > 4)
		{
			sixGradeStar.gameObject.SetActive(true);
		}
		else
		{
			sixGradeStar.gameObject.SetActive(false);
			for (int i = 0; i <= equipmentData.byGrade; i++)
			{
				if (i < listGradeStar.Count)
					listGradeStar[i].gameObject.SetActive(true);
			}
		}

		if (textName != null)
		{
			textName.gameObject.SetActive(bShowName);
			textName.text = equipmentData.strName;
		}
	}

	public void OnClick()
	{
		// Locked or unseen cells ignore clicks entirely, including the sound.
		if (!isUnock || !isShown) return;

		// Skill and event cells have no case here, so clicking them only plays the sound.
		switch (DicKind)
		{
			case DicKinds.eMonster:
			case DicKinds.eHero:
				PopupDic.obj.ShowUnitDetail(unitData);
				break;
			case DicKinds.eRelic:
				PopupDic.obj.ShowRelicDetail(relicData);
				break;
			case DicKinds.eRoom:
				PopupDic.obj.ShowRoomDetail(roomData);
				break;
			case DicKinds.eEquipment:
				PopupDic.obj.ShowEquipmentDetail(equipmentData);
				break;
		}

		UIMgr.PlaySoundOneShot("DropBones01_selectCard");
	}

	/// <summary>
	/// Marks the cell as banned with a red ban frame. The next Init resets the colour to white
	/// through ResetItem and replaces the frame sprite.
	/// </summary>
	public void IsBan()
	{
		Frame.sprite = ResourceMgr.GetEtcSprite("ban_frame");
		Frame.color = Color.red;
	}
}
