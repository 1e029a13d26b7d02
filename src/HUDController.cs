/*
 * Drives the race HUD. Each frame it turns touch or mouse height into throttle for the player's
 * acelera car, shows speed, lap, position and lap times from OficialTimer, and pauses on Escape.
 * When the follow camera reaches mode 3, it runs the end-of-race step once: it saves the best lap
 * and placement, awards coins, decides whether the Next button stays, and shows the podium. The
 * remaining methods are button handlers that set Time.timeScale, load scenes through
 * MainScript.loading, or store the camera choice.
 */
using UnityEngine;

public class HUDController : MonoBehaviour {
    public int position;
    public UISlider velocimeterdigi;
	public UISlider acelerador;
	public UISlider volante;
	public Transform volantinho;
	public SpriteText Nitro;
	public SpriteText Lap;
    public SpriteText Position;
    public SpriteText TotalTime;
    public SpriteText BestLap;
    public SpriteText CurrLap;
    public SpriteText BestLapFim;

    public acelera Playercar;
	public OficialTimer PlayerStatus;
	public GameObject Dpad;
	public UIButton menuTemp;
	public FolowCar cam;
	public UIPanelManager manager;
	public GameObject pai;
	public GameObject next;
    public GameObject record;
    public SpriteText moedasGanhasPosicao;
    public SpriteText moedasGanhasRecord;
    public SpriteText moedasGanhasTotal;

    /// <summary>
    /// Latched by the end-of-race step so that step runs only once. It also blocks pausing
    /// afterwards.
    /// </summary>
    bool fim = false;
	
