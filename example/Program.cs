// The host program: starts the game at its startup screen, runs frames in real time and reads
// typed commands (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;

/// <summary>
/// Drives the game from standard input, one typed command at a time, and after each command prints
/// what changed on screen.
/// </summary>
public static class Program
{
	/// <summary>
	/// Scenes are registered, PreMenu is loaded and one second of frames runs before the first
	/// report. That report compares against an empty dictionary, so every entry is printed. The
	/// loop stops on "quit", on end of input or when Host.quit is set; blank lines and lines
	/// starting with "#" are skipped.
	/// </summary>
	public static void Main()
	{
		Scenes.Register();
		Host.LoadNow("PreMenu");
		Run(1);
		Report(new Dictionary<string, string>());
		string line;
		while (!Host.quit && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line == "quit") break;
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			// The snapshot is taken before the command so the report after the half second of
			// frames shows only what the command changed.
			Dictionary<string, string> before = Snapshot();
			Command(line);
			Run(0.5f);
			Report(before);
		}
	}

	/// <summary>Frames paced in real time, so replies from the server come in as they would.</summary>
	static void Run(float seconds)
	{
		// The frame count is seconds divided by Host.step; for example, a step of 0.02 makes "wait
		// 1" run about 50 frames.
		for (float t = 0; t < seconds && !Host.quit; t += Host.step)
		{
			Host.Frame();
			Thread.Sleep((int)(Host.step * 1000));
		}
	}

	static void Command(string line)
	{
		// The limit of 3 keeps the third part whole, so "set name some text" gives the value "some
		// text". rest is everything after the first space, for one-argument commands such as "wait
		// 2".
		string[] words = line.Split(' ', 3);
		string rest = line.Contains(' ') ? line.Substring(line.IndexOf(' ') + 1) : "";
		switch (words[0])
		{
			case "escape": Host.PressKey(KeyCode.Escape); break;
			case "wait": Run(float.Parse(rest, CultureInfo.InvariantCulture)); break;
			case "show":
				// Each manager that has a child of that name brings it in; a name no manager holds
				// does nothing.
				foreach (UIPanelManager m in UnityEngine.Object.FindObjectsOfType(typeof(UIPanelManager)))
					if (m.transform.Find(rest) != null) m.BringIn(rest);
				break;
			case "set": Set(words[1], words.Length > 2 ? words[2] : ""); break;
			case "touch":
				// The touch stays held at that height until "release".
				Host.mouseButton = true;
				Host.mousePosition = new Vector3(0, float.Parse(rest, CultureInfo.InvariantCulture), 0);
				break;
			case "release": Host.mouseButton = false; break;
			// Takes the best lap and then the place, for example "finish 83.5 1".
			case "finish": Scenes.Finish(float.Parse(words[1], CultureInfo.InvariantCulture), int.Parse(words[2])); break;
			case "print":
				foreach (var pair in Snapshot()) Console.WriteLine("  " + pair.Key + ": " + pair.Value);
				string prefs = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.json";
				Console.WriteLine("  saves: " + (File.Exists(prefs) ? File.ReadAllText(prefs) : "none"));
				break;
			default:
				// Any other word is a method name sent to every scene object, so each script that
				// has that method runs it.
				foreach (GameObject g in Host.SceneObjects()) g.SendMessage(words[0]);
				break;
		}
	}

	/// <summary>set on a slider, radio button, button (its state) or text field, by object name.</summary>
	static void Set(string control, string value)
	{
		// Uses the first object with that name. Every control component found on it is set. A
		// slider needs a number, a button needs a CONTROL_STATE name in any case, and a radio
		// button is on for any value but "off".
		GameObject g = Host.SceneObjects().FirstOrDefault(o => o.name == control);
		if (g == null) { Console.WriteLine("no control " + control); return; }
		if (g.GetComponent<UISlider>()) g.GetComponent<UISlider>().Value = float.Parse(value, CultureInfo.InvariantCulture);
		if (g.GetComponent<UIRadioBtn>()) g.GetComponent<UIRadioBtn>().Value = value != "off";
		if (g.GetComponent<UIButton>()) g.GetComponent<UIButton>().SetControlState(Enum.Parse<UIButton.CONTROL_STATE>(value, true));
		if (g.GetComponent<UITextField>()) g.GetComponent<UITextField>().Text = value;
	}

	/// <summary>
	/// These objects are reported as "yes" or "no" even when they are inactive.
	/// </summary>
	static readonly string[] shown = { "botaoRace", "lockedText", "next", "prev", "ouro", "prata", "bronze", "botaoEdit", "botaoCreate", "lockAdvanced", "lockPro" };

	/// <summary>The current panels, the texts, sliders and buttons shown, the preview and the coins.</summary>
	static Dictionary<string, string> Snapshot()
	{
		var state = new Dictionary<string, string>();
		// Panels, texts and sliders are read only from active objects, and line breaks in texts
		// become spaces so each entry fits on one line.
		foreach (GameObject g in Host.SceneObjects().Where(o => o.active))
		{
			if (g.GetComponent<UIPanelManager>() && g.GetComponent<UIPanelManager>().CurrentPanel)
				state["panel " + g.name] = g.GetComponent<UIPanelManager>().CurrentPanel.name;
			if (g.GetComponent<SpriteText>()) state["text " + g.name] = g.GetComponent<SpriteText>().Text.Replace("\n", " ");
			if (g.GetComponent<UISlider>()) state["slider " + g.name] = g.GetComponent<UISlider>().Value.ToString("0.00", CultureInfo.InvariantCulture);
		}
		foreach (GameObject g in Host.SceneObjects().Where(o => shown.Contains(o.name))) state["shown " + g.name] = g.active ? "yes" : "no";
		GameObject track = GameObject.Find("Paidetodos");
		if (track != null) state["preview pieces"] = track.transform.childCount.ToString();
		state["coins"] = MainScript.getGrana().ToString();
		return state;
	}

	static void Report(Dictionary<string, string> before)
	{
		Dictionary<string, string> now = Snapshot();
		// The header gives the scene name and the current panel of the object named
		// "panelManager", if there is one.
		Console.WriteLine("[" + Application.loadedLevelName + "] " + (now.TryGetValue("panel panelManager", out string panel) ? panel : ""));
		// Only new or changed keys are printed, as "old -> new"; keys that disappear are not
		// printed.
		foreach (var pair in now)
			if (!before.TryGetValue(pair.Key, out string old) || old != pair.Value)
				Console.WriteLine("  " + pair.Key + ": " + (old == null ? "" : old + " -> ") + pair.Value);
	}
}
