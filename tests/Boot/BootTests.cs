using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using GameServer;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Object = UnityEngine.Object;

namespace Tests
{
	public class BootTests : IDisposable
	{
		readonly StandInServer m_server = StandInServer.Start(StandInServer.GetFreePort());
		readonly string m_path = Path.Combine(Path.GetTempPath(), "boot-" + Guid.NewGuid().ToString("N"));
		readonly List<string> m_log = new List<string>();
		readonly ITestOutputHelper m_out;

		public BootTests(ITestOutputHelper o)
		{
			m_out = o;
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", m_server.BaseUrl);
			Directory.CreateDirectory(m_path);
			Application.persistentDataPath = m_path;
			Application.logMessageReceived += OnLog;
		}

		public void Dispose()
		{
			Application.logMessageReceived -= OnLog;
			m_server.Dispose();
		}

		void OnLog(string condition, string stackTrace, LogType type)
		{
			m_log.Add(type + " " + condition);
		}

		[Fact]
		public void Explore()
		{
			Host.Reset();
			new GameObject("EventSystem", typeof(UnityEngine.EventSystems.EventSystem));
			Canvas canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).GetComponent<Canvas>();
			GameObject go = new GameObject("Bootstrap");
			go.SetActive(false);
			GameBootstrap boot = go.AddComponent<GameBootstrap>();
			typeof(Core.Bootstrap).GetField("m_canvas", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(boot, canvas);
			typeof(Core.Bootstrap).GetField("m_gdprData", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(boot, Resources.Load<Core.GDPR.GDPRData>("GDPR/GDPRData"));
			go.SetActive(true);
			m_out.WriteLine(string.Join(", ", Object.FindObjectsOfType<GameObject>().Where(g => g.transform.parent == null).Select(g => g.name)));
			var sw = System.Diagnostics.Stopwatch.StartNew(); int n = 0; while (sw.ElapsedMilliseconds < 8000) { Host.Frame(); Thread.Sleep(10); n++; if (m_server.Received.Count != n) { } } m_out.WriteLine("frames " + n + " ok " + Core.Utils.MonoSingleton<Evrario.Market.ProductManager>.Instance.HasProducts());
			m_out.WriteLine(string.Join(", ", Object.FindObjectsOfType<GameObject>().Where(g => g.transform.parent == null).Select(g => g.name)));
			m_out.WriteLine(string.Join("\n", m_log));
			m_out.WriteLine(string.Join("\n", m_server.Received.Select(r => r.Method + " " + r.Path)));
		}
	}
}
