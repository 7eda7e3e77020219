/*
 * Shows a popup for a prisoner's torture in one of two modes, chosen by Init. In start mode it
 * shows how long the torture will last, and Confirm stamps the start and end days and registers
 * the torture through GC.CreateNewPlayerTorture. In end mode Init applies GC.EndTorture at once.
 * Two coroutines then animate the monster attacking and the prisoner shaking while the mental
 * gauge drops from the old value to the new one. In end mode, Confirm steps through
 * GC.dictCompleteTorture until it is empty. Init fills the shared fields that Confirm and both
 * coroutines read later.
 */
using System; using System.Collections; using System.Linq; using System.Collections.Generic; using System.Collections.Specialized; using System.Text.RegularExpressions; using UnityEngine; using UnityEngine.EventSystems; using UnityEngine.Events; using UnityEngine.UI;using CALMENO;
using CodeStage.AntiCheat.ObscuredTypes;

public class PopupTorture : UIPage { 
    public Text textPopupTitle;
    public Image imgPrisoner;
    public Image imgTortureTool;
    public Image imgTortureMonster;
    public Text textDay;
    public Text textPrisonerMental;
    public Image imgPrisonerMental;
    public Image imgPrisonerMentalBG;
    public Text textTortureDesc;
    public Image imgConfirm;
    public Text textconfirm;
    public GameObject goBack;
    public Image imgEffect;
    public GameObject goSelect;
    public GameObject goCalender;

    PlayerTortureData data;
    /// <summary>
    /// Confirm uses this object's uID as the key to remove the finished entry from
    /// GC.dictCompleteTorture.
    /// </summary>
    PlayerTortureData dataCopy;
    bool bStart;
    /// <summary>
    /// The gauge value shown before the animation runs; the attack coroutine counts down from it.
    /// </summary>
    float fDefMentalPer;
    /// <summary>
    /// The prisoner's mental value read after any change; the attack animation always ends on this
    /// value.
    /// </summary>
    float fCalcMentalPer;
    
