namespace CALMENO
{
    /// <summary>
    /// eNone is -1. The main scenes (eStartOption, eEvent, eDealers) come first, then the sub
    /// scenes that pageDefence.NextScene closes before the main one.
    /// </summary>
    public enum SceneType
    {
        eNone = -1,
        eStartOption,
        eEvent,
        eDealers,

        eMonsterCompose,
        eMawangCompose,
        eMonsterLevelUp,
        eRoomLevelUp,
        eMonsterSkillChange,
        eMonsterEquipmentSetting,
        eMonsterEquipmentChange
    }
}
