/*
 * Runs the Menu scene on a fresh save and checks the option defaults, the profile's save and
 * discard, the panel moves on Escape, scene changes through Loading, the quick race draw, category
 * unlocks, reset and community track updates. Most tests act through MenuInicial's public methods
 * and read PlayerPrefs or MainScript afterwards. Changes that go through a scene load or a timed
 * step need Host.Frame or Host.Run before they show. The update test posts to the in-process game
 * server first and waits with Until for the menu to handle its reply.
 */
using System.Linq;
using System.Net.Http;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The main menu: options, profile, navigation, unlocks, reset and track updates.</summary>
public class MenuTests : GameTest
{
	MenuInicial LoadMenu()
	{
		Load("Menu");
		return Find<MenuInicial>();
	}

	[Fact]
	public void StartOnAFreshSaveWritesTheDefaultOptionsAndSelectsTheirButtons()
	{
		MenuInicial menu = LoadMenu();
		// Defaults: 3 opponents selects button index 2, difficulty 1 index 1 and camera 0 index 0.
		Assert.Equal(3, PlayerPrefs.GetInt("oponentes"));
		Assert.Equal(1, PlayerPrefs.GetInt("dificuldade"));
		Assert.Equal(0, PlayerPrefs.GetInt("camera"));
		Assert.True(menu.oponentesSelec[2].Value);
		Assert.True(menu.dificuldadeSelec[1].Value);
		Assert.True(menu.cameraSelec[0].Value);
		Assert.Equal("PLAYER", PlayerPrefs.GetString("playerName"));
	}

	[Fact]
	public void ProfileSavesChangedOptionsAndNameAndDiscardRestoresTheSavedOnes()
	{
		MenuInicial menu = LoadMenu();
		menu.panelManager.BringIn("PROFILE");
		// Opponent button 0 saves as 1, difficulty button 2 as 2 and camera button 1 as 1, as the
		// assertion below shows.
		menu.oponentesSelec[0].Value = true;
		menu.dificuldadeSelec[2].Value = true;
		menu.cameraSelec[1].Value = true;
		menu.FX.Value = 0.25f;
		menu.playerNameInput.Text = "ANA";
		// Escape from PROFILE saves every option and the name, then goes back to MENU.
		Escape();
		Assert.Equal((1, 2, 1, 0.25f, "ANA"), (PlayerPrefs.GetInt("oponentes"), PlayerPrefs.GetInt("dificuldade"), PlayerPrefs.GetInt("camera"),
			PlayerPrefs.GetFloat("volumefx"), PlayerPrefs.GetString("playerName")));
		Assert.Equal(("ANA", "ANA", "MENU"), (menu.playerName_Race.Text, MainScript.PlayerName, menu.panelManager.CurrentPanel.name));

		menu.oponentesSelec[2].Value = true;
		menu.FX.Value = 1;
		// Discard brings back the values that Escape saved, not the scene's defaults.
		menu.DiscardPrefsChange();
		Assert.True(menu.oponentesSelec[0].Value && !menu.oponentesSelec[2].Value);
		Assert.Equal(0.25f, menu.FX.Value);
	}

	[Fact]
	public void ControlTogglesTouchAndWheel()
	{
		MenuInicial menu = LoadMenu();
		menu.Control();
		Assert.Equal(("Wheel", true), (menu.botao.Text, MainScript.controle));
		menu.Control();
		Assert.Equal(("Touch", false), (menu.botao.Text, MainScript.controle));
	}

	[Fact]
	public void EscapeMovesBetweenPanelsAsTheSwitchSays()
	{
		MenuInicial menu = LoadMenu();
		// Each move starts from BringIn, so no move depends on the one before.
		var moves = new Dictionary<string, string> { ["MENU"] = "TELA SAIR", ["CREDITOS"] = "OPTIONS", ["RESETGAME"] = "PROFILE", ["CHAMPIONSHIP"] = "RACE", ["RACE"] = "MENU" };
		foreach (var move in moves)
		{
			menu.panelManager.BringIn(move.Key);
			Escape();
			Assert.Equal(move.Value, menu.panelManager.CurrentPanel.name);
		}
	}

	[Fact]
	public void AButtonSetsTheNextSceneAndGoesThroughLoading()
	{
		LoadMenu().Garage();
		// The first frame is the Loading scene with Garage queued; the next frame loads Garage.
		Host.Frame();
		Assert.Equal(("Loading", "Garage"), (Application.loadedLevelName, LoadingManager.nextLevel));
		Host.Frame();
		Assert.Equal("Garage", Application.loadedLevelName);
	}

	[Fact]
	public void QuickRaceDrawsOnlyTracksThePlacingsAllowAndNeverTheLastScene()
	{
		MenuInicial menu = LoadMenu();
		MainScript.Colocacoes[0] = 1;
		MainScript.Colocacoes[1] = 1;
		var drawn = new HashSet<string>();
		// With gold on tracks 0 and 1, only Pista00 to Pista02 can be drawn: track 0 and the track
		// after each gold. The 200 draws are random and are expected to reach all three.
		for (int i = 0; i < 200; i++) { menu.QuickRace(); drawn.Add(LoadingManager.nextLevel); }
		Assert.Equal(new[] { "Pista00", "Pista01", "Pista02" }, drawn.OrderBy(n => n));
		Assert.True(MainScript.isQuickPlay);

		for (int i = 0; i < MainScript.Colocacoes.Length; i++) MainScript.Colocacoes[i] = 1;
		drawn.Clear();
		for (int i = 0; i < 300; i++) { menu.QuickRace(); drawn.Add(LoadingManager.nextLevel); }
		// With gold everywhere, the last track, Pista15, can be drawn but PistaPlayer never is.
		Assert.DoesNotContain("PistaPlayer", drawn);
		Assert.Contains("Pista15", drawn);
	}

