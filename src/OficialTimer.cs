/*
 * Race timer fields; Scenes.Finish writes BestLapTime and position into them.
 */
using UnityEngine;

public class OficialTimer : MonoBehaviour {
	public bool finish = false;
	public float BestLapTime = 0;
	public float LapTime = 0;
	public int Lap = 0;
	public int position = 0;
	public GameObject IADATA;
}
