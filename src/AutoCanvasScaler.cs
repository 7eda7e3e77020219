/*
 * Sets the canvas match value each frame from the screen aspect as 1.5 − 2·height/width.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoCanvasScaler : MonoBehaviour
{
    private CanvasScaler canvasScaler;

    public bool isCanvasScaling = true;

    private void Start()
    {
        canvasScaler = GetComponent<CanvasScaler>();
    }

    private void Update()
    {
        if (isCanvasScaling && canvasScaler != null)
        {
            float width = Screen.width;
            float height = Screen.height;
            // Example: at 1920×1080, height/width is 0.5625, giving 1.5 − 1.125 = 0.375.
            float matchWidthOrHeight = height / width * -2f + 1.5f;
            canvasScaler.matchWidthOrHeight = matchWidthOrHeight;
        }
    }
}
