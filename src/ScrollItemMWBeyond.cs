/*
 * Shows one stat row of a points-allocation list: its name, current and maximum count, and the
 * scaled effect, all read from BData for the stored key. Init must run before anything sets nStat,
 * because the setter looks up eKey. AddStat checks the range itself, then lets pageTitle apply the
 * change and keeps the count that pageTitle returns.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CALMENO;

public class ScrollItemMWBeyond : FontMgr
{
    public Text textName;
    public Text textEffect;
    public Text textStatCount;
    BeyondTSKey eKey;

    public int nCategory;

    /// <summary>
    /// Hides the base Start and registers the three texts in listText before FontConvert runs.
    /// </summary>
    public new void Start()
    {
        listText.Add(textName);
        listText.Add(textEffect);
        listText.Add(textStatCount);
        FontConvert();
    }

    int nStatVal;

    public int nStat
    {
        get { return nStatVal; }
        set
        {
            nStatVal = value;
            BeyondTSData data = BData.GetBeyondData(eKey);
            textStatCount.text = nStat.ToString("N0") + "/" + data.nMax.ToString("N0");
            // The effect is the per-point value times the count. For example, fValue 0.01 with 5
            // points gives 0.05, which the P format shows as a percentage.
            textEffect.text = (data.fValue * nStat).ToString(data.bPercent ? "P" : "N");
        }
    }

    public void Init(BeyondTSKey _eKey, int _nStat, int _nCategory)
    {
        eKey = _eKey;
        nCategory = _nCategory;
        textName.text = BData.GetBeyondData(eKey).strName;
        nStat = _nStat;
    }

    public void AddStat(int nVal)
    {
        if (nStat + nVal < 0)
        {
            return;
        }

        if (nStat + nVal > BData.GetBeyondData(eKey).nMax)
        {
            return;
        }

        nStat = pageTitle.obj.AddBeyondStat(eKey, nVal, nCategory);
        pageTitle.obj.RefreshBeyondCategoryTotalStatCnt(nCategory);
    }

    public void ShowTooltip(RectTransform rt)
    {
        BeyondTSData data = BData.GetBeyondData(eKey);
        GC.SetSimpleTooltip(data.strName, data.strDesc, rt, (RectTransform)pageTitle.obj.goMWBeyond.transform, false, null, 300f);
    }
}
