using CALMENO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A sale row of the action store: the card of a monster or of a monster's equipment, and its sale
/// price. The card's own click adds it to or takes it from the page's sale list.
/// </summary>
public class ScrollItemActionStore : MonoBehaviour
{
    public ScrollItemCard itemCard;
    public Text textPrice;
    public Image imgOwner;

    public void InitMonsterSale(PlayerMonsterData data)
    {
        itemCard.InitUnitCard(CardCmd.eMonSaleItem, data);
        textPrice.text = GC.GetMonsterSalePrice(data).ToString("N0") + "G";
        imgOwner.gameObject.SetActive(false);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Only the owner's first equipment is sold, as the page prices it.
    /// </summary>
    public void InitEquipmentSale(PlayerMonsterData data)
    {
        itemCard.InitEquipmentCard(CardCmd.eEquipSaleItem, data.listNewEquipment[0]);
        // The sale list is keyed by the owner, which the card hands back when clicked.
        itemCard.dataPlayerMonster = data;
        textPrice.text = GC.GetEquipmentSalePrice(data.listNewEquipment[0]).ToString("N0") + "G";
        imgOwner.sprite = BData.GetUnit(data.sID).imgIcon;
        imgOwner.gameObject.SetActive(true);
        gameObject.SetActive(true);
    }
}
