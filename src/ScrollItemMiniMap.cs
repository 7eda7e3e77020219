/*
 * Draws one node of the minimap route and shows its tooltip. Init chooses the thumbnail, select
 * frame, alpha and clickability from the key and the blind, current and passed flags, and it
 * stores the key and the blind flag. OnClick later uses those two values to build parallel title
 * and description lists. It passes them to GC's simple tooltip, anchored to the defence page's top
 * board.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CALMENO;

public class ScrollItemMiniMap : MonoBehaviour
{
    public Image imgThumb;
    public Image imgSelectFrame;
    public Button btn;
    public RectTransform rt;

    TaskKey eKey;
    bool bBlind;

    public void Init(TaskKey _eKey, bool bBlind, bool bNow, bool bPass)
    {
        // Without GC.bHaveAlter, a dark dealer node is stored, drawn and explained as a general
        // battle instead.
        if (_eKey == TaskKey.eDarkDealer
            && !GC.bHaveAlter)
        {
            _eKey = TaskKey.eGeneralBattle;
        }

        eKey = _eKey;
        // The parameter shadows the field, so this. is needed here; OnClick reads the stored
        // value.
        this.bBlind = bBlind;

        // eNone and eStart slots are still activated but draw nothing: the thumbnail is fully
        // transparent and the button is disabled.
        if (eKey == TaskKey.eNone
            || eKey == TaskKey.eStart)
        {
            imgThumb.color = new Color(0f, 0f, 0f, 0f);
            btn.interactable = false;
        }
        else
        {
            if (bBlind)
            {
                imgThumb.sprite = ResourceMgr.GetEtcSprite("Mini_eUnknown");
            }
            else
            {
                imgThumb.sprite = BData.GetAction(eKey).spriteMini;
            }
            imgSelectFrame.gameObject.SetActive(bNow);

            // Passed nodes are dimmed to 30% alpha. The exception is the current node, which stays
            // opaque and shows its select frame.
            if (bPass
                && bNow == false)
            {
                imgThumb.color = new Color(1f, 1f, 1f, 0.3f);
            }
            else
            {
                imgThumb.color = new Color(1f, 1f, 1f, 1f);
            }
            btn.interactable = true;
        }
        gameObject.SetActive(true);
    }

    public void OnClick()
    {
        List<string> listTitle = new List<string>();
        List<string> listDesc = new List<string>();

        // A key with no entry in dictAction produces no tooltip at all.
        if (BData.dictAction.ContainsKey(eKey) == false)
        {
            return;
        }
        else
        {
            if (bBlind == false)
            {
                listTitle.Add(BData.GetAction(eKey).strName);
                listDesc.Add(BData.GetAction(eKey).strDesc);

                // A dungeon node also lists the rest, room upgrade, monster upgrade, read book and
                // torture actions, each title prefixed with " ~ ". Room exchange is added only
                // when GC.CheckBuyRebirthStoreItem reports that store item as bought.
                if (eKey == TaskKey.eDungeon)
                {
                    listTitle.Add(" ~ " + BData.GetAction(TaskKey.eRest).strName);
                    listDesc.Add(BData.GetAction(TaskKey.eRest).strDesc);
                    listTitle.Add(" ~ " + BData.GetAction(TaskKey.eRoomUpgrade).strName);
                    listDesc.Add(BData.GetAction(TaskKey.eRoomUpgrade).strDesc);
                    listTitle.Add(" ~ " + BData.GetAction(TaskKey.eMonUpgrade).strName);
                    listDesc.Add(BData.GetAction(TaskKey.eMonUpgrade).strDesc);
                    listTitle.Add(" ~ " + BData.GetAction(TaskKey.eReadBook).strName);
                    listDesc.Add(BData.GetAction(TaskKey.eReadBook).strDesc);
                    listTitle.Add(" ~ " + BData.GetAction(TaskKey.eTorture).strName);
                    listDesc.Add(BData.GetAction(TaskKey.eTorture).strDesc);
                    if (GC.CheckBuyRebirthStoreItem(ValueKey.eRoomExchange))
                    {
                        listTitle.Add(" ~ " + BData.GetAction(TaskKey.eRoomExchange).strName);
                        listDesc.Add(BData.GetAction(TaskKey.eRoomExchange).strDesc);
                    }
                }
                else if (eKey == TaskKey.eDarkDealer)
                {
                    listTitle.Add(" ~ " + BData.GetAction(TaskKey.eConsciousness).strName);
                    listDesc.Add(BData.GetAction(TaskKey.eConsciousness).strDesc);
                    listTitle.Add(" ~ " + BData.GetAction(TaskKey.eDecadence).strName);
                    listDesc.Add(BData.GetAction(TaskKey.eDecadence).strDesc);
                    listTitle.Add(" ~ " + BData.GetAction(TaskKey.eSacrifice).strName);
                    listDesc.Add(BData.GetAction(TaskKey.eSacrifice).strDesc);
                }
            }
            else
            {
                // A blind node reveals nothing: it gets one "???" title and an empty description.
                listTitle.Add("???");
                listDesc.Add(string.Empty);
            }
        }
        // Any open scroll tooltip is hidden before the simple tooltip is shown, so the two do not
        // appear together.
        if (GC.tooltipScroll != null)
        {
            GC.tooltipScroll.gameObject.SetActive(false);
        }
        GC.SetSimpleTooltip(listTitle, listDesc, rt, pageDefence.obj.rtTopBoard, false, null, 350f, bForceGenerate: true);
    }
}
