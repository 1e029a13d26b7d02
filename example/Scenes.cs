// The scene table of the host program: it builds, by scene name, the scenes whose scripts are
// in src/, with the objects those scripts use and the data they index.
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
	public static void Register()
	{
		Host.scenes["PreMenu"] = PreMenuScene;
		Host.scenes["Loading"] = () => Script<LoadingManager>("Loading");
		Host.scenes["Menu"] = MenuScene;
		Host.scenes["Garage"] = GarageScene;
		Host.scenes["TrackselectionNovice"] = () => TrackScene(0, 6);
		Host.scenes["TrackselectionAdvanced"] = () => TrackScene(6, 5);
		Host.scenes["TrackselectionPro"] = () => TrackScene(11, 3);
		Host.scenes["TrackselectionExtra"] = () => TrackScene(14, 2);
		Host.scenes["TrackselectionPlayer"] = PlayerTracksScene;
		foreach (string race in MainScript.cenasGameplay) Host.scenes[race] = RaceScene;
	}

	/// <summary>Adds a script on its own object and fills each of its public object fields left
	/// empty: a shared component of that type, else a new object named after the field.</summary>
	public static T Script<T>(string name, params Component[] shared) where T : MonoBehaviour
	{
		T script = new GameObject(name).AddComponent<T>();
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (f.GetValue(script) is Object o && o) continue;
			Component same = shared.FirstOrDefault(f.FieldType.IsInstanceOfType);
			if (same) f.SetValue(script, same);
			else if (f.FieldType == typeof(GameObject)) f.SetValue(script, new GameObject(f.Name));
			else if (f.FieldType == typeof(Transform)) f.SetValue(script, new GameObject(f.Name).transform);
			else if (typeof(Component).IsAssignableFrom(f.FieldType)) f.SetValue(script, new GameObject(f.Name).AddComponent(f.FieldType));
		}
		return script;
	}

	static GameObject Child(Component parent, string name)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>Panels under their manager, indices from 1; the first is the initial one.</summary>
	public static void Panels(UIPanelManager manager, params string[] names)
	{
		for (int i = 0; i < names.Length; i++) Child(manager, names[i]).AddComponent<UIPanel>().index = i + 1;
		manager.initialPanel = Panel(manager, names[0]);
	}

	static UIPanel Panel(UIPanelManager manager, string name) { return manager.transform.Find(name).GetComponent<UIPanel>(); }

	static string[] Numbered(string name, int count) { return Enumerable.Range(1, count).Select(i => name + " " + i).ToArray(); }

	static UIRadioBtn[] Radios(string group, int count)
	{
		var parent = new GameObject(group);
		return Enumerable.Range(0, count).Select(i => Child(parent.transform, group + i).AddComponent<UIRadioBtn>()).ToArray();
	}

	/// <summary>Car prefabs with the script, a Rigidbody, a shadow and six wheel models.</summary>
	public static GameObject[] Cars(int count)
	{
		GameObject shadow = Host.MakePrefab(new GameObject("Sombra"));
		GameObject[] wheels = Numbered("Roda", 6).Select(n => Host.MakePrefab(new GameObject(n))).ToArray();
		return Numbered("Carro", count).Select(n =>
		{
			var car = new GameObject(n);
			acelera acc = car.AddComponent<acelera>();
			acc.sombra = shadow;
			acc.rodas = wheels;
			car.AddComponent<Rigidbody>();
			return Host.MakePrefab(car);
		}).ToArray();
	}

	/// <summary>Track pieces: each has its exit "locator1" 10 ahead, pieces 1 and 2 turning left
	/// and right; piece 10 also has "joint2".</summary>
	static GameObject[] Pieces()
	{
		return Enumerable.Range(0, 11).Select(n =>
		{
			var piece = new GameObject("peca" + n);
			GameObject exit = Child(piece.transform, "locator1");
			exit.transform.localPosition = new Vector3(0, 0, 10);
			exit.transform.localRotation = Quaternion.Euler(0, n == 1 ? -90 : n == 2 ? 90 : 0, 0);
			if (n == 10) Child(piece.transform, "joint2");
			return Host.MakePrefab(piece);
		}).ToArray();
	}

	/// <summary>The design of gameplay track n: a start, some straights, four turns and the joint.</summary>
	public static string Design(int track)
	{
		return string.Join(",", Enumerable.Repeat("0", 1 + track % 3).Concat(Enumerable.Repeat(track % 2 == 0 ? "1" : "2", 4)).Append("10"));
	}

	/// <summary>Gold, silver, bronze and no medal markers under one parent.</summary>
	static GameObject[] Coins()
	{
		var parent = new GameObject("moedas");
		return new[] { "ouro", "prata", "bronze", "nenhuma" }.Select(n => Child(parent.transform, n)).ToArray();
	}

	static void Arrows(GameObject setas)
	{
		Child(setas.transform, "next");
		Child(setas.transform, "prev");
	}

	static void PreMenuScene()
	{
		PreMenu p = Script<PreMenu>("PreMenu");
		Panels(p.panelManager, "SPLASH", "NOVIDADES", "COINS OFFER", "FEATURED OFFER", "BUYING NOTIFICATION", "FEATURED WARN", "TELA SAIR");
		p.offers = Cars(4);
	}

	static void MenuScene()
	{
		MenuInicial m = Script<MenuInicial>("MenuInicial");
		Panels(m.panelManager, "MENU", "RACE", "RECORDS", "CHAMPIONSHIP", "CUSTOM TRACKS", "OPTIONS", "CREDITOS", "PROFILE",
			"RESETGAME", "TELA SAIR", "BUYING NOTIFICATION", "UPDATE CUSTOM TRACKS");
		m.menuPane = Panel(m.panelManager, "MENU");
		m.racePane = Panel(m.panelManager, "RACE");
		m.recordsPane = Panel(m.panelManager, "RECORDS");
		m.championshipPane = Panel(m.panelManager, "CHAMPIONSHIP");
		m.customPane = Panel(m.panelManager, "CUSTOM TRACKS");
		m.oponentesSelec = Radios("oponentes", 3);
		m.cameraSelec = Radios("camera", 3);
		m.dificuldadeSelec = Radios("dificuldade", 3);
		m.carrosplayers = Cars(20);
	}

	static void GarageScene()
	{
		Garage g = Script<Garage>("Garage");
		g.gameObject.AddComponent<AudioSource>();
		Panels(g.panelManager, "GARAGE", "CARS", "CHASSIS", "ENGINES", "WHEELS", "NO MONEY", "EARNED COINS", "BUY COINS",
			"FREE COINS", "BUYING NOTIFICATION", "REDEEM");
		Panels(g.carpanel, Numbered("CAR", 20));
		Panels(g.chassipanel, Numbered("CHASSIS", 6));
		Panels(g.motorpanel, Numbered("ENGINE", 6));
		Panels(g.wheelpanel, Numbered("WHEEL", 6));
		Panels(g.Coinspanel, Numbered("COINS", 6));
		var stats = new GameObject("stats");
		foreach (UISlider bar in new[] { g.grip, g.handling, g.speed }) bar.transform.parent = stats.transform;
		g.carrosplayers = Cars(20);
		Script<RedeemCode>("RedeemCode", g.panelManager);
	}

	static void TrackScene(int first, int count)
	{
		TrackLoad t = Script<TrackLoad>("TrackLoad");
		t.pecas = Pieces();
		t.pecascolocadas = new GameObject[64];
		t.Pistas = Enumerable.Range(first, count).Select(Design).ToArray();
		t.moedas = Coins();
		Arrows(t.setas);
		t.GeraPista = true;
	}

	static void PlayerTracksScene()
	{
		PlayerTrackLoad p = Script<PlayerTrackLoad>("semente");
		p.pecas = Pieces();
		p.pecascolocadas = new GameObject[64];
		p.moedas = Coins();
		Arrows(p.setas);
		Panels(p.panelManager, "TRACKS", "MESSAGE");
		p.centro.name = "pivot";
		Child(p.centro, "camera").AddComponent<Camera>();
		p.GeraPista = true;
	}

	/// <summary>The race HUD's scene. The race itself is not here: the host stands in for it with
	/// the touch the throttle follows and with Finish.</summary>
	static void RaceScene()
	{
		HUDController hud = Script<HUDController>("HUD");
		hud.PlayerStatus.IADATA = new GameObject("IA");
		Panels(hud.manager, "TELA CORRIDA", "TELA PAUSE", "TELA PODIUM");
		var earned = new GameObject("ganhos");
		foreach (SpriteText coins in new[] { hud.moedasGanhasPosicao, hud.moedasGanhasRecord, hud.moedasGanhasTotal }) coins.transform.parent = earned.transform;
		UIRadioBtn[] cams = Radios("cam", 3);
		for (int i = 0; i < cams.Length; i++) cams[i].methodToInvoke = "ChangeCam" + i;
		var records = new GameObject("records").AddComponent<NetworkRecords>();
		records.botoes = new[] { new GameObject("recordBtn") };
		records.botoes[0].active = false;
	}

	/// <summary>The race reaches its end, as the race's timer and camera would: its best lap and
	/// place, and the camera's finish view.</summary>
	public static void Finish(float bestLap, int place)
	{
		foreach (OficialTimer timer in Object.FindObjectsOfType(typeof(OficialTimer)))
		{
			timer.BestLapTime = bestLap;
			timer.position = place;
		}
		foreach (FolowCar cam in Object.FindObjectsOfType(typeof(FolowCar))) cam.cameran = 3;
	}
}