    Coroutine crAtk;
    Coroutine crHitPrisoner;
    /// <summary>
    /// Each shake frame lowers shake_intensity by shake_decay, and each hit resets it to
    /// coef_shake_intensity. From 9 in steps of 0.45, one hit shakes for about 20 frames.
    /// </summary>
    float shake_intensity = 0f;
    float shake_decay = 0.45f;
    float coef_shake_intensity = 9f;
    protected override void Awake() {
        base.Awake();
    }
    protected override void Start() {
        base.Start();
    } 
    /// <summary>
    /// Order matters in end mode: fDefMentalPer is read before GC.EndTorture so the gauge can
    /// animate from the old value down to fCalcMentalPer read afterwards. In start mode
    /// fDefMentalPer is set to the prisoner's current mental value.
    /// </summary>
    void Init(bool _bStart, PlayerTortureData _data, bool bAnimation = false) {
        this.data = _data;
        this.dataCopy = _data.copy;
        this.bStart = _bStart;
        var nSID = GC.GetPlayerPrisoner(data.uPrisonerID).sID;
        imgPrisoner.sprite = BData.GetUnit(nSID).imgPrisoner;
        imgTortureMonster.sprite = BData.GetUnit(GC.GetPlayerMonster(data.uTortureMonsterID).sID).imgIdle;
        imgTortureTool.sprite = BData.GetTortureToolData(data.eTortureKey).icon;
        textPrisonerMental.text = BData.GetStrings("ui_mental").Replace("[V1]", BData.GetUnit(nSID).strName);
        var nEffectGrade = BData.GetTortureEffect(nSID, data.eTortureKey);
        imgEffect.gameObject.SetActive(true);
        // The graded effect icon appears only if the prisoner has already experienced this
        // torture; otherwise "tl_0" is used. End mode replaces this choice below and always shows
        // the grade.
        imgEffect.sprite = GC.GetExperienceTorture(nSID, data.eTortureKey) ? ResourceMgr.GetEtcSprite("tl_" + nEffectGrade) : ResourceMgr.GetEtcSprite("tl_0");
        
        if (bStart) {
            textPopupTitle.text = BData.GetStrings("ui_torture_start");
            // The number comes from the same GC.GetTortureTerm value that Confirm adds to the
            // start day, so the countdown matches the stored end day.
            textDay.text = "D-\n" + GC.GetTortureTerm(data.eTortureKey, data.uTortureMonsterID).ToString("N0");
            textconfirm.text = BData.GetStrings("ui_torture_start");
            imgConfirm.color = Color.red;
            textTortureDesc.text = BData.GetStrings("ui_torture_start_desc").Replace("[V1]", BData.GetUnit(GC.GetPlayerPrisoner(data.uPrisonerID).sID).strName);
            imgConfirm.color = new Color(0.58f, 0, 0);
            imgPrisoner.color = Color.white;
            
            imgEffect.sprite = GC.GetExperienceTorture(nSID, data.eTortureKey) ? ResourceMgr.GetEtcSprite("tl_" + nEffectGrade) : ResourceMgr.GetEtcSprite("tl_0");
            goCalender.SetActive(true);
            fDefMentalPer = GC.GetPlayerPrisoner(data.uPrisonerID).fMentalPer;

        } else {
            textPopupTitle.text = BData.GetStrings("ui_torture_end");
            goCalender.SetActive(false);
            textconfirm.text = BData.GetStrings("ui_torture_end");
            textTortureDesc.text = BData.GetTortureEffectDesc(GC.GetPlayerPrisoner(data.uPrisonerID).sID, data.eTortureKey);
            imgConfirm.color = new Color(0.21f, 0.6f, 0.27f);
            imgPrisoner.color = Color.red;
            imgEffect.sprite = ResourceMgr.GetEtcSprite("tl_" + nEffectGrade);
            imgPrisonerMentalBG.color = Color.red;
            fDefMentalPer = GC.GetPlayerPrisoner(data.uPrisonerID).fMentalPer;
            GC.EndTorture(data);
        }

        // In end mode this read comes after GC.EndTorture, so it holds the new value that the
        // animation moves toward.
        fCalcMentalPer = GC.GetPlayerPrisoner(data.uPrisonerID).fMentalPer;
        // The gauge starts at the old value, and AtkTortureMonster lowers it step by step.
        imgPrisonerMental.fillAmount = fDefMentalPer;
        // The back button exists only in start mode, so an end popup can only be left through
        // Confirm.
        goBack.SetActive(bStart);
        // This hides the selection while animating, but StartEndAnimation turns it back on right
        // after starting the coroutines.
        goSelect.SetActive(!bAnimation);
        if (bAnimation) {
            StartEndAnimation(GC.GetPlayerMonster(data.uTortureMonsterID).sID);
        }
    }
    public void InitStart(PlayerTortureData data) {
        Init(true, data);
    }
    /// <summary>
    /// End popups always animate, and Confirm calls this again for each remaining completed entry.
    /// </summary>
    public void InitEnd(PlayerTortureData data) {
        Init(false, data, true);
    }
    /// <summary>
    /// Both coroutines are stopped before they restart, so a re-init from Confirm does not leave
    /// two loops driving the same images. Each one plays three motions.
    /// </summary>
    public void StartEndAnimation(short sTortureMonsterID) {
        if (crAtk != null) { 
            StopCoroutine(crAtk);
        }
        crAtk = StartCoroutine(AtkTortureMonster(sTortureMonsterID, 3));

        if (crHitPrisoner != null) {
            StopCoroutine(crHitPrisoner);
        }
        crHitPrisoner = StartCoroutine(HitPrisoner(3));
        goSelect.SetActive(true);
    }
    

