/*
 * ShowTutorial builds the single panel on first use and hands it the kind. Show refills listPage
 * and opens page 0. Next and Back move nPage through SetPage; stepping past either end only
 * deactivates the panel, which is kept for the next call.
 */
using System.Collections.Generic;
using CALMENO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tutorial panel of the title scene: pages of text with Next and Back, closed past either end.
/// Made from its prefab under the title page on first use. (The defence page has its own.)
/// </summary>
public class Tutorial : MonoBehaviour
{
    /// <summary>
    /// Kept across calls, so the prefab is instantiated once. If the panel's object is destroyed,
    /// Unity's null comparison makes the next call build a new one.
    /// </summary>
    static Tutorial single;

    public Text textTitle;
    public Text textTutorial;
    public GameObject goBackButton;
    public GameObject goNextButton;

    List<string> listPage = new List<string>();
    int nPage;

    public static void ShowTutorial(TutorialKinds eKind)
    {
        if (single == null)
        {
            GameObject go = Instantiate(ResourceMgr.GetEtcPrefab("Tutorial"));
            // Passing false keeps the prefab's local layout under pageTitle.obj instead of its
            // world position.
            go.transform.SetParent(pageTitle.obj.transform, false);
            single = go.GetComponent<Tutorial>();
        }
        single.Show(eKind);
    }

    void Show(TutorialKinds eKind)
    {
        listPage.Clear();
        switch (eKind)
        {
            case TutorialKinds.eBattleMode:
                textTitle.text = BData.GetStrings("ui_tutorial_battlemode_title");
                listPage.Add(BData.GetStrings("ui_tutorial_battlemode"));
                listPage.Add(BData.GetStrings("ui_tutorial_battlemode2"));
                break;
        }
        // Every kind except eBattleMode adds no pages, so those kinds leave the panel exactly as
        // it was.
        if (listPage.Count == 0)
        {
            return;
        }
        gameObject.SetActive(true);
        // Moving to last sibling draws the panel over the title page's other children.
        transform.SetAsLastSibling();
        SetPage(0);
    }

    void SetPage(int _nPage)
    {
        nPage = _nPage;
        textTutorial.text = listPage[nPage];
        goBackButton.SetActive(nPage > 0);
        // Example with two pages: page 0 shows only Next, page 1 only Back.
        goNextButton.SetActive(nPage < listPage.Count - 1);
    }

    public void OnClickNext()
    {
        // The Next button is hidden on the last page, so this close path is reached only by a
        // direct call.
        if (nPage + 1 >= listPage.Count)
        {
            OnClose();
            return;
        }
        SetPage(nPage + 1);
    }

    public void OnClickBack()
    {
        if (nPage <= 0)
        {
            OnClose();
            return;
        }
        SetPage(nPage - 1);
    }

    public void OnClose()
    {
        gameObject.SetActive(false);
    }
}
