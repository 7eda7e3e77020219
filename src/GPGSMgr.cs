using UnityEngine;
using CALMENO;

/// <summary>
/// Sign-in to the platform's game service, achievements and leaderboards, through Social. Nothing
/// is reported while not signed in.
/// </summary>
public partial class GPGSMgr
{
    public static GPGSMgr single = new GPGSMgr();

    public static bool isLogin = false;
    /// <summary> The signed-in account, empty while not signed in </summary>
    public static string strUserID = string.Empty;

    public void InitializeGPGS()
    {
        Social.localUser.Authenticate((bool bSuccess) =>
        {
            isLogin = bSuccess;
            strUserID = bSuccess ? Social.localUser.id : string.Empty;
        });
    }

    /// <summary>
    /// An account ID to compare with: saves made while not signed in have none.
    /// </summary>
    public static bool CheckUserID(string strID)
    {
        return !string.IsNullOrEmpty(strID);
    }

    /// <summary>
    /// Keeps the signed-in account on the device.
    /// </summary>
    public void SaveUserID()
    {
        PlayerPrefs.SetString("UserID", strUserID);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// One board for each demon lord, or for each challenge, by difficulty.
    /// </summary>
    public void ReportLeaderBoard(MawangKey eMawang, ChallengeBattleKey eChallenge, int nDifficult, long uScore)
    {
        if (!isLogin)
            return;

        string strBoard = (eChallenge == ChallengeBattleKey.eNone ? eMawang.ToString() : eChallenge.ToString()) + "_" + nDifficult;
        Social.ReportScore(uScore, strBoard, null);
    }

    /// <summary>
    /// Each completed step of a quest is an achievement of its own: "eType_step".
    /// </summary>
    public void CheckAchievement(QuestType eType, int nStep)
    {
        if (!isLogin)
            return;

        for (int i = 1; i <= nStep; i++)
            Social.ReportProgress(eType + "_" + i, 100, null);
    }

    public void CheckAchievementMawang(MawangKey eKey)
    {
        if (!isLogin)
            return;

        Social.ReportProgress(eKey.ToString(), 100, null);
    }
}
