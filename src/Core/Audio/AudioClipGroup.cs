/*
 * Stores clip references in a ScriptableObject asset and finds them by position or by name,
 * returning a new blank reference when nothing fits. Reset fills the list with one entry per name
 * constant, with each id equal to its list position.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Core.Audio {

    [CreateAssetMenu (menuName = "Audio/Audio Clip Group")]
    public class AudioClipGroup : ScriptableObject {

        public List<AudioClipReference> audioClips;

        /// <summary>
        /// An out-of-range index falls back to the first entry. With three clips, i = 5 or i = -1
        /// both return audioClips[0], and an empty list yields a blank reference with no clip.
        /// </summary>
        public AudioClipReference GetClipAtIndex (int i) {
            if (audioClips.Count <= 0) {
                return new AudioClipReference ();
            }

            if (i >= audioClips.Count || i < 0) {
                i = 0;
            }
            return audioClips[i];
        }

        /// <summary>
        /// This is a linear scan, so if names repeat the first match wins. A miss returns a blank
        /// reference rather than null.
        /// </summary>
        public AudioClipReference GetClipFromName (string name) {
            for (int i = 0; i < audioClips.Count; i++) {
                if (audioClips[i].name == name) {
                    return audioClips[i];
                }
            }
            return new AudioClipReference ();
        }

        #region Audio clip names

        // Single Clips
        public const string SFX_POPUP_APPEARS = "AUDIO_SFX_POPUP_APPEARS";
        public const string SFX_PRESSED_STAR = "AUDIO_SFX_PRESSED_STAR";
        public const string SFX_NOT_NOW = "AUDIO_SFX_NOT_NOW";
        public const string SFX_CONFIRM = "AUDIO_SFX_CONFIRM";
        public const string SFX_LEAVE_FEEDBACK = "AUDIO_SFX_LEAVE_FEEDBACK";

        public const string XP_CUSTOMIZE_ITEM_EQUIPPED = "AUDIO_XP_CUSTOMIZE_ITEM_EQUIPPED";
        public const string XP_AUDIO_BACK = "AUDIO_XP_AUDIO_BACK";
        public const string XP_REROLL = "AUDIO_XP_REROLL";
        public const string XP_EQUIP_PRESSED = "AUDIO_XP_EQUIP_PRESSED";
        #endregion

        /// <summary>
        /// Unity calls this when the asset is created or reset, which replaces any list already set
        /// in the inspector.
        /// </summary>
        private void Reset () {
            audioClips = new List<AudioClipReference> ();

            // Single Clips
            audioClips.Add (new AudioClipReference (SFX_POPUP_APPEARS, 0));
            audioClips.Add (new AudioClipReference (SFX_PRESSED_STAR, 1));
            audioClips.Add (new AudioClipReference (SFX_NOT_NOW, 2));
            audioClips.Add (new AudioClipReference (SFX_CONFIRM, 3));
            audioClips.Add (new AudioClipReference (SFX_LEAVE_FEEDBACK, 4));
            audioClips.Add (new AudioClipReference (XP_CUSTOMIZE_ITEM_EQUIPPED, 5));
            audioClips.Add (new AudioClipReference (XP_AUDIO_BACK, 6));
            audioClips.Add (new AudioClipReference (XP_REROLL, 7));
            audioClips.Add (new AudioClipReference (XP_EQUIP_PRESSED, 8));
        }

    }

}
