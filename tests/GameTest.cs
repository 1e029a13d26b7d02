using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on an empty scene, a fresh save of its own and the game's statics as
/// at start-up; scenes come from the host program's table.</summary>
public abstract class GameTest : IDisposable
{
	readonly string prefs = Path.GetTempFileName();

	protected GameTest()
	{
		File.Delete(prefs);
		Host.Reset(prefs);
		foreach (Type t in new[] { typeof(MainScript), typeof(LoadingManager), typeof(MenuInicial), typeof(TrackLoad), typeof(NetworkRecords),
			typeof(TrackEditor), typeof(PistaPlayerEd), typeof(NetworkRecordsView), typeof(HookedViews) })
			t.TypeInitializer?.Invoke(null, null);
		BillingService.AnswerPaidForTest(false);
		BillingService.TakePaid();
		Scenes.Register();
	}

	public virtual void Dispose()
	{
		Host.Reset(prefs);
		File.Delete(prefs);
	}

	/// <summary>Builds the scene and runs its first frame (Awake, Start, Update).</summary>
	protected static void Load(string scene)
	{
		Assert.True(Host.LoadNow(scene));
		Host.Frame();
	}

	protected static T Find<T>() where T : Component { return (T)UnityEngine.Object.FindObjectsOfType(typeof(T)).First(); }
	protected static GameObject Named(string name) { return Host.SceneObjects().First(g => g.name == name); }
	protected static void Press(MonoBehaviour script, string method) { script.SendMessage(method); }
	protected static void Escape() { Host.PressKey(KeyCode.Escape); Host.Frame(); }
}
