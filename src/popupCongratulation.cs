/*
 * Fills a popup with a title, a message and one line per given string, drawing Text objects from a
 * pool that grows by cloning its first entry.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class popupCongratulation : UIPage
{
    public List<Text> listText;
    public Text textMsg;
    public Text textTitle;


    /// <summary>
    /// Each read hands out a slot: the first inactive Text is activated and returned, or else
    /// listText[0] is cloned under the same parent with scale and position reset and added to the
    /// pool, so listText needs at least one entry.
    /// </summary>
    Text nextText
    {
        get
        {
            for (int i = 0; i < listText.Count; i++)
            {
                if (listText[i].gameObject.activeSelf == false)
                {
                    listText[i].gameObject.SetActive(true);

                    return listText[i];
                }
            }

            GameObject go = Instantiate(listText[0].gameObject);
            go.transform.SetParent(listText[0].transform.parent);
            go.transform.localScale = new Vector2(1f, 1f);
            go.transform.localPosition = new Vector2(0f, 0f);

            Text text = go.GetComponent<Text>();
            listText.Add(text);

            text.gameObject.SetActive(true);

            return text;
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    public void InitPopup(string strTitle, string strMsg, List<string> listStr)
    {
        // Hiding every pooled Text first lets this call reuse them from the start of the list.
        for (int i = 0; i < listText.Count; i++)
            listText[i].gameObject.SetActive(false);

        textTitle.text = strTitle;
        textMsg.text = strMsg;

        for (int i = 0; i < listStr.Count; i++)
        {
            // Each read of nextText takes a new slot, so it is read exactly once per string.
            nextText.text = listStr[i];
        }
    }

    protected override void Update()
    {
        base.Update();

        if (Input.GetKeyDown(KeyCode.Escape) && UIMgr.focused == this)
        {
            OnClose();
        }
    }

    public void OnClose()
    {
        UIMgr.RemoveTop();
    }
}
