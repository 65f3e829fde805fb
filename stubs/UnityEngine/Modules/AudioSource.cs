// Stand-in for UnityEngine.AudioSource (Unity engine): keeps its settings; isPlaying from Play until Stop; no sound.
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public AudioMixerGroup outputAudioMixerGroup;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
