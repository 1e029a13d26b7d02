using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's shared static state: coins, options, progress and the saved garage, read and written by
/// every screen.
/// </summary>
public class MainScript {

	private static uint grana = 0;
	
	public static float volumefx = 1;
	public static float volumemusic = 1;
	public static int oponentes = 3;
	public static int dificuldade = 1;
	public static int cameraSec = 0;
	public static bool controle = false;
	public static int categoriaAjuste = 0;
	public static bool isQuickPlay = false;
	public static bool isCustomTrack = false;
	
	public static string PlayerCountryCode = null;
	public static string PlayerUserName = null;
	public static string PlayerName = null;
	
	public static int UnlockedAdvancedLevel = 0;
	public static int UnlockedProLevel = 0;
	
	// Categories start at 0 Novice, 6 Advanced, 11 Pro and 14 Extra; 13 is the city. The last entry
	// is the custom track scene.
	public static string[] cenasGameplay = new string[]{"Pista00", "Pista01", "Pista02", "Pista03", "Pista04", "Pista05",
		"Pista06", "Pista07", "Pista08", "Pista09", "Pista10", "Pista11", "Pista12", "Pista13", "Pista14", "Pista15", "PistaPlayer"};
	public static int[] Colocacoes = new int[17];
	public static float[] MelhoresTempos = new float[17];
	
	// Cars 0 to 19: special car n is 15 + n (16 to 19), as PreMenu reads specialCarsStartIndex +
	// offer id; 25 flags.
	public static bool[] Carenagem = new bool[25];
	public static bool[] Chassi = new bool[6];
	public static bool[] Motor = new bool[6];
	public static bool[] Roda = new bool[6];
	// [0] car, [1] chassis, [4] wheels, [5] and [6] grip, [7] energy 0-100, [8] engine.
	public static int[] Equipamentos = new int[9];
	
	public static string loading = "Loading";
	public static string PLATFORM = "Android";
	public static string STORE = "GooglePlay";
	public static string VERSION = "100";
	
	public static string TJC_COMPLETE_A_RACE_IN_HTR_HIGH_TECH_RACING = "complete_a_race";
	
	// In the icon order of Record.GetCarIconeGameObject.
	public static string[] nomesCarrosBD = new string[]{"orient", "trotter", "luxe", "snake", "speedX", "stealth", "daytona",
		"champion", "formula", "rita", "fort", "lee", "maranello", "speedster", "bugger", "greaser", "cabriolet_f", "cabriolet", "indy", "wing"};
	
	private static float featuredBannerTime = -1;
	
	public static void setGrana(uint value) { grana = value; }
	public static uint getGrana() { return grana; }
	public static void addToGrana(uint value) { grana += value; }
	public static void subFromGrana(uint value) { grana -= value; }
	
	public static int getIndex(string scene) {
		return System.Array.IndexOf(cenasGameplay, scene);
	}
	
	public static string getNext(string scene) {
		return cenasGameplay[getIndex(scene) + 1];
	}
	
	/// <summary>
	/// Bought, or gold on the last Novice track, as TrackLoad opens the category's first track.
	/// </summary>
	public static bool IsAdvancedLevelUnLocked() {
		return UnlockedAdvancedLevel == 1 || Colocacoes[5] == 1;
	}
	
	public static bool IsProLevelUnLocked() {
		return UnlockedProLevel == 1 || Colocacoes[10] == 1;
	}
	
	/// <summary>
	/// 300, 200 and 100 coins for the podium, scaled by difficulty as the record bonus 100/150/250 is.
	/// </summary>
	public static int CoinsEarned(int position, int dificuldade) {
		if(position < 1 || position > 3) return 0;
		float[] escala = new float[]{1f, 1.5f, 2.5f};
		return (int)((4 - position) * 100 * escala[dificuldade]);
	}
	
	/// <summary>
	/// True on the first call, then again only once 300 seconds of game time have passed.
	/// </summary>
	public static bool CanShowFeaturedBanner() {
		if(featuredBannerTime >= 0 && Time.time - featuredBannerTime < 300) return false;
		featuredBannerTime = Time.time;
		return true;
	}
	
	public static string GetPlayerStateAsJSON() {
		Dictionary<string, object> state = new Dictionary<string, object>();
		state["grana"] = grana;
		state["Equipamentos"] = Equipamentos;
		state["Carenagem"] = Carenagem;
		state["Chassi"] = Chassi;
		state["Motor"] = Motor;
		state["Roda"] = Roda;
		return System.Text.Json.JsonSerializer.Serialize(state);
	}
}
