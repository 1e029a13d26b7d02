/*
 * Editor-time tool: ticking Executaae switches every UIBtnChangePanel and UIButton in the scene to
 * fire on press.
 */
using UnityEngine;
[ExecuteInEditMode]  

public class TRocaCoisadaEZgui : MonoBehaviour {

	public bool Executaae;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		if(Executaae){
			// Reset at once so the change runs a single time for each tick of the box.
			Executaae=false;
			UIBtnChangePanel[] AntigoButton= FindObjectsOfType(typeof(UIBtnChangePanel)) as UIBtnChangePanel[];
			foreach(UIBtnChangePanel quaisquer in AntigoButton){
				quaisquer.whenToInvoke=POINTER_INFO.INPUT_EVENT.PRESS;
			}
			UIButton[] antigo2=FindObjectsOfType(typeof(UIButton)) as UIButton[];
			
			foreach(UIButton botao in antigo2){
				botao.whenToInvoke=POINTER_INFO.INPUT_EVENT.PRESS;
			}
		
		}
	}
}
