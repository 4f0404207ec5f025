// Stand-in for Unity's video module (UnityEngine.Video): VideoPlayer, VideoClip, VideoSource and
// VideoAudioOutputMode. Nothing is decoded or shown. Prepare reads the url (a file path, file:// or
// http(s), on a background task) or takes the clip, and the player is prepared at the first frame
// after that finished; Play then runs the video's frames over real (unscaled) time, frame by frame
// (Host.FrameTick), so frame and isPlaying read as in Unity.
// A video's frame count, frame rate and size come from the clip, or, for a url, from the downloaded
// bytes when they are a JSON document { "frameCount": 90, "frameRate": 30, "width": 640, "height": 360 };
// any other bytes give 90 frames at 30 fps, 1280x720.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine.Video
{
	public enum VideoSource { VideoClip = 0, Url = 1 }

	public enum VideoAudioOutputMode { None = 0, AudioSource = 1 }

	public sealed class VideoClip : Object
	{
		[SerializeField]
		private ulong m_FrameCount = VideoPlayer.DefaultFrameCount;
		[SerializeField]
		private double m_FrameRate = VideoPlayer.DefaultFrameRate;
		[SerializeField]
		private uint m_Width = VideoPlayer.DefaultWidth;
		[SerializeField]
		private uint m_Height = VideoPlayer.DefaultHeight;

		private VideoClip() { }

		public ulong frameCount { get { return m_FrameCount; } }
		public double frameRate { get { return m_FrameRate; } }
		public uint width { get { return m_Width; } }
		public uint height { get { return m_Height; } }
	}

	public sealed class VideoPlayer : Behaviour
	{
		internal const ulong DefaultFrameCount = 90;
		internal const double DefaultFrameRate = 30;
		internal const uint DefaultWidth = 1280;
		internal const uint DefaultHeight = 720;

		private class Media
		{
			public string error;
			public ulong frameCount = DefaultFrameCount;
			public double frameRate = DefaultFrameRate;
			public uint width = DefaultWidth;
			public uint height = DefaultHeight;
		}

		private static readonly List<VideoPlayer> s_all = new List<VideoPlayer>();

		[SerializeField]
		private VideoSource m_Source = VideoSource.VideoClip;
		[SerializeField]
		private string m_Url = "";
		[SerializeField]
		private VideoClip m_Clip;
		[SerializeField]
		private bool m_PlayOnAwake = true;
		[SerializeField]
		private bool m_Looping;
		[SerializeField]
		private VideoAudioOutputMode m_AudioOutputMode = VideoAudioOutputMode.AudioSource;

		[NonSerialized]
		private bool m_seen;
		// Answers the prepared media once read, else null. A delegate, so Instantiate does not copy it.
		private Func<Media> m_preparing;
		[NonSerialized]
		private Media m_media;
		[NonSerialized]
		private RenderTexture m_texture;
		[NonSerialized]
		private bool m_playing;
		[NonSerialized]
		private double m_time;

		static VideoPlayer()
		{
			Host.FrameTick += Tick;
			Host.Resetting += () => s_all.Clear();
		}

		private VideoPlayer()
		{
			s_all.Add(this);
		}

		public VideoSource source { get { return m_Source; } set { m_Source = value; } }
		public string url { get { return m_Url; } set { m_Url = value ?? ""; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
		public VideoAudioOutputMode audioOutputMode { get { return m_AudioOutputMode; } set { m_AudioOutputMode = value; } }

		public bool isPrepared { get { return m_media != null; } }
		public bool isPlaying { get { return m_playing; } }

		/// <summary>The frame being shown: -1 before the video is prepared.</summary>
		public long frame
		{
			get
			{
				if (m_media == null)
				{
					return -1;
				}
				long f = (long)Math.Floor(m_time * m_media.frameRate);
				return Math.Min(f, Math.Max(0L, (long)m_media.frameCount - 1));
			}
		}

		public ulong frameCount { get { return m_media == null ? 0UL : m_media.frameCount; } }
		public double length { get { return m_media == null || m_media.frameRate <= 0 ? 0 : m_media.frameCount / m_media.frameRate; } }

		/// <summary>The render target the frames go to: set once the video is prepared.</summary>
		public Texture texture { get { return m_media == null ? null : m_texture; } }

		/// <summary>Nothing is played, so the track's setting is not kept.</summary>
		public void EnableAudioTrack(ushort trackIndex, bool enabled)
		{
		}

		/// <summary>Nothing is played, so the track's target is not kept.</summary>
		public void SetTargetAudioSource(ushort trackIndex, AudioSource source)
		{
		}

		/// <summary>Starts reading the video; isPrepared turns true at a later frame.</summary>
		public void Prepare()
		{
			m_seen = true;
			if (m_media != null || m_preparing != null)
			{
				return;
			}
			if (m_Source == VideoSource.VideoClip)
			{
				Media media = m_Clip == null
					? new Media { error = "No video clip to prepare." }
					: new Media { frameCount = m_Clip.frameCount, frameRate = m_Clip.frameRate, width = m_Clip.width, height = m_Clip.height };
				m_preparing = () => media;
				return;
			}
			string location = m_Url;
			Task<Media> reading = Task.Run(() => Read(location));
			m_preparing = () => reading.IsCompleted ? reading.Result : null;
		}

		/// <summary>Plays from the current time, preparing first when needed.</summary>
		public void Play()
		{
			m_seen = true;
			if (m_playing)
			{
				return;
			}
			m_playing = true;
			if (m_media == null)
			{
				Prepare();
			}
		}

		/// <summary>Stops, rewinds and lets the video go: it has to be prepared again.</summary>
		public void Stop()
		{
			m_playing = false;
			m_time = 0;
			m_media = null;
			m_preparing = null;
		}

		private static async Task<Media> Read(string location)
		{
			try
			{
				byte[] bytes;
				if (string.IsNullOrEmpty(location))
				{
					return new Media { error = "No URL to prepare." };
				}
				if (location.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || location.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
				{
					using (var response = await WebTransport.Http.GetAsync(location))
					{
						if (!response.IsSuccessStatusCode)
						{
							return new Media { error = "Can't play movie [" + location + "]: " + (int)response.StatusCode + " " + response.ReasonPhrase };
						}
						bytes = await response.Content.ReadAsByteArrayAsync();
					}
				}
				else
				{
					string path = location.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(location).LocalPath : location;
					if (!File.Exists(path))
					{
						return new Media { error = "Can't play movie [" + location + "]" };
					}
					bytes = File.ReadAllBytes(path);
				}
				return Describe(bytes);
			}
			catch (Exception e)
			{
				return new Media { error = "Can't play movie [" + location + "]: " + e.Message };
			}
		}

		private static Media Describe(byte[] bytes)
		{
			var media = new Media();
			if (bytes.Length == 0 || bytes[0] != (byte)'{')
			{
				return media;
			}
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(bytes))
				{
					JsonElement root = doc.RootElement;
					if (root.TryGetProperty("frameCount", out JsonElement count))
					{
						media.frameCount = count.GetUInt64();
					}
					if (root.TryGetProperty("frameRate", out JsonElement rate))
					{
						media.frameRate = rate.GetDouble();
					}
					if (root.TryGetProperty("width", out JsonElement width))
					{
						media.width = width.GetUInt32();
					}
					if (root.TryGetProperty("height", out JsonElement height))
					{
						media.height = height.GetUInt32();
					}
				}
			}
			catch (Exception)
			{
			}
			return media;
		}

		private static void Tick()
		{
			s_all.RemoveAll(v => ReferenceEquals(v, null) || v.m_destroyed);
			foreach (VideoPlayer player in s_all.ToArray())
			{
				player.Advance(Time.unscaledDeltaTime);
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
				if (m_playing || m_media != null || m_preparing != null)
				{
					Stop();
				}
				m_seen = false;
				return;
			}
			if (!m_seen)
			{
				m_seen = true;
				if (m_PlayOnAwake)
				{
					Play();
				}
				return;
			}
			if (m_preparing != null)
			{
				Media media = m_preparing();
				if (media == null)
				{
					return;
				}
				m_preparing = null;
				if (media.error != null)
				{
					m_playing = false;
					Debug.LogError(media.error);
					return;
				}
				m_media = media;
				m_time = 0;
				m_texture = new RenderTexture((int)media.width, (int)media.height, 0);
				return;
			}
			if (!isPlaying || m_media == null)
			{
				return;
			}
			m_time += dt;
			if (m_time * m_media.frameRate >= m_media.frameCount)
			{
				if (m_Looping)
				{
					m_time -= length;
				}
				else
				{
					m_time = length;
					m_playing = false;
				}
			}
		}
	}
}
