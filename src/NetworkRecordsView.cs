/*
 * Two static strings, both null until other code sets them.
 */
using UnityEngine;

public class NetworkRecordsView : MonoBehaviour {
	public static string trackName = null;
	public static string bestLap = null;
}
