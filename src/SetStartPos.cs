/*
 * Moves the object once at start to startPos, in world or local space, then disables itself.
 */
using UnityEngine;

public class SetStartPos : MonoBehaviour {

	public Vector3 startPos;
	public bool isGlobal = false;
	
	void Start () {
		if( isGlobal == true )		transform.position			= startPos;
		else					transform.localPosition	= startPos;
		
		enabled = false;
	}
}
