/*
 * Holds one static int shared across scenes, starting at 0.
 */
using UnityEngine;

public class DownloadedTrackLoad : MonoBehaviour {
	public static int PistaAtualID = 0;
}
