// Stand-in for Unity's audio module (UnityEngine.AudioModule): AudioClip, AudioSource, AudioListener,
// and UnityEngine.Audio's AudioMixer, AudioMixerGroup and AudioMixerSnapshot. No sound is made: a
// source keeps its settings and plays its clip over the clip's length in unscaled time, frame by
// frame (Host.FrameTick), so isPlaying reads as it would in Unity; a mixer keeps its groups and
// the snapshot it last transitioned to.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
	/// <summary>Asset data: { "type": "UnityEngine.AudioClip", "fields": { "m_Length": 2.5 } }; a placeholder lasts 1 s.</summary>
	public sealed class AudioClip : Object
	{
		[SerializeField]
		private float m_Length = 1f;

		private AudioClip() { }

		public float length { get { return m_Length; } }
	}

	public sealed class AudioListener : Behaviour
	{
		private static float s_volume = 1f;

		static AudioListener()
		{
			Host.Resetting += () =>
			{
				s_volume = 1f;
				pause = false;
			};
		}

		/// <summary>The master volume, 0 to 1.</summary>
		public static float volume { get { return s_volume; } set { s_volume = Mathf.Clamp01(value); } }

		/// <summary>While true, sources do not advance (except those set to ignoreListenerPause).</summary>
		public static bool pause { get; set; }
	}

	public sealed class AudioSource : Behaviour
	{
		private static readonly List<AudioSource> s_all = new List<AudioSource>();

		[SerializeField]
		private AudioClip m_audioClip;
		[SerializeField]
		private AudioMixerGroup m_OutputAudioMixerGroup;
		[SerializeField]
		private bool m_PlayOnAwake = true;
		[SerializeField]
		private float m_Volume = 1f;
		[SerializeField]
		private float m_Pitch = 1f;
		[SerializeField]
		private bool m_Loop;
		[SerializeField]
		private bool m_Mute;
		[SerializeField]
		private bool m_IgnoreListenerPause;

		[NonSerialized]
		private bool m_seen;
		[NonSerialized]
		private bool m_playing;
		[NonSerialized]
		private bool m_paused;
		[NonSerialized]
		private float m_time;
		[NonSerialized]
		private float m_delay;
		[NonSerialized]
		private readonly List<float> m_oneShots = new List<float>();
		[NonSerialized]
		private AudioClip m_lastOneShot;

		static AudioSource()
		{
			Host.FrameTick += Tick;
			Host.Resetting += () => s_all.Clear();
		}

		private AudioSource()
		{
			s_all.Add(this);
		}

		public AudioClip clip { get { return m_audioClip; } set { m_audioClip = value; } }
		public AudioMixerGroup outputAudioMixerGroup { get { return m_OutputAudioMixerGroup; } set { m_OutputAudioMixerGroup = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool mute { get { return m_Mute; } set { m_Mute = value; } }

		/// <summary>Playing the clip (also while waiting out a delay) or a one-shot, and not paused.</summary>
		public bool isPlaying { get { return !m_paused && (m_playing || m_oneShots.Count > 0); } }

		/// <summary>Stand-in only: the clip the last PlayOneShot played.</summary>
		public AudioClip lastOneShotClip { get { return m_lastOneShot; } }

		public void Play()
		{
			PlayDelayed(0f);
		}

		/// <summary>The delay is in samples at 44.1 kHz, as in Unity.</summary>
		public void Play(ulong delay)
		{
			PlayDelayed(delay / 44100f);
		}

		public void PlayDelayed(float delay)
		{
			m_seen = true;
			if (m_audioClip == null)
			{
				return;
			}
			m_playing = true;
			m_paused = false;
			m_time = 0f;
			m_delay = Mathf.Max(0f, delay);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null)
			{
				Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
				return;
			}
			m_seen = true;
			m_lastOneShot = clip;
			m_oneShots.Add(clip.length);
		}

		public void Stop()
		{
			m_playing = false;
			m_paused = false;
			m_time = 0f;
			m_delay = 0f;
			m_oneShots.Clear();
		}

		public void Pause()
		{
			if (m_playing || m_oneShots.Count > 0)
			{
				m_paused = true;
			}
		}

		public void UnPause()
		{
			m_paused = false;
		}

		/// <summary>Plays a clip from a temporary "One shot audio" object that is destroyed when the clip ends.</summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			PlayClipAtPoint(clip, position, 1f);
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			var go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Object.Destroy(go, clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
		}

		private static void Tick()
		{
			s_all.RemoveAll(s => ReferenceEquals(s, null) || s.m_destroyed);
			foreach (AudioSource source in s_all.ToArray())
			{
				source.Advance(Time.unscaledDeltaTime);
			}
		}

		private void Advance(float dt)
		{
			if (gameObject == null || gameObject.isAsset)
			{
				return;
			}
			if (!isActiveAndEnabled)
			{
				// A disabled source stops; it plays on awake again when it comes back.
				if (m_playing || m_oneShots.Count > 0)
				{
					Stop();
				}
				m_seen = false;
				return;
			}
			if (!m_seen)
			{
				m_seen = true;
				if (m_PlayOnAwake && m_audioClip != null)
				{
					Play();
				}
				return;
			}
			if (m_paused || (AudioListener.pause && !m_IgnoreListenerPause))
			{
				return;
			}
			for (int i = m_oneShots.Count - 1; i >= 0; i--)
			{
				m_oneShots[i] -= dt;
				if (m_oneShots[i] <= 0f)
				{
					m_oneShots.RemoveAt(i);
				}
			}
			if (!m_playing)
			{
				return;
			}
			if (m_delay > 0f)
			{
				m_delay -= dt;
				if (m_delay > 0f)
				{
					return;
				}
				dt = -m_delay;
				m_delay = 0f;
			}
			float length = m_audioClip == null ? 0f : m_audioClip.length;
			m_time += dt * Mathf.Abs(m_Pitch);
			if (m_time >= length)
			{
				if (m_Loop && length > 0f)
				{
					m_time %= length;
				}
				else
				{
					m_playing = false;
					m_time = 0f;
				}
			}
		}
	}
}

