/*
 * Sweeps the object's y rotation from its start heading through angle degrees, then jumps back and
 * repeats.
 */
using UnityEngine;

public class Spin : MonoBehaviour {
	float ang;
	float count;
	float pastang;
	public float vel;
	public float temp;
	public GameObject singu;
	public float angle=180;

	void Start () {
		pastang=transform.rotation.eulerAngles.y;
	}
	
	// Update is called once per frame
	void Update () {
		count+=Time.deltaTime*vel;
		if(count>temp){
			count=0;
		}
		// LerpAngle clamps count to 1, so a temp above 1 holds the end angle until the reset.
		ang=Mathf.LerpAngle(pastang,pastang+angle,count);
		transform.rotation=Quaternion.Euler(new Vector3(0,ang,0));
	}
}
