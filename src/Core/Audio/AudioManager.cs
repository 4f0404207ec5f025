/*
 * Sends playback requests to channel objects, one per mixer group, and keeps the master, music and
 * SFX toggles, storing them as JSON on disk. Awake creates a child GameObject with a channel
 * component for each mixer group. The channels whose group names match m_oneShotGroups form a
 * round-robin pool for one-shots. Start then loads the saved toggles. Every toggle change goes
 * through UpdateChannels, which picks one of four mixer snapshots. Clips are looked up by name in
 * the assigned group, and channel indexes outside the list fall back to
 * AudioSource.PlayClipAtPoint.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Core.Analytics;
using Core.Utils;
using UnityEngine;
using UnityEngine.Audio;
namespace Core.Audio {

    public class AudioManager : MonoSingleton<AudioManager> {

        #region Var

        public const string PREFAB_NAME = "Prefabs/AudioManager";
        /// <summary>
        /// Play and PlayOneShot treat this value, like any index outside m_channels, as a request
        /// for the fallback path.
        /// </summary>
        public const int CHANNEL_ONESHOT = -1;
        /// <summary>
        /// These index m_channels, which follows the order FindMatchingGroups returns. They only
        /// point at the intended groups if the mixer's groups come in that order.
        /// </summary>
        public const int CHANNEL_MASTER = 0;
        public const int CHANNEL_MUSIC = 1;
        public const int CHANNEL_SFX = 2;
        /// <summary>
        /// The channels created below are of this type, which holds the AUX group's index (the
        /// mixer's fourth group) that XPRewardScreen reads as AudioManager.AudioChannel.AUX.
        /// </summary>
        public class AudioChannel : Core.Audio.AudioChannel { public const int AUX = 3; }
        private const string SAVE_FILE = "audio_settings.txt";
        private const string SFX_KEY = "sfx_key";
        private const string MUSIC_KEY = "music_key";
        private const string AUDIO_KEY = "audio_key";

        [SerializeField]
        private AudioClipGroup m_audioClips;
        [SerializeField]
        private AudioMixer m_audioMixer;
        [SerializeField]
        private AudioMixerSnapshot m_allSnapshot;
        [SerializeField]
        private AudioMixerSnapshot m_noneSnapshot;
        [SerializeField]
        private AudioMixerSnapshot m_musicSnapshot;
        [SerializeField]
        private AudioMixerSnapshot m_sfxSnapshot;
        /// <summary>
        /// Channels join the one-shot pool when their group's name matches one of these names; the
        /// match is by name, not by reference.
        /// </summary>
        [SerializeField]
        private AudioMixerGroup[] m_oneShotGroups;
        private List<AudioChannel> m_channels = new List<AudioChannel> ();
        private List<AudioChannel> m_oneShotChannels = new List<AudioChannel> ();
        /// <summary>
        /// m_audioEnabled overrides the other two flags. When it is false, UpdateChannels picks the
        /// none snapshot whatever the music and SFX flags hold.
        /// </summary>
        private bool m_sfxEnabled = true;
        private bool m_musicEnabled = true;
        private bool m_audioEnabled = true;
        private float m_musicPausePosition;
        private int m_oneShotIndex = 0;
        #endregion

        #region Properties
        public bool AudioEnabled { get { return m_audioEnabled; } }
        public bool MusicEnabled { get { return m_musicEnabled; } }
        public bool SFXEnabled { get { return m_sfxEnabled; } }

        #endregion

        #region UsingMethods

        /// <summary>
        /// Searches the scene first and loads the prefab from Resources only when no manager is
        /// found. If the prefab is missing, nothing is created.
        /// </summary>
        public static void Instantiate () {
            AudioManager audioManager = FindObjectOfType (typeof (AudioManager)) as AudioManager;
            if (audioManager == null) {
                GameObject prefab = Resources.Load (PREFAB_NAME) as GameObject;
                if (prefab != null) {
                    Instantiate (prefab);
                }
            }
        }

        /// <summary>
        /// The three setters follow the same order: optional analytics event, then the flag, then a
        /// snapshot switch. The file is written only when save is true, so unsaved changes are
        /// replaced by the stored values when Start next reads the file.
        /// </summary>
        public void SetAudioEnable (bool enable, bool save = false, bool sendAnalytic = true) {
            if (sendAnalytic) {
                Dispatcher.SendEvent ("sound_toggled", "status", enable ? "on" : "off");
            }
            m_audioEnabled = enable;
            UpdateChannels ();
            if (save) {
                WriteAudioSettingsToFile ();
            }
        }

        public void SetSFXEnable (bool enable, bool save = false, bool sendAnalytic = true) {
            if (sendAnalytic) {
                Dispatcher.SendEvent ("sfx_toggled", "status", enable ? "on" : "off");
            }

            m_sfxEnabled = enable;
            UpdateChannels ();
            if (save) {
                WriteAudioSettingsToFile ();
            }
        }

        public void SetMusicEnable (bool enable, bool save = false, bool sendAnalytic = true) {
            if (sendAnalytic) {
                Dispatcher.SendEvent ("music_toggled", "status", enable ? "on" : "off");
            }
            m_musicEnabled = enable;
            UpdateChannels ();
            if (save) {
                WriteAudioSettingsToFile ();
            }
        }

        /// <summary>
        /// Transitions are instant (time 0). For example, audio on, music on and SFX off selects
        /// m_musicSnapshot.
        /// </summary>
        public void UpdateChannels () {
            if (m_audioEnabled) {
                if (m_musicEnabled && m_sfxEnabled) {
                    m_allSnapshot.TransitionTo (0);
                } else if (m_musicEnabled && !m_sfxEnabled) {
                    m_musicSnapshot.TransitionTo (0);
                } else if (!m_musicEnabled && m_sfxEnabled) {
                    m_sfxSnapshot.TransitionTo (0);
                } else {
                    m_noneSnapshot.TransitionTo (0);
                }
            } else {
                m_noneSnapshot.TransitionTo (0);
            }
        }

        /// <summary>
        /// The flags are left untouched, so any later setter call, through UpdateChannels, restores
        /// the sound the flags describe.
        /// </summary>
        public void MuteForAds () {
            m_noneSnapshot.TransitionTo (0);
        }

        protected override void Awake () {
            base.Awake ();
            PopulateChannels ();
        }

        protected override void Start () {
            base.Start ();
            ReadAudioSettingsFromFile ();
        }

        protected override void Init () { }

        private void PopulateChannels () {

            m_channels = new List<AudioChannel> ();

            // An empty path matches every group, so one channel is built per group, and the array
            // order fixes each channel's index.
            AudioMixerGroup[] groups = m_audioMixer.FindMatchingGroups (string.Empty);

            for (int i = 0; i < groups.Length; i++) {
                string goName = string.Format ("{0} Channel ({1})", groups[i].name, i);
                var go = new GameObject (goName);
                AudioChannel channel = go.AddComponent<AudioChannel> ();
                channel.transform.SetParent (transform);
                channel.Init (groups[i]);
                m_channels.Add (channel);
            }

            CreateOneShotChannels ();
        }

        private void CreateOneShotChannels () {
            if (m_oneShotGroups.Length == 0) {
                return;
            }
            m_oneShotChannels = new List<AudioChannel> ();

            // A channel is added once for every one-shot group whose name matches it. Duplicate
            // names in m_oneShotGroups therefore put the channel in the pool twice and give it
            // extra turns.
            for (int i = 0; i < m_channels.Count; i++) {
                for (int j = 0; j < m_oneShotGroups.Length; j++) {
                    if (m_oneShotGroups[j].name == m_channels[i].GetAudioMixerGroup ().name) {
                        m_oneShotChannels.Add (m_channels[i]);
                    }
                }
            }
        }

        public void SetLooping (int channel, bool looping, GameObject instigator = null) {
            m_channels[channel].SetLooping (looping, instigator);
        }

        public void Play (string clipName, int channel = CHANNEL_MASTER, ulong delay = 0, bool force = true,
            bool looping = false, System.Action callback = null, GameObject instigator = null) {
            Play (m_audioClips.GetClipFromName (clipName), channel, delay, force, looping, callback, instigator);
        }

        public void Play (AudioClipReference clipRef, int channel = CHANNEL_MASTER, ulong delay = 0, bool force = true,
            bool looping = false, System.Action callback = null, GameObject instigator = null) {

            // Any index outside the list, including CHANNEL_ONESHOT, plays the clip once at the
            // manager's position. On that path, delay, force, looping, callback and instigator are
            // not used.
            if (channel < 0 || channel >= m_channels.Count) {
                // Playing one shots should use PlayOneShot()
                PlayClipAtPoint (clipRef, transform.position);
            } else {
                m_channels[channel].Play (clipRef, delay, force, looping, callback, instigator);
            }
        }

        public AudioSource GetAudioSourceForChannel (int channel) {
            return m_channels[channel].GetAudioSource ();
        }

        /// <summary>
        /// Out-of-range channels are ignored here, whereas GetChannel, SetLooping and PauseChannel
        /// index the list directly.
        /// </summary>
        public void Stop (int channel = CHANNEL_MASTER) {
            if (m_channels != null) {
                if (channel >= 0 && channel < m_channels.Count) {
                    m_channels[channel].Stop ();
                }
            }
        }

        /// <summary>
        /// Default channel cycles through the one shot channels, otherwise it plays at the manager's position
        /// </summary>
        /// <param name="clipName">Clip name.</param>
        /// <param name="channel">Channel.</param>
        public void PlayOneShot (string clipName, int channel = CHANNEL_ONESHOT, float volume = 1) {
            // With no clip group assigned, nothing plays, not even the fallback.
            if (m_audioClips != null) {
                PlayOneShot (m_audioClips.GetClipFromName (clipName), channel, volume);
            }
        }

        /// <summary>
        /// Default channel cycles through the one shot channels, otherwise it plays at the manager's position
        /// </summary>
        /// <param name="clip">Clip.</param>
        /// <param name="channel">Channel.</param>
        public void PlayOneShot (AudioClipReference clip, int channel = CHANNEL_ONESHOT, float volume = 1) {
            // With three channels, channel 2 plays on the SFX channel. Channel -1 with a pool of
            // two alternates between the two pooled channels.
            if (channel >= 0 && channel < m_channels.Count) {
                m_channels[channel].PlayOneShot (clip, volume);
            } else if (m_oneShotChannels != null && m_oneShotChannels.Count > 0) {
                PlayOneShotChannel (clip, volume);
            } else {
                PlayClipAtPoint (clip, transform.position, volume);
            }
        }

        /// <summary>
        /// The index advances after each play and wraps, so with three pooled channels successive
        /// calls use 0, 1, 2, 0.
        /// </summary>
        private void PlayOneShotChannel (AudioClipReference clip, float volume) {
            var channel = m_oneShotChannels[m_oneShotIndex];
            channel.SetVolume (volume);
            channel.Play (clip);
            m_oneShotIndex++;
            if (m_oneShotIndex >= m_oneShotChannels.Count) {
                m_oneShotIndex = 0;
            }
        }

        public void PlayClipAtPoint (AudioClipReference clip, Vector3 position = new Vector3 (), float volume = 1) {
            // A blank reference has no audioClip and so plays nothing. The default position is (0,
            // 0, 0).
            if (clip.audioClip != null) {
                AudioSource.PlayClipAtPoint (clip.audioClip, position, volume);
            }
        }

        public AudioChannel GetChannel (int channel = CHANNEL_MASTER) {
            return m_channels[channel];
        }

        public AudioClipGroup GetAudioClips () {
            return m_audioClips;
        }

        public AudioClipReference GetClipAtIndex (int i) {
            return m_audioClips.GetClipAtIndex (i);
        }

        public AudioMixer GetAudioMixer () {
            return m_audioMixer;
        }

        /// <summary>
        /// A missing file, or one without the music key, is overwritten with the current in-memory
        /// flags. Only the music key is checked, because WriteAudioSettingsToFile always stores all
        /// three keys.
        /// </summary>
        private void ReadAudioSettingsFromFile () {

            string path = Path.Combine (Application.persistentDataPath, SAVE_FILE);
            if (File.Exists (path)) {
                var dataAsJson = File.ReadAllText (path);
                Hashtable audioSettings = JSON.JsonDecode (dataAsJson) as Hashtable;
                if (audioSettings != null && audioSettings.ContainsKey (MUSIC_KEY)) {
                    m_musicEnabled = (bool) audioSettings[MUSIC_KEY];
                    m_sfxEnabled = (bool) audioSettings[SFX_KEY];
                    m_audioEnabled = (bool) audioSettings[AUDIO_KEY];
                    UpdateChannels ();
                } else {
                    WriteAudioSettingsToFile ();
                }
            } else {
                WriteAudioSettingsToFile ();
            }

        }

        public void SetChannelVolumeInTime (int channel, float volume, float time) {
            var source = GetAudioSourceForChannel (channel);
            if (time <= 0) {
                source.volume = volume;
            } else {
                StartCoroutine (SetVolumeInTime (source, volume, time));
            }
        }

        private IEnumerator SetVolumeInTime (AudioSource source, float volume, float time) {
            var initialVolume = source.volume;
            var timer = 0f;
            // Each step interpolates from the starting volume. Fading from 1 to 0 over 2 s gives
            // 0.75 once timer reaches 0.5. Lerp clamps the last frame's overshoot, and the final
            // assignment lands exactly on the target.
            while (timer < time) {
                timer += Time.deltaTime;
                source.volume = Mathf.Lerp (initialVolume, volume, timer / time);
                yield return null;
            }
            source.volume = volume;
        }

        private void WriteAudioSettingsToFile () {
            string path = Path.Combine (Application.persistentDataPath, SAVE_FILE);
            Hashtable audioSettings = new Hashtable ();
            audioSettings.Add (MUSIC_KEY, m_musicEnabled);
            audioSettings.Add (SFX_KEY, m_sfxEnabled);
            audioSettings.Add (AUDIO_KEY, m_audioEnabled);
            var dataAsJson = JSON.JsonEncode (audioSettings);
            // Deleting and then appending amounts to a full overwrite.
            if (File.Exists (path)) {
                File.Delete (path);
            }
            var writer = File.AppendText (path);
            writer.Write (dataAsJson);
            writer.Close ();
        }

        public void PauseChannel (int channel = CHANNEL_MASTER, float time = 0) {
            m_channels[channel].Pause (time);
        }

        public void UnpauseChannel (int channel = CHANNEL_MASTER, float time = 0) {
            m_channels[channel].Unpause (time);
        }
        #endregion
    }
}
