/*
 * Holds static helpers on the game controller for cloud save and load decisions, plus some stat
 * and difficulty display lookups. CheckCloudSaveTerms and CheckCloudLoadTerms mirror each other
 * and read the same state: SaveManager.cloudData, the signed-in user ID and GC.current's account
 * ID and rebirth progress. Both call CheckWhiteList first, which can rewrite
 * GC.current.strAccountID as a side effect, and then CheckAppVersion. Each failing condition shows
 * a localized message with a numeric error code and returns false. The remaining methods resolve
 * values and labels from data tables held in BData and ResourceMgr.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CALMENO; // 사용자 라이브러리

public partial class GC : MonoBehaviour
{
    /// <summary>
    /// Removes from GC.current.dictSaveMonster every monster listed in listSuccMonster, iterating
    /// over a snapshot copy; entries absent from the dictionary are skipped, and listSuccMonster
    /// itself is left unchanged here.
    /// </summary>
    public static void ClearSuccMonster()
    {
        List<PlayerMonsterData> listTemp = new List<PlayerMonsterData>();
        listTemp.AddRange(listSuccMonster);
        for (int i = 0; i < listTemp.Count; i++)
        {
            if (GC.current.dictSaveMonster.ContainsKey(listTemp[i]))
            {
                GC.current.dictSaveMonster.Remove(listTemp[i]);
            }
        }
    }
    
    public static int GetBeyondCategoryStatCnt()
    {
        int nMaxCnt = 60;
        return nMaxCnt;
    }

    /// <summary>
    /// Returns 0 when the rebirth data has no stored count for this key; otherwise it scales the
    /// stored count through the two-argument overload.
    /// </summary>
    public static float GetMWBeyondValue(BeyondTSKey eKey)
    {
        if (!dataRebirth.dictBeyondStat.ContainsKey(eKey))
            return 0f;
        return GetMWBeyondValue(eKey, dataRebirth.dictBeyondStat[eKey]); 
    }

    /// <summary>
    /// The result is the count times the table's per-point value, e.g. nVal 5 with fValue 0.2 gives
    /// 1.0.
    /// </summary>
    public static float GetMWBeyondValue(BeyondTSKey eKey, int nVal)
    {
        BeyondData dataBeyond = BData.GetBeyondData(eKey);
        return nVal * dataBeyond.fValue;
    }

    /// <summary>
    /// Returns true only when the cloud save's version is not newer than the running app; no cloud
    /// data returns false.
    /// </summary>
    public static  bool CheckAppVersion()
    {
        if (SaveManager.cloudData == null)
            return false;

        string[] str_saved = null;
        string[] str_playing = Application.version.Split('.');
        if (!string.IsNullOrEmpty(SaveManager.cloudData.strVersion))
            str_saved = SaveManager.cloudData.strVersion.ToString().Split('.');

        // A missing or empty saved version, or one with fewer than two dot-separated parts, is
        // treated as compatible.
        if (str_saved == null || str_saved.Length < 2)
        {
            return true;
        }

        bool bIsCorrect = true;
        int[] cloud_num = new int[str_saved.Length];
        int[] playing_num = new int[str_playing.Length];

        if (str_saved != null)
        {
            for (int i = 0; i < str_saved.Length; i++)
            {
                cloud_num[i] = int.Parse(str_saved[i]);
            }

            for (int j = 0; j < str_playing.Length; j++)
            {
                playing_num[j] = int.Parse(str_playing[j]);
            }

            // Compares major, then minor, then patch (the patch only when both versions have at
            // least three parts), e.g. cloud "1.3.0" against app "1.2.9" fails on the minor part;
            // any parts after the third are ignored.
            if (cloud_num[0] > playing_num[0])
            {
                bIsCorrect = false;
            }
            else if (cloud_num[0] == playing_num[0] && cloud_num[1] > playing_num[1])
            {
                bIsCorrect = false;
            }
            else if (cloud_num.Length > 2 && playing_num.Length > 2 && cloud_num[0] == playing_num[0] && cloud_num[1] == playing_num[1] && cloud_num[2] > playing_num[2])
            {
                bIsCorrect = false;
            }
        }
        return bIsCorrect;
    }
    /// <summary>
    /// On any match the login ID is copied into GC.current.strAccountID, so callers can rely on the
    /// side effect even when they ignore the return value.
    /// </summary>
    public static bool CheckWhiteList(string strLogin, string strSave)
    {
        // Four fixed login/save pairs are accepted before the general rule.
        if (strLogin == "tester01@mail.example" && strSave == "tester01@portal.example")
        {
            GC.current.strAccountID = strLogin;
            return true;
        }
        if (strLogin == "tester01@mail.example" && strSave == "tester01@mail.example")
        {
            GC.current.strAccountID = strLogin;
            return true;
        }
        if (strLogin == "tester02@mail.example" && strSave == "tester02@portal.example")
        {
            GC.current.strAccountID = strLogin;
            return true;
        }
        if (strLogin == "tester02@mail.example" && strSave == "tester02@mail.example")
        {
            GC.current.strAccountID = strLogin;
            return true;
        }
        if(strLogin.Contains("@") && strSave.Contains("@"))
        {
            if (strLogin.Contains(".") && strSave.Contains("."))
            {
                string[] strLoginSplit = strLogin.Split('@');
                string[] strSaveSplit = strSave.Split('@');

                if(strLoginSplit.Length == 2 && strSaveSplit.Length == 2)
                {
                    if(strLoginSplit[0] == strSaveSplit[0] && string.Equals(strLoginSplit[1], strSaveSplit[1], StringComparison.OrdinalIgnoreCase))
                    {
                        GC.current.strAccountID = strLogin;
                        return true;
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Decides whether uploading the device state is allowed: the cloud copy must not be ahead of
    /// the device. No cloud data means nothing to overwrite, so it returns true.
    /// </summary>
    public static bool CheckCloudSaveTerms()
    {
        if (SaveManager.cloudData == null)
            return true;
        bool bIsCorrectVersion = CheckAppVersion();
        bool bHasSavedLv = SaveManager.cloudData.dictIntValues.ContainsKey(ValueKey.eUserRebirthLv);
        bool bHasSavedExp = SaveManager.cloudData.dictLongValues.ContainsKey(ValueKey.eUserRebirthExp);
        // A missing level or exp in the cloud save becomes -1, which never counts as ahead of the
        // device.
        int nSaveLv = bHasSavedLv ? (int)SaveManager.cloudData.dictIntValues[ValueKey.eUserRebirthLv] : -1;
        long nSaveExp = bHasSavedExp ? (long)SaveManager.cloudData.dictLongValues[ValueKey.eUserRebirthExp] : -1;
        var strLogin = GPGSMgr.strUserID;
        // Called for its side effect only; a whitelist match aligns strAccountID with the login
        // before the account comparison below.
        CheckWhiteList(strLogin, GC.current.strAccountID);
        // The account check runs before the version check, so a wrong account is reported even
        // when the version is also stale; SaveUserID is called only on this path.
        if (GPGSMgr.CheckUserID(GC.current.strAccountID) && !string.Equals(GPGSMgr.strUserID, (string)GC.current.strAccountID))
        {
            UIMgr.SetMsg(BData.GetStrings("ui_error_wrong_account") + "\n*Login ID : " + GPGSMgr.strUserID + "\n*Save ID : " + (string)GC.current.strAccountID + ")", true, false, string.Empty);
            GPGSMgr.single.SaveUserID();
            return false;
        }
        if (bIsCorrectVersion == false)
        {
            UIMgr.SetMsg(BData.GetStrings("ui_error_not_current_version") + "\n(ErrorCode : 200)", true, false, string.Empty);
            return false;
        }
        else if (nSaveLv > nUserRebirthLv)
        {
            UIMgr.SetMsg(BData.GetStrings("ui_error_cloud_is_current_than_device") + "\n(ErrorCode : 201)", true, false, string.Empty);
            return false;
        }
        else if (nSaveLv == nUserRebirthLv && nSaveExp > nUserRebirthExp)
        {
            UIMgr.SetMsg(BData.GetStrings("ui_error_cloud_is_current_than_device") + "\n(ErrorCode : 202)", true, false, string.Empty);
            return false;
        }
        // With identical progress, a cloud save in the playing state (per CheckPlaying) beats a
        // device that is not, giving error 204.
        if (nSaveLv == nUserRebirthLv && nSaveExp == nUserRebirthExp && CheckPlaying(SaveManager.cloudData) && !CheckPlaying(GC.current))
        {
            UIMgr.SetMsg(BData.GetStrings("ui_error_cloud_is_current_than_device") + "\n(ErrorCode : 204)", true, false, string.Empty);
            return false;
        }

        return true;
    }

	/// <summary>
	/// Decides whether downloading the cloud save is allowed, using the reverse rule of
	/// CheckCloudSaveTerms: the device must not be ahead of the cloud.
	/// </summary>
	public static bool CheckCloudLoadTerms()
	{
        bool bIsCorrectVersion = CheckAppVersion();
        bool bHasSavedLv = SaveManager.cloudData.dictIntValues.ContainsKey(ValueKey.eUserRebirthLv);
        bool bHasSavedExp = SaveManager.cloudData.dictLongValues.ContainsKey(ValueKey.eUserRebirthExp);
        int nSaveLv = bHasSavedLv ? (int)SaveManager.cloudData.dictIntValues[ValueKey.eUserRebirthLv] : -1;
        long nSaveExp = bHasSavedExp ? (long)SaveManager.cloudData.dictLongValues[ValueKey.eUserRebirthExp] : -1;
        var strLogin = GPGSMgr.strUserID;
        CheckWhiteList(strLogin, GC.current.strAccountID);
        // A null cloud account ID is replaced by an empty string before matching; a whitelist
        // match skips the account mismatch check below.
        bool bWhiteList = CheckWhiteList(strLogin, (string)SaveManager.cloudData.strAccountID ?? string.Empty);
        if (!bWhiteList && GPGSMgr.CheckUserID(SaveManager.cloudData.strAccountID) && !string.Equals((string)SaveManager.cloudData.strAccountID, GPGSMgr.strUserID))
        {
            UIMgr.SetMsg(BData.GetStrings("ui_error_wrong_account"), true, false, string.Empty);
            return false;
        }
        else if (bIsCorrectVersion == false)
        {
            UIMgr.SetMsg(BData.GetStrings("ui_error_not_current_version") + "\n(ErrorCode : 100)", true, false, string.Empty);
            return false;
        }
        else if (nSaveLv < nUserRebirthLv)
        {
            UIMgr.SetMsg(BData.GetStrings("ui_error_device_is_current_than_cloud") + "\n(ErrorCode : 101)", true, false, string.Empty);
            return false;
        }
        else if (nSaveLv == nUserRebirthLv && nSaveExp < nUserRebirthExp)
        {
            UIMgr.SetMsg(BData.GetStrings("ui_error_device_is_current_than_cloud") + "\n(ErrorCode : 102)", true, false, string.Empty);
            return false;
        }
        // With identical progress, a device in the playing state beats a cloud save that is not,
        // giving error 104.
        if (nSaveLv == nUserRebirthLv && nSaveExp == nUserRebirthExp && !CheckPlaying(SaveManager.cloudData) && CheckPlaying(GC.current))
        {
            UIMgr.SetMsg(BData.GetStrings("ui_error_device_is_current_than_cloud") + "\n(ErrorCode : 104)", true, false, string.Empty);
            return false;
        }

        return true;
	}

    /// <summary>
    /// Builds a label of the difficulty name and/or the level number, each followed by a space, so
    /// a non-empty result ends with a trailing space. The number is shown relative to its tier:
    /// Ordeal subtracts 10, Legend 20 and Myth 30, e.g. level 23 as Legend shows as 3. An unlisted
    /// type returns an empty string.
    /// </summary>
    public static string GetDifficultName(int nLevel, bool bDifficultName = true, bool bDifficultNum = true)
    {
        string strRet = string.Empty;
        var dataDifficult = BData.GetDifficultData(nLevel);
        if (dataDifficult.eType == DifficultType.eNormal)
        {
            strRet += bDifficultName ? BData.GetStrings("UI0191") + " " : string.Empty;
            // The "N0" format adds group separators and no decimals.
            strRet += bDifficultNum ? nLevel.ToString("N0") + " " : string.Empty;
        }
        else if (dataDifficult.eType == DifficultType.eHard)
        {
            strRet += bDifficultName ? BData.GetStrings("UI0192") + " " : string.Empty;
            strRet += bDifficultNum ? nLevel.ToString("N0") + " " : string.Empty;
        }
        else if (dataDifficult.eType == DifficultType.eOrdeal)
        {
            strRet += bDifficultName ? BData.GetStrings("UI0305") + " " : string.Empty;
            strRet += bDifficultNum ? (nLevel - 10).ToString("N0") + " " : string.Empty;
        }
        else if (dataDifficult.eType == DifficultType.eLegend)
        {
            strRet += bDifficultName ? BData.GetStrings("ui_legend") + " " : string.Empty;
            strRet += bDifficultNum ? (nLevel - 20).ToString("N0") + " " : string.Empty;
        }
        else if (dataDifficult.eType == DifficultType.eMyth)
        {
            strRet += bDifficultName ? BData.GetStrings("ui_myth") + " " : string.Empty;
            strRet += bDifficultNum ? (nLevel - 30).ToString("N0") + " " : string.Empty;
        }
        return strRet;
    }

    /// <summary>
    /// Maps each of the five difficulty types to sprites "level_0" to "level_4" in order; any other
    /// value returns null.
    /// </summary>
    public static Sprite GetDifficultIcon(CALMENO.DifficultType eType)
    {
        if (eType == DifficultType.eNormal)
        {
            return ResourceMgr.GetEtcSprite("level_0");
        }
        else if (eType == DifficultType.eHard)
        {
            return ResourceMgr.GetEtcSprite("level_1");
        }
        else if (eType == DifficultType.eOrdeal)
        {
            return ResourceMgr.GetEtcSprite("level_2");
        }
        else if (eType == DifficultType.eLegend)
        {
            return ResourceMgr.GetEtcSprite("level_3");
        }
        else if (eType == DifficultType.eMyth)
        {
            return ResourceMgr.GetEtcSprite("level_4");
        }
        return null;
    }
}
