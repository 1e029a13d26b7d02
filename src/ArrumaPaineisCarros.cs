using UnityEngine;

public class ArrumaPaineisCarros : MonoBehaviour {
	// The 1-based car ids of garage car panels 17 to 20.
	public static int[] carenagemID = new int[]{17, 18, 19, 20};
}