	[Fact]
	public void LockedCategoriesOpenTheBuyingNotificationAndStayLockedWhileUnpaidThenOpenOncePaid()
	{
		MenuInicial menu = LoadMenu();
		menu.Advanced();
		Assert.Equal("BUYING NOTIFICATION", menu.panelManager.CurrentPanel.name);
		menu.panelManager.BringIn("MENU");
		menu.Pro();
		// While unpaid, Pro stays on the buying notification after 0.2 seconds, unlocks nothing
		// and does not leave the menu.
		Host.Run(0.2f);
		Assert.Equal(("BUYING NOTIFICATION", 0, 0), (menu.panelManager.CurrentPanel.name, MainScript.UnlockedAdvancedLevel, MainScript.UnlockedProLevel));
		Assert.Equal("Menu", Application.loadedLevelName);
		// GameObject.Find sees only active objects, so the lock object present means the category
		// still shows as locked.
		Assert.True(GameObject.Find("lockAdvanced"));

		BillingService.AnswerPaidForTest(true);
		menu.Advanced();
		Host.Frame();
		// One frame after a paid Advanced, lockAdvanced is gone or inactive.
		Assert.Null(GameObject.Find("lockAdvanced"));
	}

	[Fact]
	public void GoldOnTheCategoryBeforeUnlocksAdvancedAndPro()
	{
		// Gold on the first six entries and on entry 10, with second places on 6 to 9, clears both
		// locks.
		PlayerPrefsX.SetIntArray("Colocacoes", new[] { 1, 1, 1, 1, 1, 1, 2, 2, 2, 2, 1, 0, 0, 0, 0, 0, 0 });
		MenuInicial menu = LoadMenu();
		Assert.Null(GameObject.Find("lockAdvanced"));
		Assert.Null(GameObject.Find("lockPro"));
		menu.Pro();
		Host.Frame();
		// Pro then sets categoriaAjuste to 11 and queues TrackselectionPro.
		Assert.Equal((11, "TrackselectionPro"), (MainScript.categoriaAjuste, LoadingManager.nextLevel));
	}

	[Fact]
	public void ResetKeepsCoinsAndUnlocksAndBringsBackTheDefaults()
	{
		PlayerPrefs.SetInt("grana", 500);
		PlayerPrefs.SetInt("UnlockAdvancedLevel", 1);
		PlayerPrefs.SetInt("oponentes", 1);
		PlayerPrefs.SetString("playerName", "ANA");
		LoadMenu().Reset();
		// Reset reloads Menu within 0.1 seconds, which is why MenuInicial is found again below.
		Host.Run(0.1f);
		Assert.Equal("Menu", Application.loadedLevelName);
		// Coins and the Advanced unlock survive; the opponents and the name go back to 3 and
		// PLAYER.
		Assert.Equal((500, 1, 3, "PLAYER"), (PlayerPrefs.GetInt("grana"), PlayerPrefs.GetInt("UnlockAdvancedLevel"), PlayerPrefs.GetInt("oponentes"), PlayerPrefs.GetString("playerName")));
		Assert.True(Find<MenuInicial>().oponentesSelec[2].Value);
		Assert.False(PlayerPrefs.HasKey("UnlockProLevel"));
	}

	[Fact]
	public void NewerVersionsOfDownloadedTracksAreStagedCountedAndApplied()
	{
		StartServer();
		string url = System.Environment.GetEnvironmentVariable("WWW_SERVER") + "/games/htr/user_tracks/add_track.php";
		using (var http = new HttpClient())
			foreach (string action in new[] { "0", "1" })
				http.PostAsync(url, new FormUrlEncodedContent(new Dictionary<string, string> { ["action"] = action, ["id"] = "1", ["name"] = "Hill", ["content"] = "0,1,10" })).Result.EnsureSuccessStatusCode();
		var saved = new CustomTrackInfo { TrackID = 1, TrackName = "Hill", TrackVersion = 1, IsPlayer = false };
		PlayerPrefsX.SetStringArray("pistaNomes_downloaded", new[] { "1" });
		PlayerPrefsX.SetStringArray("trackInfo_1", saved.ToStringArray());

		MenuInicial menu = LoadMenu();
		// The menu asks the server on start; Until runs frames until one update is counted.
		Until(() => menu.updateNumberLabel.Text == "1");
		Assert.Equal(2, new CustomTrackInfo(PlayerPrefsX.GetStringArray("trackInfo_1_tmp")).TrackVersion);
		// The newer version is staged under the _tmp key while the saved track keeps version 1.
		Assert.Equal(1, new CustomTrackInfo(PlayerPrefsX.GetStringArray("trackInfo_1")).TrackVersion);

		// Applying the update moves version 2 into trackInfo_1, deletes the staged key and greys
		// the label.
		menu.UpdatingCommunityTracks();
		Assert.Equal(2, new CustomTrackInfo(PlayerPrefsX.GetStringArray("trackInfo_1")).TrackVersion);
		Assert.False(PlayerPrefs.HasKey("trackInfo_1_tmp"));
		Assert.Equal((Color.gray, true), (menu.updateLabel.color, menu.updateLockedBtn.active));
	}
}
