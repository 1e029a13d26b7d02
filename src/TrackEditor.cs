/*
 * Three static fields, all null until set: two strings and a CustomTrackInfo.
 */
using UnityEngine;

public class TrackEditor : MonoBehaviour {
	public static string Pistanome = null;
	public static CustomTrackInfo PistaInfo = null;
	public static string GoBackScene = null;
}
