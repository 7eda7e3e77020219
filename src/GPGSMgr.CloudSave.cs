using CALMENO;

/// <summary>
/// The part of GPGSMgr that needs the game's state: the cloud save and load.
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

    /// <summary>
    /// Takes the cloud save as the device's when signed in, there is one, and it may replace the
    /// device's (GC.CheckCloudLoadTerms, which reads cloudData unchecked).
    /// </summary>
    public void CloudLoad()
    {
        if (!isLogin || SaveManager.cloudData == null || !GC.CheckCloudLoadTerms())
            return;

        GC.current = SaveManager.FromJson<SaveData>(SaveManager.ToJson(SaveManager.cloudData));
        SaveManager.PlayerDataSave();
    }
}
