// Stand-in for UnityEngine.Audio.AudioMixerGroup (Unity engine): a named group of a mixer.
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}
