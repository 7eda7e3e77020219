/*
 * Holds a power key and shows that power's sprite in a menu cell; SetPower stores the key and
 * copies the sprite from BData.
 */
using System; using System.Collections; using System.Linq; using System.Collections.Generic; using System.Collections.Specialized; using System.Text.RegularExpressions; using UnityEngine; using UnityEngine.EventSystems; using UnityEngine.Events; using UnityEngine.UI;using CALMENO;

public class PowerMenuElt : MonoBehaviour {
    public PowerKey eID;
    public Image imgPower;
    public void SetPower(PowerKey _eID) {
        this.eID = _eID;
        imgPower.sprite = BData.GetPower(eID).sprite;
    }
    public void OnClick() {
        
    }
}
