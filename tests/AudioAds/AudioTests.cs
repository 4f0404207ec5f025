using System;
using System.IO;
using System.Reflection;
using Core.Ads;
using Core.Audio;
using Core.Utils;
using UnityEngine;
using Xunit;

namespace Tests.AudioAds
{
	static class Kit
	{
		public static string Start()
		{
			string path = Path.Combine(Path.GetTempPath(), "audioads-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(path);
			Restart(path);
			return path;
		}

		// A restart as the boot makes it: the scene goes, the files stay, the AudioManager prefab comes back.
		public static void Restart(string path)
		{
			Application.persistentDataPath = path;
			Host.Reset();
			// AdsProviderBase's events are static and AdsManager never leaves them: drop the handlers of
			// managers from earlier tests.
			foreach (FieldInfo f in typeof(AdsProviderBase).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
			{
				if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
			}
			AudioManager.Instantiate();
		}

		public static string Snapshot
		{
			get
			{
				var current = AudioManager.Instance.GetAudioMixer().currentSnapshot;
				return current == null ? null : current.name;
			}
		}
	}

	public class AudioTests
	{
		// J13: the switches pick the snapshot; only what was chosen with save holds after a restart.
		[Fact]
		public void AudioSwitchesSavedAreInForceAfterARestart()
		{
			string path = Kit.Start();
			Host.Frame();
			AudioManager.Instance.SetMusicEnable(false, true);
			Assert.Equal("SFXOnly", Kit.Snapshot);
			AudioManager.Instance.SetSFXEnable(false);
			Assert.Equal("None", Kit.Snapshot);

			Kit.Restart(path);
			Host.Frame();
			Assert.False(AudioManager.Instance.MusicEnabled);
			Assert.True(AudioManager.Instance.SFXEnabled);
			Assert.Equal("SFXOnly", Kit.Snapshot);
		}

		// J14: a named clip loops on its channel until looping is turned off, then calls back once;
		// the channel pauses and fades.
		[Fact]
		public void ClipPlaysByNameOnItsChannel()
		{
			Kit.Start();
			AudioManager audio = AudioManager.Instance;
			AudioSource music = audio.GetAudioSourceForChannel(AudioManager.CHANNEL_MUSIC);
			int ended = 0;
			audio.Play("AUDIO_SFX_CONFIRM", AudioManager.CHANNEL_MUSIC, looping: true, callback: () => ended++);
			Assert.Equal("AUDIO_SFX_CONFIRM", music.clip.name);
			Host.RunFor(2.5f);
			Assert.True(music.isPlaying);

			audio.PauseChannel(AudioManager.CHANNEL_MUSIC);
			Host.RunFor(2f);
			Assert.Equal(0, ended);
			audio.UnpauseChannel(AudioManager.CHANNEL_MUSIC);
			audio.SetLooping(AudioManager.CHANNEL_MUSIC, false);
			Host.RunFor(1.1f);
			Assert.False(music.isPlaying);
			Assert.Equal(1, ended);

			audio.SetChannelVolumeInTime(AudioManager.CHANNEL_MUSIC, 0f, 2f);
			Host.RunFor(1f);
			Assert.InRange(music.volume, 0.4f, 0.6f);
			Host.RunFor(1.1f);
			Assert.Equal(0f, music.volume);
		}

		// J14: one-shots with no channel take the one-shot channels in turn, XPRewardScreen's go to the
		// AUX group, and a clip for no channel plays from a temporary object.
		[Fact]
		public void OneShotsTakeTheOneShotChannelsInTurn()
		{
			Kit.Start();
			AudioManager audio = AudioManager.Instance;
			audio.PlayOneShot("AUDIO_SFX_NOT_NOW");
			audio.PlayOneShot("BUTTON_BACK");
			audio.PlayOneShot("fill_xp");
			Assert.Equal("fill_xp", audio.GetChannel(4).GetAudioSource().clip.name);
			Assert.Equal("BUTTON_BACK", audio.GetChannel(5).GetAudioSource().clip.name);

			audio.PlayOneShot("GIFT_BOX_FALLS", (int)AudioManager.AudioChannel.AUX, 1f);
			AudioChannel aux = audio.GetChannel(AudioManager.AudioChannel.AUX);
			Assert.Equal("AUX", aux.GetAudioMixerGroup().name);
			Assert.Equal("GIFT_BOX_FALLS", aux.GetAudioSource().lastOneShotClip.name);

			audio.Play("AUDIO_XP_REROLL", AudioManager.CHANNEL_ONESHOT);
			Assert.NotNull(GameObject.Find("One shot audio"));
		}
	}
}