    public void Confirm() {
        if (bStart) {
            data.nStartDay = GC.nRefDay;
            // The end day is the reference day plus the term; for example, day 10 with a term of 3
            // gives 13. The ObscuredInt values are cast to int for the sum.
            data.nEndDay = (ObscuredInt)((int)data.nStartDay + GC.GetTortureTerm(data.eTortureKey, data.uTortureMonsterID));
            bool bNew = GC.CreateNewPlayerTorture(data);
            // The popup closes and the dungeon refreshes only when GC accepts the new torture;
            // otherwise the popup stays open.
            if (bNew) {
                if (pageDefence.obj != null) {
                    pageDefence.obj.RefreshDungeon();
                    pageDefence.obj.NextScene(true);
                }
                UIMgr.RemoveTop();
            }
        } else {

            // The running animation is stopped so it cannot keep writing the gauge after InitEnd
            // shows the next entry.
            if (crAtk != null) { 
                StopCoroutine(crAtk);
            }
            if (crHitPrisoner != null) { 
                StopCoroutine(crHitPrisoner);
            }


            GC.dictCompleteTorture.Remove(dataCopy.uID); //완료된 팝업 목록에서 제외

            if (GC.dictCompleteTorture.Count > 0) { //신규 고문팝업으로 전환
                // The entry is removed before Count is checked, so the same one is not shown
                // again. "First" follows the dictionary's enumeration order.
                InitEnd(GC.dictCompleteTorture.Values.ToList()[0]);
            } else { 
                UIMgr.RemoveTop();
            }
        }
    }
    public void OnClose() {
        UIMgr.RemoveTop();
    }





    /// <summary>
    /// Each motion eases the monster 20 units left over 0.25 s of real time, switches to the attack
    /// sprite, lowers the gauge by fReduceMental and holds for 0.5 s. Example: with old value 0.8,
    /// new value 0.6 and 3 motions, the difference is 0.2 and each step is 0.2*3*0.1 = 0.06. The
    /// gauge reads 0.74, 0.68 and 0.62, and the final line snaps it to 0.6.
    /// </summary>
    IEnumerator AtkTortureMonster(short sID, int nMotionCnt) {
        var fTime = 0f;
        var spAtk = BData.GetUnit(sID).imgAtk;
        var spIdle = BData.GetUnit(sID).imgIdle;
        Vector2 vDefPosition = imgTortureMonster.rectTransform.anchoredPosition;
        var nCnt = 0;
        var fRate = 0f;
        var fDifMental = fDefMentalPer - fCalcMentalPer;
        var fReduceMental = fDifMental * nMotionCnt * 0.1f;
        var fRemainMental = fDefMentalPer;
        while (true) {
            fTime = Mathf.Min(fTime + Time.unscaledDeltaTime * 4f, 1f);
            fRate = Easing.Cubic.In(fTime);
            imgTortureMonster.rectTransform.anchoredPosition = new Vector2(vDefPosition.x - 20 * fRate, vDefPosition.y);
            // Mathf.Min clamps fTime to exactly 1f, so this equality check is reliable.
            if (fTime == 1) {
                imgTortureMonster.sprite = spAtk;
                fTime = 0f;
                fRemainMental -= fReduceMental;
                imgPrisonerMental.fillAmount = fRemainMental;
                yield return new WaitForSecondsRealtime(0.5f);
                imgTortureMonster.rectTransform.anchoredPosition = vDefPosition;
                imgTortureMonster.sprite = spIdle;
                nCnt++;
                if (nMotionCnt <= nCnt) {
                    break;
                }
            } 
            yield return null;
        }

        imgPrisonerMental.fillAmount = fCalcMentalPer;
    }

    /// <summary>
    /// Each cycle returns the prisoner to its original spot, flashes white for 0.25 s, then jitters
    /// it each frame by a random offset of up to coef_shake_intensity. WaitForSeconds follows
    /// Time.timeScale, unlike the realtime waits in AtkTortureMonster.
    /// </summary>
    IEnumerator HitPrisoner(int nMotionCnt) { 
        Vector3 voriginPosition = imgPrisoner.rectTransform.anchoredPosition; 
        var nCnt = 0;
        shake_intensity = 0;
        imgPrisoner.color = Color.red;
        while (true) {
            if (shake_intensity > 0f) {
                imgPrisoner.rectTransform.anchoredPosition = voriginPosition + UnityEngine.Random.insideUnitSphere * coef_shake_intensity; 
                shake_intensity -= shake_decay;
            } else { 
                imgPrisoner.rectTransform.anchoredPosition = voriginPosition;
                nCnt++;
                // nCnt grows at every rest, so with nMotionCnt 3 it shakes three times and exits
                // on the fourth rest, at the original position and tinted red.
                if (nMotionCnt < nCnt) {
                    yield break;
                }
                imgPrisoner.color = Color.white;
                shake_intensity = coef_shake_intensity;
                yield return new WaitForSeconds(0.25f);
                imgPrisoner.color = Color.red;
            }
            yield return null;
        }
    }
}
