/*
 * Stretches this UI element along one axis at a time, keeping the other axis's current scale.
 */
using UnityEngine;

public class MoveArrow : MonoBehaviour
{
    private RectTransform rt;

    void Awake()
    {
        // The as cast leaves rt null on objects without a RectTransform; both resize methods then
        // do nothing.
        rt = transform as RectTransform;
    }

	void Start ()
    {
		
	}
	
	void Update ()
    {
		
	}

    public void resizeHeight(float fRate)
    {
        if (rt != null)
        {
            rt.localScale = new Vector2(rt.localScale.x,fRate);
        }
    }

    public void resizeWidth(float fRate)
    {
        if (rt != null)
        {
            rt.localScale = new Vector2(fRate, rt.localScale.y);
        }
    }
}
