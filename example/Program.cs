// The host's part, as the Unity player would play it: sets the persistent data path and the game
// server URL, creates the boot object as the first scene would, runs frames (as many as the command
// line gives), pauses the app and exits.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		// Three seconds at 60 frames a second, paced in real time as a device runs them, lets the
		// boot's requests to the game server come back.
		int frames = args.Length > 0 ? int.Parse(args[0]) : 180;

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

		for (int i = 0; i < frames; i++)
		{
			Host.Frame();
			System.Threading.Thread.Sleep(16);
		}
		Console.WriteLine("frames run: " + frames);

		Host.ApplicationPause(true);
		Host.Frame();
		Console.WriteLine("paused; boot object alive: " + (boot != null));
		return 0;
	}

	/// <summary>What the first scene holds: the event system, the root canvas and the boot object wired to it.</summary>
	private static GameBootstrap CreateFirstScene()
	{
		new GameObject("EventSystem", typeof(UnityEngine.EventSystems.EventSystem));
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
