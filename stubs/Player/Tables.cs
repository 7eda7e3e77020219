// The Player's scene and prefab tables: they stand in for the scene and prefab files, which are
// not here. A prefab name missing from the table is the game's component type of that name; a list
// the code indexes past its first element gets the count the code needs.
using System.Collections.Generic;
using EngineStandIn;
using UnityEngine;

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
        // Each piece's road exits (Area.listWayPointDir), by its place: L the far column by the dark
        // road, R the heroes' entrance column, C between; 01 the top row, 03 the bottom, 02 between.
        Vector2 l = new Vector2(-1f, 0f), r = new Vector2(1f, 0f), u = new Vector2(0f, 1f), d = new Vector2(0f, -1f);
        var exits = new Dictionary<string, Vector2[]> {
            ["L01"] = new[] { r, d }, ["L02"] = new[] { r, u, d }, ["L03"] = new[] { r, u },
            ["C01"] = new[] { l, r, d }, ["C02"] = new[] { l, r, u, d }, ["C03"] = new[] { l, r, u },
            ["R01"] = new[] { l, d }, ["R02"] = new[] { l, u, d }, ["R03"] = new[] { l, u } };
        foreach (var pair in exits)
            Loop.prefabValues[pair.Key + ".listWayPointDir"] = new List<Vector2>(pair.Value);

        // Closed from the fourth box down (NextWaitMessageBox)
        Loop.listCounts["pageDefence.listMessageBox"] = 4;
        Loop.listCounts["PopupGameOver.listMessageBox"] = 4;
        // The score and beyond rows: the code starts them empty, the prefab holds the row GetItem clones
        Loop.listCounts["PopupGameOver.listItem"] = 1;
        Loop.listCounts["PopupGameOver.listBeyondItem"] = 1;
        Loop.listCounts["pageDefence.listSelectedRoomExchangeItem"] = 1;
        // Pools the code starts empty and clones from their first item
        Loop.listCounts["PopupGameOver.listMaseog"] = 1;
        Loop.listCounts["pageDefence.listBattleText"] = 1;
        Loop.listCounts["pageDefence.listBuffText"] = 1;
        Loop.listCounts["pageDefence.listGameMsgBox"] = 1;
        // One row for each beyond trait of a category: Lilith's first has two
        Loop.listCounts["pageTitle.listBeyondCategory_1"] = 2;
        // A demon lord's four powers
        Loop.listCounts["pageDefence.listPower"] = 4;
        // One flag for each language; the fourth is hidden on some platforms
        Loop.listCounts["pageTitle.ImagelanguageList"] = 4;
        // The 28 attendance steps
        Loop.listCounts["PopupAttend.listDay"] = 28;
        Loop.listCounts["PopupAttend.listCheck"] = 28;
        // A card's grade stars: grade 0 lights one, grade 4 all five (DicItem.InitRelic lights them uncapped)
        Loop.listCounts["DicItem.listGradeStar"] = 5;
        Loop.listCounts["ScrollItemCard.listGradeStar"] = 5;
        Loop.listCounts["ScrollItemMonsterSpecialModiItem.listGradeStar"] = 5;

        // Panels the scene saves closed: Escape closes them first when open (OnClickOptionMenu)
        Loop.savedInactive.Add("pageDefence.goTutorial");
        Loop.savedInactive.Add("pageDefence.goDungeonInfoDetail");

        // Engine components an object carries beside the one its field names
        Loop.objectComponents["BattleText"] = new[] { "TextMesh" };
        Loop.objectComponents["ScrollItemCard.imgMonEquipment"] = new[] { "Button" };
        // Items that are buttons themselves (btnDist, btn): greyed, they take no click
        Loop.objectComponents["EventDistItem"] = new[] { "Button" };
        Loop.objectComponents["ScrollItemMaseogStore"] = new[] { "Button" };
        // A card's faded, spun and dropped transform (CombineAnimation, ChangeCardAnimation)
        Loop.objectComponents["ScrollItemCard.rtTransform"] = new[] { "CanvasGroup", "Drop", "Ghost" };
        // The monster pool's units are monsters (GetMonsterPrefab clones them as Monster)
        Loop.objectComponents["pageDefence.listMonsterPool"] = new[] { "Monster" };
        // The defence scene's camera pans by a drag, clamped to the map
        Loop.objectComponents["2_Defence/Main Camera"] = new[] { "TouchCamera" };
        // The background behind the map takes the clicks that miss a unit (BattleBackground)
        Loop.objectComponents["pageDefence.trAreaGrp"] = new[] { "BattleBackground" };
    }
}
