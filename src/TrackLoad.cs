/*
 * Drives a track-selection screen. The static numerodapista plus MainScript's difficulty offset
 * select the best time, coin marker, lock state and arrows shown. The track geometry is built by
 * chaining piece prefabs end to end. next and prev change the track and set GeraPista, and Update
 * rebuilds it on the next frame. Update also acts on inspector flags for save, load, rebuild and
 * destroy. run, back and ViewRecords each set the target scene and load the loading scene.
 */
using UnityEngine;

public class TrackLoad : MonoBehaviour {

	public GameObject Paidetodos;
	public string Pistanome = "Nova1";
	public bool GeraPista = false;
	public bool MataPista = false;
	public bool GravaPista = false;
	public bool CarregaPista = false;

	public int[] pistavec;
	public GameObject[] pecas;
	public int indextrack;
	public GameObject[] pecascolocadas;
	public Quaternion rotatione;
	public Vector3 positione;
	public string[] Pistas;
	public bool[] pistaDesbloqueada;
	public GameObject botaoRace;
	public GameObject lockedText;
	private bool aready;
	public Transform largadapivo;
	private Transform child;
	/// <summary>
	/// Static, so the chosen track survives scene reloads. run resets it to 0.
	/// </summary>
	public static int numerodapista = 0;
	public Vector3 angulo = Vector3.zero;
	public Transform centro;
	public SpriteText bestTime;
	public int dificuldadeindexajust = 0;
	
	public GameObject setas;
	private GameObject setaNext;
	private GameObject setaPrev;
	
	public GameObject[] moedas;
	private Transform paidasMoedas = null;
	
	private Vector3 posicaoinicial = new Vector3(0, 0, 0);
	private Vector3 rotacaoinicial = new Vector3(0, 0, 0);

	public static int peca = 1;
	
	/// <summary>
	/// Formats seconds as minutes:seconds.hundredths. Example: 75.25 gives seconds 75, minutes 1,
	/// hundredths 25, then seconds 15, which yields "1:15.25".
	/// </summary>
	private string formata(float f) {
		 int seconds = Mathf.FloorToInt(f);
		 int minutes = seconds / 60;
		 int d = Mathf.FloorToInt((f - seconds) * 100);
		 seconds %= 60;
		 string secondstens = seconds < 10 ? "0" : "";
		 string secondsabove = d < 10 ? "0" : "";
		 return minutes + ":" + secondstens + seconds + "." + secondsabove + d;      
	}

	void Start () {
		dificuldadeindexajust = MainScript.categoriaAjuste;
		
		setaNext = setas.transform.FindChild("next").gameObject;
		setaPrev = setas.transform.FindChild("prev").gameObject;
		
		// Every MainScript lookup uses the index dificuldadeindexajust + numerodapista. The offset
		// picks a block of tracks, and numerodapista picks a track inside it.
		if(bestTime) bestTime.Text = HTRUtils.FmtTime(MainScript.MelhoresTempos[dificuldadeindexajust + numerodapista]);
		
		if(numerodapista == 0) {
			setaPrev.SetActiveRecursively(false);
		}
		
		if(numerodapista == Pistas.Length - 1) {
			setaNext.SetActiveRecursively(false);
		}
		
		paidasMoedas = null;
		if (moedas.Length > 0){
			paidasMoedas = moedas[0].transform.parent;
			paidasMoedas.gameObject.SetActiveRecursively(false);
			// Deactivates every marker under the shared parent, then re-activates only the parent,
			// so exactly one marker can be shown next.
			paidasMoedas.gameObject.active = true;
			
			// Colocacoes holds a 1-based placing. For example, placing 2 shows moedas[1], and a
			// stored 0 or less shows moedas[3].
			int pos = MainScript.Colocacoes[dificuldadeindexajust + numerodapista]-1;
			moedas[pos < 0 ? 3 : pos].active = true;
		}

		pistaDesbloqueada = new bool[Pistas.Length];
		// Track i is unlocked when the track before it in the same block has placing 1. Offsets of
		// 14 or more unlock every track, and offsets 6 and 11 unlock all tracks when their level
		// flag equals 1.
		for(int i = 1; i < pistaDesbloqueada.Length; ++i){
			pistaDesbloqueada[i] = MainScript.Colocacoes[(dificuldadeindexajust + (i-1))] == 1 ? true : false;
			
			if(dificuldadeindexajust >= 14) pistaDesbloqueada[i] = true;
			
			if(dificuldadeindexajust == 6 && MainScript.UnlockedAdvancedLevel == 1) pistaDesbloqueada[i] = true;
			else if(dificuldadeindexajust == 11 && MainScript.UnlockedProLevel == 1) pistaDesbloqueada[i] = true;
		}
		
		// The first track of a block checks the last track of the previous block, at index offset
		// - 1. It is always unlocked at offset 0, and also when there are no coin markers.
		if(dificuldadeindexajust == 0 || moedas.Length == 0){
			pistaDesbloqueada[0] = true;
		}else{
			pistaDesbloqueada[0] = MainScript.Colocacoes[(dificuldadeindexajust-1)] == 1 ? true : false;
			
			if(dificuldadeindexajust >= 14) pistaDesbloqueada[0] = true;
			
			if(dificuldadeindexajust == 6 && MainScript.UnlockedAdvancedLevel == 1) pistaDesbloqueada[0] = true;
			else if(dificuldadeindexajust == 11 && MainScript.UnlockedProLevel == 1) pistaDesbloqueada[0] = true;
		}
	
		botaoRace.SetActiveRecursively(pistaDesbloqueada[numerodapista]);
		
		if(lockedText){
			lockedText.SetActiveRecursively( !pistaDesbloqueada[numerodapista] );
		}
	}
	
