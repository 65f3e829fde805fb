// Stand-in for UnityEngine.Audio.AudioMixer (Unity engine): keeps its exposed floats.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        public Dictionary<string, float> floats = new Dictionary<string, float>();

        /// <summary>
        /// This stub stores any name and returns true, whereas Unity returns false for a parameter
        /// the mixer does not expose.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            floats[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return floats.TryGetValue(name, out value);
        }
    }
}