namespace UnityEngine.Audio
{
	/// <summary>
	/// Asset data: { "type": "UnityEngine.Audio.AudioMixer", "name": "Mixer", "fields": { "m_Groups": [
	/// { "new": "UnityEngine.Audio.AudioMixerGroup", "name": "Master" }, ... ] } }.
	/// </summary>
	public sealed class AudioMixer : Object
	{
		[SerializeField]
		private AudioMixerGroup[] m_Groups = new AudioMixerGroup[0];
		[NonSerialized]
		private AudioMixerSnapshot m_currentSnapshot;

		private AudioMixer() { }

		/// <summary>Stand-in only: the snapshot the mixer last transitioned to (null before any).</summary>
		public AudioMixerSnapshot currentSnapshot { get { return m_currentSnapshot; } internal set { m_currentSnapshot = value; } }

		/// <summary>The groups, in the data's order, whose path ("Master/Music", or the name) contains subPath; "" gives all.</summary>
		public AudioMixerGroup[] FindMatchingGroups(string subPath)
		{
			return m_Groups.Where(g => string.IsNullOrEmpty(subPath) || g.path.IndexOf(subPath, StringComparison.OrdinalIgnoreCase) >= 0).ToArray();
		}
	}

	public sealed class AudioMixerGroup : Object
	{
		[SerializeField]
		private string m_Path;

		private AudioMixerGroup() { }

		internal string path { get { return string.IsNullOrEmpty(m_Path) ? name : m_Path; } }
	}

	/// <summary>
	/// A snapshot names its mixer in the data: { "new": "UnityEngine.Audio.AudioMixerSnapshot", "name": "All",
	/// "fields": { "m_AudioMixer": { "asset": "Path/To/Mixer" } } }.
	/// </summary>
	public sealed class AudioMixerSnapshot : Object
	{
		[SerializeField]
		internal AudioMixer m_AudioMixer;

		private AudioMixerSnapshot() { }

		/// <summary>Makes this the mixer's current snapshot; the transition time is not waited out.</summary>
		public void TransitionTo(float timeToReach)
		{
			if (m_AudioMixer != null)
			{
				m_AudioMixer.currentSnapshot = this;
			}
		}
	}
}
