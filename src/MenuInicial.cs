/*
 * Drives the main menu scene. On Start it restores money, audio, race options, best results and
 * unlocked car parts from PlayerPrefs into MainScript's static fields, writing defaults for
 * missing keys, then spawns the player's current car as a kinematic showcase model. Update runs
 * every frame: it turns that car, shows or hides it and the ad banner according to the active
 * panel, polls Tapjoy ad requests, routes the Escape key between panels and copies slider values
 * into the audio sources. Button handlers set static fields that the next scene reads, store that
 * scene's name in LoadingManager.nextLevel and then load the loading scene. Community track
 * updates start with a version request in Start, arrive through the ShareTrackManager event in
 * MessageSharingTrack, which stages results under "_tmp" keys, and are promoted later by
 * UpdatingCommunityTracks.
 */
using UnityEngine;

public class MenuInicial : MonoBehaviour {

	// SCENE STATES
	public const string menu = "Menu";
	/// <summary>
	/// Scene names handed to LoadingManager.nextLevel; menu is also given to the track editor as
	/// the scene to return to.
	/// </summary>
	public const string edi = "Editor";
	public const string gar = "Garage";
	public const string nov = "TrackselectionNovice";
	public const string adv = "TrackselectionAdvanced";
	public const string pro = "TrackselectionPro";
	public const string play = "TrackselectionPlayer";
	public const string track = "PistaPlayer";
	public const string extras = "TrackselectionExtra";

	// ASSETS 
	public AudioSource MusicaMenu, Fxefect;
	public GameObject CarroPlayer;
	public UISlider Musica, FX;				// VALUE UI
	public UIRadioBtn[] oponentesSelec, cameraSelec, dificuldadeSelec;	// Number Oopsites
	public SpriteText botao;				// Botão Controle
	public Transform credits;
	/// <summary>
	/// Panel to open on the next Update. Because it is static, code outside this class can set it
	/// before this scene loads, and Update resets it to "MENU" after bringing that panel in once.
	/// </summary>
	public static string painelInicial = "MENU";
	public Vector3 eixoderotacao;
	public GameObject[] carrosplayers;
	/// <summary>
	/// Showcase car spawned in Start from carrosplayers at the index stored in Equipamentos[0], and
	/// reparented under CarroPlayer every frame.
	/// </summary>
	private GameObject atual;
	public int novidadesCount = 1;

	public bool carroRodandoVisivel;

	public UIPanelManager panelManager;
	public UIPanel menuPane;
	public UIPanel racePane;
	public UIPanel recordsPane;
	public UIPanel championshipPane;
	public UIPanel customPane;

	public SpriteText playerName;
	public SpriteText playerName_Race;
	public SpriteText playerName_Records;
	public UITextField playerNameInput;

	public GameObject lockAdvanced;
	public GameObject lockPro;
	
	/// <summary>
	/// Makes the first-frame work in Update run just once, after Start has created atual.
	/// </summary>
	private bool once = false;
	/// <summary>
	/// CarroPlayer's local position captured in Start, restored whenever the car is shown again
	/// after being parked off-screen.
	/// </summary>
	private Vector3 initialpositioncar;

	public MenuStore menuStore;
	
	private TapjoyManager manager;
	
	/// <summary>
	/// canShowBanner becomes true once the banner ad request has a response; the two featured flags
	/// track one pending full-screen request at a time.
	/// </summary>
	private bool canShowBanner = false;
	private bool showFeaturedBanner = false;
	private bool checkResponseFeaturedBanner = false;

	public ShareTrackManager updateShareTrackManager;
	public GameObject updateLockedBtn;
	public SpriteText updateNumberLabel;
	public SpriteText updateLabel;
	public GameObject updateNumberBtn;

    /// <summary>
    /// Subscribes while enabled so version-check results from ShareTrackManager reach
    /// MessageSharingTrack; OnDisable removes the same handler, so a disabled or destroyed menu
    /// gets no more calls.
    /// </summary>
    private void OnEnable()
    {
        ShareTrackManager.onChangedState += new ShareTrackManager.ChangedEventHandler(MessageSharingTrack);
    }

    private void OnDisable()
    {
        ShareTrackManager.onChangedState -= new ShareTrackManager.ChangedEventHandler(MessageSharingTrack);
    }

    /// <summary>
    /// Sets the layer on obj and, depth first, on every descendant, because setting
    /// GameObject.layer alone does not change its children.
    /// </summary>
    void SetLayerRecursively(GameObject obj, int newLayer)
	{
		obj.layer = newLayer;
		
		foreach (Transform child in obj.transform)
		{
			SetLayerRecursively(child.gameObject, newLayer);
		}
	}

