/*
 * Shows upgrade and combine results as cards on the defence page, keeps the mana display and power
 * selection up to date, and handles taps in battle. The show methods take fresh cards from
 * NextShowCard, fill them from player monster or room data, and pass their RectTransforms to an
 * animation coroutine. RefreshMana and OnReadyPower share eLastClickPower, which decides when
 * bAutoAtk is raised. isUnitTouchable and OnClickBackground both act only while the dungeon UI is
 * in battle mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public partial class pageDefence : UIMgr
{
    public ParticleElt psUpgrade;

    /// <summary>
    /// Wraps a single monster in a one-item list so it shares the list path's layout and animation.
    /// </summary>
    public void ShowUpgradeMonster(CALMENO.PlayerMonsterData data)
    {
        List<CALMENO.PlayerMonsterData> list = new List<CALMENO.PlayerMonsterData>();
        list.Add(data);
        ShowUpgradeMonster(list);
    }

    public void ShowUpgradeMonster(List<CALMENO.PlayerMonsterData> list)
    {
        List<RectTransform> rtrList = new List<RectTransform>();
        // Multiple cards are laid out in a row centred on zero, 300 units apart: with 3 entries, i
        // = 0, 1 and 2 give x = -300, 0 and 300; with 2 entries they give -150 and 150.
        bool bMultiple = (list.Count > 1);
        for (int i = 0; i < list.Count; ++i)
        {
            // Null entries get no card, but spacing still uses list.Count and i, so each remaining
            // entry keeps its own slot.
            if (list[i] == null)
                continue;
            ScrollItemCard itemCard = NextShowCard;
            itemCard.InitUnitCard(CALMENO.CardCmd.ePlayerMonsterDetail, list[i], null, false, 0, 0, 0, 0, -1.0f, 1.0f, null, null, null, false);
            if (bMultiple)
                itemCard.rtTransform.anchoredPosition = new Vector2(-150.0f * (list.Count - 1) + 300.0f * i, 0f);
            else
                itemCard.rtTransform.anchoredPosition = Vector2.zero;

            rtrList.Add(itemCard.rtTransform);
        }
        // An empty or all-null list still starts the coroutine, with an empty list.
        StartCoroutine(UpgradeAnimation(rtrList));
    }

    public void ShowCombineRooms(CALMENO.PlayerAreaData[] arrData, CALMENO.PlayerAreaData pBeforeData)
    {
        List<CALMENO.PlayerAreaData> list = new List<CALMENO.PlayerAreaData>();
        // Copies the array into a list so both inputs reach the list overload.
        for (int i = 0; i < arrData.Length; ++i)
                list.Add(arrData[i]);
        ShowCombineRooms(list, pBeforeData);
    }

    public void ShowCombineRooms(List<CALMENO.PlayerAreaData> list, CALMENO.PlayerAreaData pData)
    {
        List<RectTransform> cardList = new List<RectTransform>();

        UIMgr.PlaySoundOneShot("se_051_monCom");

        // One card is built for each source room, then one more for the resulting room, which goes
        // to CombineAnimation separately from the source list.
        for (int i = 0; i < list.Count; ++i)
        {
            ScrollItemCard itemCard = NextShowCard;
            itemCard.InitRoomCard(CALMENO.CardCmd.ePlayerRoomDetail, list[i], false, 0, 0.0f, 1.0f);
            cardList.Add(itemCard.rtTransform);
        }
        ScrollItemCard itemCardAfter = NextShowCard;
        itemCardAfter.InitRoomCard(CALMENO.CardCmd.ePlayerRoomDetail, pData, false, 0, 0.0f, 1.0f);
        StartCoroutine(CombineAnimation(cardList, itemCardAfter.rtTransform, false));
    }

    public void ShowCombineMonsters(CALMENO.PlayerMonsterData[] arrData, CALMENO.PlayerMonsterData pBeforeData)
    {
        List<CALMENO.PlayerMonsterData> list = new List<CALMENO.PlayerMonsterData>();
        for (int i = 0; i < arrData.Length; ++i)
            list.Add(arrData[i]);
        ShowCombineMonsters(list, pBeforeData);
    }

    public void ShowCombineMonsters(List<CALMENO.PlayerMonsterData> list, CALMENO.PlayerMonsterData pData)
    {
        List<RectTransform> cardList = new List<RectTransform>();

        UIMgr.PlaySoundOneShot("se_051_monCom");

        // Mirrors the room combine: source monsters first, then the result card built from pData.
        for (int i = 0; i < list.Count; ++i)
        {
            ScrollItemCard itemCard = NextShowCard;
            itemCard.InitUnitCard(CALMENO.CardCmd.ePlayerMonsterDetail, list[i], null, false, 0, 0, 0, 0, -1f, 1f, null, null, null, false);
            cardList.Add(itemCard.rtTransform);
        }
        ScrollItemCard itemCardAfter = NextShowCard;
        itemCardAfter.InitUnitCard(CALMENO.CardCmd.ePlayerMonsterDetail, pData, null, false, 0, 0, 0, 0, -1f, 1f, null, null, null, false);
        StartCoroutine(CombineAnimation(cardList, itemCardAfter.rtTransform, false));
    }

    [HideInInspector]
    public bool bMWAutoAtk;
    public List<PowerElt> listPower;
    public Image imgMana;
    public Text textManaCnt;
    public Text textManaTotalCnt;

    public TooltipItem itemBuffDesc;
    ScrollItemPlayerBuff itemSelectBuff;

    public void ShowUpgradeParticle(Vector2 vPos)
    {
        psUpgrade.Play(vPos);
    }
    
    [HideInInspector]
    public Unit MWUnit;
    /// <summary>
    /// Hides the UI, then plays one build sound per queued area, stepping one frame per area, and
    /// waits fWait seconds. It then restores the UI or, when bRollBack is false, clears
    /// bUIActiveSave. The spawn particle plays only while the main view is focused.
    /// </summary>
    public System.Collections.IEnumerator ViewBatchRoomMonster(bool bRollBack = true, float fWait = 1.5f)
    {
        BackupUI (false);
        AllUIViewOff ();
        for (int i = 0; i < listBatchParticleArea.Count; ++i)
        {
            PlaySoundOneShot ("CraftingWood01_build");
            if (isFocusedMain)
                ParticleMgr.Play ("Spawn", dictArea [listBatchParticleArea [i]].transform.position);
            yield return null;
        }
        yield return new WaitForSeconds (fWait);
        if (bRollBack)
            RollbackUI ();
        else
            this.bUIActiveSave = false;

        // The queue is cleared only after the wait, so areas added during the coroutine are
        // dropped too.
        listBatchParticleArea.Clear ();
    }

    /// <summary>
    /// Cleared instead of restoring the UI when ViewBatchRoomMonster runs with bRollBack false.
    /// </summary>
    private bool bUIActiveSave;
    
    [HideInInspector]
    public bool bAutoAtk;

    public void RefreshMana()
    {
        textManaTotalCnt.text = "/" + GC.nMaxMana.ToString("N0");
        // The count is floored, so 37.8 mana shows as "37" while the bar fills to 37.8 / 100 =
        // 0.378 of a 100 maximum.
        textManaCnt.text = Mathf.FloorToInt (GC.fMana).ToString("N0");
        imgMana.fillAmount = GC.fMana / GC.nMaxMana;
        for (int i = 0; i < listPower.Count; ++i)
        {
            listPower[i].RefreshManaCost ();
        }
        // Auto attack is switched on only when it is enabled, a power was clicked, there is enough
        // mana for that power and at least one hero exists. This method never switches it back
        // off.
        if (bMWAutoAtk && eLastClickPower != CALMENO.PowerKey.eNone)
        {
            if (GC.fMana >= GC.GetPowerCost (eLastClickPower)) 
            {
                if (listAllHero.Count > 0)
                {
                    this.bAutoAtk = true;
                }
            }
        }
    }
    public void OnReadyPower(CALMENO.PowerKey eID)
    {
        eSelectedPower = eID;
        // The remembered power is GC.eLastPower when one is set; otherwise it is the power just
        // readied.
        if (GC.eLastPower != CALMENO.PowerKey.eNone)
            eLastClickPower = GC.eLastPower;
        else
            eLastClickPower = eSelectedPower;
    }

    public bool isUnitTouchable
    {
        get
        {
            // Outside battle every unit can be touched. In battle a unit is touchable with no
            // power selected, or when the selected power targets an ally or an enemy.
            if (GC.eDungeonUIType.Equals (CALMENO.UIActionType.eBattle))
            {
                CALMENO.TargetFindType eTargetType = CALMENO.TargetFindType.eNone;
                if (eSelectedPower != CALMENO.PowerKey.eNone)
                    eTargetType = BData.GetPower (eSelectedPower).eTarget;

                return (eSelectedPower == CALMENO.PowerKey.eNone
                    || eTargetType.Equals (CALMENO.TargetFindType.eAlly) || eTargetType.Equals (CALMENO.TargetFindType.eEnemy)
                );
            }
            else
                return true;
        }
    }
    public void OnClickBackground()
    {
        if (!GC.eDungeonUIType.Equals (CALMENO.UIActionType.eBattle))
            return;

        // The hero closest to the MW is the target; it is null when every hero is dead, and that
        // null is passed on.
        Unit unitHero = unitCloseMW;
        OnActivePower(eSelectedPower, unitHero);

        // After the power is used, any open buff tooltip and the picked buff highlight are
        // cleared.
        if (itemBuffDesc.gameObject.activeSelf)
            itemBuffDesc.gameObject.SetActive (false);
        if (itemSelectBuff != null)
        {
            itemSelectBuff.imgPick.gameObject.SetActive (false);
            itemSelectBuff = null;
        }
    }


    private string GetPowerDesc(CALMENO.PowerKey eID)
    {
        // Each description is built once, from MWUnit.fFixAtk at that moment, and cached. A later
        // change to fFixAtk does not alter the cached text.
        if (!dictPowerDesc.ContainsKey(eID))
                dictPowerDesc.Add(eID, GC.GetPowerDesc(eID, MWUnit.fFixAtk, false));
        return dictPowerDesc[eID];
    }
}
