/*
 * Holds tabular data as a Unity ScriptableObject asset: a list of named sheets, each holding a
 * list of Param rows.
 */
using System.Collections.Generic;
using UnityEngine;

public class Entity_Sheet1 : ScriptableObject
{
    public List<Sheet> sheets = new List<Sheet>();
    /// <summary>
    /// The Serializable attribute lets Unity save the nested Sheet and Param objects inside the
    /// asset.
    /// </summary>
    [System.Serializable]
    public class Sheet
    {
        public string name = string.Empty;
        public List<Param> list = new List<Param>();
    }

    [System.Serializable]
    public class Param
    {
        public string Idx;
        public double MonID;
        public bool Lock;
        public string Power;
        public string Unlock2;
        public string Unlock3;
        public string Unlock4;
        public string Unlock5;
        public string Unlock6;
        public string Unlock7;
    }
}
