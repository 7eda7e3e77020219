// Stand-in for Anti-Cheat Toolkit (CodeStage.AntiCheat): the obscured types ObscuredInt, ObscuredLong,
// ObscuredFloat and ObscuredBool, which keep their value XOR'd with a per-instance key and convert
// both ways with their plain type, and ObscuredPrefs, which stores through PlayerPrefs.
using System;
using System.Globalization;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    static class CryptoKey
    {
        static int last = Environment.TickCount;

        // Not UnityEngine.Random: a key must not move the game's seeded sequence.
        public static int Next() => last = unchecked(last * 1103515245 + 12345);
    }

    public struct ObscuredInt
    {
        int key, hidden;

        public ObscuredInt(int value) { key = CryptoKey.Next(); hidden = value ^ key; }

        int Value => hidden ^ key;

        public void RandomizeCryptoKey() => this = new ObscuredInt(Value);

        public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);
        public static implicit operator int(ObscuredInt o) => o.Value;

        public override bool Equals(object o) => o is ObscuredInt other && other.Value == Value;
        public override int GetHashCode() => Value.GetHashCode();
        public override string ToString() => Value.ToString();
        public string ToString(string format) => Value.ToString(format);
    }

    public struct ObscuredLong
    {
        long key, hidden;

        public ObscuredLong(long value) { key = (long)CryptoKey.Next() << 32 | (uint)CryptoKey.Next(); hidden = value ^ key; }

        long Value => hidden ^ key;

        public void RandomizeCryptoKey() => this = new ObscuredLong(Value);

        public static implicit operator ObscuredLong(long value) => new ObscuredLong(value);
        public static implicit operator long(ObscuredLong o) => o.Value;

        public override bool Equals(object o) => o is ObscuredLong other && other.Value == Value;
        public override int GetHashCode() => Value.GetHashCode();
        public override string ToString() => Value.ToString();
        public string ToString(string format) => Value.ToString(format);
    }

    public struct ObscuredFloat
    {
        int key, hidden;

        public ObscuredFloat(float value) { key = CryptoKey.Next(); hidden = BitConverter.SingleToInt32Bits(value) ^ key; }

        float Value => BitConverter.Int32BitsToSingle(hidden ^ key);

        public void RandomizeCryptoKey() => this = new ObscuredFloat(Value);

        public static implicit operator ObscuredFloat(float value) => new ObscuredFloat(value);
        public static implicit operator float(ObscuredFloat o) => o.Value;

        public override bool Equals(object o) => o is ObscuredFloat other && other.Value.Equals(Value);
        public override int GetHashCode() => Value.GetHashCode();
        public override string ToString() => Value.ToString();
        public string ToString(string format) => Value.ToString(format);
    }

    public struct ObscuredBool
    {
        int key, hidden;

        public ObscuredBool(bool value) { key = CryptoKey.Next(); hidden = (value ? 1 : 0) ^ key; }

        bool Value => (hidden ^ key) != 0;

        public static implicit operator ObscuredBool(bool value) => new ObscuredBool(value);
        public static implicit operator bool(ObscuredBool o) => o.Value;

        public override bool Equals(object o) => o is ObscuredBool other && other.Value == Value;
        public override int GetHashCode() => Value.GetHashCode();
        public override string ToString() => Value.ToString();
    }

    // The scripts that call ObscuredPrefs import only this namespace, so it lives here. Values are kept
    // under the same key in PlayerPrefs: a long as its digits, a bool as 1 or 0.
    public static class ObscuredPrefs
    {
        public static int GetInt(string key, int defaultValue = 0) => PlayerPrefs.GetInt(key, defaultValue);
        public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);

        public static long GetLong(string key, long defaultValue = 0)
            => long.TryParse(PlayerPrefs.GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out long value) ? value : defaultValue;
        public static void SetLong(string key, long value) => PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture));

        public static float GetFloat(string key, float defaultValue = 0) => PlayerPrefs.GetFloat(key, defaultValue);
        public static void SetFloat(string key, float value) => PlayerPrefs.SetFloat(key, value);

        public static bool GetBool(string key, bool defaultValue = false) => PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
        public static void SetBool(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}

// GC.RandomQuestLog.cs imports this namespace without using anything from it; a namespace exists in an assembly
// only through a type, so it holds this one.
namespace CodeStage.AntiCheat.Storage
{
    static class NamespaceHolder { }
}
