using CALMENO;

/// <summary>
/// The part of GPGSMgr that needs the game's state: the cloud save.
/// </summary>
public partial class GPGSMgr
{
    /// <summary>
    /// Uploads the save when signed in and the cloud copy may be overwritten (GC.CheckCloudSaveTerms);
    /// what was uploaded becomes SaveManager.cloudData.
    /// </summary>
    public void CloudSave()
    {
        if (!isLogin || !GC.CheckCloudSaveTerms())
            return;

        GC.current.strAccountID = strUserID;
        SaveManager.cloudData = SaveManager.FromJson<SaveData>(SaveManager.ToJson(GC.current));
    }
}
