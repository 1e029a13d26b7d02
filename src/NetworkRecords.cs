using UnityEngine;

public class NetworkRecords : MonoBehaviour {
	public static string bestLap = null;
	public static string idCustomTrack = null;
	public static string versionCustomTrack = null;
	
	public GameObject[] botoes;
	
	/// <summary>
	/// Turns on the podium's record buttons that the scene's NetworkRecords holds, if one is there.
	/// </summary>
	public static void EnableBtns() {
		foreach(NetworkRecords records in (NetworkRecords[])FindObjectsOfType(typeof(NetworkRecords)))
			foreach(GameObject botao in records.botoes)
				botao.SetActiveRecursively(true);
	}
}