	// Use this for initialization
	void Start () {
		// Hides the Dpad when MainScript.controle is set, and hides the record badge. For the
		// camera radio buttons, it selects the one whose methodToInvoke minus "ChangeCam" equals
		// cameraSec, for example "ChangeCam2" when cameraSec is 2.
		if(MainScript.controle)
			Dpad.SetActiveRecursively(false); 
        if (record)
            record.SetActiveRecursively(false);
        print(Application.loadedLevelName);
        UIRadioBtn[] raVec = (UIRadioBtn[])FindSceneObjectsOfType(typeof(UIRadioBtn));
        foreach (UIRadioBtn btn in raVec)
        {
            string sVal = btn.methodToInvoke.Replace("ChangeCam", string.Empty);
            if (sVal.Equals(string.Empty + MainScript.cameraSec))
            {
                btn.Value = true;
            }
            else
            {
                btn.Value = false;
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
        // Without a player car nothing here runs, including the end-of-race check.
        if (Playercar == null)
            return;
        // The throttle knob is disabled while timeScale is 0 and re-enabled here once time runs
        // again.
        if (Time.timeScale > 0)
        {
            if(acelerador.GetKnob().controlState == UIButton.CONTROL_STATE.DISABLED)
            {
                acelerador.GetKnob().SetControlState(UIButton.CONTROL_STATE.NORMAL);
            }
            if(Input.GetMouseButton(0))
            {
                // Full throttle is reached at 1/1.8 of the screen height. On a 720-pixel screen, y
                // = 200 gives 0.5, and any y from 400 up gives 1.
                float playeracell = Input.mousePosition.y / (Screen.height / 1.8f);
                if (playeracell > 1)
                {
                    playeracell = 1;
                }
                acelerador.Value = playeracell;
            }
            else
            {
                // When the pointer is released, the throttle drops by Time.deltaTime each frame.
                acelerador.Value = acelerador.Value - Time.deltaTime;
            }
            // The car receives the slider value times 1000, and the speedometer gets the car's
            // velocity divided by 100.
            Playercar.playeracell = acelerador.Value * 1000;
            this.velocimeterdigi.Value = Playercar.velocity / 100;
            if (Input.GetKeyDown(KeyCode.Escape) && !fim)
            {
                Pause();
                manager.BringIn("TELA PAUSE");
            }
        }
        else
        {
            acelerador.GetKnob().SetControlState(UIButton.CONTROL_STATE.DISABLED);
        }
        if(menuTemp)
        {
            // menuTemp shows ACTIVE while the car is energized and NORMAL otherwise.
            if(Playercar.energized)
            {
                menuTemp.SetControlState(UIButton.CONTROL_STATE.ACTIVE);
            }
            else
            {
                menuTemp.SetControlState(UIButton.CONTROL_STATE.NORMAL);
            }
        }
		if(PlayerStatus)
		{
			// Times update only until PlayerStatus reports finish, so the labels keep their final
			// values. NetworkRecords.bestLap mirrors the best-lap text.
			if (!PlayerStatus.finish) {
                BestLap.Text = HTRUtils.FmtTime(PlayerStatus.BestLapTime);
                BestLapFim.Text = BestLap.Text;
                NetworkRecords.bestLap = BestLapFim.Text;
                CurrLap.Text = HTRUtils.FmtTime(PlayerStatus.LapTime);
            }
            int lap = PlayerStatus.Lap;
            // The lap shown is clamped to 1..4, so lap 0 shows 1 and lap 5 shows 4.
            Lap.Text= (lap < 1 ? 1 : lap > 4 ? 4 : lap).ToString();
				
			// Shows position 1 when IADATA is inactive.
			Position.Text= (!PlayerStatus.IADATA.active ? 1 : PlayerStatus.position).ToString();
		}

		//Fim da corrida
		if(!fim && cam.cameran == 3)
		{
            // Camera mode 3 marks the end of the race. In quick play the step quits at once and
            // awards nothing.
            fim = true;
            if (MainScript.isQuickPlay)
            {
                Quit();
                return;
            }
            BestLap.Text = HTRUtils.FmtTime(PlayerStatus.BestLapTime);
            BestLapFim.Text = BestLap.Text;
            NetworkRecords.bestLap = BestLapFim.Text;
			manager.BringIn("TELA PODIUM");
            HookedViews.ShowPopupRate(false);

			//Save best stage time
			int scoreBeforeReBalance = 0;
            int colocationExtrabonus = 0;
            pai.SetActiveRecursively(false);
			int currlevelindex = MainScript.getIndex(Application.loadedLevelName);
            bool online = Application.internetReachability != NetworkReachability.NotReachable;
			// Applies to built-in tracks only, that is getIndex ≥ 0 and not a custom track. A
			// stored time or placement of 0 counts as no earlier result.
			if(currlevelindex >=0 && !MainScript.isCustomTrack)
			{
                bool dificbonus = false;
				if (MainScript.MelhoresTempos[currlevelindex] > PlayerStatus.BestLapTime || MainScript.MelhoresTempos[currlevelindex] == 0)
				{
					MainScript.MelhoresTempos[currlevelindex] = PlayerStatus.BestLapTime;
					PlayerPrefsX.SetFloatArray("MelhoresTempos",MainScript.MelhoresTempos);
                    if (record)
                    {
                        record.SetActiveRecursively(true);
                    }
					if(MainScript.dificuldade == 0)
					{
						scoreBeforeReBalance = 100;
					}
					if(MainScript.dificuldade == 1)
					{
						scoreBeforeReBalance = 150;
					}
					if(MainScript.dificuldade == 2)
					{
						scoreBeforeReBalance = 250;
					}
				}
				if (MainScript.Colocacoes[currlevelindex] > PlayerStatus.position || MainScript.Colocacoes[currlevelindex] == 0){
					MainScript.Colocacoes[currlevelindex] = PlayerStatus.position;
					PlayerPrefsX.SetIntArray("Colocacoes",MainScript.Colocacoes);
                    // On level 13, gold won in this race sets dificbonus.
                    if (currlevelindex == 13 && MainScript.Colocacoes[currlevelindex] == 1)
                    {
                        dificbonus = true;
                    }
					
					colocationExtrabonus = MainScript.CoinsEarned(PlayerStatus.position, MainScript.dificuldade);
				}
                // Next stays only with gold. On level 13 it also needs gold won in this race, and
                // on level cenasGameplay.Length-2 it is always hidden.
                if (MainScript.Colocacoes[currlevelindex] != 1)
                {//não tem ouro
                    next.SetActiveRecursively(false);
                }
                else
                {//tem ouro
                    if (currlevelindex == 13)
                    {//é a cidade
                        if (!dificbonus)
                        {
                            next.SetActiveRecursively(false);
                        }
                    }
                    else if (currlevelindex ==  MainScript.cenasGameplay.Length - 2)
                    {
                        next.SetActiveRecursively(false);
                    }
                }
			}
			// On a custom track, a new best lap is stored on customTrackInfo. It is saved under
			// the track-name key for player-made tracks and under "trackInfo_"+TrackID for others;
			// record coins go only to non-player tracks, and only when a record object exists.
			// Next is always hidden here.
			if(MainScript.isCustomTrack)
			{
				float bestlapLocal= PistaPlayerEd.customTrackInfo.BestLap;

                if (bestlapLocal > PlayerStatus.BestLapTime || bestlapLocal == 0)
				{
					PistaPlayerEd.customTrackInfo.BestLap = PlayerStatus.BestLapTime;
                    if (record)
                    {
                        record.SetActiveRecursively(true);
                    }

                    if (PistaPlayerEd.customTrackInfo.IsPlayer)
                    {
                        PlayerPrefsX.SetStringArray(TrackEditor.Pistanome + "_trackInfo", PistaPlayerEd.customTrackInfo.ToStringArray());
                        if (online && PistaPlayerEd.customTrackInfo.IsShared)
                            NetworkRecords.EnableBtns();
                    }
                    else
                    {
                        PlayerPrefsX.SetStringArray("trackInfo_" + PistaPlayerEd.customTrackInfo.TrackID, PistaPlayerEd.customTrackInfo.ToStringArray());
                        if (online && !PlayerPrefs.HasKey("trackInfo_" + PistaPlayerEd.customTrackInfo.TrackID + "_tmp"))
                            NetworkRecords.EnableBtns();
                        if (record)
                        {
                            if (MainScript.dificuldade == 0)
                            {
                                scoreBeforeReBalance = 100;
                            }
                            if (MainScript.dificuldade == 1)
                            {
                                scoreBeforeReBalance = 150;
                            }
                            if (MainScript.dificuldade == 2)
                            {
                                scoreBeforeReBalance = 250;
                            }
                        }
                    }
				}
				next.SetActiveRecursively(false);
			}
			else
            {
                // Built-in tracks clear the custom-track id and version before the record buttons
                // are enabled online.
                NetworkRecords.idCustomTrack = null;
                NetworkRecords.versionCustomTrack = null;
                if (online)
                    NetworkRecords.EnableBtns();
            }
            moedasGanhasPosicao.Text = colocationExtrabonus.ToString();
            moedasGanhasRecord.Text = scoreBeforeReBalance.ToString();
            int total = scoreBeforeReBalance + colocationExtrabonus;
            moedasGanhasTotal.Text = total.ToString();
            // Both amounts are added to the coins and saved. The total panel is hidden when both
            // amounts are zero.
            MainScript.addToGrana((uint)(scoreBeforeReBalance + colocationExtrabonus));
            PlayerPrefs.SetInt("grana", (int)MainScript.getGrana());
            if(scoreBeforeReBalance == 0 && colocationExtrabonus == 0)
            {
                moedasGanhasTotal.transform.parent.gameObject.SetActiveRecursively(false);
            }

            if (Application.loadedLevelName.Equals("Pista00"))
            {
                TapjoyManager.GetInstance().ActionComplete(MainScript.TJC_COMPLETE_A_RACE_IN_HTR_HIGH_TECH_RACING);
            }
		}
	}
	
	void Volante(){
    }
	void NitroFire(){
	}

    void UnPause()
    {
        // Sets timeScale to 6, as Quit, Restart and Next also do; Pause sets it to 0.
        Time.timeScale = 6;
    }

    /// <summary>
    /// Returns to the player or downloaded track selection for custom tracks, and to Menu
    /// otherwise, going through the loading scene.
    /// </summary>
    void Quit()
    {
        Time.timeScale = 6;
        HookedViews.RemoveRate();
        if (MainScript.isCustomTrack)
        {
            if (PistaPlayerEd.customTrackInfo.IsPlayer)
            {
                LoadingManager.nextLevel = "TrackselectionPlayer";
            }
            else
            {
                LoadingManager.nextLevel = "TrackselectionDownloaded";
            }
        }
        else
        {
            LoadingManager.nextLevel = "Menu";
        }
        Application.LoadLevel(MainScript.loading);
	}
	void Pause(){
        Time.timeScale = 0;
	}
	
	/// <summary>
	/// Reloads the current scene through the loading scene.
	/// </summary>
	void Restart()
    {
        Time.timeScale = 6;
        HookedViews.RemoveRate();
		LoadingManager.nextLevel = Application.loadedLevelName;
		Application.LoadLevel(MainScript.loading);
	}
	
	/// <summary>
	/// Requests recovery on the car's thiswayfolow, only while the car is active.
	/// </summary>
	void Reslot(){
        if (Playercar.active)
            Playercar.thiswayfolow.recovery = true;
	}
	
	/// <summary>
	/// Loads the scene that MainScript.getNext returns for the current level.
	/// </summary>
	void Next(){
        Time.timeScale = 6;
        HookedViews.RemoveRate();
		LoadingManager.nextLevel = MainScript.getNext(Application.loadedLevelName);
		Application.LoadLevel(MainScript.loading);
	}
	
	/// <summary>
	/// Stores the choice in MainScript.cameraSec, which Start matches against the radio buttons,
	/// and saves it under "camera".
	/// </summary>
	void ChangeCam0()
    {
		MainScript.cameraSec = 0;
        PlayerPrefs.SetInt("camera", MainScript.cameraSec);
	}
	void ChangeCam1()
    {
		MainScript.cameraSec = 1;
        PlayerPrefs.SetInt("camera", MainScript.cameraSec);
	}
	void ChangeCam2()
    {
		MainScript.cameraSec = 2;
        PlayerPrefs.SetInt("camera", MainScript.cameraSec);
	}
}
