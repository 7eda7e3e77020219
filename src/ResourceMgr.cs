/*
 * Each loader puts a fixed folder in front of the asset name and calls Resources.Load for the
 * wanted type. When nothing of that type is at that path, Resources.Load returns null. Nothing is
 * cached here, so every call goes through Resources again, and callers that need an asset often
 * should keep what they get.
 */
using UnityEngine;

/// <summary>
/// Loads the game's art from Resources by kind: each kind has its own folder.
/// </summary>
public class ResourceMgr
{
    public static Sprite GetHeroSprite(string strName)
    {
        return Resources.Load<Sprite>("Unit/Hero/" + strName);
    }

    public static Sprite GetMonsterSprite(string strName)
    {
        return Resources.Load<Sprite>("Unit/Monster/" + strName);
    }

    public static Sprite GetMWSprite(string strName)
    {
        // MW sprites come from the Unit/Mawang folder, beside the hero and monster folders.
        return Resources.Load<Sprite>("Unit/Mawang/" + strName);
    }

    public static Sprite GetEtcSprite(string strName)
    {
        return Resources.Load<Sprite>("Etc/" + strName);
    }

    public static Sprite GetBuffIcon(string strName)
    {
        return Resources.Load<Sprite>("Buff/" + strName);
    }

    public static Sprite GetRoomSprite(string strName)
    {
        return Resources.Load<Sprite>("Room/" + strName);
    }

    public static Sprite GetQuestIcon(string strName)
    {
        return Resources.Load<Sprite>("Quest/" + strName);
    }

    public static Font GetFont(string strName)
    {
        return Resources.Load<Font>("Font/" + strName);
    }

    public static RuntimeAnimatorController GetUnitController(string strName)
    {
        return Resources.Load<RuntimeAnimatorController>("Controller/" + strName);
    }

    /// <summary>
    /// A prefab comes back as an asset, not as an instance. Callers instantiate it themselves, as
    /// Tutorial.ShowTutorial does with "Tutorial".
    /// </summary>
    public static GameObject GetEtcPrefab(string strName)
    {
        return Resources.Load<GameObject>("Prefab/" + strName);
    }

    public static GameObject GetMapPrefab(string strName)
    {
        return Resources.Load<GameObject>("Map/" + strName);
    }
}
