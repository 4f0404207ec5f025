/*
 * Serializable entry for one clip: the clip itself, its lookup name, a volume, and an id that
 * stays -1 unless the named constructor sets it.
 */
using UnityEngine;

namespace Core.Audio {

    [System.Serializable]
    public class AudioClipReference {
        public AudioClip audioClip;
        public string name;
        public bool isMain;
        public float volume = 1;
        public int id = -1;

        public AudioClipReference () { }

        public AudioClipReference (string name, int index) {
            this.name = name;
            id = index;
            isMain = true;
        }

    }

}
