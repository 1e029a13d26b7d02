/*
 * Runs the screen shown after loading and before the main menu. Awake restores saved progress and
 * settings from PlayerPrefs into MainScript, then either queues the new-features panel or asks
 * SpecialOffersManager for special offers. The server reply arrives through
 * MessageRequestSpecialOffer, which filters the offers and sets one-shot flags. Update reads those
 * flags to bring in the matching panel and spawn the offered car. Escape and the handlers below
 * move through the offer list; once keepGoing is set, Update sends the game through the LOADING
 * scene to MENU.
 */
using UnityEngine;
using System.Collections.Generic;

public class PreMenu : MonoBehaviour
{
	/// <summary>
	/// Copied from LoadingManager.toShow and picks which of tela1 and tela2 is active; its negation
	/// is written back to LoadingManager before each scene change.
	/// </summary>
	private bool toShow;
	public GameObject tela1;
	public GameObject tela2;
	
	#region OBJ's
	public GameObject pistaFundo;
	public GameObject camera3D;
	
	public GameObject planoFundo;

	public GameObject cameraPistaFundo;

	public GameObject carroAmostra;

	/// <summary>
	/// Car prefabs for featured offers, indexed by offer id minus one: id 1 uses offers[0].
	/// </summary>
	public GameObject[] offers;

	public SpriteText novidadeTitle;

	public int ofertaAtiva;
	/// <summary>
	/// Position in ofertasDisponiveis of the offer on screen; SkipCarOffer advances it, and
	/// reaching Count ends the offer sequence.
	/// </summary>
	private int ofertaIdx;

	public UISlider gripBar;
	public UISlider speedBar;
	public UISlider accelerationBar;
	
	public SpriteText offerName;
	public SpriteText offerDesc;
	public SpriteText offerDesc2;
	
	/// <summary>
	/// Overwritten in Awake by MainScript.VERSION parsed as an integer, then compared with the
	/// saved novidades value.
	/// </summary>
	public int novidadesCount = 1;
	/// <summary>
	/// Base slot in MainScript.Carenagem for the special-offer cars, used to turn an offer id into
	/// a car slot.
	/// </summary>
	public int specialCarsStartIndex = 15;
	
	
	#endregion
	#region Scripts
	public MenuStore menuStore;
	public UIPanelManager panelManager;
	public SpecialOffersManager offersServerManager;
	#endregion
	#region Sons
	public AudioSource music;
	#endregion
	
	/// <summary>
	/// While set, Update loads the LOADING scene on every frame; most exits from this screen go
	/// through it.
	/// </summary>
	private bool keepGoing;
	/// <summary>
	/// One-shot requests read by Update, which brings in the panel and clears the flag. News is
	/// checked before the coin offer, and the coin offer before the featured offer.
	/// </summary>
	private bool showNovidades;
	private bool showFeaturedOffer;
	private bool showCoinOffer;
	
	private float elapsedTime = 0f;
	
	GameObject carro;
	
	/// <summary>
	/// Offers from the server reply that passed the dismissal and ownership filters, in server
	/// order.
	/// </summary>
	List<SpecialOfferInfo> ofertasDisponiveis = new List<SpecialOfferInfo>();

	bool waitingOffer = true;
	
	void Awake()
	{
		keepGoing = false;
		waitingOffer = true; 
		// VERSION must be all digits for int.Parse and at least three characters long for the
		// title built at the end of Awake.
		novidadesCount = int.Parse(MainScript.VERSION); 
		// A missing grana key marks a first run. This test must come before the save loading
		// below, which creates that key.
		if (!PlayerPrefs.HasKey("grana"))
		{
			PlayerPrefs.SetInt("novidades", novidadesCount);
			showNovidades = true;
		}
		else if (PlayerPrefs.GetInt("novidades") >= novidadesCount)
		{
			showNovidades = false;
		}
		else
		{
			// The build is newer than the version last acknowledged, so news is shown and no offer
			// is requested this run.
			showNovidades = true;
			waitingOffer = false; 
		} 
		// Offers are requested only when the device is online and no news is shown; the reply
		// comes later through MessageRequestSpecialOffer.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			waitingOffer = false; 
		} 
		else if (!showNovidades)
		{
			offersServerManager.RequestSpecialOffer(MainScript.PLATFORM, MainScript.VERSION, MainScript.STORE); 
		}
		// There is nothing to show and no reply to wait for, so Update leaves on its first frame.
		if (!showNovidades && !waitingOffer)
		{
			keepGoing = true; 
		} 
		toShow = LoadingManager.toShow;
		tela1.SetActiveRecursively(!toShow);
		tela2.SetActiveRecursively(toShow);
		
