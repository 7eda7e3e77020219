// The Player's scene and prefab tables: they stand in for the scene and prefab files, which are
// not here. A prefab name missing from the table is the game's component type of that name; a list
// the code indexes past its first element gets the count the code needs.
using EngineStandIn;

public static partial class Player
{
    static void SetTables()
    {
        Loop.sceneTable["0_Start"] = "pageStart";
        Loop.sceneTable["1_Title"] = "pageTitle";
        Loop.sceneTable["2_Defence"] = "pageDefence";

        // Popups (UIMgr.AddPage: "Popup/" + name)
        Loop.prefabTable["PopupHeroUpgrade"] = "PopupHeroUpgarde";
        Loop.prefabTable["PopupCongratulation"] = "popupCongratulation";

        // ResourceMgr.GetEtcPrefab: "Prefab/" + name
        Loop.prefabTable["CardItem"] = "ScrollItemCard";
        Loop.prefabTable["ActionCardItem"] = "ActionCard";
        Loop.prefabTable["HeroUnit"] = "Hero";

        // ResourceMgr.GetMapPrefab: "Map/" + name, the area pieces by grid place
        foreach (string strMap in new[] { "L01", "L02", "L03", "C01", "C02", "C03", "R01", "R02", "R03" })
            Loop.prefabTable[strMap] = "Area";

        // Closed from the fourth box down (NextWaitMessageBox)
        Loop.listCounts["pageDefence.listMessageBox"] = 4;
        Loop.listCounts["PopupGameOver.listMessageBox"] = 4;
        // One flag for each language; the fourth is hidden on some platforms
        Loop.listCounts["pageTitle.ImagelanguageList"] = 4;
        // The 28 attendance steps
        Loop.listCounts["PopupAttend.listDay"] = 28;
        Loop.listCounts["PopupAttend.listCheck"] = 28;

        // Engine components an object carries beside the one its field names
        Loop.objectComponents["BattleText"] = new[] { "TextMesh" };
        Loop.objectComponents["ScrollItemCard.imgMonEquipment"] = new[] { "Button" };
        // The monster pool's units are monsters (GetMonsterPrefab clones them as Monster)
        Loop.objectComponents["pageDefence.listMonsterPool"] = new[] { "Monster" };
    }
}
