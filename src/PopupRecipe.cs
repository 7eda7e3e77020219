/*
 * Builds one text line per unit in BData.dictUnit that has a recipe, in that dictionary's order.
 * Each line names the unit and joins its materials with " + ". A material shows its unit's name
 * only when the unit is in BData.listUnlockModiMonster, otherwise "???". The page builds its lines
 * once, in Start, and Escape or OnClose removes it through UIMgr.RemoveTop.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CALMENO;

/// <summary>
/// The recipe book: every special monster with the monsters it is made from. Recipes of
/// special monsters not yet unlocked show their materials hidden.
/// </summary>
public class PopupRecipe : UIPage
{
    public Text textTitle;
    public List<Text> listText;

    /// <summary>
    /// Every read goes through UIMgr.NextItem on listText, so Refresh reads it exactly once per
    /// recipe line it writes.
    /// </summary>
    Text nextText
    {
        get { return UIMgr.NextItem(listText); }
    }

    protected override void Awake()
    {
        base.Awake();

        textTitle.text = BData.GetStrings("ui_recipe");
    }

    protected override void Start()
    {
        base.Start();
        Refresh();
    }

    protected override void Update()
    {
        base.Update();

        // The focus check keeps Escape from closing this page while another page lies over it.
        if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
        {
            OnClose();
        }
    }

    void Refresh()
    {
        // All lines go off first, so the loop below starts from a blank list.
        for (int i = 0; i < listText.Count; i++)
            listText[i].gameObject.SetActive(false);

        foreach (UnitData data in BData.dictUnit.Values)
        {
            // A unit with an empty recipe gets no line at all.
            if (data.listRecipe.Count == 0)
                continue;

            // The lock is judged per result unit, so a locked unit hides all its materials, even
            // those that are unlocked themselves.
            bool bUnlock = BData.listUnlockModiMonster.Contains(data);
            List<string> listName = new List<string>();
            for (int i = 0; i < data.listRecipe.Count; i++)
                listName.Add(bUnlock ? BData.GetUnit(data.listRecipe[i]).strName : "???");

            // Example: a unit "X" made of "A" and "B" reads "X = A + B" when unlocked and "X = ???
            // + ???" when locked.
            nextText.text = data.strName + " = " + string.Join(" + ", listName);
        }
    }

    public void OnClose()
    {
        UIMgr.RemoveTop();
    }
}
