/*
 * Loads the track selection scenes with MainScript progress or PlayerPrefs seeded first. It
 * presses TrackLoad or PlayerTrackLoad handlers and checks which named objects are active, the
 * unlock arrays and the built preview pieces. It also checks the static fields each button leaves
 * for the next scene. LoadCategory sets MainScript.categoriaAjuste before loading, and
 * LoadPlayerTracks saves three player tracks in two save formats. Whether StartServer was called
 * decides how the share tests end.
 */
using UnityEngine;
using Xunit;

/// <summary>The category track selection screens and the player's own tracks.</summary>
public class TrackSelectionTests : GameTest
{
	static TrackLoad LoadCategory(string scene, int categoria)
	{
		MainScript.categoriaAjuste = categoria;
		Load(scene);
		return Find<TrackLoad>();
	}

	/// <summary>
	/// Reads the active flag of the scene object found by that name.
	/// </summary>
	static bool Shown(string name) { return Named(name).active; }

	[Fact]
	public void NoviceShowsMedalsBestTimesLocksAndArrowsPerTrack()
	{
		MainScript.Colocacoes[0] = 2;
		MainScript.MelhoresTempos[0] = 83.456f;
		TrackLoad t = LoadCategory("TrackselectionNovice", 0);
		// Place 2 on track 0 shows silver, and 83.456 s shows as 1:23.45, with the last digit
		// dropped rather than rounded.
		Assert.Equal("1:23.45", t.bestTime.Text);
		Assert.True(Shown("prata") && !Shown("ouro") && Shown("botaoRace") && !Shown("lockedText"));
		Assert.True(Shown("next") && !Shown("prev"));

		Press(t, "next");
		// The second novice track has no medal and is locked, so race is hidden and the locked
		// text shows.
		Assert.True(!Shown("prata") && Shown("nenhuma") && !Shown("botaoRace") && Shown("lockedText") && Shown("prev"));
		for (int i = 0; i < 5; i++) Press(t, "next");
		// Five more presses reach index 5, the last novice track, where the next arrow hides.
		Assert.Equal(5, TrackLoad.numerodapista);
		Assert.False(Shown("next"));
	}

	[Fact]
	public void GoldsAndBoughtUnlocksOpenAdvancedTracksAndExtraIsAllOpen()
	{
		MainScript.Colocacoes[5] = 1;
		TrackLoad t = LoadCategory("TrackselectionAdvanced", 6);
		// Place 1 at index 5 opens only the first advanced track.
		Assert.Equal(new[] { true, false, false, false, false }, t.pistaDesbloqueada);
		MainScript.UnlockedAdvancedLevel = 1;
		MainScript.Colocacoes[5] = 0;
		// A bought UnlockedAdvancedLevel of 1 opens all five, even with that place cleared.
		Assert.Equal(new[] { true, true, true, true, true }, LoadCategory("TrackselectionAdvanced", 6).pistaDesbloqueada);
		Assert.Equal(new[] { false, false, false }, LoadCategory("TrackselectionPro", 11).pistaDesbloqueada);
		// No Pro progress is seeded, so all three Pro tracks are locked; the two Extra tracks are
		// always open.
		Assert.Equal(new[] { true, true }, LoadCategory("TrackselectionExtra", 14).pistaDesbloqueada);
	}

	[Fact]
	public void ThePreviewChainsEachPieceAtTheLastOnesExitAndCentresThePivot()
	{
		TrackLoad t = LoadCategory("TrackselectionNovice", 0);
		Press(t, "next");
		Host.Frame();
		int[] design = PlayerPrefsX.ConvertStringtoIntArray(Scenes.Design(1));
		Assert.Equal(design, t.pistavec);
		Assert.Equal(design.Length, t.Paidetodos.transform.childCount);
		float minX = 0, maxX = 0, minZ = 0, maxZ = 0;
		for (int i = 0; i < design.Length; i++)
		{
			Vector3 p = t.pecascolocadas[i].transform.position;
			minX = System.Math.Min(minX, p.x); maxX = System.Math.Max(maxX, p.x); minZ = System.Math.Min(minZ, p.z); maxZ = System.Math.Max(maxZ, p.z);
			if (i == 0) continue;
			Vector3 exit = t.pecascolocadas[i - 1].transform.Find("locator1").position;
			// Each piece after the first sits at the world x and z of the previous piece's
			// locator1 child.
			Assert.Equal((exit.x, exit.z), (p.x, p.z));
		}
		// The min and max start at 0, so the origin counts, and centro sits midway between the x
		// and z extremes.
		Assert.Equal(((minX + maxX) / 2, (minZ + maxZ) / 2), (t.centro.position.x, t.centro.position.z));
		Assert.NotEqual(minX, maxX);

		PlayerPrefsX.SetIntArray(t.Pistanome, new[] { 0, 0, 10 });
		// CarregaPista rebuilds from the int array saved under Pistanome and replaces the old
		// pieces with three new ones.
		t.CarregaPista = true;
		Host.Frame();
		Assert.Equal(new[] { 0, 0, 10 }, t.pistavec);
		Assert.Equal(3, t.Paidetodos.transform.childCount);
	}

