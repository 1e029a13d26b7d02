/*
 * Checks Record, a leaderboard row filled key by key through PopulateObject, and RecordViewer,
 * which turns a Record into a place label, three stat bars and an assembled car model. It then
 * covers a set of small MonoBehaviours, each added to a bare GameObject by Helper. Those tests
 * step the host by frames or simulated seconds so Start and Update run before the checks. One test
 * changes the screen size and sets it back to 800 by 480 at its end.
 */
using UnityEngine;
using Xunit;

/// <summary>The leaderboard row and the small scene helpers.</summary>
public class RecordAndHelperTests : GameTest
{
	/// <summary>
	/// Arguments come in key, value pairs, and each pair goes through PopulateObject in order.
	/// </summary>
	static Record Row(params string[] fields)
	{
		var r = new Record();
		for (int i = 0; i < fields.Length; i += 2) r.PopulateObject(fields[i], fields[i + 1]);
		return r;
	}

	[Fact]
	public void PopulateObjectFillsTheFieldsAndMapsCarNamesToIds()
	{
		// The car_name "indy" resolves to car id 18, and "player" "1" makes IsPlayer true.
		Record r = Row("name", "ANA", "best_lap", "1:02.03", "position", "2", "car_name", "indy", "player", "1", "tire_id", "3");
		Assert.Equal(("ANA", "1:02.03", "2", 18, true, 3), (r.GetName(), r.GetScore(), r.GetPosition(), r.GetCarId(), r.IsPlayer(), r.GetTireId()));
		// An unknown car name and a car_id of 30 both give 12.
		Assert.Equal(12, Row("car_name", "unknown").GetCarId());
		Assert.Equal(12, Row("car_id", "30").GetCarId());
		Assert.False(Row("player", "2").IsPlayer());
		Record car = Row("car_id", "1");
		// Each getter is called twice to check that a second call returns the same resource names.
		Assert.Equal("icones carros/icone trotter", car.GetCarIconeGameObject().name);
		Assert.Equal("cars/Model/luxeMODEL", car.GetCarGameObject().name);
		Assert.Equal("icones carros/icone trotter", car.GetCarIconeGameObject().name);
		Assert.Equal("cars/Model/luxeMODEL", car.GetCarGameObject().name);
	}

	[Fact]
	public void RecordViewerShowsThePlaceTheCarsStatsAndTheCarWithItsWheels()
	{
		RecordViewer viewer = Scenes.Script<RecordViewer>("viewer");
		viewer.listaDeCarros = Scenes.Cars(20);
		// The English suffix rules: 11, 12 and 13 take "th" even though they end in 1, 2 and 3,
		// while 21 takes "st".
		foreach (var (position, text) in new[] { ("1", "1st"), ("2", "2nd"), ("3", "3rd"), ("4", "4th"), ("11", "11th"), ("12", "12th"), ("13", "13th"), ("21", "21st") })
		{
			viewer.UpdateRecordInfo(Row("position", position, "car_id", "19"));
			Assert.Equal(text + " PLACE", viewer.pos.Text);
		}
		Assert.Equal((1f, 0.95f, 0.8f), (viewer.speed.Value, viewer.handling.Value, viewer.grip.Value));
		Host.Frame();
		// Car 5 with part ids set. The viewer spawns "Carro 6", one above car_id, under
		// pontoDoCarro, and adds the wheel "Roda 4", one above tire_id 3.
		viewer.UpdateRecordInfo(Row("position", "5", "car_id", "5", "chassi_id", "1", "engine_id", "2", "tire_id", "3"));
		Host.Frame();
		// With these parts the speed bar reads 3.5 / 14 + 0.1, about 0.35, checked to four places.
		Assert.Equal(3.5f / 14 + 0.1f, viewer.speed.Value, 4);
		// Earlier updates left only one shadow, so each update replaces the previous one.
		Assert.Single(Host.SceneObjects(), g => g.name == "Sombra(Clone)");
		Assert.Equal("Carro 6(Clone)", viewer.carroMontado.name);
		Assert.Equal(viewer.pontoDoCarro.transform, viewer.carroMontado.transform.parent);
		Assert.NotNull(viewer.carroMontado.transform.Find("Roda 4(Clone)"));
		// back returns true, and after one frame the car and the shadow are gone.
		Assert.True(viewer.back());
		Host.Frame();
		Assert.Null(GameObject.Find("Carro 6(Clone)"));
		Assert.Null(GameObject.Find("Sombra(Clone)"));
	}

	/// <summary>
	/// Adds T to a new GameObject named after the type.
	/// </summary>
	static T Helper<T>() where T : MonoBehaviour { return new GameObject(typeof(T).Name).AddComponent<T>(); }

