/*
 * Drives one power button. SetPower sets it up for play, reading the cost from GC and coloring it
 * by available mana. InitView sets up a display copy with an optional lock and click. The frame
 * color comes from the power's sUserID. The auto spinner and highlight pulse run as coroutines,
 * and both are stopped when the object is disabled.
 */
using System; using System.Collections; using System.Linq; using System.Collections.Generic; using System.Collections.Specialized; using System.Text.RegularExpressions; using UnityEngine; using UnityEngine.EventSystems; using UnityEngine.Events; using UnityEngine.UI;using CALMENO;

public class PowerElt : MonoBehaviour {
    public PowerKey eID;
    public Image imgPower;
    public Text textMana;
    public RectTransform rtAuto;
    public Image imgFrame;
    public GameObject goMana;
    public Button bt;
    public Image imgLock;
    Coroutine crAuto;
    Coroutine cr;
    Vector3 initScale;

    /// <summary>
    /// The cost is 1 until SetPower reads the real value from GC.
    /// </summary>
    int nPowerCost = 1;
    /// <summary>
    /// This multiplies the time step of the highlight pulse, so at 20 the pulse lasts about 1/20 s.
    /// </summary>
    float showAniTime = 20f;
    
    /// <summary>
    /// This compares the current mana with the cached cost; for example, 2.5 mana with a cost of 3
    /// gives false.
    /// </summary>
    public bool isUsable { get { return GC.fMana >= nPowerCost; } }
    /// <summary>
    /// Each of eight sUserID values maps to its own frame color, and any other value gives white.
    /// BData.GetPower is looked up on every read.
    /// </summary>
    public Color coFrame {
        get {
            var power = BData.GetPower(eID);
            if (power.sUserID == 1001) {
                return new Color(255 / 255.0f, 49 / 255.0f, 179 / 255.0f);
            } else if (power.sUserID == 1002) {
                return new Color(255 / 255.0f, 20 / 255.0f, 23 / 255.0f); //빨강
            } else if (power.sUserID == 1003) {
                return new Color(118 / 255.0f, 110 / 255.0f, 255 / 255.0f); //보라
            } else if (power.sUserID == 1004) {
                return new Color(255 / 255.0f, 144 / 255.0f, 143 / 255.0f);
            } else if (power.sUserID == 1005) {
                return new Color(255 / 255.0f, 163 / 255.0f, 56 / 255.0f);
            } else if (power.sUserID == 1006) {
                return new Color(128 / 255.0f, 201 / 255.0f, 41 / 255.0f); //녹색
            } else if (power.sUserID == 1007) {
                return new Color(110 / 255.0f, 228 / 255.0f, 255 / 255.0f); //하늘색
            } else if (power.sUserID == 1008) {
                return new Color(255 / 255.0f, 228 / 255.0f, 78 / 255.0f);//노랑
            }
            return Color.white;
        }
    }
    public void SetPower(PowerKey _eID, bool bRefreshCost = true) {
        this.eID = _eID;
        var p = BData.GetPower(eID);
        imgPower.sprite = p.sprite;
        imgFrame.color = this.coFrame;

        nPowerCost = GC.GetPowerCost(eID);
        if (textMana != null) {
            textMana.text = this.nPowerCost.ToString();
        }
        if (rtAuto != null) {
            rtAuto.gameObject.SetActive(false);
        }
        if (bt != null) {
            bt.enabled = true;
        }
        if (goMana != null) {
            goMana.SetActive(true);
        }
        if (imgLock != null) {
            imgLock.gameObject.SetActive(false);
        }
        // initScale is captured only here, and ShowHighlight scales relative to it.
        initScale = transform.localScale;

        if (bRefreshCost) {
            RefreshManaCost();
        }

    }
    /// <summary>
    /// Mana display is hidden, and the button is enabled only when bClick is true. Unlike SetPower,
    /// this does not update nPowerCost or initScale.
    /// </summary>
    public void InitView(PowerKey _eID, bool bLock = false, bool bClick = false) {
        this.eID = _eID;
        var p = BData.GetPower(eID);
        imgPower.sprite = p.sprite;
        if (textMana != null) {
            textMana.text = GC.GetPowerCost(eID).ToString();
        }
        if (goMana != null) {
            goMana.SetActive(false);
        }
        if (imgLock != null) {
            imgLock.gameObject.SetActive(bLock);
        }
        imgFrame.color = coFrame;
        if (bt != null) {
            bt.enabled = bClick;
        }
        rtAuto.gameObject.SetActive(false);
        gameObject.SetActive(true);
    }
    public void OnClick() {
        pageDefence.obj.OnActivePower(eID);
        // When auto attack is on, the page is also told which power to repeat.
        if (pageDefence.obj.bMWAutoAtk) {
            pageDefence.obj.RefreshPowerAuto(eID);
        }
    }

    public void SetAuto(bool bAct) {
        if (crAuto != null) {
            StopCoroutine(crAuto);
        }

        // The spinner shows only while the page's auto attack flag and bAct are both true.
        rtAuto.gameObject.SetActive(pageDefence.obj.bMWAutoAtk && bAct);
        if (pageDefence.obj.bMWAutoAtk && bAct) {
            crAuto = StartCoroutine(AutoAniAtk());
        }
    }
    private void OnDisable() {
        if (crAuto != null) { 
            StopCoroutine(crAuto);
        }
        if (cr != null) { 
            StopCoroutine(cr);
        }
    }

    IEnumerator AutoAniAtk() {
        float fTime = 0;
        while (true) {
            // One full turn takes 2 s of real time, and the angle wraps to zero after each turn.
            fTime = Mathf.Min(fTime + Time.unscaledDeltaTime * 0.5f, 1f);
            rtAuto.localRotation = Quaternion.Euler(0, 0, -360 * fTime);
            if (fTime == 1) {
                fTime = 0;
            }
            yield return null;
        }
    }
    
    public void SetHighlight(bool bEnable) {
        if (cr != null) { StopCoroutine(cr); }
        imgPower.rectTransform.anchoredPosition = Vector2.zero;

        if (bEnable) {
            cr = StartCoroutine(ShowHighlight());
        } else {
            // Turning the highlight off resets the scale to one rather than to initScale.
            this.transform.localScale = Vector3.one;
        }
    }



    public void RefreshManaCost() {
        if (textMana != null) {
            textMana.color = isUsable ? Color.white : Color.red; //마나 부족할시 값 색상 변경
        }
        imgPower.color = isUsable ? Color.white : Color.gray; //마나 부족할시 값 색상 변경
    }
    IEnumerator ShowHighlight() {
        float fTime = 0f;
        float fRate = 0f;
        while (fTime < 1f) {
            fTime = Mathf.Min(1f, fTime + Time.unscaledDeltaTime * showAniTime);
            fRate = Easing.Back.InOut(fTime);
            // Back.InOut overshoots around the middle, so the button swells to about 10% larger
            // before snapping back to initScale when the loop ends.
            transform.localScale = initScale * (1f + fRate * 0.1f);
            yield return null;
        }
        transform.localScale = initScale;
    }
    
}
