/*
 * Sets this object's local x from the screen aspect ratio at start; the first matching branch
 * wins. For example, 1920x1080 gives 1.777, so only the 1.77 branch matches and x becomes -22.
 * Unmatched ratios leave x unchanged.
 */
using UnityEngine;

public class PosicionaTampaEditor : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		Vector3 vetor = transform.localPosition;
		float ajusta = Screen.width/(float)Screen.height;
		
		if(ajusta-1.33f <= .0099f){ //4:3
			vetor.x = -18f;
		}
		else if(ajusta  == 1.5f){ //3:2
			vetor.x = -19.5f;
		}
		else if(ajusta  == 1.6f || ajusta-1.66f <= .0099f){ //16:10
			vetor.x = -21f;
		}
		else if(ajusta-1.7f <= .0099f){
			vetor.x = -21.4f;
		}
		else if(ajusta-1.77f <= .0099f){ // 16:9
			vetor.x = -22f;
		}
		else if(ajusta  == 1.8f){ // 9:5
			vetor.x = -22f;
		}
		else if(ajusta  == 2f){ // 2:1
			vetor.x = -24f;
		}
		transform.localPosition = vetor;
	}
}
