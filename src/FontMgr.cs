/*
 * Swaps each listed Text to GC.fontText and scales its font size by GC.fFontSize, once at Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class FontMgr : MonoBehaviour
{
    /// <summary>
    /// GC.fFontSize에 의해서 Text의 크기를 조정한다.(※User Interface Rect Transform Component 에서 Width, Height 는 크기를 조정하지 않으므로 주의)
    /// </summary>
    public List<Text> listText;
    private int[] arrTextSizeAll;

    void Awake()
    {
           FontConvert();
    }

    public void FontConvert()
    {
           if (null != listText)
           {
                  // Sizes are captured first, indexed like listText, so null slots keep 0.
                  arrTextSizeAll = new int[listText.Count];

                  for (int i = 0; i < listText.Count; ++i)
                  {
                         if (listText[i] == null)
                         {
                                continue; 
                         }
                      arrTextSizeAll[i] = listText[i].fontSize;
                  }

                  for (int i = 0; i < listText.Count; ++i)
                  {
                         if (listText[i] != null)
                         {
                                listText[i].font = GC.fontText;
                                // A size of 20 with a factor of 1.2 becomes 24; calling
                                // FontConvert again scales the already scaled size.
                                listText[i].fontSize = Mathf.RoundToInt(arrTextSizeAll[i] * GC.fFontSize);
                         }
                  }
           }
    }
}
