using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on an empty scene, a fresh save of its own and the game's statics as
/// at start-up; scenes come from the host program's table.</summary>
public abstract class GameTest : IDisposable
{
	readonly string prefs = Path.GetTempFileName();
	protected GameServer server;
	TcpListener raw;

	/// <summary>The game's static state as the program starts, restored before each test.</summary>
	static readonly (FieldInfo field, object value)[] initialStatics = new[] { typeof(MainScript), typeof(LoadingManager), typeof(MenuInicial),
		typeof(TrackLoad), typeof(NetworkRecords), typeof(TrackEditor), typeof(PistaPlayerEd), typeof(NetworkRecordsView), typeof(HookedViews),
		typeof(PistasPlayers), typeof(DownloadedTrackLoad) }
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		.Where(f => !f.IsLiteral && !f.IsInitOnly)
		.Select(f => (f, f.GetValue(null) is Array a ? a.Clone() : f.GetValue(null))).ToArray();

	protected GameTest()
	{
		File.Delete(prefs);
		Host.Reset(prefs);
		foreach (var (field, value) in initialStatics) field.SetValue(null, value is Array a ? a.Clone() : value);
		BillingService.AnswerPaidForTest(false);
		BillingService.TakePaid();
		Scenes.Register();
	}

	public virtual void Dispose()
	{
		server?.Dispose();
		raw?.Stop();
		Environment.SetEnvironmentVariable("WWW_SERVER", null);
		Host.Reset(prefs);
		File.Delete(prefs);
	}

	/// <summary>The game server stand-in in-process on a free port, the game pointed at it.</summary>
	protected GameServer StartServer(string dataFile = "server-data.json")
	{
		int port = FreePort();
		server = new GameServer(port, Path.Combine(AppContext.BaseDirectory, dataFile));
		Environment.SetEnvironmentVariable("WWW_SERVER", "http://127.0.0.1:" + port);
		return server;
	}

	/// <summary>A server that answers every request with the given raw reply, or never when null.</summary>
	protected void StartRawServer(string reply)
	{
		raw = new TcpListener(IPAddress.Loopback, 0);
		raw.Start();
		Environment.SetEnvironmentVariable("WWW_SERVER", "http://127.0.0.1:" + ((IPEndPoint)raw.LocalEndpoint).Port);
		new Thread(() =>
		{
			try
			{
				while (true)
				{
					Socket s = raw.AcceptSocket();
					s.Receive(new byte[65536]);
					if (reply != null) { s.Send(System.Text.Encoding.ASCII.GetBytes(reply)); s.Close(); }
				}
			}
			catch (Exception) { }
		}) { IsBackground = true }.Start();
	}

	static int FreePort()
	{
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	/// <summary>Runs frames, a little real time apart, until done: the replies come in meanwhile.</summary>
	protected static void Until(Func<bool> done)
	{
		var clock = Stopwatch.StartNew();
		while (!done())
		{
			Assert.True(clock.Elapsed.TotalSeconds < 20, "timed out");
			Host.Frame();
			Thread.Sleep(2);
		}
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
