using UnityEngine;

/// <summary>
/// Also runs in edit mode. Only position is copied, never rotation, and after Start only while
/// Atualizar is set.
/// </summary>
[ExecuteInEditMode]
public class fakeChild : MonoBehaviour {

	public Transform pai;
	public Transform filho;
	public bool Atualizar = false;
	
// Use this for initialization
	void Start ()
	{
	filho.position = pai.position;
	}
	
// Update is called once per frame
	void Update ()
	{
		if(Atualizar){filho.position = pai.position;}
	}
}
