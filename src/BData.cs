using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LitJson;
using CALMENO;

/// <summary>
/// The game's tables, read once from the JSON files in Resources, and the strings table.
/// </summary>
public class BData
{
    public static bool bLoad = false;

    public static Dictionary<short, UnitData> dictUnit = new Dictionary<short, UnitData>();
    static Dictionary<string, string> dictStrings = new Dictionary<string, string>();

    public static void LoadData()
    {
        // The tables name enum members by their names.
        foreach (var type in typeof(BData).Assembly.GetTypes().Where(t => t.IsEnum))
            typeof(BData).GetMethod("RegisterEnum", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).MakeGenericMethod(type).Invoke(null, null);

        dictStrings = JsonMapper.ToObject<Dictionary<string, string>>(Load("Strings"));

        dictUnit.Clear();
        foreach (var data in JsonMapper.ToObject<List<UnitData>>(Load("Unit")))
            dictUnit.Add(data.sID, data);

        bLoad = true;
    }

    static void RegisterEnum<T>()
    {
        JsonMapper.RegisterImporter<string, T>(str => (T)Enum.Parse(typeof(T), str));
    }

    static string Load(string strTable)
    {
        return Resources.Load<TextAsset>("Data/" + strTable).text;
    }

    /// <summary>
    /// A key missing from the strings table is shown as the key itself.
    /// </summary>
    public static string GetStrings(string strKey)
    {
        string str;
        return dictStrings.TryGetValue(strKey, out str) ? str : strKey;
    }
}
