/*
 * Plays a batch of cards leaving and the reward they bring. Callers name the cards through one of
 * the three StartRemove...Ani methods, start the reward count with StartGetGoodsAni and schedule
 * closing with ExitPopup. Each of these runs as its own coroutine on this page, so they overlap in
 * time: with the default fDelay of 1, the goods appear just as the cards begin to shrink. Awake
 * hides every card text and the goods panel, so only what a caller starts becomes visible.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using CALMENO;

/// <summary>
/// Shows cards leaving (sold, sacrificed) and the goods they bring, counting up, then closes
/// itself after ExitPopup's delay.
/// </summary>
public class PopupCardAnimation : UIPage
{
    public List<Text> listCard;
    public RectTransform rtCards;
    public GameObject goGoods;
    public Image imgGoods;
    public Text textGoods;

    Text nextCard
    {
        get { return UIMgr.NextItem(listCard); }
    }

    protected override void Awake()
    {
        base.Awake();

        for (int i = 0; i < listCard.Count; i++)
            listCard[i].gameObject.SetActive(false);
        goGoods.SetActive(false);
    }

    /// <summary>
    /// Monster and prisoner cards both take their name from the unit table by sID, while equipment
    /// uses the equipment table.
    /// </summary>
    public void StartRemoveCardAni(List<PlayerMonsterData> list)
    {
        List<string> listName = new List<string>();
        for (int i = 0; i < list.Count; i++)
            listName.Add(BData.GetUnit(list[i].sID).strName);
        StartCoroutine(RemoveCards(listName));
    }

    public void StartRemoveCardAni(List<PlayerPrisonerData> list)
    {
        List<string> listName = new List<string>();
        for (int i = 0; i < list.Count; i++)
            listName.Add(BData.GetUnit(list[i].sID).strName);
        StartCoroutine(RemoveCards(listName));
    }

    public void StartRemoveEquipmentCardAni(List<PlayerEquipmentData> list)
    {
        List<string> listName = new List<string>();
        for (int i = 0; i < list.Count; i++)
            listName.Add(BData.GetEquipment(list[i].sID).strName);
        StartCoroutine(RemoveCards(listName));
    }

    /// <summary>
    /// The cards show for a second, then shrink away.
    /// </summary>
    IEnumerator RemoveCards(List<string> listName)
    {
        for (int i = 0; i < listName.Count; i++)
            nextCard.text = listName[i];

        // Resets the scale because a finished run leaves rtCards at scale zero.
        rtCards.localScale = Vector3.one;
        // This pause uses scaled time, unlike the shrink that follows.
        yield return new WaitForSeconds(1f);

        float fTime = 0;
        while (fTime < 1f)
        {
            // Unscaled time doubled, so the shrink takes half a second whatever the time scale.
            // Example: at 60 fps each frame adds about 0.033, so it reaches 1 after about 30
            // frames; the clamp makes the last frame set the scale to exactly zero.
            fTime = Mathf.Min(fTime + Time.unscaledDeltaTime * 2f, 1f);
            rtCards.localScale = Vector3.one * (1f - fTime);
            yield return null;
        }

        // rtCards stays at scale zero after this until the next run resets it.
        for (int i = 0; i < listCard.Count; i++)
            listCard[i].gameObject.SetActive(false);
    }

    public void StartGetGoodsAni(ItemType eType, int nValue, float fDelay = 1f)
    {
        StartCoroutine(GetGoods(eType, nValue, fDelay));
    }

    /// <summary>
    /// After fDelay the amount counts up from 0 over a second.
    /// </summary>
    IEnumerator GetGoods(ItemType eType, int nValue, float fDelay)
    {
        yield return new WaitForSeconds(fDelay);

        // Any type other than eSoul shows the gold sprite.
        imgGoods.sprite = ResourceMgr.GetEtcSprite(eType == ItemType.eSoul ? "soul" : "gold");
        goGoods.SetActive(true);
        UIMgr.PlaySoundOneShot("PowerUp68_getReward");

        float fTime = 0;
        while (fTime < 1f)
        {
            // Example: nValue 250 at fTime 0.5 shows "+125"; the clamp makes the last frame show
            // exactly "+250".
            fTime = Mathf.Min(fTime + Time.unscaledDeltaTime, 1f);
            textGoods.text = "+" + Mathf.RoundToInt(nValue * fTime).ToString("N0");
            yield return null;
        }
    }

    public void ExitPopup(float fDelay)
    {
        StartCoroutine(Exit(fDelay));
    }

    IEnumerator Exit(float fDelay)
    {
        yield return new WaitForSeconds(fDelay);

        // Leaves through the UI stack only when this page is on top; otherwise it destroys its own
        // object, so a page opened above it is not the one removed.
        if (UIMgr.focused == this)
            UIMgr.RemoveTop();
        else
            Destroy(gameObject);
    }
}
