using System.Collections.Generic;
using CALMENO;
using UnityEngine;

/// <summary>
/// The action-card tree screen: the cards of the nodes the player can take next.
/// </summary>
public class ActionTreeCanvas : MonoBehaviour
{
    public List<ScrollItemCard> listActionCard;

    /// <summary>
    /// Reuse-or-clone; needs listActionCard[0].
    /// </summary>

    /// <summary>
    /// Shows the nodes of the next row joined to the current one (x-1, x, x+1: left, centre,
    /// right). Once the last row is passed and no action is pending, the next tree is built
    /// first, saved when bSave.
    /// </summary>
    public void InitActionTree(bool bSave)
    {
        int nTypeX = GC.current.eTaskTree.GetLength(0);
        int nTypeY = GC.current.eTaskTree.GetLength(1);
        if (GC.nNowTaskTreeY >= nTypeY - 1 && GC.current.arrLastActionPoint == null)
        {
            GC.SetActionTree(bSave);
        }

        for (int i = 0; i < listActionCard.Count; i++)
        {
            listActionCard[i].gameObject.SetActive(false);
        }

        int x = GC.nNowTaskTreeX;
        int y = GC.nNowTaskTreeY + 1;
        for (int i = x - 1; i <= x + 1 && y < nTypeY; i++)
        {
            if (i < 0 || i >= nTypeX)
            {
                continue;
            }

            // eStart cells were never written by SetActionTree: they are outside the tree.
            TaskKey eKey = GC.GetTaskCard(i, y);
            if (eKey == TaskKey.eNone || eKey == TaskKey.eStart)
            {
                continue;
            }

            ScrollItemCard item = UIMgr.NextItem(listActionCard);
            item.InitActionCard(BData.GetAction(eKey), i, y);
            item.transform.SetAsLastSibling();
        }

        gameObject.SetActive(true);
    }
}
