/// <summary>
/// The part of UIMgr that needs the game's state: the save is loaded once, after the tables.
/// </summary>
public partial class UIMgr
{
    partial void LoadSave()
    {
        SaveManager.LoadData();
    }
}
