/*
 * Lists the player's saved closed custom tracks and shows one at a time as a 3D model built from
 * piece prefabs. Start reads track names from PlayerPrefs, converts old int-array entries to the
 * "_trackInfo" string-array format, and fills Pistas. numerodapista is the shared index into
 * Pistas that the layout, navigation, scene changes and sharing all use. Update acts on public
 * flags such as GeraPista, which next and prev set, tearing down the previous model before
 * building a new one. Share results arrive through the ShareTrackManager.onChangedState event,
 * which is subscribed while the object is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerTrackLoad : MonoBehaviour {
	
	public GameObject Paidetodos;
	public bool GeraPista      = false;
	public bool MataPista      = false;
	public bool GravaPista     = false;
	public bool CarregaPista   = false;
	
	public int[] pistavec;
	/// <summary>
	/// Prefabs indexed by the piece ids in a design; id 10 gets special handling in GeraPistaM.
	/// </summary>
	public GameObject[] pecas;
	
	public int indextrack = 0;
	
	/// <summary>
	/// GeraPistaM writes slot i for design entry i, so its length must be at least pistavec.Length.
	/// </summary>
	public GameObject[] pecascolocadas; 
	
	public Quaternion rotatione;
	public Vector3    positione;
	
	public List<CustomTrackInfo> Pistas = new List<CustomTrackInfo>();
	
	Vector3 posicaoinicial = new Vector3(0,0,0);
	Vector3 rotacaoinicial = new Vector3(0,0,0);
	public Vector3 angulo  = Vector3.zero;
	
	public SpriteText Titulo;
	public GameObject botaoRace;
	public GameObject botaoEdit;
	public GameObject botaoCreate;
	public GameObject emptyText;
	
	public UIStateToggleBtn shareBtn;
	private bool aready;
	
	public Transform largadapivo;
	
	Transform child;
	
	public int numerodapista;
	
	private bool rotacionarPivot;
	public Transform centro;
	public static int peca = 1;
	
	public SpriteText bestTime;
		
	public GameObject setas;
	public GameObject[] moedas;
	private Transform paidasMoedas;
	
	private GameObject setaNext;
	private GameObject setaPrev;
	
	public ShareTrackManager manager;
	public UIPanelManager panelManager;
	public SpriteText MessageRequest;
	public GameObject BotaoOK;
	
	public static bool details = false;
	
	/// <summary>
	/// Splits seconds into minutes, zero-padded seconds and truncated hundredths: 75.237 gives
	/// iTime 75, m 1, s 15, d 23, so "1:15.23".
	/// </summary>
	private string formata(float seconds){
		int iTime = Mathf.FloorToInt(seconds);
		int m = iTime / 60;
		int s = iTime % 60;
		int d = Mathf.FloorToInt((seconds - iTime) * 100);
		string strSeconds = ((s < 10) ? "0" : string.Empty) + s;
		string strSecondsDecimal = ((d < 10) ? "0" : string.Empty) + d;
		return m + ":" + strSeconds + "." + strSecondsDecimal;
	}	
	
	public bool isTrackRotating(){
		return rotacionarPivot;
	}

	public void setTrackRotating(bool state){
		rotacionarPivot = state;
	}
	
	void OnEnable() {
	    ShareTrackManager.onChangedState += MessageSharingTrack;
	}
	 
	void OnDisable() {
	    ShareTrackManager.onChangedState -= MessageSharingTrack;
	}
	 
	void Start () {
		rotacionarPivot = true;
		
		setaNext = setas.transform.FindChild("next").gameObject;
		setaPrev = setas.transform.FindChild("prev").gameObject;
		// The list view starts at the first entry, so there is nothing before it.
		setaPrev.SetActiveRecursively(false);
		
		if(moedas.Length > 0) {
			bestTime.Text = HTRUtils.FmtTime(MainScript.MelhoresTempos[0]);
			paidasMoedas = moedas[0].transform.parent;
			// Disabling recursively and then re-enabling only the parent leaves the coin parent
			// active with all its coins hidden.
			paidasMoedas.gameObject.SetActiveRecursively(false);
			paidasMoedas.gameObject.active = true;
		}
		
		string[] names = PlayerPrefsX.GetStringArray ("pistaNomes", "");
		// Walks the stored names from last to first, so Pistas holds the last stored name first.
		for (int i = names.Length-1; i >= 0; i--) {
			// Old format: read the int array and its record before deleting both keys, then store
			// the same data under "_trackInfo" so later runs take the else branch.
			if (PlayerPrefs.HasKey(names[i]+"_track")) {
				int[] array = PlayerPrefsX.GetIntArray(names[i]+"_track");

				CustomTrackInfo customTrack = new CustomTrackInfo();
				customTrack.TrackName = names[i];
				customTrack.TrackDesign = HTRUtils.IntArrayToString(array);
				customTrack.BestLap = PlayerPrefs.GetFloat(names[i]+"_record");
				
				PlayerPrefs.DeleteKey(names[i]+"_track");
				PlayerPrefs.DeleteKey(names[i]+"_record");
				
				bool isClosed = false;
				
				if(array.Length == 0){
					isClosed = true;
				}else if(array[array.Length-1] == 10){
					customTrack.IsClosed = true;
				}
					
				PlayerPrefsX.SetStringArray(names[i]+"_trackInfo", customTrack.ToStringArray());
				// Open tracks stay saved but are not listed.
				if(customTrack.IsClosed)
					Pistas.Add(customTrack);
			} else if (PlayerPrefs.HasKey(names[i]+"_trackInfo")) {
				CustomTrackInfo customTrack = new CustomTrackInfo(PlayerPrefsX.GetStringArray(names[i]+"_trackInfo"));
				if(customTrack.IsClosed)
					Pistas.Add(customTrack);
			}
		}
		
		if(moedas.Length > 0) {
			// The EMPTY entry sits at the end of the list; its null design makes GeraPistaM build
			// nothing and MudarLayout show the create button.
			CustomTrackInfo emptyTrack = new CustomTrackInfo();
			emptyTrack.TrackName = "EMPTY";
			emptyTrack.TrackDesign = null;
			Pistas.Add(emptyTrack);
			
			// If no saved track is closed, Pistas[0] is the EMPTY entry here.
			bestTime.Text = HTRUtils.FmtTime(Pistas[0].BestLap);
		}
		
		if(Pistas.Count > 0) MudarLayout();
		// Count 1 or less means one track at most, or only the EMPTY entry, so there is nothing to step to.
		if(Pistas.Count <= 1) setaNext.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Chains pieces end to end: each piece spawns at the cursor positione/rotatione, then the
	/// cursor moves to that piece's locator1, so the next piece attaches there. The min/max of
	/// piece origins start at 0, so the box always contains the origin; centro is moved to its
	/// middle so the spin in Update turns around the track. Example: origins spanning x -10..30
	/// give a centro x of 10.
	/// </summary>
	void GeraPistaM (int indicedaspistas) {
		GeraPista = false;
		
		aready = true;
		
		float maiorX = 0;
		float menorX = 0;
		float maiorZ = 0;
		float menorZ = 0;
		
		if( Paidetodos ){
			Paidetodos.transform.position = largadapivo.transform.position;
		}
		else{
			Paidetodos = new GameObject("Paidetodos");
		}
		
		// No entry, or a null design (the EMPTY entry): reset the placement and build nothing.
		if(Pistas.Count == 0 || Pistas[indicedaspistas].TrackDesign == null) {
			positione = Vector3.zero;
			rotatione = Quaternion.Euler(Vector3.zero);
			return;
		} 
		
		pistavec = PlayerPrefsX.ConvertStringtoIntArray(Pistas[indicedaspistas].TrackDesign);
		
		// The first piece goes where this object stands; MataPistaF has just moved it to
		// largadapivo.
		positione = this.transform.position;
		rotatione = this.transform.rotation;
		
		for( int i = 0; i < pistavec.Length; i++){
			if( pecas[ pistavec[i] ] ){
				pecascolocadas[i] = (GameObject)Instantiate( pecas[ pistavec[i] ] , positione, rotatione );
				
				pecascolocadas[i].name = pecascolocadas[i].name + i.ToString();
				
				// For the closing piece, joint2 is detached to the scene root at the origin. It is
				// kept in child because it is no longer under Paidetodos, so MataPistaF must
				// destroy it on its own.
				if( pistavec[i] == 10 ){
					child = pecascolocadas[i].transform.FindChild("joint2").transform;
					child.transform.parent = null;
					child.position = Vector3.zero;
					child.transform.rotation = Quaternion.Euler( rotacaoinicial );
					positione = pecascolocadas[i].transform.FindChild("locator1").transform.position;
				}
				
				if( pecascolocadas[i].transform.position.x > maiorX ){
					maiorX = pecascolocadas[i].transform.position.x;
				}
				
				if( pecascolocadas[i].transform.position.x < menorX ){
					menorX = pecascolocadas[i].transform.position.x;
				}
				
				if( pecascolocadas[i].transform.position.z > maiorZ ){
					maiorZ = pecascolocadas[i].transform.position.z;
				}
				
				if( pecascolocadas[i].transform.position.z < menorZ ){
					menorZ = pecascolocadas[i].transform.position.z;
				}
				
				positione = pecascolocadas[i].transform.Find("locator1").transform.position;
				if( pecascolocadas[i].transform.Find("locator1") != null ){
					angulo    = pecascolocadas[i].transform.Find("locator1").transform.rotation.eulerAngles;
					rotatione = Quaternion.Euler(angulo);
				}
				
				// This object follows the cursor, so it ends at the last piece's locator1.
				this.transform.position = positione;
				this.transform.rotation = rotatione;
				pecascolocadas[i].transform.parent = Paidetodos.transform;
			}
		}
		
		centro.position = new Vector3((maiorX+menorX)/2,0,(maiorZ+menorZ)/2);
	}
	
	/// <summary>
	/// Undoes GeraPistaM. It destroys a placed piece only where the prefab for that id exists, the
	/// same test used when building, so the indexes line up. Afterwards it recreates an empty
	/// parent for the next build.
	/// </summary>
	void MataPistaF () {
		MataPista = false;
		aready    = false;
		
		positione = largadapivo.transform.position;
		this.transform.rotation = Quaternion.Euler(Vector3.zero);
		this.transform.position = largadapivo.transform.position;
		
		for ( int i = 0; i < pistavec.Length; i++) {
			if( pecas[ pistavec[i]] ){
				DestroyImmediate(pecascolocadas[i]);
			}
		}	
		
		DestroyImmediate(Paidetodos);

		if( child ){
			DestroyImmediate(child.gameObject);
		}
		
		// DestroyImmediate makes Paidetodos compare as null, so a fresh parent is always created
		// here.
		if(!Paidetodos){
			Paidetodos = new GameObject("Paidetodos");
		}
	}
	
	void GravaPistaF () {
		GravaPista = false;
		
		// Saves under the bare track name, the key CarregaPistaF reads.
		PlayerPrefsX.SetIntArray(Pistas[numerodapista].TrackName, pistavec);
	}
	
	void CarregaPistaF () {
		CarregaPista = false;
		
		// Without that key, the current design is kept.
		if( PlayerPrefs.HasKey(Pistas[numerodapista].TrackName) ){
			pistavec = PlayerPrefsX.GetIntArray(Pistas[numerodapista].TrackName);
			Pistas[numerodapista].TrackDesign = HTRUtils.IntArrayToString(pistavec);
		}
	}
	
	/// <summary>
	/// Saving returns at once. Loading rebuilds and then falls through, so a GeraPista flag set on
	/// the same frame triggers a second teardown and build.
	/// </summary>
	void Update () {
		if ( GravaPista ){
			GravaPistaF();
			return;
		}
		
		if( CarregaPista ){
			MataPistaF();
			CarregaPistaF();
			GeraPistaM(numerodapista);
		}
		
		if (GeraPista){
			MataPistaF();
			GeraPistaM(numerodapista);
			return;
		}
		else if( MataPista ){
			MataPistaF();
			return;
		} 

		if(centro){
			// Spins slowly, Time.deltaTime/5 per frame; when stopped, it holds a fixed 45° view.
			if(rotacionarPivot)
                centro.transform.RotateAroundLocal (Vector3.up, Time.deltaTime / 5f);
			else
				centro.transform.localRotation = Quaternion.AngleAxis(45, Vector3.up);
		}
		
		if(Input.GetKeyDown(KeyCode.Escape)) {
			back();
		}
	}
	
	private void MudarLayout() {
		
		Titulo.Text = Pistas[numerodapista].TrackName;
		
		if(moedas.Length > 0) {
			// The EMPTY entry is the one with no design, as in GeraPistaM.
			bool isEmptyTrack = Pistas[numerodapista].TrackDesign == null;
			Titulo.transform.gameObject.SetActiveRecursively(!isEmptyTrack);
			emptyText.SetActiveRecursively(isEmptyTrack);
			botaoRace.SetActiveRecursively(!isEmptyTrack);
			botaoEdit.SetActiveRecursively(!isEmptyTrack);
			botaoCreate.SetActiveRecursively(isEmptyTrack);
			
			shareBtn.gameObject.SetActiveRecursively(!isEmptyTrack);
			shareBtn.SetState(Pistas[numerodapista].IsShared ? 1 : 0);
		}
	}
	
	private void next() {
		// Moves forward, clamped at the last entry: with 3 entries at index 1, it steps to 2, and
		// 2+1==3 hides the next arrow.
		if(Pistas.Count < 2) return;
		
		if (numerodapista + 1 < Pistas.Count) {
			numerodapista += 1;
		}
		if (numerodapista + 1 == Pistas.Count) {
			setaNext.SetActiveRecursively(false);
		}
		
		setaPrev.SetActiveRecursively(true);
		
		if(moedas.Length > 0) {
			paidasMoedas.gameObject.SetActiveRecursively(false);
			paidasMoedas.gameObject.active = true;
			bestTime.Text = HTRUtils.FmtTime(Pistas[numerodapista].BestLap);
		}
		
		// The rebuild happens in the next Update, not here.
		GeraPista = true;
		MudarLayout();
	}
	
	private void prev() {
		if(Pistas.Count < 2) return;
		
		// Steps back, clamped at 0; reaching 0 hides the prev arrow.
		if (numerodapista > 0) {
			numerodapista -= 1;
		}
		if (numerodapista == 0) {
			setaPrev.SetActiveRecursively(false);
		}
		
		setaNext.SetActiveRecursively(true);
		
		if(moedas.Length > 0) {
			paidasMoedas.gameObject.SetActiveRecursively(false);
			paidasMoedas.gameObject.active = true;
			bestTime.Text = HTRUtils.FmtTime(Pistas[numerodapista].BestLap);
		}
		
		GeraPista = true;
		MudarLayout();
	}

	
	private void back() {
		// Returns to a different menu panel depending on whether coins are configured.
		if(moedas.Length > 0) {
			MenuInicial.painelInicial = "CUSTOM TRACKS";
		} else {
			MenuInicial.painelInicial = "RECORDS";
		}
		
		LoadingManager.nextLevel = "Menu";
		Application.LoadLevel(MainScript.loading);
	}
	
	private void run() {
		TrackEditor.Pistanome = Titulo.Text;
		// Passes the current design and info to the next scene through static fields before
		// loading it.
		PistaPlayerEd.pistaPlayerVec = pistavec;
		PistaPlayerEd.customTrackInfo = Pistas[numerodapista];
		MainScript.isCustomTrack = true;
		
		LoadingManager.nextLevel = "PistaPlayer";
		Application.LoadLevel(MainScript.loading);
	}
	
	private void Create() {
		// A null name and null info tell the editor to start a new track; GoBackScene brings it
		// back to this scene.
		TrackEditor.Pistanome  = null;
		TrackEditor.PistaInfo = null;
		TrackEditor.GoBackScene = Application.loadedLevelName;
		LoadingManager.nextLevel = "Editor";
		Application.LoadLevel(MainScript.loading);
	}
	
	private void Edit() {
		TrackEditor.Pistanome = Titulo.Text;
		TrackEditor.GoBackScene = Application.loadedLevelName;
		LoadingManager.nextLevel = "Editor";
		Application.LoadLevel(MainScript.loading);
	}
	
	private void Share() {
		// A track that is already shared opens its details instead. A TrackID above 0 means it was
		// uploaded before, so it is updated rather than saved again.
		if(Pistas[numerodapista].IsShared){
			Details();
		} else {
			ShareTrackManager.Action action = ShareTrackManager.Action.SAVE;
			if(Pistas[numerodapista].TrackID > 0) {
				action = ShareTrackManager.Action.UPDATE;
			}
			manager.RequestShareTrack(action,Pistas[numerodapista].TrackID.ToString(),MainScript.PlayerName,Titulo.Text,Pistas[numerodapista].TrackDesign, MainScript.PLATFORM, MainScript.VERSION, false);
		}
	}
	
	/// <summary>
	/// The text resets on every state. REQUEST opens the message panel with OK hidden until a
	/// finished state arrives. On success, the server id, the version and the shared flag are
	/// written back to this track's "_trackInfo" entry. The entry is picked by numerodapista as it
	/// stands when the callback runs.
	/// </summary>
	public void MessageSharingTrack(ServerManager.SMStates state, MessageJSON message){
		MessageRequest.Text = "WAITING FOR SERVER RESPONSE.";
		if(state == ServerManager.SMStates.REQUEST){
			panelManager.BringIn("MESSAGE");
			BotaoOK.SetActiveRecursively(false);
		}
		if(state == ServerManager.SMStates.TRANSACTION_FINISHED_OK){
			MessageRequest.Text = "CONGRATULATIONS! YOUR TRACK IS NOW SHARED!";
			BotaoOK.SetActiveRecursively(true);
			
			Pistas[numerodapista].TrackID = int.Parse(message.id);
			Pistas[numerodapista].TrackVersion = message.trackVersion;
			Pistas[numerodapista].IsShared = true;
			
			PlayerPrefsX.SetStringArray(Pistas[numerodapista].TrackName+"_trackInfo", Pistas[numerodapista].ToStringArray());
			
			shareBtn.SetState(1);
			SendStatistics.send("CustomTrack_Share");
		}
		if(state == ServerManager.SMStates.TRANSACTION_FINISHED_FAILED || state == ServerManager.SMStates.TRANSACTION_FINISHED_TIMEOUT){
			MessageRequest.Text = "AN ERROR OCCURRED WHILE CONNECTING. PLEASE TRY AGAIN LATER.";
			BotaoOK.SetActiveRecursively(true);
		}
			
	}
	
	public void Details() {
		// Static flags tell the track selection scene to open this track's details.
		PistasPlayers.DetailsPista = true;
		PistasPlayers.detailplayer = true;
		
		LoadingManager.nextLevel = "SelectionPistasPlayers";
		Application.LoadLevel("Loading");
		
		DownloadedTrackLoad.PistaAtualID = Pistas[numerodapista].TrackID;
	}
}
