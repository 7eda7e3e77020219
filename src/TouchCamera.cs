/*
 * Pans the main camera when the mouse is dragged, keeping it inside fixed bounds. ChangeCmera sets
 * the camera's position and field of view for a grid size. Update does nothing unless
 * pageDefence.obj has main focus, its action tree and dungeon info panels are hidden, and the
 * pointer is off the UI.
 */
using UnityEngine;
using System.Collections.Generic;

public class TouchCamera : MonoBehaviour
{
	public static TouchCamera single;

	public float fMinSize = 15.0f;
	public float fMaxSize = 35.0f;
	float fDefSize = 25.0f;
	float fDefMaxY = -390.0f;
	float fDefMinY = -630.0f;
    float fDefMinX = -280.0f;
	float fDefMaxX = 150.0f;
	
	Vector2 oldTouchVector;
	private float oldTouchDistance;
	
	private float fMoveFactor;
	private int i_width;

    [Header("TopDungeonInfo Camera")]
    public List<int> horizonKey1;
    public List<int> horizonKey2;
    public List<int> horizonX;
    public List<int> verticalY;

	// Use this for initialization
	void Start()
	{
		single = this;
		i_width = Screen.width;
		fMoveFactor = i_width * 0.7f;
	}

    Vector2?[] oldTouchPositions = new Vector2?[] {
        null, null
    };
    /// <summary>
    /// Holds the mouse position where the current drag step began. Vector3.zero means no drag is in
    /// progress.
    /// </summary>
    Vector3 vTouchStartPos = Vector2.zero;
	void Update ()
	{		
		if (pageDefence.obj == null || !pageDefence.obj.isFocusedMain) {
			return;
		}

		if(pageDefence.obj.actionTreeCanvas.gameObject.activeSelf)
		{
			return;
		}

		if(pageDefence.obj.rtDungeonInfo.gameObject.activeSelf)
		{
			return;
		}
		
		// In the event system, pointer id 0 is the first touch and -1 is the mouse, so both are
		// checked before any drag.
		if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(0))
		{
			return;
		}

		if(UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(-1))
		{
			return;
		}
		
		if(Input.touchCount>0)
		{
            if(Input.GetTouch(0).phase == TouchPhase.Began)
            {
                if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                {
				    return;
                }
            }
		}

		if(Input.GetMouseButtonDown(0))
		{
			vTouchStartPos = Input.mousePosition;
		}

		if(Input.GetMouseButtonUp(0))
		{
			vTouchStartPos = Vector3.zero;
		}

		if(Input.GetMouseButton(0) && vTouchStartPos != Vector3.zero)
		{
			Ray R = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit2D hit = Physics2D.GetRayIntersection(R,Mathf.Infinity);
			if (hit.collider != null)
			{
				if (hit.collider.tag == "UI")
				{
					return;
				}
			}

			float defaultSize = Camera.main.fieldOfView;

			// The offset is start minus current, so the view moves opposite to the drag, scaled by
			// field of view per pixel. For example, field of view 25, pixel height 1000 and a
			// 100-pixel drag give 100*25/1000*15 = 37.5 units.
			transform.position +=   transform.TransformDirection((vTouchStartPos- Input.mousePosition )*Camera.main.fieldOfView/(float)Camera.main.pixelHeight*15.0f);
			float fX = Mathf.Clamp(transform.position.x,fDefMinX,fDefMaxX);
            float fY = Mathf.Clamp(transform.position.y, fDefMinY, fDefMaxY);
			transform.position = new Vector3(fX, fY, -400.0f);
			// Resetting the start every frame makes the next frame apply only the new movement.
			vTouchStartPos = Input.mousePosition;
		}
	}
	
	public void ChangeCmera(int nX, int nY, bool haveBottom = false)
	{
        // Default entries are appended to each list that holds too few values for the indexes used
        // below.
        if(  horizonKey1 == null ||  horizonKey1.Count <  4 ){
            horizonKey1.Add(52);
            horizonKey1.Add(68);
            horizonKey1.Add(60);
            horizonKey1.Add(64);
        }

        if(  horizonKey2 == null ||   horizonKey2.Count < 4 ){
            horizonKey2.Add(4);
            horizonKey2.Add(-1);
            horizonKey2.Add(4);
            horizonKey2.Add(8);
        }

        if(horizonX == null || horizonX.Count < 4){
            horizonX.Add(55);
            horizonX.Add(15);
            horizonX.Add(-25);
            horizonX.Add(-60);
        }

        if(verticalY == null || verticalY.Count < 3){
            verticalY.Add(-430);
            verticalY.Add(-400);
            verticalY.Add(-480);
        }

        // If either index is -1, a fixed overview position and field of view are used instead.
        if(nX == -1 ||nY == -1){
		    Camera.main.fieldOfView = 29f;
		    transform.position = new Vector3 (0, -480, -400);
            return;
        }


        float fX = 0;
        float fY = 0;
        float fZ = -400;
       
        float deltaY =(float)Screen.height/(float)Screen.width;
        // The field of view grows with screen aspect. With the default lists, a 1920 by 1080
        // screen and nY 3 give 0.5625*52+4 = 33.25. nY values 3 to 6 and nX values 3 to 5 map to
        // list entries from 0 upward.
        Camera.main.fieldOfView =(float) (deltaY *horizonKey1[nY-3]) + horizonKey2[nY-3];

        fX = horizonX[nY-3];

		fY = verticalY[nX-3];
		if (haveBottom && nX == 4)
			fY -= 100.0f;
		
		transform.position =  new Vector3(fX, fY, fZ);
        Debug.Log(transform.position);
	}
}
