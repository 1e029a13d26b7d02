/*
 * A camera script; Scenes.Finish sets its cameran field to 3.
 */
using UnityEngine;

public class FolowCar : MonoBehaviour {
	public int cameran = 0;
}
