using UnityEngine;

/// <summary>
/// Applies the saved music volume at start and turns on the AudioSource only after tempo seconds.
/// </summary>
public class musicavolume : MonoBehaviour {
	float count;
	public float tempo=1;
	// Use this for initialization
	void Start () {
		// Without a saved value the current MainScript.volumemusic is kept.
		if(PlayerPrefs.HasKey("volumemusic")){
		
		MainScript.volumemusic=PlayerPrefs.GetFloat("volumemusic");}
		audio.volume=MainScript.volumemusic;
		
	}
	
	// Update is called once per frame
	void Update () {
		if(count>tempo){
			audio.enabled=true;
		}else{ count+=Time.deltaTime;}
	}
}