	// Use this for initialization
	void Start () {
		carroRodandoVisivel = true;
		
		// Missing money starts at 0 and is written back at once.
		if (PlayerPrefs.HasKey("grana"))
		{
			MainScript.setGrana((uint) PlayerPrefs.GetInt("grana"));
		}
		else
		{
			MainScript.setGrana(0);
			
			PlayerPrefs.SetInt("grana",(int)MainScript.getGrana());
		}

		if (PlayerPrefs.HasKey("volumefx")) 
		{
			MainScript.volumefx = PlayerPrefs.GetFloat ("volumefx");
		} 
		else 
		{
			// DEFINIR VALOR PADRÃO VOLUME FX
			MainScript.volumefx = 1f;
			PlayerPrefs.SetFloat("volumefx", MainScript.volumefx);
		}
		FX.Value = MainScript.volumefx;
		
		if (PlayerPrefs.HasKey ("volumemusic")) {
			MainScript.volumemusic = PlayerPrefs.GetFloat ("volumemusic");
		} else {
			// DEFINIR VALOR PADRÃO VOLUME MUSIC
			MainScript.volumemusic = 1f;
			PlayerPrefs.SetFloat("volumemusic", MainScript.volumemusic);
		}
		Musica.Value = MainScript.volumemusic;

		if(PlayerPrefs.HasKey("oponentes"))
		{
			MainScript.oponentes = PlayerPrefs.GetInt("oponentes");
		}
		else
		{
			MainScript.oponentes = 3;
			PlayerPrefs.SetInt("oponentes", MainScript.oponentes);
		}
		// oponentes is kept 1-based while the radio buttons are 0-based, so the default of 3
		// selects oponentesSelec[2]; dificuldade and cameraSec index their arrays directly.
		oponentesSelec[MainScript.oponentes-1].Value = true;
		
		if(PlayerPrefs.HasKey("dificuldade"))
		{
			MainScript.dificuldade = PlayerPrefs.GetInt("dificuldade");
		}
		else
		{
			MainScript.dificuldade = 1;
			PlayerPrefs.SetInt("dificuldade", MainScript.dificuldade);
		}
		dificuldadeSelec[MainScript.dificuldade].Value = true;
		
		if(PlayerPrefs.HasKey("camera"))
		{
			MainScript.cameraSec = PlayerPrefs.GetInt("camera");
		}
		else
		{
			MainScript.cameraSec = 0;
			PlayerPrefs.SetInt("camera", MainScript.cameraSec);
		}
		cameraSelec[MainScript.cameraSec].Value = true;

		if(PlayerPrefs.HasKey("Colocacoes"))
		{
			MainScript.Colocacoes = PlayerPrefsX.GetIntArray("Colocacoes");
		}
		else
		{
			
			// With no saved results, the arrays keep MainScript's length and are zeroed, then
			// saved so later runs take the load branch.
			for( int i = 0;i < MainScript.Colocacoes.Length; i++)
			{
				MainScript.Colocacoes[i] = 0;
			}
			
			PlayerPrefsX.SetIntArray("Colocacoes", MainScript.Colocacoes);
		}

		if(PlayerPrefs.HasKey("MelhoresTempos"))
		{
			MainScript.MelhoresTempos = PlayerPrefsX.GetFloatArray("MelhoresTempos");
		}
		else
		{
			
			for( int i = 0;i < MainScript.MelhoresTempos.Length; i++)
			{
				MainScript.MelhoresTempos[i] = 0;
			}
			
			PlayerPrefsX.SetFloatArray("MelhoresTempos", MainScript.MelhoresTempos);
		}

		if(PlayerPrefs.HasKey("Carenagem"))
		{
			bool[] vec;
			vec = PlayerPrefsX.GetBoolArray("Carenagem");
			
			// A stored array shorter than the current one is copied over the front and re-saved at
			// full length, so entries added later keep their defaults. With 5 stored and 8
			// expected, indices 0..4 come from storage, 5..7 stay as they were, and 8 entries are
			// written back. A stored array of equal or greater length replaces the whole array.
			if(vec.Length < MainScript.Carenagem.Length)
			{
				for ( int i = 0; i < vec.Length; ++i)
				{
					MainScript.Carenagem[i] = vec[i];
				}
				
				PlayerPrefsX.SetBoolArray("Carenagem", MainScript.Carenagem);
			}
			else
			{
				MainScript.Carenagem = vec;
			}
		}
		else
		{
			// With no key the parts are cleared but nothing is written, so the key stays absent
			// until other code saves it.
			for( int i = 0; i < MainScript.Carenagem.Length; i++)
			{
				MainScript.Carenagem[i] = false;
			}
		}
		
		if(PlayerPrefs.HasKey("Chassi"))
		{
			bool[] vec;
			vec = PlayerPrefsX.GetBoolArray("Chassi");
			
			if(vec.Length < MainScript.Chassi.Length)
			{
				for ( int i = 0; i < vec.Length; ++i)
				{
					MainScript.Chassi[i] = vec[i];
				}
				
				PlayerPrefsX.SetBoolArray("Chassi", MainScript.Chassi);
			}
			else
			{
				MainScript.Chassi = vec;
			}
		}
		else
		{
			for( int i = 0; i < MainScript.Chassi.Length; i++)
			{
				MainScript.Chassi[i] = false;
			}
		}
		
		if(PlayerPrefs.HasKey("Motor"))
		{
			bool[] vec;
			vec = PlayerPrefsX.GetBoolArray("Motor");
			
			if(vec.Length < MainScript.Motor.Length)
			{
				for ( int i = 0; i < vec.Length; ++i)
				{
					MainScript.Motor[i] = vec[i];
				}
				
				PlayerPrefsX.SetBoolArray("Motor", MainScript.Motor);
			}
			else
			{
				MainScript.Motor = vec;
			}
		}
		else
		{
			for( int i = 0; i < MainScript.Motor.Length; i++)
			{
				MainScript.Motor[i] = false;
			}
		}
		
		if(PlayerPrefs.HasKey("Roda"))
		{
			bool[] vec;
			vec = PlayerPrefsX.GetBoolArray("Roda");
			
			if(vec.Length < MainScript.Roda.Length)
			{
				for ( int i = 0; i < vec.Length; ++i)
				{
					MainScript.Roda[i] = vec[i];
				}
				
				PlayerPrefsX.SetBoolArray("Roda", MainScript.Roda);
			}
			else
			{
				MainScript.Roda = vec;
			}
		}
		else
		{
			for( int i = 0; i < MainScript.Roda.Length; i++)
			{
				MainScript.Roda[i] = false;
			}
		}
		
		if(PlayerPrefs.HasKey("Equipamentos"))
		{
			int[] vec;
			vec = PlayerPrefsX.GetIntArray("Equipamentos");
			
			if(vec.Length < MainScript.Equipamentos.Length)
			{
				for ( int i = 0; i < vec.Length; ++i)
				{
					MainScript.Equipamentos[i] = vec[i];
				}
				
				PlayerPrefsX.SetIntArray("Equipamentos", MainScript.Equipamentos);
			}
			else
			{
				MainScript.Equipamentos = vec;
			}
		}
		else
		{
			for( int i = 0; i < MainScript.Equipamentos.Length; i++)
			{
				MainScript.Equipamentos[i] = 0;
			}
		}

		// GetInt returns 0 for a missing key.
		MainScript.UnlockedAdvancedLevel = PlayerPrefs.GetInt ("UnlockAdvancedLevel");
		MainScript.UnlockedProLevel = PlayerPrefs.GetInt ("UnlockProLevel");

		FX.defaultValue = MainScript.volumefx;
		Musica.defaultValue = MainScript.volumemusic;

		// Equipamentos[0] selects both the prefab and the carenagem value. The car is made
		// kinematic with no interpolation so physics does not move it while it turns on its stand.
		atual = (GameObject)Instantiate(carrosplayers[MainScript.Equipamentos[0]], CarroPlayer.transform.position, CarroPlayer.transform.localRotation);
		
		acelera actualAcc = (acelera)atual.GetComponent("acelera");
		actualAcc.player = true;
		actualAcc.onlinemode = true;
		actualAcc.carenagem = MainScript.Equipamentos[0];
		atual.rigidbody.isKinematic = true;
		atual.rigidbody.interpolation = RigidbodyInterpolation.None;

		MainScript.isQuickPlay = false;
		MainScript.isCustomTrack = false;

		initialpositioncar = CarroPlayer.transform.localPosition;
		
		// The device lookup runs only while the country code is still null. On Android the
		// plugin's user name is cut to 7 characters ("ABCDEFGHIJ" becomes "ABCDEFG") and a null
		// name becomes "PLAYER"; other platforms get an empty country code and "PLAYER".
		if (MainScript.PlayerCountryCode == null) 
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				AndroidJNI.AttachCurrentThread();
				
				using(AndroidJavaClass plugin = new AndroidJavaClass("com.galbelor.plugins.Invoker"))
				{
					using(AndroidJavaObject invoker = plugin.CallStatic<AndroidJavaObject>("getInvoker"))
					{
						MainScript.PlayerCountryCode = invoker.Call<string>("getLocaleCountryCode");
						MainScript.PlayerUserName = invoker.Call<string>("getUserName");
						if(MainScript.PlayerUserName != null && MainScript.PlayerUserName.Length > 7)
						{
							MainScript.PlayerUserName = MainScript.PlayerUserName.Substring(0,7);
						}
						
						if(MainScript.PlayerUserName == null) MainScript.PlayerUserName = "PLAYER";
					}
				}
			}
			else
			{
				MainScript.PlayerCountryCode = string.Empty;
				MainScript.PlayerUserName = "PLAYER";
			}
		}
			
		// A saved name wins over the device name; otherwise the device name is shown in all three
		// labels and the input field, and is saved.
		if(PlayerPrefs.HasKey("playerName"))
		{
			playerName.Text = PlayerPrefs.GetString("playerName");
			playerName_Race.Text = playerName.Text;
			playerName_Records.Text = playerName.Text;
			playerNameInput.Text = playerName.Text;
			MainScript.PlayerName = playerName.Text; 
		}
		else
		{
			playerName.Text = MainScript.PlayerUserName;
			playerName_Race.Text = playerName.Text;
			playerName_Records.Text = playerName.Text;
			playerNameInput.Text = playerName.Text;
			
			PlayerPrefs.SetString("playerName", playerName.Text);
			MainScript.PlayerName = playerName.Text; 
		}
		if(MainScript.IsAdvancedLevelUnLocked()) Destroy(lockAdvanced);
		
		if(MainScript.IsProLevelUnLocked()) Destroy(lockPro);

		// Starts the banner ad request whose answer Update polls.
		manager = TapjoyManager.GetInstance();
		TapjoyManager.GetInstance().EnableLogging(true);
		TapjoyManager.GetInstance().RequestDisplayAd();

		// Staged "_tmp" entries from an earlier version check mean updates are already waiting, so
		// the button shows their count. Only when none are staged is a new check sent, with one
		// "id-version" string per downloaded track; for example, ID 42 at version 3 gives "42-3".
		string[] gotTracks = PlayerPrefsX.GetStringArray("pistaNomes_downloaded", string.Empty, 0);
		if(gotTracks.Length > 0)
		{
			int total = 0;
			for(int i = 0; i < gotTracks.Length; i++)
			{
				if(PlayerPrefs.HasKey("trackInfo_" + gotTracks[i] + "_tmp")) total++;
			}

			if(total > 0)
			{
				UpdateStateButton(true, total);
			}
			else
			{
				string[] trackVersions = new string[gotTracks.Length];
				for(int i = 0; i < gotTracks.Length; i++)
				{
					CustomTrackInfo info = new CustomTrackInfo(PlayerPrefsX.GetStringArray("trackInfo_" + gotTracks[i]));
					trackVersions[i] = info.TrackID + "-" + info.TrackVersion;
				}
				
				updateShareTrackManager.RequestCheckTrackVersions(trackVersions, MainScript.PLATFORM, MainScript.VERSION);
			}
		}

	}
	// Update is called once per frame
	void Update () {

		// Runs on the first frame only: puts the showcase car on layer 9 and tells menuStore to
		// process its list.
		if(!once){
			SetLayerRecursively(atual, 9);
			once = true;
			menuStore.processList = true;
		}	
		
		// Banner polling: a response shows the banner at 0,0 with width 320 and stops the polling;
		// a failure sends the request again.
		if(!canShowBanner)
		{
			if(TapjoyManager.GetInstance().DidResponseReceived(TapjoyRequests.BANNERADS))
			{
				canShowBanner = true;
				TapjoyManager.GetInstance().ShowBannerAd(0, 0, 320);
			}
			else if(TapjoyManager.GetInstance().DidRequestFailed(TapjoyRequests.BANNERADS))
			{
				TapjoyManager.GetInstance().RequestDisplayAd();
			}
		}
		
		// When MainScript allows a featured app and none is pending, one request is sent. It is
		// then polled until a response shows it full screen, which clears the pending flag so
		// another can be requested later, or until a failure resends it.
		if (!checkResponseFeaturedBanner && MainScript.CanShowFeaturedBanner()) {
			TapjoyManager.GetInstance().RequestGetFeaturedApp();
			checkResponseFeaturedBanner = true;
			showFeaturedBanner = false;
		}

		if (checkResponseFeaturedBanner && !showFeaturedBanner) {
			
			if (TapjoyManager.GetInstance ().DidResponseReceived (TapjoyRequests.FEATUREDAPP_FULLSCREEN)) {
				showFeaturedBanner = true;
				checkResponseFeaturedBanner = false;
				TapjoyManager.GetInstance ().ShowFeaturedAppFullScreen ();
			} else if (TapjoyManager.GetInstance ().DidRequestFailed (TapjoyRequests.FEATUREDAPP_FULLSCREEN)) {
				TapjoyManager.GetInstance ().RequestGetFeaturedApp ();
			}
		}
		
		// Escape works as a back button, mapping each panel name to its parent panel; leaving
		// PROFILE also saves the typed name and settings through SetPlayerName.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			switch(panelManager.CurrentPanel.name)
			{
			case "MENU":
				panelManager.BringIn("TELA SAIR");
				break;
			case "CREDITOS":
				panelManager.BringIn("OPTIONS");
				break;
			case "RESETGAME":
				panelManager.BringIn("PROFILE");
				break;
			case "PROFILE":
				SetPlayerName();
				panelManager.BringIn("MENU");
				break;
			case "CHAMPIONSHIP":
				panelManager.BringIn("RACE");
				break;
			default:
				panelManager.BringIn("MENU");
				break;
			}
		}

		if (painelInicial != "MENU") 
		{
			panelManager.BringIn(painelInicial);
			painelInicial ="MENU";
		} 
		
		// The car and banner appear only on the five listed panels. Elsewhere the car is moved to
		// x = 10000 instead of being deactivated, so it keeps turning and can return to
		// initialpositioncar.
		carroRodandoVisivel = panelManager.CurrentPanel == menuPane || panelManager.CurrentPanel == racePane ||
			panelManager.CurrentPanel == recordsPane || panelManager.CurrentPanel == championshipPane || 
				panelManager.CurrentPanel == customPane ;
		
		if (carroRodandoVisivel) {
			CarroPlayer.transform.localPosition = initialpositioncar;
			ShowBanner();
		} else {
			CarroPlayer.transform.localPosition = new Vector3 (10000f, 0, 0);
			HideBanner();
		}
		
		atual.transform.parent = CarroPlayer.transform;
		// Spins the stand around the car's own up axis, scaled by Time.deltaTime so the speed does
		// not depend on frame rate.
		CarroPlayer.transform.RotateAround (atual.transform.up, Time.deltaTime / 6f);

		// Sliders change the volume live every frame; their values reach PlayerPrefs only through
		// SavePrefs.
		MusicaMenu.volume = Musica.Value;
		Fxefect.volume = FX.Value;
	}

	public void Credits()
	{
		// Moves the credits transform to the world origin.
		credits.transform.position = Vector3.zero;
	}

	public void Quit()
	{
		Application.Quit();
	}

	/// <summary>
	/// Picks a random gameplay scene among the tracks finished in first place plus the first one
	/// not yet won. ultima stops at the first Colocacoes entry other than 1, so {1,1,3,...} gives
	/// ultima 2 and a pick from 0..2; if every entry is 1, ultima ends at the last index. A pick at
	/// or past the last index of cenasGameplay is moved down by one, so with 10 scenes a pick of 9
	/// loads scene 8.
	/// </summary>
	public void QuickRace()
	{
		MainScript.isQuickPlay = true;

		int ultima = -1;
		for( int i = 0; i < MainScript.Colocacoes.Length; i++)
		{
			ultima++;
			if(MainScript.Colocacoes[i] != 1)
				break;
		}
		
		int posnumpista = Random.Range(0, ultima+1);
		
		if(posnumpista >= MainScript.cenasGameplay.Length-1)
			posnumpista--;
		
		HideBanner();
		// Same scene-change pattern as the other buttons: hide the banner, store the target in
		// LoadingManager.nextLevel, then load the loading scene.
		LoadingManager.nextLevel = MainScript.cenasGameplay[posnumpista];
		SendStatistics.send("QuickPlay_" + MainScript.cenasGameplay[posnumpista]);
		Application.LoadLevel(MainScript.loading);
		
	}
	
	public void Garage()
	{
		HideBanner();
		LoadingManager.nextLevel = gar;
		Application.LoadLevel(MainScript.loading);
	}

	/// <summary>
	/// Clears the editor's track name and info so it opens empty, and sets the menu as the scene it
	/// goes back to.
	/// </summary>
	public void Editore()
	{
		// DEFAULT EDITOR SET
		TrackEditor.Pistanome = null;
		TrackEditor.PistaInfo = null;
		TrackEditor.GoBackScene = menu;
		
		HideBanner();
		LoadingManager.nextLevel = edi;
		Application.LoadLevel(MainScript.loading);
	}

	/// <summary>
	/// Novice and the other category entries differ only in the categoriaAjuste value and the
	/// target scene; each resets TrackLoad.numerodapista to 0.
	/// </summary>
	public void Novice()
	{
		MainScript.isQuickPlay = false;
		MainScript.categoriaAjuste = 0;
		TrackLoad.numerodapista = 0;
		
		HideBanner();
		LoadingManager.nextLevel = nov;
		Application.LoadLevel(MainScript.loading);
	}

	// ADVANCED
	public void Advanced()
	{
		// When the level is locked, tries to buy store item 7 instead and shows the buying
		// notification only if BuyItem returns true; Pro does the same with item 8.
		if(MainScript.IsAdvancedLevelUnLocked())
		{
			MainScript.isQuickPlay = false;
			MainScript.categoriaAjuste = 6;
			TrackLoad.numerodapista = 0;
			
			HideBanner();
			LoadingManager.nextLevel = adv;
			Application.LoadLevel(MainScript.loading);
		}
		else
		{
			if(menuStore.BuyItem(7))
				panelManager.BringIn("BUYING NOTIFICATION");
		}
	}

	// PRO
	public void Pro()
	{
		if(MainScript.IsProLevelUnLocked())
		{
			MainScript.isQuickPlay = false;
			MainScript.categoriaAjuste = 11;
			TrackLoad.numerodapista = 0;
			
			HideBanner();
			LoadingManager.nextLevel = pro;
			Application.LoadLevel(MainScript.loading);
		}
		else
		{
			if(menuStore.BuyItem(8))
				panelManager.BringIn("BUYING NOTIFICATION");
		}
	}

	public void Extras()
	{
		MainScript.isQuickPlay = false;
		MainScript.categoriaAjuste = 14;
		TrackLoad.numerodapista = 0;
		
		HideBanner();
		
		LoadingManager.nextLevel = extras;
		Application.LoadLevel(MainScript.loading);
	}

	public void Multiplayer()
	{
		HideBanner();
		LoadingManager.nextLevel = "Multiplayer";
		Application.LoadLevel(MainScript.loading);
	}

	/// <summary>
	/// Marks the session as custom-track play and saves the typed name and settings before loading.
	/// </summary>
	public void Player()
	{
		MainScript.isCustomTrack = true;
		
		SetPlayerName();
		HideBanner();
		LoadingManager.nextLevel = play;
		Application.LoadLevel(MainScript.loading);
	}

	/// <summary>
	/// Records entries set the same category values as the race entries but leave isQuickPlay
	/// untouched.
	/// </summary>
	public void RecordsNovice()
	{
		MainScript.categoriaAjuste = 0;
		TrackLoad.numerodapista = 0;

		HideBanner();
		LoadingManager.nextLevel = "TrackRecordsSelectionNovice";
		Application.LoadLevel(MainScript.loading);
	}

	public void RecordsAdvanced()
	{
		MainScript.categoriaAjuste = 6;
		TrackLoad.numerodapista = 0;

		HideBanner();
		LoadingManager.nextLevel = "TrackRecordsSelectionAdvanced";
		Application.LoadLevel(MainScript.loading);
	}

	public void RecordsPro()
	{
		MainScript.categoriaAjuste = 11;
		TrackLoad.numerodapista = 0;

		HideBanner();
		LoadingManager.nextLevel = "TrackRecordsSelectionPro";
		Application.LoadLevel(MainScript.loading);
	}

	public void RecordsExtra()
	{
		MainScript.categoriaAjuste = 14;
		TrackLoad.numerodapista = 0;

		HideBanner();
		LoadingManager.nextLevel = "TrackRecordsSelectionExtra";
		Application.LoadLevel(MainScript.loading);
	}

	public void RecordsPlayer()
	{
		HideBanner();
		LoadingManager.nextLevel = "TrackRecordsSelectionPlayer";
		Application.LoadLevel(MainScript.loading);
	}

	public void Control()
	{
		// Flips MainScript.controle and relabels the button: false shows "Touch", true shows
		// "Wheel".
		if(MainScript.controle) 
		{
			MainScript.controle = false;
			botao.Text = "Touch";
		}
		else 
		{
			MainScript.controle = true;
			botao.Text = "Wheel";
		}
	}

	/// <summary>
	/// Wipes all PlayerPrefs but keeps the current money, plus each editor-set and level-unlock key
	/// that existed, restored as 1. It then reloads this scene so Start rebuilds the defaults.
	/// </summary>
	public void Reset()
	{
		bool editorExtraSet1 = PlayerPrefs.HasKey("editorExtraSet1");
		bool unlockAdvanced = PlayerPrefs.HasKey("UnlockAdvancedLevel");
		bool unlockPro = PlayerPrefs.HasKey("UnlockProLevel");
		
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("grana",(int)MainScript.getGrana());
		
		if(editorExtraSet1) PlayerPrefs.SetInt("editorExtraSet1", 1);
		if(unlockAdvanced) PlayerPrefs.SetInt("UnlockAdvancedLevel", 1);
		if(unlockPro) PlayerPrefs.SetInt("UnlockProLevel", 1);

		Application.LoadLevel(Application.loadedLevel);
	}

	private void SetPlayerName()
	{
		// Copies the input text to all name labels and to MainScript, then saves it along with the
		// other settings.
		playerName.Text = playerNameInput.Text;
		playerName_Race.Text = playerName.Text;
		playerName_Records.Text = playerName.Text;
		MainScript.PlayerName = playerName.Text; 
		
		SavePrefs();
	}

	private void FxPlay()
	{
		// Plays only when not already playing and more than 5 seconds after the scene loaded, so
		// sounds in the first seconds are skipped.
		if (!Fxefect.isPlaying) 
		{
			if(Time.timeSinceLevelLoad > 5f)
				Fxefect.Play();
		}
	}

	public void SavePrefs()
	{
		MainScript.volumefx = FX.Value;
		MainScript.volumemusic = Musica.Value;
		
		// One loop covers all three radio groups, using the length of dificuldadeSelec; oponentes
		// stores index + 1 to match its 1-based value.
		for(int i = 0; i < dificuldadeSelec.Length; i++)
		{
			if(dificuldadeSelec[i].Value)
			{
				MainScript.dificuldade = i;
			}
			
			if(oponentesSelec[i].Value)
			{
				MainScript.oponentes = i+1;
			}
			
			if(cameraSelec[i].Value)
			{
				MainScript.cameraSec = i;
			}
		}
		
		PlayerPrefs.SetInt("oponentes", MainScript.oponentes);
		
		PlayerPrefs.SetInt("dificuldade", MainScript.dificuldade);
		
		PlayerPrefs.SetInt("camera", MainScript.cameraSec);
		
		PlayerPrefs.SetFloat("volumefx", MainScript.volumefx);
		
		PlayerPrefs.SetFloat("volumemusic", MainScript.volumemusic);
		
		PlayerPrefs.SetString("playerName", playerName.Text);
	}
	
	public void DiscardPrefsChange()
	{
		// Puts the radio buttons and sliders back to the MainScript values, undoing edits made
		// since the last SavePrefs.
		oponentesSelec[MainScript.oponentes-1].Value = true;
		dificuldadeSelec[MainScript.dificuldade].Value = true;
		cameraSelec[MainScript.cameraSec].Value = true;
		
		FX.Value = MainScript.volumefx;
		Musica.Value = MainScript.volumemusic;
	}

	private void ChangeCam0()
	{
		// Each ChangeCam method saves its camera index immediately, unlike SavePrefs, which saves
		// all settings together.
		MainScript.cameraSec = 0;
		PlayerPrefs.SetInt("camera", MainScript.cameraSec);
	}
	
	private void ChangeCam1()
	{
		MainScript.cameraSec = 1;
		PlayerPrefs.SetInt("camera", MainScript.cameraSec);
	}
	
	private void ChangeCam2()
	{
		MainScript.cameraSec = 2;
		PlayerPrefs.SetInt("camera", MainScript.cameraSec);
	}

	private void HideBanner()
	{
		TapjoyManager.GetInstance().HideBannerAd();
		HookedViews.RemoveLogo();
	}
	
	private void ShowBanner()
	{
		if(canShowBanner) TapjoyManager.GetInstance().ShowBannerAd(0, 0, 320);
		// Uses integer percentages: on an 800x480 screen the logo goes to x 40, y 480 - 120 = 360.
		// The banner itself is shown only once canShowBanner is set.
		HookedViews.ShowLogo(Screen.width * 5/100, Screen.height - (Screen.height * 25/100));
	}
	
	private void MoreGames()
	{
		// Opens a web page with the device identifier in the query string, then logs the event.
		Application.OpenURL("http://www.games-portal.example/games/more_games/index2.php" +
			"?identifier=" + SystemInfo.deviceUniqueIdentifier + "&platform=Android" +
			"&exclude=" + WWW.EscapeURL("HTR Evolution") + "&store=GooglePlay");
		SendStatistics.send("MoreGames");
	}

	private void CheckUnlocks()
	{
		// Repeats Start's check, removing each lock icon whose level is now unlocked.
		if(MainScript.IsAdvancedLevelUnLocked()) Destroy(lockAdvanced);
		if(MainScript.IsProLevelUnLocked()) Destroy(lockPro);
	}

	private void YourTracks()
	{
		LoadingManager.nextLevel = play;
		Application.LoadLevel(MainScript.loading);
	}

	private void SharedTracks()
	{
		// With no downloaded tracks the browsing scene opens; otherwise the list of downloaded
		// tracks opens.
		if(PlayerPrefsX.GetStringArray("pistaNomes_downloaded", string.Empty, 0).Length == 0)
		{
			LoadingManager.nextLevel = "SelectionPistasPlayers";
			Application.LoadLevel(MainScript.loading);
		}
		else
		{
			LoadingManager.nextLevel = "TrackselectionDownloaded";
			Application.LoadLevel(MainScript.loading);
		}
	}

    public void MessageSharingTrack(ServerManager.SMStates state, MessageJSON message)
    {
        // Only a successful transaction carrying a track list is handled. Each track is staged
        // under "trackInfo_<id>_tmp" rather than overwriting the installed entry, and the button
        // shows the count. int.Parse on the server fields throws on non-numeric text.
        if (state == ServerManager.SMStates.TRANSACTION_FINISHED_OK && message is ListTrackMessageJSON)
        {
            ListTrackMessageJSON listTrackMessage = (ListTrackMessageJSON)message;
            if (listTrackMessage != null && listTrackMessage.listTracks.Count > 0)
            {
				CustomTrackInfo[] tracks = new CustomTrackInfo[listTrackMessage.listTracks.Count];
				// resolve array track
				
				for(int tr = 0; tr < listTrackMessage.listTracks.Count; tr++){
					
					TrackInfo trackinfo = (TrackInfo) listTrackMessage.listTracks[tr];
					
					tracks[tr] = new CustomTrackInfo();
					tracks[tr].TrackName = trackinfo.name;
					tracks[tr].Username = trackinfo.createdBy;
					tracks[tr].TrackID = int.Parse(trackinfo.idUserTrack);
					tracks[tr].TotalDownloads = trackinfo.downloaded;
					tracks[tr].TrackDesign = trackinfo.content;
					tracks[tr].RateAverage = int.Parse(trackinfo.ratingAverage);
					tracks[tr].TrackVersion = int.Parse(trackinfo.trackVersion);
					// FORMAT TIME
					string time = HTRUtils.FmtTime(trackinfo.bestLap);
					tracks[tr].BestLap = HTRUtils.GetFromFmtTime(time);
					tracks[tr].IsPlayer = false;
					tracks[tr].IsShared = true;
					tracks[tr].IsClosed = true;
					
					PlayerPrefsX.SetStringArray("trackInfo_" + tracks[tr].TrackID + "_tmp", tracks[tr].ToStringArray());
				}

				UpdateStateButton(true, listTrackMessage.listTracks.Count);
            }
        }
    }

	/// <summary>
	/// With show true, displays the number button with the count and a white label; with false, the
	/// locked button, an empty count and a gray label.
	/// </summary>
	public void UpdateStateButton(bool show, int total)
	{
		if(show)
		{
			updateLockedBtn.SetActiveRecursively(false);
			updateNumberBtn.SetActiveRecursively(true);
			updateNumberLabel.Text = total.ToString();
			updateLabel.SetColor (Color.white);
		}
		else
		{
			updateLockedBtn.SetActiveRecursively(true);
			updateNumberBtn.SetActiveRecursively(false);
			updateNumberLabel.Text = string.Empty;
			updateLabel.SetColor (Color.gray);
		}
	}

	public void PainelUpdateTracks()
	{
		panelManager.BringIn("UPDATE CUSTOM TRACKS");
	}

	public void UpdatingCommunityTracks()
	{
		// Promotes each staged "_tmp" entry to its permanent key, named from the TrackID read from
		// the staged data, and deletes the staged key. The button goes back to locked only if at
		// least one entry was moved.
		string[] gotTracks = PlayerPrefsX.GetStringArray("pistaNomes_downloaded", string.Empty, 0);
		if(gotTracks.Length > 0)
		{
			bool updated = false;
			for(int i = 0; i < gotTracks.Length; i++)
			{
				string trackID = "trackInfo_" + gotTracks[i] + "_tmp";
				if(PlayerPrefs.HasKey(trackID))
				{
					CustomTrackInfo newTrack = new CustomTrackInfo(PlayerPrefsX.GetStringArray(trackID));
					PlayerPrefsX.SetStringArray("trackInfo_" + newTrack.TrackID, newTrack.ToStringArray());
					PlayerPrefs.DeleteKey(trackID);
					updated = true;
				}
			}
			
			if(updated) UpdateStateButton(false, 0);
		}
	}
}