		once = false;
		#region LOAD SAVES

		#region Gana
		if (PlayerPrefs.HasKey("grana"))
		{
			MainScript.setGrana((uint)PlayerPrefs.GetInt("grana"));
		}
		else
		{
			MainScript.setGrana(0);
			PlayerPrefs.SetInt("grana", (int)MainScript.getGrana());
		}
		#endregion

		#region Carenagem

		if (PlayerPrefs.HasKey("Carenagem"))
		{      
			// A saved array shorter than MainScript's is copied over its first entries and the
			// longer array is saved back, so the extra slots keep MainScript's values. An equal or
			// longer saved array replaces MainScript's outright. Chassi, Motor, Roda and
			// Equipamentos follow the same rule.
			bool[] arr = PlayerPrefsX.GetBoolArray("Carenagem");
			if (arr.Length < MainScript.Carenagem.Length)
			{            
				for (int i = 0; i < arr.Length; i++)
					MainScript.Carenagem[i] = arr[i];
				PlayerPrefsX.SetBoolArray("Carenagem", MainScript.Carenagem);		
			}
			else
				MainScript.Carenagem = arr;

		}
		else
		{
			// With no save, the slots are cleared but nothing is written back, unlike Colocacoes
			// and MelhoresTempos.
			for (int i = 0; i < MainScript.Carenagem.Length; i++)
				MainScript.Carenagem[i] = false;
		}
		#endregion
		
		#region Volume
		
		if (PlayerPrefs.HasKey("volumemusic"))
			MainScript.volumemusic = PlayerPrefs.GetFloat("volumemusic");
		else
		{
			// A missing setting gets a default that is also saved, so later runs take the HasKey
			// branch.
			MainScript.volumemusic=1;
			PlayerPrefs.SetFloat("volumemusic", MainScript.volumemusic);
		}
		#endregion
		
		#region Oponentes
		
		if (PlayerPrefs.HasKey("oponentes"))
			MainScript.oponentes = PlayerPrefs.GetInt("oponentes");
		else
		{
			MainScript.oponentes = 3;
			PlayerPrefs.SetInt("oponentes", MainScript.oponentes);
		}
		#endregion
		#region Dificuldade

		if (PlayerPrefs.HasKey("dificuldade"))
			MainScript.dificuldade = PlayerPrefs.GetInt("dificuldade");
		else
		{
			MainScript.dificuldade = 1;
			PlayerPrefs.SetInt("dificuldade", MainScript.dificuldade);
		}
		#endregion
		#region Camera

		if (PlayerPrefs.HasKey("camera"))
			MainScript.cameraSec = PlayerPrefs.GetInt("camera");
		else
		{
			MainScript.cameraSec = 0;
			PlayerPrefs.SetInt("camera", MainScript.cameraSec);
		}
		#endregion
		
		#region Colocações
		if (PlayerPrefs.HasKey("Colocacoes"))
			MainScript.Colocacoes = PlayerPrefsX.GetIntArray("Colocacoes");
		else
		{
			for (int i=0;i<MainScript.Colocacoes.Length;i++)
				MainScript.Colocacoes[i]=0;
			PlayerPrefsX.SetIntArray("Colocacoes", MainScript.Colocacoes);
		}
		#endregion
		
		#region Melhores Tempos
		if (PlayerPrefs.HasKey("MelhoresTempos"))
			MainScript.MelhoresTempos = PlayerPrefsX.GetFloatArray("MelhoresTempos");
		else
		{
			for (int i=0;i<MainScript.MelhoresTempos.Length;i++)
				MainScript.MelhoresTempos[i]=0;
			PlayerPrefsX.SetFloatArray("MelhoresTempos", MainScript.MelhoresTempos);
		}
		#endregion
		#region Chassi
		if (PlayerPrefs.HasKey("Chassi"))
		{      
			bool[] arr = PlayerPrefsX.GetBoolArray("Chassi");
			if (arr.Length < MainScript.Chassi.Length)
			{
				for (int i = 0; i < arr.Length; i++)
					MainScript.Chassi[i] = arr[i];
				PlayerPrefsX.SetBoolArray("Chassi", MainScript.Chassi);
			}
			else
				MainScript.Chassi = arr;
		}
		else
		{
			for (int i = 0; i < MainScript.Chassi.Length; i++)
				MainScript.Chassi[i] = false;
		}
		#endregion

