/*
 * Shows or hides the next and previous arrows from the panel manager's current panel index,
 * counted from 1 up to its child count. The last panel shows only the previous arrow, the first
 * shows only the next arrow, and any panel in between shows both.
 */
using UnityEngine;

public class SetasSelecao : MonoBehaviour {

	public UIPanelManager panelManager;
	
	public GameObject arrowNext;
	public GameObject arrowPrev;
	
	private int totalPanels;
	
	void Start () {
		totalPanels = panelManager.transform.GetChildCount();
	}
	
	/// <summary>
	/// These re-show the opposite arrow after a move. Update then corrects both arrows on the next
	/// frame.
	/// </summary>
	void ArrowNext(){
		arrowPrev.SetActiveRecursively(true);
	}
	
	void ArrowPrev(){
		arrowNext.SetActiveRecursively(true);
	}
	
	void Update () {
		totalPanels = panelManager.transform.GetChildCount();
	
		if( panelManager.CurrentPanel.index == totalPanels && arrowNext.active == true ){
			arrowNext.SetActiveRecursively(false);
			arrowPrev.SetActiveRecursively(true);
		}else if( panelManager.CurrentPanel.index == 1 && arrowPrev.active == true ){
			arrowNext.SetActiveRecursively(true);
			arrowPrev.SetActiveRecursively(false);
		}else if( panelManager.CurrentPanel.index > 1 && panelManager.CurrentPanel.index < totalPanels ){
			if(arrowNext.active == false || arrowPrev.active == false){
				arrowNext.SetActiveRecursively(true);
				arrowPrev.SetActiveRecursively(true);
			}
		}
	}
}