	/// <summary>
	/// Parses the track string into piece IDs. Each piece is placed at the running position and
	/// rotation, then the running pose moves to that piece's "locator1" child, so the next piece
	/// attaches at its end. Piece 10 also detaches its "joint2" child to the world origin.
	/// pecascolocadas must be at least as long as the ID list.
	/// </summary>
	void GeraPistaM(int indicedaspistas) 
	{
	GeraPista = false;
	aready = true;
	float maiorx = 0;
	float menorx = 0;
	float maiorz = 0;
	float menorz = 0;
		if(Paidetodos){
			Paidetodos.transform.position = largadapivo.transform.position;
		}else{
			Paidetodos = new GameObject ("Paidetodos");
		}
		
		pistavec = PlayerPrefsX.ConvertStringtoIntArray (Pistas[indicedaspistas]);
		positione = transform.position;
		rotatione = transform.rotation;
	for (int i = 0; i < pistavec.Length; i++)
	{
		// A null entry in pecas skips that ID and leaves its slot empty.
		if(pecas[pistavec[i]])
		{
			pecascolocadas[i] = (GameObject) Instantiate(pecas[pistavec[i]],positione,rotatione);
			pecascolocadas[i].name = pecascolocadas[i].name + i.ToString();
			if (pistavec[i] == 10)
			{
				child = pecascolocadas[i].transform.FindChild("joint2").transform;
				child.transform.parent = null;
				child.position = Vector3.zero;
				child.transform.rotation = Quaternion.Euler(rotacaoinicial);
				positione = pecascolocadas[i].transform.FindChild("locator1").transform.position;
			}

			
			// The bounds start at 0, so the box always includes the world origin as well as each
			// piece's origin.
			if (pecascolocadas[i].transform.position.x > maiorx)
			{
				maiorx = pecascolocadas[i].transform.position.x;
			}
			if (pecascolocadas[i].transform.position.x < menorx)
			{
				menorx = pecascolocadas[i].transform.position.x;
			}
			if (pecascolocadas[i].transform.position.z > maiorz)
			{
				maiorz = pecascolocadas[i].transform.position.z;
			}
			if (pecascolocadas[i].transform.position.z < menorz)
			{
				menorz = pecascolocadas[i].transform.position.z;
			}
			positione = pecascolocadas[i].transform.Find("locator1").transform.position;
		if (pecascolocadas[i].transform.Find("locator1") != null)
		{
			angulo = pecascolocadas[i].transform.Find("locator1").transform.rotation.eulerAngles;
			rotatione = Quaternion.Euler(angulo);
		}
			transform.position = positione;
			transform.rotation = rotatione;
			pecascolocadas[i].transform.parent = Paidetodos.transform;
		}
	}
	
	// Places centro at the middle of the box. For example, x bounds of -10 and 30 give x = 10.
	centro.position = new Vector3((maiorx + menorx)/2, 0, (maiorz + menorz)/2);
	
	}

	/// <summary>
	/// Resets the builder's pose to the start pivot, then destroys the placed pieces, their parent
	/// and any detached joint. It creates a fresh empty parent, so GeraPistaM always has one to
	/// attach pieces to.
	/// </summary>
	void MataPistaF() 
	{
	MataPista = false;
	aready = false;
		positione = largadapivo.transform.position;
		transform.rotation = Quaternion.Euler(Vector3.zero);
		transform.position = largadapivo.transform.position;
		for (int i = 0; i < pistavec.Length; i++)
		{
			if(pecas[pistavec[i]])
			{
				DestroyImmediate(pecascolocadas[i]);
			}
		}
		
		DestroyImmediate(Paidetodos);
		if (child)
		{
			DestroyImmediate(child.gameObject);
		}
		if(!Paidetodos) { Paidetodos = new GameObject ("Paidetodos"); }
	}
	