	[Fact]
	public void RunViewRecordsAndBackSetTheHandOffs()
	{
		MainScript.Colocacoes[5] = 1;
		MainScript.MelhoresTempos[7] = 83.456f;
		TrackLoad t = LoadCategory("TrackselectionAdvanced", 6);
		Press(t, "next");
		Host.Frame();
		Press(t, "ViewRecords");
		// ViewRecords hands the records scene the track name with a null best lap and queues
		// Records.
		Assert.Equal(("Pista07", null, "Records"), (NetworkRecordsView.trackName, NetworkRecordsView.bestLap, LoadingManager.nextLevel));
		Host.Frame();
		t = LoadCategory("TrackselectionAdvanced", 6);
		// Reloading returns to the same advanced track, which is still locked.
		Assert.True(!Shown("botaoRace") && Shown("lockedText") && Shown("prev"));
		Assert.Equal("1:23.45", t.bestTime.Text);
		Press(t, "run");
		// run queues Pista07 and resets numerodapista to 0.
		Assert.Equal(("Pista07", 0), (LoadingManager.nextLevel, TrackLoad.numerodapista));
		Escape();
		Host.Run(0.2f);
		Assert.Equal("Menu", Application.loadedLevelName);
		// Escape goes back to Menu on the CHAMPIONSHIP panel.
		Assert.Equal("CHAMPIONSHIP", Find<MenuInicial>().panelManager.CurrentPanel.name);
	}

	static PlayerTrackLoad LoadPlayerTracks()
	{
		// "Old" uses the older _track and _record keys, while "New" and "Open" are CustomTrackInfo
		// string arrays; "Open" is left unclosed.
		PlayerPrefsX.SetStringArray("pistaNomes", new[] { "Old", "New", "Open" });
		PlayerPrefsX.SetIntArray("Old_track", new[] { 0, 1, 10 });
		PlayerPrefs.SetFloat("Old_record", 61.5f);
		PlayerPrefsX.SetStringArray("New_trackInfo", new CustomTrackInfo { TrackName = "New", TrackDesign = "0,2,2,10", IsClosed = true }.ToStringArray());
		PlayerPrefsX.SetStringArray("Open_trackInfo", new CustomTrackInfo { TrackName = "Open", TrackDesign = "0,1" }.ToStringArray());
		Load("TrackselectionPlayer");
		return Find<PlayerTrackLoad>();
	}

	[Fact]
	public void PlayerTracksListClosedOnesNewestFirstMigrateOldSavesAndEndWithCreate()
	{
		PlayerTrackLoad p = LoadPlayerTracks();
		// Only closed tracks are listed, the later saved name first, with EMPTY at the end for
		// creating a track.
		Assert.Equal(new[] { "New", "Old", "EMPTY" }, p.Pistas.ConvertAll(c => c.TrackName));
		// Old saves are migrated: the legacy keys are deleted and a _trackInfo entry holds the
		// design, best lap and IsClosed true.
		Assert.False(PlayerPrefs.HasKey("Old_track") || PlayerPrefs.HasKey("Old_record"));
		var migrated = new CustomTrackInfo(PlayerPrefsX.GetStringArray("Old_trackInfo"));
		Assert.Equal(("0,1,10", 61.5f, true), (migrated.TrackDesign, migrated.BestLap, migrated.IsClosed));
		// The first listed track, "New", has four pieces, so the preview holds four children.
		Assert.Equal(4, p.Paidetodos.transform.childCount);

		Press(p, "next");
		// A saved 61.5 s shows as 1:01.50.
		Assert.Equal(("Old", "1:01.50"), (p.Titulo.Text, p.bestTime.Text));
		Press(p, "next");
		// The EMPTY entry offers only create, and there is no next arrow after it.
		Assert.True(Shown("botaoCreate") && Shown("emptyText") && !Shown("botaoRace") && !Shown("botaoEdit") && !Shown("next"));
		Press(p, "prev");
		Host.Frame();
		Press(p, "Edit");
		Assert.Equal(("Old", "TrackselectionPlayer", "Editor"), (TrackEditor.Pistanome, TrackEditor.GoBackScene, LoadingManager.nextLevel));
		Press(p, "run");
		Assert.Equal(new[] { 0, 1, 10 }, PistaPlayerEd.pistaPlayerVec);
		Assert.Equal(("Old", true, "PistaPlayer"), (PistaPlayerEd.customTrackInfo.TrackName, MainScript.isCustomTrack, LoadingManager.nextLevel));
		Press(p, "Create");
		// Create clears the editor's track name and info, so the editor opens blank.
		Assert.Equal((null, null, "Editor"), (TrackEditor.Pistanome, TrackEditor.PistaInfo, LoadingManager.nextLevel));
	}

