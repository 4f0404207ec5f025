/*
 * Drives the IMGUI debug overlay through GUILayout clicks queued by label, then reads back the
 * controls drawn each frame. TextAreas collects the text of every drawn text area, which is where
 * the selected channel's log appears.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class IMGUIDebugTests
	{
		static string[] TextAreas()
		{
			return GUILayout.drawn.Where(c => c.kind == "TextArea").Select(c => c.text).ToArray();
		}

		[Fact]
		public void CollectsLogsShowsThemInChunksAndItsTogglePausesTime()
		{
			Host.Reset();
			IMGUIDebug debug = new GameObject("IMGUIDebug").AddComponent<IMGUIDebug>();
			Host.Frame();
			Debug.Log("engine line");
			debug.Log("Net", "first");
			debug.Log("Net", "second");
			debug.Log("Big", new string('x', 40000));
			Time.timeScale = 0.5f;

			// The empty-labelled button opens the overlay and pauses time. Net then selects that
			// channel, whose lines are shown joined by newlines.
			GUILayout.ClickNext(string.Empty);
			GUILayout.ClickNext("Net");
			Host.Frame();
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal(new[] { "first\nsecond" }, TextAreas());

			GUILayout.ClickNext("UNITY");
			Host.Frame();
			Assert.StartsWith("Log : engine line\nStack Trace : ", TextAreas().Single());

			GUILayout.ClickNext("Big");
			Host.Frame();
			// The 40000 characters are split into chunks of at most 16382: 16382 + 16382 + 7236.
			Assert.Equal(new[] { 16382, 16382, 7236 }, TextAreas().Select(t => t.Length));

			// Closing the overlay restores the 0.5 time scale saved when it opened, and no text
			// areas are drawn.
			GUILayout.ClickNext(string.Empty);
			Host.Frame();
			Assert.Equal(0.5f, Time.timeScale);
			Assert.Empty(TextAreas());
		}
	}
}
