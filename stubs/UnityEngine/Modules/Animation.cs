// Stand-in for UnityEngine.Animation (Unity engine): keeps the clips played ("" for the default clip); isPlaying from Play until Stop.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        public List<string> played = new List<string>();

        public bool isPlaying { get; private set; }

        public bool Play()
        {
            return Play("");
        }

        public bool Play(string animation)
        {
            played.Add(animation);
            isPlaying = true;
            return true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
