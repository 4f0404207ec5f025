// The host's part, as the Unity player would play it: sets the persistent data path and the game
// server URL, creates the boot object as the first scene would, runs frames until the boot has
// settled (or for the number of frames given on the command line), pauses the app and exits.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : -1;

		Application.logMessageReceived += (condition, stackTrace, type) =>
		{
			Console.WriteLine("[" + type + "] " + condition);
			if (type == LogType.Exception) Console.WriteLine(stackTrace);
		};

		if (Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") == null)
		{
			Application.persistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
		}
		if (Environment.GetEnvironmentVariable(Evrario.Server.SERVER_URL_SETTING) == null)
		{
			Environment.SetEnvironmentVariable(Evrario.Server.SERVER_URL_SETTING, "http://127.0.0.1:5081/");
		}
		Console.WriteLine("persistent data: " + Application.persistentDataPath);
		Console.WriteLine("game server: " + Environment.GetEnvironmentVariable(Evrario.Server.SERVER_URL_SETTING));

		GameBootstrap boot = CreateFirstScene();

		int ran = 0;
		int quiet = 0;
		// Settled: no request has been waiting for the server for a second.
		while (frames < 0 ? quiet < 60 && ran < 3600 : ran < frames)
		{
			Host.Frame();
			ran++;
			quiet = Evrario.Server.Instance.HasPendingRequests() ? 0 : quiet + 1;
			System.Threading.Thread.Sleep(1);
		}
		Console.WriteLine("frames run: " + ran);

		Host.ApplicationPause(true);
		Host.Frame();
		Console.WriteLine("paused; boot object alive: " + (boot != null));
		return 0;
	}

	/// <summary>What the first scene holds: the root canvas and the boot object wired to it.</summary>
	private static GameBootstrap CreateFirstScene()
	{
		var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(UnityEngine.UI.CanvasScaler));
		var bootObject = new GameObject("Bootstrap");
		bootObject.SetActive(false);
		GameBootstrap boot = bootObject.AddComponent<GameBootstrap>();
		Wire(boot, "m_canvas", canvas.GetComponent<Canvas>());
		Wire(boot, "m_gdprData", Resources.Load<Core.GDPR.GDPRData>("GDPR/GDPRData"));
		bootObject.SetActive(true);
		return boot;
	}

	private static void Wire(object target, string field, object value)
	{
		typeof(Core.Bootstrap).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}
}
