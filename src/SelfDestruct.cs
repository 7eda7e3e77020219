/*
 * Destroys its GameObject selfdestruct_in seconds after Start, and never when that value is zero.
 */
using UnityEngine;

public class SelfDestruct : MonoBehaviour {
	public float selfdestruct_in=4.0f;

	// Use this for initialization
	void Start () {
		if(selfdestruct_in!=0){
			Destroy(gameObject,selfdestruct_in);	
		}
	}
}