		#region Motor
		if (PlayerPrefs.HasKey("Motor"))
		{      
			bool[] arr = PlayerPrefsX.GetBoolArray("Motor");
			if (arr.Length < MainScript.Motor.Length)
			{
				for (int i = 0; i < arr.Length; i++)
					MainScript.Motor[i] = arr[i];
				PlayerPrefsX.SetBoolArray("Motor", MainScript.Motor);			
			}
			else
				MainScript.Motor = arr;
		}
		else
		{
			for (int i = 0; i < MainScript.Motor.Length; i++)
				MainScript.Motor[i] = false;
		}
		#endregion

		#region Roda
		if (PlayerPrefs.HasKey("Roda"))
		{      
			bool[] arr = PlayerPrefsX.GetBoolArray("Roda");
			if (arr.Length < MainScript.Roda.Length)
			{
				for (int i = 0; i < arr.Length; i++)
					MainScript.Roda[i] = arr[i];
				PlayerPrefsX.SetBoolArray("Roda", MainScript.Roda);			
			}
			else
				MainScript.Roda = arr;

		}
		else
		{
			for (int i = 0; i < MainScript.Roda.Length; i++)
				MainScript.Roda[i] = false;
		}
		#endregion

		#region Equipamentos
		if (PlayerPrefs.HasKey("Equipamentos"))
		{      
			int[] arr = PlayerPrefsX.GetIntArray("Equipamentos");
			if (arr.Length < MainScript.Equipamentos.Length)
			{            
				for (int i = 0; i < arr.Length; i++)
					MainScript.Equipamentos[i] = arr[i];
				PlayerPrefsX.SetIntArray("Equipamentos", MainScript.Equipamentos);			
			}
			else
				MainScript.Equipamentos = arr;
			
		}
		else
		{
			for (int i = 0; i < MainScript.Equipamentos.Length; i++)
				MainScript.Equipamentos[i] = 0;
		}
		#endregion

		// GetInt gives 0 for a key that was never saved.
		MainScript.UnlockedAdvancedLevel = PlayerPrefs.GetInt("UnlockAdvancedLevel");
		MainScript.UnlockedProLevel = PlayerPrefs.GetInt("UnlockProLevel");
			#endregion
		
		planoFundo.transform.parent = cameraPistaFundo.transform;
		planoFundo.transform.localPosition = new Vector3(0, 0, 1);
		
