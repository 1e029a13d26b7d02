using UnityEngine;

/// <summary>
/// The car. Awake replaces the shadow prefab with its instance: Awake runs for a disabled script
/// too, and RecordViewer disables the car as soon as it is made.
/// </summary>
public class acelera : MonoBehaviour {
	
	public class Folow {
		public bool recovery = false;
	}
	
	public bool player = false;
	public bool onlinemode = false;
	public int carenagem = 0;
	public float playeracell = 0;
	public float velocity = 0;
	public bool energized = false;
	public GameObject sombra;
	public GameObject[] rodas;
	public Folow thiswayfolow = new Folow();
	
	private GameObject rodasMontadas;
	
	void Awake () {
		if(sombra) sombra = (GameObject)Instantiate(sombra, transform.position, Quaternion.identity);
	}
	
	/// <summary>
	/// Puts wheel model n of rodas on the car, replacing the ones before.
	/// </summary>
	public void CriarRodas(int n) {
		if(rodasMontadas) Destroy(rodasMontadas);
		rodasMontadas = (GameObject)Instantiate(rodas[n], transform.position, transform.rotation);
		rodasMontadas.transform.parent = transform;
	}
}
