// Stand-in for Unity's audio: a clip is a name and a length; playing one prints its name, unless
// the listener is silent.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        private bool playing;
        private float endTime;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public bool isPlaying
        {
            get { return playing && (loop || Time.time < endTime); }
        }

        public void Play()
        {
            playing = true;
            endTime = Time.time + clip.length;
            Sound(clip, loop);
        }

        public void Stop()
        {
            playing = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            Sound(clip, false);
        }

        private static void Sound(AudioClip clip, bool loop)
        {
            if (AudioListener.volume > 0f)
            {
                Debug.Log("[Sound] " + clip.name + (loop ? " (loop)" : string.Empty));
            }
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}

namespace UnityEngine.Audio
{
    // Named by SoundManager.cs's using directive; the game routes no sound through a mixer.
    public sealed class AudioMixerGroup : Object
    {
    }
}
