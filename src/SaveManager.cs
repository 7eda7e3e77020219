/*
 * LoadData reads both files once per run: Load, then FromJson, then the recursive FromData. Each
 * result replaces GC.current or GC.option only when the file exists and parses; otherwise the
 * value already in memory stays. The reference values and game data then follow the loaded values.
 * Saving runs the other way: PlayerDataSave or OptionDataSave, then ToJson, the recursive ToData,
 * and Write. ToData and FromData are mirror walks over the same type cases, so a shape one writes
 * must have a matching branch in the other, or it will not load back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using LitJson;
using CALMENO;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Saves GC.current and GC.option as JSON files under Application.persistentDataPath and loads
/// them once at start. The JSON is built field by field (public fields, as Unity serializes) so
/// what LitJson can't map itself round-trips too: Obscured values as plain ones, floats, enums by
/// name, dictionaries keyed by enums or numbers, dictionaries keyed by objects (as [key, value]
/// pairs) and two-dimensional arrays (as arrays of rows).
/// </summary>
public class SaveManager
{
    const string strDataFile = "SaveData.json";
    const string strOptionFile = "SaveOption.json";

    /// <summary> The save in the cloud, null while there is none </summary>
    public static SaveData cloudData;

    /// <summary>
    /// Guards LoadData, so a second call cannot overwrite values the game has changed since the
    /// first load.
    /// </summary>
    static bool bLoad = false;

    public static void LoadData()
    {
        if (bLoad)
            return;
        bLoad = true;

        // A missing or unreadable file gives null, and ?? then keeps what GC.current already held.
        // A first run therefore starts from that object.
        GC.current = Load<SaveData>(strDataFile) ?? GC.current;
        GC.option = Load<SaveOption>(strOptionFile) ?? GC.option;
        // A field missing from the file, or written as JSON null, stays null after FromData. This
        // step has to come after the load for that reason.
        CopyToDictTortureEffect2();
        // The reference gold, soul and day follow the loaded ones, as their setters leave them.
        GC.nRefGold = GC.nGold;
        GC.uRefSoul = GC.uSoul;
        GC.nRefDay = GC.nDay;
        // The unlocks and the store's factors follow the loaded save.
        BData.RefreshGameData();
    }

    public static void PlayerDataSave()
    {
        // The app version is written into every save, so the file records which build wrote it.
        GC.current.strVersion = Application.version;
        Write(strDataFile, ToJson(GC.current));
    }

    public static void OptionDataSave()
    {
        Write(strOptionFile, ToJson(GC.option));
    }

    /// <summary>
    /// Saves written before the heroes' torture experience was kept have none: they start empty.
    /// </summary>
    public static void CopyToDictTortureEffect2()
    {
        if (GC.current.dictTortureEffect2 == null)
            GC.current.dictTortureEffect2 = new Dictionary<short, List<TortureToolKey>>();
    }

    static T Load<T>(string strFile) where T : class
    {
        // Both files live directly in Application.persistentDataPath, under fixed names.
        string strPath = Path.Combine(Application.persistentDataPath, strFile);
        if (!File.Exists(strPath))
            return null;

        try
        {
            // Any parse or mapping error from FromJson or FromData is caught below and treated as
            // no save. A damaged file then means the in-memory values are kept instead of an
            // exception.
            return FromJson<T>(File.ReadAllText(strPath));
        }
        catch (Exception e)
        {
            Debug.Log("Save " + strFile + " unreadable: " + e.Message);
            return null;
        }
    }

    static void Write(string strFile, string strJson)
    {
        // CreateDirectory does nothing when the folder already exists.
        Directory.CreateDirectory(Application.persistentDataPath);
        string strPath = Path.Combine(Application.persistentDataPath, strFile);
        // Written beside and moved over, so a save cut short never replaces the last good one.
        File.WriteAllText(strPath + ".tmp", strJson);
        // Passing true lets the move replace the existing file. A .tmp left by a write that was
        // cut short is simply overwritten by the next WriteAllText.
        File.Move(strPath + ".tmp", strPath, true);
    }

    public static string ToJson(object obj)
    {
        JsonData data = ToData(obj);
        // ToData returns null only for a null object, which is written as the JSON literal null.
        return data == null ? "null" : data.ToJson();
    }

    public static T FromJson<T>(string strJson)
    {
        // JsonMapper.ToObject only parses into a JsonData tree. FromData then builds the typed
        // object from that tree.
        return (T)FromData(JsonMapper.ToObject(strJson), typeof(T));
    }

    static IEnumerable<FieldInfo> Fields(Type type)
    {
        // Only writable public instance fields take part: readonly fields, [NonSerialized] ones
        // and UnityEngine.Object references are skipped on both save and load. Properties are
        // never saved, and skipped fields keep their initial values after a load.
        return type.GetFields(BindingFlags.Instance | BindingFlags.Public)
            .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType));
    }

    static bool IsKey(Type type)
    {
        // Key types that can be written as JSON property names through Convert.ToString. A
        // dictionary with any other key type is written as an array of [key, value] pairs.
        return type == typeof(string) || type.IsEnum || type.IsPrimitive;
    }

    static JsonData NewData(JsonType eType)
    {
        JsonData data = new JsonData();
        // The JSON type is set explicitly, so an empty collection is still an array or an object
        // rather than an untyped node.
        data.SetJsonType(eType);
        return data;
    }

    static JsonData ToData(object obj)
    {
        // Scalars are handled first. Everything else is, in order, a two-dimensional array, a
        // dictionary, another enumerable, or a plain object written field by field.
        switch (obj)
        {
            case null: return null;
            case string str: return new JsonData(str);
            case bool b: return new JsonData(b);
            // Enums are written by their member name, so a value eNone becomes "eNone". Renaming a
            // member therefore breaks old saves, while reordering members does not.
            case Enum e: return new JsonData(e.ToString());
            // A float is widened to double for JsonData. On load, Convert.ToSingle narrows it back
            // to the same float.
            case float f: return new JsonData((double)f);
            case double d: return new JsonData(d);
            // 64-bit and unsigned values go through long. A ulong above long.MaxValue makes
            // Convert.ToInt64 throw an OverflowException.
            case long or uint or ulong: return new JsonData(Convert.ToInt64(obj));
            // Smaller integers fit in int. On load, Convert.ChangeType narrows them back to the
            // field's own type.
            case int or short or ushort or byte or sbyte: return new JsonData(Convert.ToInt32(obj));
            // Obscured values are cast to their plain values, so the file holds ordinary numbers
            // and booleans.
            case ObscuredInt oi: return new JsonData((int)oi);
            case ObscuredLong ol: return new JsonData((long)ol);
            case ObscuredFloat of: return new JsonData((double)(float)of);
            case ObscuredBool ob: return new JsonData((bool)ob);
        }

        // Only rank 2 is handled here; a one-dimensional array falls through to the IEnumerable
        // case. Example: new int[,] { { 3, 4 } }, the shape selectActionTree gives
        // arrLastActionPoint, is written as [[3,4]].
        if (obj is Array arr && arr.Rank == 2)
        {
            JsonData rows = NewData(JsonType.Array);
            for (int i = 0; i < arr.GetLength(0); i++)
            {
                JsonData row = NewData(JsonType.Array);
                for (int j = 0; j < arr.GetLength(1); j++)
                    row.Add(ToData(arr.GetValue(i, j)));
                rows.Add(row);
            }
            return rows;
        }

        if (obj is IDictionary dict)
        {
            // The key type comes from the dictionary's first generic argument. Example: a
            // Dictionary<short, ...> with key 5 writes the property "5", while a dictionary keyed
            // by a class writes [[key, value], ...].
            bool bKey = IsKey(dict.GetType().GetGenericArguments()[0]);
            JsonData result = NewData(bKey ? JsonType.Object : JsonType.Array);
            foreach (DictionaryEntry entry in dict)
            {
                if (bKey)
                {
                    // InvariantCulture keeps number keys free of the user's culture, matching the
                    // invariant parse in FromKey.
                    result[Convert.ToString(entry.Key, CultureInfo.InvariantCulture)] = ToData(entry.Value);
                }
                else
                {
                    JsonData pair = NewData(JsonType.Array);
                    pair.Add(ToData(entry.Key));
                    pair.Add(ToData(entry.Value));
                    result.Add(pair);
                }
            }
            return result;
        }

        // Reached only after strings (handled in the switch) and dictionaries, both of which are
        // enumerable too. Lists and one-dimensional arrays end up here.
        if (obj is IEnumerable list)
        {
            JsonData result = NewData(JsonType.Array);
            foreach (object item in list)
                result.Add(ToData(item));
            return result;
        }

        // Any other object is written as a JSON object of its Fields. A type with no such fields
        // is written as {}.
        JsonData fields = NewData(JsonType.Object);
        foreach (FieldInfo field in Fields(obj.GetType()))
            fields[field.Name] = ToData(field.GetValue(obj));
        return fields;
    }

    /// <summary>
    /// Returns the scalar boxed as its own JSON kind, so Convert can turn it into the wanted type.
    /// Anything that is not an int, long, double or bool goes through the string cast on the last
    /// line, so "12" is accepted where a number is wanted.
    /// </summary>
    static object Number(JsonData data)
    {
        if (data.IsInt) return (int)data;
        if (data.IsLong) return (long)data;
        if (data.IsDouble) return (double)data;
        if (data.IsBoolean) return (bool)data;
        return (string)data;
    }

    static object FromKey(string strKey, Type type)
    {
        if (type == typeof(string)) return strKey;
        // Enum keys are parsed by name, the form ToData wrote them in.
        if (type.IsEnum) return Enum.Parse(type, strKey);
        // Number keys go back through the invariant culture. Example: "5" becomes short 5 for a
        // Dictionary<short, ...>.
        return Convert.ChangeType(strKey, type, CultureInfo.InvariantCulture);
    }

    static object FromData(JsonData data, Type type)
    {
        // A null node (a JSON null) gives the type's default: 0 or false for value types, null
        // otherwise.
        if (data == null)
            return type.IsValueType ? Activator.CreateInstance(type) : null;

        if (type == typeof(string)) return data.IsString ? (string)data : Number(data).ToString();
        // An enum accepts its name (the written form) or a number through Enum.ToObject.
        if (type.IsEnum) return data.IsString ? Enum.Parse(type, (string)data) : Enum.ToObject(type, Number(data));
        if (type.IsPrimitive) return Convert.ChangeType(Number(data), type, CultureInfo.InvariantCulture);
        if (type == typeof(ObscuredInt)) return (ObscuredInt)Convert.ToInt32(Number(data));
        if (type == typeof(ObscuredLong)) return (ObscuredLong)Convert.ToInt64(Number(data));
        if (type == typeof(ObscuredFloat)) return (ObscuredFloat)Convert.ToSingle(Number(data), CultureInfo.InvariantCulture);
        // ObscuredBool uses the JsonData cast directly, so it needs a JSON boolean; a number there
        // throws, and Load catches it.
        if (type == typeof(ObscuredBool)) return (ObscuredBool)(bool)data;

        if (type.IsArray)
        {
            Type elem = type.GetElementType();
            if (type.GetArrayRank() == 2)
            {
                // The column count is taken from the first row. Extra cells in a longer row are
                // ignored, while a shorter row makes data[i][j] throw, which Load reports as an
                // unreadable save.
                int nCols = data.Count > 0 ? data[0].Count : 0;
                Array arr2 = Array.CreateInstance(elem, data.Count, nCols);
                for (int i = 0; i < data.Count; i++)
                    for (int j = 0; j < nCols; j++)
                        arr2.SetValue(FromData(data[i][j], elem), i, j);
                return arr2;
            }

            Array arr = Array.CreateInstance(elem, data.Count);
            for (int i = 0; i < data.Count; i++)
                arr.SetValue(FromData(data[i], elem), i);
            return arr;
        }

        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
        {
            Type[] args = type.GetGenericArguments();
            IDictionary dict = (IDictionary)Activator.CreateInstance(type);
            // A JSON object means string, enum or primitive keys (ToData's first form). An array
            // holds [key, value] pairs (its second form).
            if (data.IsObject)
            {
                foreach (string strKey in data.Keys)
                    dict[FromKey(strKey, args[0])] = FromData(data[strKey], args[1]);
            }
            else
            {
                // A key that appears twice is assigned twice, so the last pair wins.
                for (int i = 0; i < data.Count; i++)
                    dict[FromData(data[i][0], args[0])] = FromData(data[i][1], args[1]);
            }
            return dict;
        }

        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            Type elem = type.GetGenericArguments()[0];
            IList list = (IList)Activator.CreateInstance(type);
            for (int i = 0; i < data.Count; i++)
                list.Add(FromData(data[i], elem));
            return list;
        }

        // Fields missing from the JSON keep their initializers.
        object obj = Activator.CreateInstance(type, true);
        // Activator.CreateInstance(type, true) also accepts a private parameterless constructor.
        // Only JSON properties that match a field are read.
        foreach (FieldInfo field in Fields(type))
        {
            // JSON properties that match no field are ignored, so a save that holds extra
            // properties still loads.
            if (data.Keys.Contains(field.Name))
                field.SetValue(obj, FromData(data[field.Name], field.FieldType));
        }
        return obj;
    }
}
