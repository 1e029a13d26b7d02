/*
 * Two static flags shared between scenes, both false at start.
 */
using UnityEngine;

public class PistasPlayers : MonoBehaviour {
	public static bool DetailsPista = false;
	public static bool detailplayer = false;
}
