using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the popups that UIMgr.AddPage opens above the scene's page. A popup closes through
/// UIMgr.RemoveTop, and answers Escape only while it is UIMgr.focused.
/// </summary>
public class UIPage : MonoBehaviour
{
    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }

    /// <summary>
    /// The first hidden item of a pooled list, else a clone of its first item beside it; shown.
    /// </summary>
    protected static T NextItem<T>(List<T> list) where T : Component
    {
        T item = list.Find(x => x.gameObject.activeSelf == false);
        if (item == null)
        {
            GameObject go = Instantiate(list[0].gameObject);
            go.transform.SetParent(list[0].transform.parent, false);
            item = go.GetComponent<T>();
            list.Add(item);
        }
        item.gameObject.SetActive(true);
        return item;
    }
}
