// Stand-in for Unity's audio (no sound device here): AudioClip and AudioSource. A source plays
// nothing but keeps the clips it was asked to play, in order, in Played, for a host to read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;

        /// <summary>The clips started by Play and PlayOneShot, oldest first.</summary>
        [NonSerialized] public readonly List<AudioClip> Played = new List<AudioClip>();
        [NonSerialized] private bool _playing;

        /// <summary>True from Play until Stop (or until the source is disabled).</summary>
        public bool isPlaying { get { return _playing; } }

        public void Play()
        {
            _playing = true;
            if (clip != null) Played.Add(clip);
        }

        public void Stop() { _playing = false; }

        /// <summary>Plays the clip over whatever is playing; clip and isPlaying are left alone.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null) Played.Add(clip);
        }

        private void OnDisable() { _playing = false; }
    }
}
