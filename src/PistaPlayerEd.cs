/*
 * Static slots for a CustomTrackInfo and an int array, both null at start.
 */
using UnityEngine;

public class PistaPlayerEd : MonoBehaviour {
	public static CustomTrackInfo customTrackInfo = null;
	public static int[] pistaPlayerVec = null;
}
