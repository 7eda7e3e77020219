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
        return Resources.Load<Sprite>("Unit/Mawang/" + strName);
    }
}
