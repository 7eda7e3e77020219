using CALMENO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of the torture tool popup: the tool's icon and name and, while a torture runs on it, the
/// days left (D-n) with the tortured prisoner. A click shows the tool's description.
/// </summary>
public class ScrollItemTortureTool : MonoBehaviour
{
    public Image imgIcon;
    public Text textName;
    public Text textState;
    public Image imgPrisoner;
    public RectTransform rt;

    TortureToolKey eKey;

    public void Init(TortureToolKey _eKey, PlayerTortureData data)
    {
        eKey = _eKey;
        TortureToolData tool = BData.GetTortureToolData(eKey);
        imgIcon.sprite = tool.icon;
        textName.text = tool.strName;

        bool bUse = data != null;
        textState.gameObject.SetActive(bUse);
        imgPrisoner.gameObject.SetActive(false);
        if (bUse)
        {
            textState.text = "D-" + Mathf.Max(0, (int)data.nEndDay - (int)GC.nRefDay).ToString("N0");
            PlayerPrisonerData prisoner = GC.GetPlayerPrisoner(data.uPrisonerID);
            if (prisoner != null)
            {
                imgPrisoner.sprite = BData.GetUnit(prisoner.sID).imgIcon;
                imgPrisoner.gameObject.SetActive(true);
            }
        }
        gameObject.SetActive(true);
    }

    public void OnClick()
    {
        TortureToolData tool = BData.GetTortureToolData(eKey);
        PopupTortureTool.single.ShowTooltip(tool.strName, tool.strDesc, rt);
    }
}
