using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

namespace Core.Audio {

    /// <summary>
    /// One AudioSource routed to one mixer group. AudioManager creates one channel per group of its
    /// mixer and plays clips, one-shots and fades through it.
    /// </summary>
    public class AudioChannel : MonoBehaviour {

        #region Var

        private AudioSource m_audioSource;
        private AudioMixerGroup m_audioMixerGroup;
        /// <summary>
        /// The object that started the current clip; only it (or a caller naming nobody) may change
        /// the looping of that clip.
        /// </summary>
        private GameObject m_instigator;
        private IEnumerator m_callbackRoutine;
        private IEnumerator m_fadeRoutine;
        /// <summary>
        /// The volume the channel has once the running fade ends or is cut short.
        /// </summary>
        private float m_fadeVolume;
        private bool m_paused;
        #endregion

        #region UsingMethods

        public void Init (AudioMixerGroup group) {
            m_audioMixerGroup = group;
            m_audioSource = gameObject.AddComponent<AudioSource> ();
            m_audioSource.playOnAwake = false;
            m_audioSource.outputAudioMixerGroup = group;
        }

        public AudioMixerGroup GetAudioMixerGroup () {
            return m_audioMixerGroup;
        }

        public AudioSource GetAudioSource () {
            return m_audioSource;
        }

        /// <summary>
        /// A reference without a clip plays nothing and calls nothing back. Without force, a clip
        /// still playing on this channel is left alone. The callback runs once when the clip ends;
        /// a later Play or Stop on the channel drops it. The channel's volume is kept.
        /// </summary>
        public void Play (AudioClipReference clipRef, ulong delay = 0, bool force = true, bool looping = false,
            System.Action callback = null, GameObject instigator = null) {
            if (clipRef == null || clipRef.audioClip == null) {
                return;
            }
            if (!force && m_audioSource.isPlaying) {
                return;
            }

            StopCallback ();
            m_paused = false;
            m_instigator = instigator;
            m_audioSource.clip = clipRef.audioClip;
            m_audioSource.loop = looping;
            m_audioSource.Play (delay);

            if (callback != null) {
                m_callbackRoutine = WaitForClipEnd (callback);
                StartCoroutine (m_callbackRoutine);
            }
        }

        /// <summary>
        /// Plays over whatever the channel is playing; the reference's own volume scales the given one.
        /// </summary>
        public void PlayOneShot (AudioClipReference clipRef, float volume = 1) {
            if (clipRef == null || clipRef.audioClip == null) {
                return;
            }
            m_audioSource.PlayOneShot (clipRef.audioClip, volume * clipRef.volume);
        }

        public void SetLooping (bool looping, GameObject instigator = null) {
            if (instigator == null || instigator == m_instigator) {
                m_audioSource.loop = looping;
            }
        }

        public void SetVolume (float volume) {
            StopFade ();
            m_audioSource.volume = volume;
        }

        public void Stop () {
            StopCallback ();
            StopFade ();
            m_paused = false;
            m_audioSource.Stop ();
        }

        /// <summary>
        /// With a time above 0 the channel fades out over that many seconds before it pauses, and
        /// gets its volume back for the unpause.
        /// </summary>
        public void Pause (float time = 0) {
            StopFade ();
            if (time <= 0) {
                PauseNow ();
            } else {
                m_fadeRoutine = FadeOutAndPause (time);
                StartCoroutine (m_fadeRoutine);
            }
        }

        /// <summary>
        /// With a time above 0 the channel fades in from silence to its volume over that many seconds.
        /// </summary>
        public void Unpause (float time = 0) {
            StopFade ();
            m_paused = false;
            m_audioSource.UnPause ();
            if (time > 0) {
                m_fadeRoutine = FadeIn (m_audioSource.volume, time);
                StartCoroutine (m_fadeRoutine);
            }
        }
        #endregion

        #region Private

        private void PauseNow () {
            m_paused = true;
            m_audioSource.Pause ();
        }

        private void StopCallback () {
            if (m_callbackRoutine != null) {
                StopCoroutine (m_callbackRoutine);
                m_callbackRoutine = null;
            }
        }

        private void StopFade () {
            if (m_fadeRoutine != null) {
                StopCoroutine (m_fadeRoutine);
                m_fadeRoutine = null;
                m_audioSource.volume = m_fadeVolume;
            }
        }

        private IEnumerator WaitForClipEnd (System.Action callback) {
            yield return null;
            while (m_paused || m_audioSource.isPlaying) {
                yield return null;
            }
            m_callbackRoutine = null;
            callback ();
        }

        private IEnumerator FadeOutAndPause (float time) {
            var initialVolume = m_audioSource.volume;
            m_fadeVolume = initialVolume;
            var timer = 0f;
            while (timer < time) {
                timer += Time.unscaledDeltaTime;
                m_audioSource.volume = Mathf.Lerp (initialVolume, 0, timer / time);
                yield return null;
            }
            PauseNow ();
            m_audioSource.volume = initialVolume;
            m_fadeRoutine = null;
        }

        private IEnumerator FadeIn (float volume, float time) {
            var timer = 0f;
            m_fadeVolume = volume;
            m_audioSource.volume = 0;
            while (timer < time) {
                timer += Time.unscaledDeltaTime;
                m_audioSource.volume = Mathf.Lerp (0, volume, timer / time);
                yield return null;
            }
            m_audioSource.volume = volume;
            m_fadeRoutine = null;
        }
        #endregion
    }
}
