/*
 * One quest row in the quest popup. InitItem reads the player's completed step count for the quest
 * type and picks that step's target and reward, or the last step's once every step is done. It
 * then draws the label, progress gauge, reward button and a done or failed mark. CompleteQuest
 * claims the reward once progress reaches 1, saves, hides the row and asks PopupQuest to rebuild
 * its list.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using CALMENO;

public class ScrollItemQuest : MonoBehaviour
{
    public Text txtName;
    public Text txtQuestVal;
    public Image imgQuestRate;
    public Text txtQuestReward;
    public Button btnQuestReward;
    public Image imgQuestIcon;
    public Image imgMaseog;
    public RectTransform rtGageMask;
    public CanvasGroup cg;
    public Image imgCompleteChk;

    public QuestData data;

    int nPlayerStep;

    /// <summary>
    /// True once the completed step count reaches the number of entries in listMax.
    /// </summary>
    bool bPlayerComplete
    {
        get
        {
            return data.listMax.Count <= nPlayerStep;
        }
    }

    bool bQuestFail
    {
        get
        {
            return GC.CheckQuestFail(data.eType);
        }
    }

    public void InitItem(QuestData data)
    {
        this.data = data;
        nPlayerStep = GC.GetPlayerQuestCompleteStep(data.eType);

        int nCompleteQuestMax = bPlayerComplete ? data.listMax[data.listMax.Count - 1] : data.listMax[nPlayerStep];
        int nCompleteQuestReward = bPlayerComplete ? data.listReward[data.listMax.Count - 1] : data.listReward[nPlayerStep];

        string strDiff = string.Empty;

        // Difficulty 0 uses a single label. Values 1–10 use a label plus the number, and 11–20 use
        // a second label plus the number minus 10, so 13 shows 3. Any other value leaves the
        // brackets empty.
        if (data.nDifficult == 0)
        {
            strDiff = BData.GetStrings("UI0191");
        }
        else if (1 <= data.nDifficult && data.nDifficult <= 10)
        {
            strDiff = BData.GetStrings("UI0192") + " " + data.nDifficult.ToString("N0");
        }
        else if (11 <= data.nDifficult && data.nDifficult <= 20)
        {
            strDiff = BData.GetStrings("UI0305") + " " + (data.nDifficult - 10).ToString("N0");
        }

        txtName.text = "[" + strDiff + "] " + data.strDesc.Replace("[V1]", nCompleteQuestMax.ToString());

        txtQuestReward.text = nCompleteQuestReward.ToString();
        imgQuestIcon.sprite = ResourceMgr.GetQuestIcon(data.eType + "_" + nCompleteQuestMax);

        // Progress fraction: 1 for a finished quest, otherwise GC.CheckQuest for the current step.
        // It sets the gauge width through anchorMax.x and enables the reward button once it
        // reaches 1.
        float fFillAmount = bPlayerComplete ? 1f : GC.CheckQuest(this.data, nPlayerStep);

        rtGageMask.anchorMax = new Vector2(fFillAmount, rtGageMask.anchorMax.y);

        txtQuestVal.text = "(" + (bPlayerComplete ? nCompleteQuestMax.ToString("N0") : GC.GetQuestStatus(data).ToString("N0")) + "/" + nCompleteQuestMax.ToString("N0") + ")";
        btnQuestReward.interactable = fFillAmount >= 1f;

        imgMaseog.sprite = fFillAmount >= 1f ? ResourceMgr.GetEtcSprite("maseog") : ResourceMgr.GetEtcSprite("maseog_b");

        cg.alpha = bPlayerComplete ? 0.3f : 1f;

        // A finished quest shows the check sprite; failure is checked only when the quest is not
        // finished.
        if (fFillAmount >= 1f && bPlayerComplete)
        {
            imgCompleteChk.gameObject.SetActive(true);
            imgCompleteChk.sprite = ResourceMgr.GetEtcSprite("blushv");
        }
        else if (bQuestFail)
        {
            imgCompleteChk.gameObject.SetActive(true);
            imgCompleteChk.sprite = ResourceMgr.GetEtcSprite("blushx");
        }
        else
        {
            imgCompleteChk.gameObject.SetActive(false);
        }

        gameObject.SetActive(true);
    }

    public void CompleteQuest()
    {
        // Completion requires GC.CheckQuest(data) to reach 1. This is checked again at click time
        // rather than relying on the button's state.
        if (GC.CheckQuest(data) >= 1f)
        {
            GC.CompleteQuest(data);
            SaveManager.PlayerDataSave();
            gameObject.SetActive(false);

            PopupQuest.single.RefreshQuestList();
        }
    }
}
