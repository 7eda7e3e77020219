using CALMENO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A card for one action (rest, room upgrade, torture, the dark dealer's offers, ...): its name,
/// description and icon from the action table. Picking it makes its command the page's card
/// selection, confirmed with the page's save button.
/// </summary>
public class ActionCard : MonoBehaviour
{
    public Text txtName;
    public Text txtDesc;
    public Image imgIcon;
    public Image imgSelect;

    [HideInInspector] public CardCmd eCardCmd;
    [HideInInspector] public ActionData data;

    public void InitActionCard(CardCmd _eCardCmd, ActionData _data)
    {
        eCardCmd = _eCardCmd;
        data = _data;

        txtName.text = data.strName;
        txtDesc.text = data.strDesc;
        imgIcon.sprite = data.spriteMini;
        imgSelect.gameObject.SetActive(false);

        gameObject.SetActive(true);
    }

    public void OnClick()
    {
        UIMgr.PlaySoundOneShot("DropBones01_selectCard");
        pageDefence.obj.AllCardUnClick();
        // Other action cards are not ScrollItemCards, so their marks are cleared here.
        foreach (ActionCard card in transform.parent.GetComponentsInChildren<ActionCard>())
        {
            card.imgSelect.gameObject.SetActive(false);
        }
        imgSelect.gameObject.SetActive(true);

        // The dark dealer's three actions switch its list: monsters to consciousness, prisoners to decadence or sacrifice.
        switch (eCardCmd)
        {
            case CardCmd.eConsciousness: pageDefence.obj.InitDarkDealer(CardCmd.eMonConsciousness); return;
            case CardCmd.eDecadence: pageDefence.obj.InitDarkDealer(CardCmd.ePrisonerDeca); return;
            case CardCmd.eSacrifice: pageDefence.obj.InitDarkDealer(CardCmd.ePrisonerSacrifice); return;
        }
        pageDefence.obj.eCardSelectCmd = eCardCmd;
        pageDefence.obj.goCardSelectSave.SetActive(true);
    }
}
