using UnityEngine;

/// <summary>
/// The Loading scene's script: it loads nextLevel.
/// </summary>
public class LoadingManager : MonoBehaviour {
	
	public static string nextLevel = "Menu";
	public static bool toShow = false;
	
	void Start () {
		Application.LoadLevel(nextLevel);
	}
}