	/// <summary>
	/// Saves the current piece IDs under Pistanome. CarregaPistaF loads them back and overwrites
	/// the current track string, so the following rebuild uses the loaded layout.
	/// </summary>
	void GravaPistaF() 
	{
		GravaPista = false;
		PlayerPrefsX.SetIntArray(Pistanome, pistavec);
	}
	void CarregaPistaF() {
	CarregaPista = false;
		if (PlayerPrefs.HasKey(Pistanome)){
		pistavec = PlayerPrefsX.GetIntArray(Pistanome);
		Pistas[numerodapista] = HTRUtils.IntArrayToString(pistavec);
		}
	}

	/// <summary>
	/// The flags are checked in order, and each handler clears its own flag so the action runs
	/// once. Save, rebuild and destroy return early, skipping the rotation and the Escape check.
	/// Load rebuilds and then falls through.
	/// </summary>
	void Update () {
	if(GravaPista){GravaPistaF(); return;}
	if(CarregaPista){MataPistaF();CarregaPistaF();GeraPistaM(numerodapista);}
	if(GeraPista){MataPistaF();GeraPistaM(numerodapista); return;}
	if(MataPista) {MataPistaF(); return;}
	
		if(centro){
			centro.transform.RotateAroundLocal(Vector3.up, Time.deltaTime / 5);
		}
		
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			back();
		}
	}
	
	/// <summary>
	/// Clears the markers and advances the index only while it stays in range. It then updates the
	/// arrows, time, marker and lock for the new track and requests a rebuild. prev mirrors this in
	/// the other direction.
	/// </summary>
	private void next(){
		
		if( paidasMoedas != null ){
			paidasMoedas.gameObject.SetActiveRecursively(false);
			paidasMoedas.gameObject.active = true;
		}
		
		if(numerodapista + 1 < Pistas.Length){
			numerodapista++;
		}
		
		if(numerodapista + 1 == Pistas.Length) {
			setaNext.SetActiveRecursively(false);
		}
		
		setaPrev.SetActiveRecursively(true);
		
		if (moedas.Length > 0){
			bestTime.Text = HTRUtils.FmtTime(MainScript.MelhoresTempos[dificuldadeindexajust+numerodapista]);			
			
			int pos = MainScript.Colocacoes[dificuldadeindexajust+numerodapista]-1;
			moedas[pos < 0 ? 3 : pos].active = true;
			
			botaoRace.SetActiveRecursively(pistaDesbloqueada[numerodapista]);
			lockedText.SetActiveRecursively(!pistaDesbloqueada[numerodapista]);
		}
		
		GeraPista = true;
	}
	
	private void prev(){
		
		if( paidasMoedas != null ){
			paidasMoedas.gameObject.SetActiveRecursively(false);
			paidasMoedas.gameObject.active = true;
		}
		
		if(numerodapista > 0){
			numerodapista--;
		}
		
		
		if(numerodapista == 0) {
			setaPrev.SetActiveRecursively(false);
		}
		
		setaNext.SetActiveRecursively(true);
		
		if (moedas.Length > 0){
			bestTime.Text = HTRUtils.FmtTime(MainScript.MelhoresTempos[dificuldadeindexajust+numerodapista]);
			
			int pos = MainScript.Colocacoes[dificuldadeindexajust+numerodapista]-1;
			moedas[pos < 0 ? 3 : pos].active = true;
			
			botaoRace.SetActiveRecursively(pistaDesbloqueada[numerodapista]);
			lockedText.SetActiveRecursively(!pistaDesbloqueada[numerodapista]);
		}
		
		GeraPista = true;
	}
	
	/// <summary>
	/// Coin markers exist only on the championship and race screen. So with markers the menu opens
	/// CHAMPIONSHIP below offset 14 and RACE from 14 upward, and without markers it returns to
	/// RECORDS.
	/// </summary>
	private void back(){
		
		if(paidasMoedas != null){
			if(dificuldadeindexajust < 14){
				MenuInicial.painelInicial = "CHAMPIONSHIP";
			}else{
				MenuInicial.painelInicial = "RACE";
			}
		}else{
			MenuInicial.painelInicial = "RECORDS";
		}
		
		LoadingManager.nextLevel = "Menu";
		Application.LoadLevel(MainScript.loading);
	}
	
	/// <summary>
	/// Takes the scene name from the same combined index, then resets numerodapista before loading,
	/// so the next visit starts at the first track.
	/// </summary>
	private void run(){
		LoadingManager.nextLevel = MainScript.cenasGameplay[numerodapista+dificuldadeindexajust];
		numerodapista = 0;
		Application.LoadLevel(MainScript.loading);
	}
	
	private void ViewRecords(){
		// Sets the records scene to the current track's scene name and clears bestLap before
		// loading.
		NetworkRecordsView.trackName = MainScript.cenasGameplay[numerodapista+dificuldadeindexajust];
		NetworkRecordsView.bestLap = null;
		LoadingManager.nextLevel = "Records";
		Application.LoadLevel(MainScript.loading);
	}
}