	[Fact]
	public void SetStartPosPlacesTheObjectLocallyOrGloballyThenStops()
	{
		var parent = new GameObject("parent");
		parent.transform.position = new Vector3(1, 0, 0);
		SetStartPos local = Helper<SetStartPos>(), global = Helper<SetStartPos>();
		local.transform.parent = global.transform.parent = parent.transform;
		local.startPos = global.startPos = new Vector3(0, 2, 0);
		global.isGlobal = true;
		Host.Frame();
		// The parent sits at x = 1. The local one ends at world (1, 2), the global one at x 0, and
		// after one frame the component has disabled itself.
		Assert.Equal((1f, 2f, 0f, false), (local.transform.position.x, local.transform.position.y, global.transform.position.x, local.enabled));
	}

	[Fact]
	public void FakeChildCopiesItsParentsPositionAtStartAndWhenAskedEachFrame()
	{
		fakeChild child = Helper<fakeChild>();
		child.pai = new GameObject("pai").transform;
		child.filho = new GameObject("filho").transform;
		child.pai.position = new Vector3(3, 0, 0);
		Host.Frame();
		Assert.Equal(3f, child.filho.position.x);
		child.pai.position = new Vector3(5, 0, 0);
		Host.Frame();
		// Without Atualizar the child keeps the position copied at start and does not follow the
		// parent.
		Assert.Equal(3f, child.filho.position.x);
		child.Atualizar = true;
		Host.Frame();
		Assert.Equal(5f, child.filho.position.x);
	}

	[Fact]
	public void MusicaVolumeAppliesTheSavedVolumeAndTurnsTheMusicOnAfterItsTime()
	{
		PlayerPrefs.SetFloat("volumemusic", 0.3f);
		musicavolume music = Helper<musicavolume>();
		AudioSource audio = music.gameObject.AddComponent<AudioSource>();
		audio.enabled = false;
		Host.Run(0.9f);
		// The saved volume 0.3 applies before 0.9 s. The source is enabled only after 0.9 s and no
		// later than 1.1 s.
		Assert.Equal((0.3f, false), (audio.volume, audio.enabled));
		Host.Run(0.2f);
		Assert.True(audio.enabled);
	}

	[Fact]
	public void SpinTurnsAroundYFromItsStartAndRestsAtTheEndAngle()
	{
		Spin spin = Helper<Spin>();
		spin.transform.rotation = Quaternion.Euler(0, 30, 0);
		spin.vel = 1;
		spin.temp = 2;
		Host.Run(0.5f);
		// At vel 1 the turn runs 180 degrees a second, so 0.5 s takes it from 30 to 120.
		Assert.Equal(30 + 180 * 0.5f, spin.transform.rotation.eulerAngles.y, 0);
		Host.Run(1);
		// After 1.5 s in all it holds at 210, 180 degrees past the start.
		Assert.Equal(210, spin.transform.rotation.eulerAngles.y, 1);
	}

	[Fact]
	public void PosicionaTampaEditorPlacesXByTheScreenRatio()
	{
		// Ratios 4:3, 3:2 and 16:9 give -18, -19.5 and -22; at 4:1 x stays at its preset 7.
		foreach (var (width, height, x) in new[] { (800, 600, -18f), (960, 640, -19.5f), (1280, 720, -22f), (2400, 600, 7f) })
		{
			Screen.width = width;
			Screen.height = height;
			PosicionaTampaEditor tampa = Helper<PosicionaTampaEditor>();
			tampa.transform.localPosition = new Vector3(7, 0, 0);
			Host.Frame();
			Assert.Equal(x, tampa.transform.localPosition.x);
		}
		// Sets the screen size back so later tests are not affected.
		Screen.width = 800;
		Screen.height = 480;
	}

	[Fact]
	public void SetasSelecaoHidesTheArrowAtEachEnd()
	{
		SetasSelecao setas = Scenes.Script<SetasSelecao>("setas");
		Scenes.Panels(setas.panelManager, "1", "2", "3");
		Host.Frame();
		// On the first of three panels only the next arrow shows, on the last only the previous
		// one, and in the middle both show.
		Assert.Equal((true, false), (setas.arrowNext.active, setas.arrowPrev.active));
		setas.panelManager.BringIn("3");
		Host.Frame();
		Assert.Equal((false, true), (setas.arrowNext.active, setas.arrowPrev.active));
		setas.panelManager.BringIn("2");
		Host.Frame();
		Assert.Equal((true, true), (setas.arrowNext.active, setas.arrowPrev.active));
	}

	[Fact]
	public void TrocaCoisadaMakesEveryButtonFireOnPressOnce()
	{
		TRocaCoisadaEZgui troca = Helper<TRocaCoisadaEZgui>();
		UIButton button = Helper<UIButton>(), change = Helper<UIBtnChangePanel>();
		Host.Frame();
		Assert.Equal(POINTER_INFO.INPUT_EVENT.TAP, button.whenToInvoke);
		troca.Executaae = true;
		Host.Frame();
		// Buttons start on TAP. Setting Executaae switches every button, UIBtnChangePanel
		// included, to PRESS on the next frame and clears the flag.
		Assert.Equal((POINTER_INFO.INPUT_EVENT.PRESS, POINTER_INFO.INPUT_EVENT.PRESS, false), (button.whenToInvoke, change.whenToInvoke, troca.Executaae));
	}
}
