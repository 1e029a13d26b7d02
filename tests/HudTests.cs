/*
 * Plays the HUD of race scenes: the throttle driven by the mouse, the pause and camera buttons,
 * and what happens when a race ends. Finish loads a scene, has the host's scene table end the race
 * with a given best lap and placing, and runs a frame so the end screen is built. The tests then
 * read the saved arrays, the coin balance and the shown panel. Static flags in MainScript,
 * TrackEditor and PistaPlayerEd are set before Finish so the race's end sees them, and the base
 * class restores them before the next test.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The race HUD, on the host's race scenes.</summary>
public class HudTests : GameTest
{
	/// <summary>
	/// Looked up on each use, so after a second Finish it gives the new scene's HUD.
	/// </summary>
	static HUDController hud { get { return Find<HUDController>(); } }

	static void Finish(string scene, float bestLap, int position)
	{
		Load(scene);
		Scenes.Finish(bestLap, position);
		Host.Frame();
	}

	[Fact]
	public void ThrottlePauseAndCameraFollowTheControls()
	{
		MainScript.cameraSec = 2;
		Load("Pista05");
		// cameraSec 2 selects the third radio button, cam2, and only that one.
		Assert.Equal(new[] { false, false, true }, Enumerable.Range(0, 3).Select(i => Named("cam" + i).GetComponent<UIRadioBtn>().Value));
		Host.mouseButton = true;
		// Holding the mouse at this height gives a throttle of 0.5, which the car takes as 500.
		Host.mousePosition = new Vector3(0, Screen.height / 1.8f / 2, 0);
		Host.Frame();
		Assert.Equal(0.5f, hud.acelerador.Value, 4);
		Assert.Equal(500f, hud.Playercar.playeracell, 1);
		Host.mouseButton = false;
		Host.Frame();
		// Once released, the throttle drops by one Host.step per frame and reaches 0 within a
		// second.
		Assert.Equal(0.5f - Host.step, hud.acelerador.Value, 4);
		Host.Run(1);
		Assert.Equal(0f, hud.acelerador.Value);

		Escape();
		Host.Frame();
		// Pause stops time, shows TELA PAUSE and disables the throttle knob; UnPause gives a time
		// scale of 6 and a normal knob.
		Assert.Equal((0f, "TELA PAUSE", UIButton.CONTROL_STATE.DISABLED), (Time.timeScale, hud.manager.CurrentPanel.name, hud.acelerador.GetKnob().controlState));
		Press(hud, "UnPause");
		Host.Frame();
		Assert.Equal((6f, UIButton.CONTROL_STATE.NORMAL), (Time.timeScale, hud.acelerador.GetKnob().controlState));
		Press(hud, "ChangeCam1");
		Assert.Equal(1, PlayerPrefs.GetInt("camera"));
	}

	[Fact]
	public void AtTheFinishBestLapPlacingAndCoinsAreSavedAndGoldShowsNext()
	{
		Finish("Pista05", 65.5f, 1);
		// Pista05's results go to index 5 of the saved arrays.
		Assert.Equal((65.5f, 1), (PlayerPrefsX.GetFloatArray("MelhoresTempos")[5], PlayerPrefsX.GetIntArray("Colocacoes")[5]));
		Assert.Equal((600u, 600, "600"), (MainScript.getGrana(), PlayerPrefs.GetInt("grana"), hud.moedasGanhasTotal.Text));
		// 65.5 seconds shows as 1:05.50, and the record button is active.
		Assert.Equal(("TELA PODIUM", "1:05.50", true), (hud.manager.CurrentPanel.name, NetworkRecords.bestLap, Named("recordBtn").active));
		Assert.True(hud.next.active && hud.record.active);
		Press(hud, "Next");
		Assert.Equal("Pista06", LoadingManager.nextLevel);
	}

	[Fact]
	public void NextStaysHiddenOnTheCityWithAnOldGoldAndOnTheLastTrack()
	{
		// An old gold with a better time, 60 against 70, earns no coins, hides the coins panel and
		// keeps Next hidden.
		MainScript.Colocacoes[13] = 1;
		MainScript.MelhoresTempos[13] = 60;
		Finish("Pista13", 70, 1);
		Assert.False(hud.next.active);
		Assert.False(hud.moedasGanhasTotal.transform.parent.gameObject.active);
		Assert.Equal(0u, MainScript.getGrana());
		// Pista15 keeps Next hidden even with a new gold.
		Finish("Pista15", 70, 1);
		Assert.False(hud.next.active);
	}

	[Fact]
	public void QuickPlayLeavesAtOnce()
	{
		MainScript.isQuickPlay = true;
		// In quick play the race end goes straight to Loading with Menu next and pays nothing.
		Finish("Pista05", 65.5f, 1);
		Assert.Equal(("Menu", "Loading", 0u), (LoadingManager.nextLevel, Application.loadedLevelName, MainScript.getGrana()));
	}

	[Fact]
	public void ACustomTracksBestLapIsSavedUnderItsNameOrItsId()
	{
		MainScript.isCustomTrack = true;
		TrackEditor.Pistanome = "Mine";
		PistaPlayerEd.customTrackInfo = new CustomTrackInfo { TrackName = "Mine" };
		// A player's own track saves its best lap under its name and pays no coins.
		Finish("PistaPlayer", 50, 2);
		Assert.Equal(50f, new CustomTrackInfo(PlayerPrefsX.GetStringArray("Mine_trackInfo")).BestLap);
		Assert.Equal(0u, MainScript.getGrana());

		PistaPlayerEd.customTrackInfo = new CustomTrackInfo { TrackID = 7, IsPlayer = false };
		// A downloaded track saves under its ID, here trackInfo_7, and pays 150 coins for second
		// place, with no Next.
		Finish("PistaPlayer", 40, 2);
		Assert.Equal(40f, new CustomTrackInfo(PlayerPrefsX.GetStringArray("trackInfo_7")).BestLap);
		Assert.Equal((150u, false), (MainScript.getGrana(), hud.next.active));
		Press(hud, "Quit");
		Assert.Equal("TrackselectionDownloaded", LoadingManager.nextLevel);
	}
}
