/*
 * Presents one hero-upgrade card and its selection state. InitHeroUpgradeCard looks up the card
 * data by key and fills in the description and bonus texts. For inactive data it builds a
 * composite icon from buff, arrow and unit-set images; for active data it shows the data's own
 * icon. Setting isClick refreshes the frame: a selected card runs a looping color pulse and a
 * deselected one returns to the base frame color. OnClick toggles the selection, shows a buff
 * tooltip and plays a sound, then reports to pageDefence.obj or to PopupHeroUpgarde depending on
 * the bSelected flag given at init.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using CALMENO;

public class ScrollItemHeroUpgrade : FontMgr {
	private Vector2 vDefSize;
	private bool bClickFlag;
	private Coroutine cr;
	private Coroutine crClick;

	public Image imgBuff;
	public Image imgRightArrow;
	public Image imgLeftArrow;
	public Image imgUnitSet;
	public Image imgBG;
	public Image imgImm;
	public Image imgCardFrame;
	public Image imgNewThumb;
	public Text textName;
	public Text textDesc;
	public Text textBonus;
	public RectTransform rtTransform;
	[HideInInspector]
	public HeroUpgradeKey eKey;

	public RectTransform rtHeroCardCnt;
	public RectTransform rtHeroCardCntX;
	public Text textHeroCardCnt;

	public HeroUpgradeCardData data;

	private RectTransform rtTopboard;
	private RectTransform rtPopup;

	private bool bSelected;

	/// <summary>
	/// Speed factor for ClickAni; with 10, progress goes from 0 to 1 in about 0.1 unscaled seconds.
	/// </summary>
	private float fTimeClickAni = 10f;

	/// <summary>
	/// The setter always calls RefreshCardFrame, even when the value is unchanged, so each
	/// assignment of true restarts the pulse.
	/// </summary>
	public bool isClick {
		get { return bClickFlag; }
		set {
			bClickFlag = value;
			RefreshCardFrame();
		}
	}
	public void InitHeroUpgradeCard(HeroUpgradeKey eKey, RectTransform _rtTopboard, RectTransform _rtPopup, int nCnt = 1, bool _bSelected = true) {
		this.eKey = eKey;
		// ClickAni scales relative to this captured scale, so the scale in effect at init time
		// becomes the resting size.
		vDefSize = rtTransform.localScale;
		rtTopboard = _rtTopboard;
		rtPopup = _rtPopup;
		bSelected = _bSelected;


		data = BData.GetHeroUpgradeData(eKey);
		

		// For fValue 0.25, "[V1P]" becomes "25%" and "[V1]" becomes "0", because N0 rounds to a
		// whole number.
		string strDesc = data.strDesc.Replace("[V1P]", data.fValue.ToString("P0")).Replace("[V1]", data.fValue.ToString("N0"));
		if (data.eBuffIcon != BuffKey.eNone)
			strDesc = strDesc.Replace("[BUFF]", "<color=orange>" + BData.GetBuff(data.eBuffIcon).strName + "</color>");
		textDesc.text = strDesc;

		textBonus.text = "[" + BData.GetStrings("UI0307") + " +<color=orange>" + data.nBonus.ToString("N0") + "</color>]";


		// Inactive data gets a name built from a unit-type string plus the buff name; the arrow
		// and background sprites are chosen by the invoke type.
		if (!data.bActive) {
			string strName = string.Empty;
			if (data.eUserType == UnitType.eHero) {
				strName += BData.GetStrings("UI0103");
			}
			else if (data.eUserType == UnitType.eMonster) {
				strName += BData.GetStrings("UI0012");
			}
			strName += "+" + BData.GetBuff(data.eBuffIcon).strName;

			textName.text = strName;

			imgNewThumb.gameObject.SetActive(false);
			imgBuff.gameObject.SetActive(true);
			imgUnitSet.gameObject.SetActive(true);
			imgBuff.sprite = ResourceMgr.GetBuffIcon(BData.GetBuff(data.eBuffIcon).strReplace.Replace("[", string.Empty).Replace("]", string.Empty));
			if (data.eInvokeType == BuffInvoke.eHeroBuff) {
				imgRightArrow.gameObject.SetActive(true);
				imgLeftArrow.gameObject.SetActive(true);
				imgRightArrow.sprite = ResourceMgr.GetEtcSprite("BuffArrow");
				imgLeftArrow.sprite = ResourceMgr.GetEtcSprite("BuffArrow");
				imgBG.sprite = ResourceMgr.GetEtcSprite("HeroUpgradeBG");
				imgImm.gameObject.SetActive(false);
			}
			else if (data.eInvokeType == BuffInvoke.eMonsterDebuff) {
				imgRightArrow.gameObject.SetActive(true);
				imgRightArrow.sprite = ResourceMgr.GetEtcSprite("DebuffArrow");
				imgLeftArrow.sprite = ResourceMgr.GetEtcSprite("DebuffArrow");
				imgBG.sprite = ResourceMgr.GetEtcSprite("MonsterDebuffBG");
				imgImm.gameObject.SetActive(false);
			}
			else if (data.eInvokeType == BuffInvoke.eHeroImmune) {
				imgRightArrow.gameObject.SetActive(false);
				imgLeftArrow.gameObject.SetActive(false);
				imgBG.sprite = ResourceMgr.GetEtcSprite("HeroImmBG");
				imgImm.gameObject.SetActive(true);
			}

			if (data.eUserType == UnitType.eHero) {
				imgUnitSet.sprite = ResourceMgr.GetEtcSprite("HeroSet");
			}
			else if (data.eUserType == UnitType.eMonster) {
				imgUnitSet.sprite = ResourceMgr.GetEtcSprite("MonsterSet");
			}

		}
		else {
			// Active data shows its own name, with a step line appended only when nStep is above
			// zero.
			textName.text = data.strName + (data.nStep > 0? "\n" + BData.GetStrings("ui_step").Replace("[V1]", data.nStep.ToString()) : string.Empty);

			imgBuff.gameObject.SetActive(false);
			imgRightArrow.gameObject.SetActive(false);
			imgLeftArrow.gameObject.SetActive(false);
			imgUnitSet.gameObject.SetActive(false);
			imgImm.gameObject.SetActive(false);

			imgNewThumb.gameObject.SetActive(true);
			imgNewThumb.sprite = data.icon;
		}

		if (rtHeroCardCnt != null) {
			// The count badge appears only for more than one card: the text is sized to its
			// preferred width and the badge to that width plus rtHeroCardCntX's width.
			if (nCnt > 1) {
				textHeroCardCnt.text = nCnt.ToString();
				textHeroCardCnt.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textHeroCardCnt.preferredWidth);
				rtHeroCardCnt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, textHeroCardCnt.rectTransform.sizeDelta.x + rtHeroCardCntX.sizeDelta.x);
				rtHeroCardCnt.gameObject.SetActive(true);
			}
			else {
				rtHeroCardCnt.gameObject.SetActive(false);
			}
		}

		// Going through the setter also resets the frame to its base color.
		isClick = false;

		gameObject.SetActive(true);
	}

	public void OnClick() {
		isClick = !isClick;
		if (isClick) {
			if (data.eBuffIcon != BuffKey.eNone) {
				GC.SetTooltip("[" + BData.GetBuff(data.eBuffIcon).strReplace + "]", rtTransform, rtTopboard, false, rtPopup);
			}

			UIMgr.PlaySoundOneShot("DropBones01_selectCard");
		}
		// With bSelected, the page is told about the selection, or its confirm object is hidden on
		// deselect; otherwise the open upgrade popup refreshes its cards.
		if (bSelected) {
			if (isClick)
				pageDefence.obj.SetSelectHeroUpgrade(this);
			else
				pageDefence.obj.goHeroUpgradeConfirm.SetActive(false);
		}
		else {
			if (PopupHeroUpgarde.single != null) {
				PopupHeroUpgarde.single.RefreshCardClick(this);
			}
		}
	}

	private void RefreshCardFrame() {
		if (isClick) {
			// A running ClickAnimation is stopped before a new one starts.
			if (crClick != null) StopCoroutine(crClick);

			crClick = StartCoroutine(ClickAnimation());
		}
		else {
			imgCardFrame.color = new Color(0.56f, 0.33f, 0.19f);
		}
	}

	/// <summary>
	/// Scales the card linearly between vDefSize and 110% of it; bClick chooses the direction, and
	/// the final assignment sets the exact end scale.
	/// </summary>
	public IEnumerator ClickAni(bool bClick) {
		float fTime = 0;
		float fSize = 0;
		float fPlus = 0.1f;
		while (true) {
			fTime = Mathf.Min(1, fTime + Time.unscaledDeltaTime * fTimeClickAni);
			if (bClick)
				fSize = 1f + fTime * fPlus;
			else
				fSize = (1 + fPlus) - fTime * fPlus;

			rtTransform.localScale = vDefSize * fSize;

			if (fTime >= 1f) break;
			yield return null;
		}
		if (bClick)
			rtTransform.localScale = vDefSize * (1f + fPlus);
		else
			rtTransform.localScale = vDefSize;
	}

	private IEnumerator ClickAnimation() {
		float fTime = 0;
		float fRate = 0;

		float fDefR = 0.56f;	float fDefG = 0.33f;		float fDefB = 0.19f;
		float fR = 0.44f; 	float fG = 0.65f;			float fB = 0.59f;

		while (isClick) {
			// fTime runs from 0 to 1 in about 0.67 s and then wraps. sin(PI*fTime) peaks at the
			// midpoint, so the frame moves from (0.56, 0.33, 0.19) to (1.0, 0.98, 0.78) and back,
			// looping until isClick turns false.
			if (fTime >= 1f) fTime = 0;
			fTime = Mathf.Min(fTime + Time.unscaledDeltaTime * 1.5f, 1f);
			fRate = Mathf.Sin(Mathf.PI * fTime);

			imgCardFrame.color = new Color(fDefR + fR * fRate, fDefG + fG * fRate, fDefB + fB * fRate);
			yield return null;
		}
	}

	/// <summary>
	/// Stops the pulse coroutine when the card is disabled.
	/// </summary>
	public void OnDisable() {
		if (crClick != null) StopCoroutine(crClick);
	}
}
