/*
 * Shows a message and hides itself five seconds after InitMsg.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameMsgBox : MonoBehaviour {
    public Text Msg;
    private float fTime;

    public void InitMsg(string strMsg)
    {
        Msg.text = strMsg;
        // Resetting the timer lets a new message restart the full span.
        fTime = 0;
        gameObject.SetActive(true);
    }
    private void Update()
    {
        fTime += Time.deltaTime;
        if(fTime >= 5)
        {
            gameObject.SetActive(false);
        }
    }
}