	[Fact]
	public void APieceWithoutAPrefabIsSkippedAndAnEmptyRecordsListStartsWithNoTrack()
	{
		PlayerPrefsX.SetStringArray("pistaNomes", new[] { "Gap" });
		PlayerPrefsX.SetStringArray("Gap_trackInfo", new CustomTrackInfo { TrackName = "Gap", TrackDesign = "0,3,1,10", IsClosed = true }.ToStringArray());
		Host.LoadNow("TrackselectionPlayer");
		PlayerTrackLoad p = Find<PlayerTrackLoad>();
		// Prefab 3 is cleared before the frame that builds the preview, so the four-piece design
		// yields three children.
		p.pecas[3] = null;
		Host.Frame();
		Assert.Equal(3, p.Paidetodos.transform.childCount);

		var errors = new System.IO.StringWriter();
		System.IO.TextWriter stderr = System.Console.Error;
		// Standard error is captured, then set back before the assert so a failing check does not
		// leave it redirected.
		System.Console.SetError(errors);
		PlayerPrefs.DeleteAll();
		Host.LoadNow("TrackselectionPlayer");
		// With no saved tracks and no coin objects, 0.1 s of updates must write no error output.
		Find<PlayerTrackLoad>().moedas = new GameObject[0];
		Host.Run(0.1f);
		System.Console.SetError(stderr);
		Assert.Equal("", errors.ToString());
		Assert.False(Shown("next"));
	}

	[Fact]
	public void ShareSendsTheTrackSavesItsIdAndThenOpensItsDetails()
	{
		StartServer();
		PlayerTrackLoad p = LoadPlayerTracks();
		Press(p, "Share");
		Assert.Equal("MESSAGE", p.panelManager.CurrentPanel.name);
		Assert.False(p.BotaoOK.active);
		// The OK button stays hidden until the share answer arrives.
		Until(() => p.BotaoOK.active);
		Assert.Equal("CONGRATULATIONS! YOUR TRACK IS NOW SHARED!", p.MessageRequest.Text);
		var saved = new CustomTrackInfo(PlayerPrefsX.GetStringArray("New_trackInfo"));
		// The saved info now holds the server's id and version and is marked shared, and the share
		// button moves to state 1.
		Assert.Equal((1, 1, true, 1), (saved.TrackID, saved.TrackVersion, saved.IsShared, p.shareBtn.StateNum));

		Press(p, "Share");
		// Pressing Share on a shared track opens its details in the shared tracks scene instead of
		// sending it again.
		Assert.Equal((true, true, 1, "SelectionPistasPlayers"), (PistasPlayers.DetailsPista, PistasPlayers.detailplayer, DownloadedTrackLoad.PistaAtualID, LoadingManager.nextLevel));
	}

	[Fact]
	public void AFailedShareShowsTheError()
	{
		PlayerTrackLoad p = LoadPlayerTracks();
		Press(p, "Share");
		Host.Frame();
		// Without a server, one frame is enough for the error text and the OK button, and the
		// track is not marked shared.
		Assert.Equal("AN ERROR OCCURRED WHILE CONNECTING. PLEASE TRY AGAIN LATER.", p.MessageRequest.Text);
		Assert.True(p.BotaoOK.active);
		Assert.False(new CustomTrackInfo(PlayerPrefsX.GetStringArray("New_trackInfo")).IsShared);
	}
}
