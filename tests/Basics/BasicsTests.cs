/*
 * Xunit tests for small standalone pieces of the game, each run against a fresh temporary save
 * folder so saved state does not carry over between tests. Fresh points the persistent data path
 * at a new directory and then calls Host.Reset. Private fields and one internal type are reached
 * through reflection. Tests that change global settings such as the device id or dpi put them back
 * in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Core.Ads;
using Core.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class BasicsTests
	{
		/// <summary>
		/// Returns the folder so a test can point the data path at it again before a later reset
		/// that acts as a restart.
		/// </summary>
		static string Fresh()
		{
			string path = Path.Combine(Path.GetTempPath(), "basics-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(path);
			Application.persistentDataPath = path;
			Host.Reset();
			return path;
		}

		// J39: the list is shuffled once, then handed out in turn and wraps in the same order.
		[Fact]
		public void AINamesComeInShuffledTurnsAndWrap()
		{
			Fresh();
			RandomAINameManager names = RandomAINameManager.Instance;
			// Reads the private name array by reflection and clones it before any name is drawn,
			// so the clone holds the order the first pass must reproduce.
			string[] list = (string[])typeof(RandomAINameManager).GetField("m_nameList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(names);
			string[] all = (string[])list.Clone();
			// One draw per entry, so this pass covers the whole list exactly once.
			string[] pass = list.Select(_ => names.GetRandomName()).ToArray();

			// Differs from the first three names in alphabetical order, which shows the list was
			// reordered.
			Assert.NotEqual(new[] { "Aiden", "Alex", "Alexander" }, pass.Take(3));
			Assert.Equal(all, pass);
			// A second full pass repeats the first one in the same order, so wrapping around does
			// not reorder the list.
			Assert.Equal(pass, list.Select(_ => names.GetRandomName()));
		}

		// J41: without a device id the id comes from time and chance, so only the saved one survives a restart.
		[Fact]
		public void VendorIdWithoutDeviceIdIsKeptAcrossARestart()
		{
			string path = Fresh();
			string device = SystemInfo.deviceUniqueIdentifier;
			// A placeholder device id forces the fallback path, and the real value is restored in
			// finally so later tests see it unchanged.
			SystemInfo.deviceUniqueIdentifier = "n/a";
			try
			{
				string id = VendorId.get();
				Assert.StartsWith("com.example.wanted:", id);
				// Pointing at the same folder before the reset makes this a restart that keeps the
				// save, so the second call must read back the first id instead of making a new
				// one.
				Application.persistentDataPath = path;
				Host.Reset();
				Assert.Equal(id, VendorId.get());
			}
			finally
			{
				SystemInfo.deviceUniqueIdentifier = device;
			}
		}

		// J42: a watch prints its start and its milliseconds at its level.
		[Fact]
		public void WatchesPrintStartAndTiming()
		{
			Fresh();
			var logs = new List<string>();
			Application.LogCallback log = (m, s, t) => logs.Add(m);
			Application.logMessageReceived += log;
			// The first log line is the start message and the second ends in a whole number of
			// milliseconds.
			PerformanceMeassurement.AddWatch("boot", 1);
			PerformanceMeassurement.StopWatchAndPrint("boot");
			Application.logMessageReceived -= log;

			Assert.Equal("[PM]> \t> boot - Start", logs[0]);
			Assert.Matches(@"^\[PM\]> \t> boot - \d+$", logs[1]);
		}

		// J45: the threshold scales with dpi against 10 px at 210 dpi.
		[Fact]
		public void DragThresholdFollowsDpi()
		{
			Fresh();
			float dpi = Screen.dpi;
			// At 420 dpi the threshold is 10 px × 420 / 210 = 20 px.
			Screen.dpi = 420;
			try
			{
				EventSystem events = new GameObject("EventSystem").AddComponent<EventSystem>();
				new GameObject("Drag").AddComponent<DragCorrector>();
				// One frame is run before the check, and after it the event system's threshold
				// must already follow the dpi.
				Host.Frame();
				Assert.Equal(20, events.pixelDragThreshold);
			}
			finally
			{
				Screen.dpi = dpi;
			}
		}

		// J46: with time stopped, a looping state completes every pass; a non-looping one once.
		[Fact]
		public void AnimationRunsUnscaledCompletesAndLoops()
		{
			Fresh();
			// With the time scale at 0, scaled time stands still, so any progress below has to
			// come from unscaled time.
			Time.timeScale = 0f;
			GameObject go = new GameObject("Anim");
			Animator animator = go.AddComponent<Animator>();
			animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Animations/PopupAnimator");
			AnimationClip intro = animator.runtimeAnimatorController.animationClips[0];
			// Sets the intro clip's private loop flag so that the looping path is exercised.
			typeof(AnimationClip).GetField("m_Loop", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(intro, true);
			var anim = go.AddComponent<TimeScaleIndependentAnimation>();
			int loops = 0, outros = 0;

			anim.Play("Intro", () => loops++);
			// Two frames of 0.125 s give 0.25 s, and the assertion expects normalized time 0.5 at
			// that point.
			Host.Frames(2, 0.125f);
			Assert.Equal(0.5f, animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
			Host.Frames(3, 0.125f);
			Assert.Equal(2, loops);
			Assert.True(anim.IsPlaying);

			// After switching to the outro, 0.75 s of frames finish it once, loops stays at 2
			// because the intro callback no longer fires, and playback has ended.
			anim.Play("Outro", () => outros++);
			Host.Frames(6, 0.125f);
			Assert.Equal(1, outros);
			Assert.Equal(2, loops);
			Assert.False(anim.IsPlaying);
		}

		// J48: the small pieces run from their callers' calls.
		[Fact]
		public void SmallPiecesRun()
		{
			Fresh();
			int ended = 0;
			ShareMomentScrollView scroll = new GameObject("Scroll").AddComponent<ShareMomentScrollView>();
			// The callback passed to Init must fire once when a drag that has begun comes to an
			// end.
			scroll.Init(() => ended++);
			ExecuteEvents.Execute(scroll.gameObject, new PointerEventData(null), ExecuteEvents.beginDragHandler);
			ExecuteEvents.Execute(scroll.gameObject, new PointerEventData(null), ExecuteEvents.endDragHandler);
			Assert.Equal(1, ended);

			Assert.False(EveryplayManager.Instance.StartRecording());

			Text text = new GameObject("Text").AddComponent<Text>();
			text.color = new Color(0.2f, 0.4f, 0.6f, 0.1f);
			// SetTextAlpha is reached by reflection through the assembly that holds AdPlacement.
			// An alpha of 2 ends up as 1, while red, green and blue stay as they were.
			typeof(AdPlacement).Assembly.GetType("Core.Utils.TextExtensions").GetMethod("SetTextAlpha").Invoke(null, new object[] { text, 2f });
			Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 1f), text.color);

			// These share calls have no assertions, so the test passes as long as they return
			// without throwing.
			NativeShare.PostUrl("http://127.0.0.1/", "");
			NativeShare.PostImage("http://127.0.0.1/", new Texture2D(2, 2));
		}
	}
}