		// Joins the first three characters with dots: VERSION "123" gives "VERSION 1.2.3 NEW
		// FEATURES!".
		char[] vchars = MainScript.VERSION.ToCharArray();
		string combinedVersion = vchars[0].ToString() + "." + vchars[1].ToString() + "." + vchars[2].ToString();
		novidadeTitle.Text = "VERSION " + combinedVersion + " NEW FEATURES!" ;
	}
	
	private void OnEnable()
	{
		// onChangedState is reached through the type, so it is static. Removing the handler in
		// OnDisable stops it from being called on this component after it is disabled.
		SpecialOffersManager.onChangedState += MessageRequestSpecialOffer;
	}
	
	private void OnDisable()
	{
		SpecialOffersManager.onChangedState -= MessageRequestSpecialOffer;
		
	}
	
	/// <summary>
	/// Depth-first: sets the layer on obj, then on every descendant through the transform
	/// hierarchy.
	/// </summary>
	void SetLayerRecursively(GameObject obj, int newLayer)
	{
	   obj.layer = newLayer;

	   foreach (Transform child in obj.transform)
	   {
	      SetLayerRecursively(child.gameObject, newLayer);
	   }
	}
	
	/// <summary>
	/// Set when a featured car is spawned, so the following Update moves the car's hierarchy to
	/// layer 9.
	/// </summary>
	bool once = false; 
	
	void Update()
	{		
   
		if(once)
		{
			SetLayerRecursively(carro, 9);			
			once = false;			
		}	
		
		// At most one of the three panels is brought in per frame, in this order. Each flag is
		// cleared once handled.
		if(showNovidades)
		{	
			panelManager.BringIn("NOVIDADES");
				
			pistaFundo.SetActiveRecursively(true);
			camera3D.SetActiveRecursively(true);
		
			showNovidades = false;
			
			music.Play();
		}
		else if(showCoinOffer)
		{			
			panelManager.BringIn("COINS OFFER");
				
			pistaFundo.SetActiveRecursively(true);
			camera3D.SetActiveRecursively(true);
		
			showCoinOffer = false;
			
			if(!music.isPlaying)
				music.Play();
			// ofertaIdx must index ofertasDisponiveis whenever the coin or featured flag is set.
			offerDesc2.Text = ofertasDisponiveis[ofertaIdx].description;
		}
		else if(showFeaturedOffer)
		{
			// The id must be at least 1 and within offers, since the prefab is offers[ofertaAtiva
			// - 1].
			int.TryParse(ofertasDisponiveis[ofertaIdx].idSpecialOffer, out ofertaAtiva);
			panelManager.BringIn("FEATURED OFFER");
				
			pistaFundo.SetActiveRecursively(true);
			camera3D.SetActiveRecursively(true);
		
			showFeaturedOffer = false;
			
			if(!music.isPlaying)
				music.Play();
						
			carro = (GameObject) Object.Instantiate(offers[ofertaAtiva - 1], carroAmostra.transform.position, carroAmostra.transform.localRotation);
			
			acelera acelera = (acelera) carro.GetComponent("acelera");
			acelera.player = true;
			acelera.onlinemode = true;
			// Car slot for the offer: with specialCarsStartIndex 15, offer 2 gives 15 + 2 - 1 =
			// 16.
			acelera.carenagem = specialCarsStartIndex + ofertaAtiva - 1;
					
			carro.rigidbody.isKinematic = true;
			carro.rigidbody.interpolation = RigidbodyInterpolation.None;
			
			// Fixed stat bar values per offer id; any other id leaves the bars as they were.
			switch(ofertaAtiva)
			{
				case 1:
				case 2:
					speedBar.Value = 0.85f;
					accelerationBar.Value = 0.8f;
					gripBar.Value = 1f; 
					break;
				case 3:
					speedBar.Value = 0.95f;
					accelerationBar.Value = 0.9f;
					gripBar.Value = 0.9f;
					break;
				case 4:
					speedBar.Value = 1f;
					accelerationBar.Value = 0.95f;
					gripBar.Value = 0.8f;
					break;
					
			}
			
			offerDesc.Text = ofertasDisponiveis[ofertaIdx].description;
			
			once = true;
			
			menuStore.processList = true;
		}
		// Hands LoadingManager MENU as the next level and the flipped toShow, then loads LOADING.
		if(keepGoing)
		{
			LoadingManager.nextLevel = "MENU";
			LoadingManager.toShow = !toShow;
			Application.LoadLevel("LOADING");
		}
		
		// Notification, warning and exit panels return to the featured offer; an offer panel skips
		// to the next offer; the news panel is acknowledged.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			switch(panelManager.CurrentPanel.name)
			{
				case "BUYING NOTIFICATION":
				case "FEATURED WARN":
				case "TELA SAIR":
					panelManager.BringIn("FEATURED OFFER");
					break;
				case "FEATURED OFFER":
				case "COINS OFFER":
					SkipCarOffer();
					break;
				case "NOVIDADES":
					NovidadesOK();
					break;
			}
		}
		
		// The car is re-parented to the stand, and the stand turned around the car's up axis by
		// Time.deltaTime / 6, so the spin does not depend on frame rate.
		if(carro != null)
		{
			carro.transform.parent = carroAmostra.transform;
			carroAmostra.transform.RotateAround(carro.transform.up, Time.deltaTime / 6f);
		}
		
		
		// While the featured panel is up, owning slot specialCarsStartIndex + ofertaAtiva ends the
		// screen; with 15 and offer 2 that is slot 17.
		if(panelManager.CurrentPanel.name == "FEATURED OFFER" && MainScript.Carenagem[specialCarsStartIndex + ofertaAtiva])
		{
			keepGoing = true; 
		}
		

	}
	
	void NovidadesOK()
	{
		// Stores the current version as acknowledged, so the news panel stays hidden until VERSION
		// grows.
		PlayerPrefs.SetInt("novidades", novidadesCount);
		keepGoing = true; 
	}
	
	/// <summary>
	/// Past the last offer the screen is left; id "5" switches to the coin panel; any other id
	/// replaces the displayed car with the new featured one.
	/// </summary>
	void SkipCarOffer()
	{
		ofertaIdx++; 
		if(ofertaIdx >= ofertasDisponiveis.Count)
		{
			keepGoing = true;
			
		}
		else if(ofertasDisponiveis[ofertaIdx].idSpecialOffer != "5")
		{
			if(carro != null)
			{
				// Removes the previous car and any shadow clones found by name before Update
				// spawns the next featured car.
				DestroyImmediate(carro);
				
				GameObject sombra = GameObject.Find("Sombra(Clone)");
			
				if(sombra != null)
					DestroyImmediate(sombra);
				
				sombra = GameObject.Find("Sombra_Indy(Clone)");
			
				if(sombra != null)
					DestroyImmediate(sombra);
			}
			
			showFeaturedOffer = true;
			showCoinOffer = false;
		}
		else
		{
			showFeaturedOffer = false;
			showCoinOffer = true;
		}
	}
	
	void DismissFeaturedOffer()
	{
		// Marks the current offer id as dismissed, so MessageRequestSpecialOffer skips it on later
		// runs. The id indexes this array, so it must be smaller than its length.
		bool[] bArray = PlayerPrefsX.GetBoolArray("dismissFeaturedOffer", false, 10);
		bArray[int.Parse(ofertasDisponiveis[ofertaIdx].idSpecialOffer)] = true; 
		
		PlayerPrefsX.SetBoolArray("dismissFeaturedOffer", bArray);
		
		SkipCarOffer();
	}
	
	void BuyOffer()
	{
		// The store item is 9 + ofertaAtiva, so offer 2 buys item 11. The notification shows only
		// when BuyItem returns true.
		if(menuStore.BuyItem(9 + ofertaAtiva))
			panelManager.BringIn("BUYING NOTIFICATION");
	}
	
	void BuyCoins()
	{
		// Leaves for GARAGE through LOADING, flipping toShow the same way as the exit in Update.
		LoadingManager.nextLevel = "GARAGE";
		LoadingManager.toShow = !toShow;
		Application.LoadLevel("LOADING");
	}
	
	public void Quit()
	{
		Application.Quit();
	}

	/// <summary>
	/// Builds the offer queue on success and leaves the screen on failure or timeout.
	/// </summary>
	public void MessageRequestSpecialOffer (ServerManager.SMStates state, MessageJSON message) {

     	string teste = "SMStates = " + state;
		
		if (message != null) {
			if(message is SpecialOfferMessageJSON){
				teste += "; message = " + message.ToString();
			}
			else{
				teste += "message = " + message.ToString();
			}
		}
		
 		if (state == ServerManager.SMStates.TRANSACTION_FINISHED_OK) {
			
			waitingOffer = false;
			showFeaturedOffer = false;
			
			// Success is expected to carry a SpecialOfferMessageJSON; the cast throws for any
			// other message type.
			SpecialOfferMessageJSON sMessage = (SpecialOfferMessageJSON) message;
			
			bool[] bArray = PlayerPrefsX.GetBoolArray("dismissFeaturedOffer", false, 0);
			
			// An empty list resets the dismissal record to ten false entries, so every offer is
			// eligible again, then leaves.
			if(sMessage.listSpecialOffers.Count == 0)
			{
				bArray = new bool[10];
				PlayerPrefsX.SetBoolArray("dismissFeaturedOffer", bArray); 
				keepGoing = true;
				return;
			}
			
			foreach(SpecialOfferInfo offer in sMessage.listSpecialOffers)
			{
				int value = -1; 
				// An id that does not parse gives 0, since TryParse overwrites the initial -1.
				int.TryParse(offer.idSpecialOffer, out value);
				// Ids beyond the stored dismissal array count as not dismissed.
				if(bArray.Length > value)
				{ 
					if(bArray[value]){ 
						continue; 
					}
				} 
				// Offers whose car is already owned in Carenagem are dropped as well.
				if(MainScript.Carenagem[specialCarsStartIndex + value])
				{
					print("have");
					continue;
				}
				ofertasDisponiveis.Add(offer); 
			}
			
			// The first remaining offer chooses the panel: id "5" is the coin offer, anything else
			// a featured car.
			if(ofertasDisponiveis.Count > 0)
			{
				if(ofertasDisponiveis[0].idSpecialOffer == "5")
				{
					showCoinOffer = true;
					showFeaturedOffer = false;
				}
				else
				{
					showFeaturedOffer = true; 
					showCoinOffer = false; 
				}
			}
			else
			{
				showFeaturedOffer = false; 
				keepGoing = true;
			}
		}
		
		// Failure or timeout stops waiting and leaves the screen without any offer.
		if (state == ServerManager.SMStates.TRANSACTION_FINISHED_FAILED || state == ServerManager.SMStates.TRANSACTION_FINISHED_TIMEOUT) 
		{
 			waitingOffer = false; 
			keepGoing = true;
		} 
 
	}
 
}
