// Stand-in for UnityEngine.Animator (Unity engine): keeps the last state played, the triggers and floats set; plays nothing and fires no events.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public string currentState;
        public List<string> triggers = new List<string>();
        public Dictionary<string, float> floats = new Dictionary<string, float>();
        public float speed = 1f;

        public void Play(string stateName)
        {
            currentState = stateName;
        }

        /// <summary>
        /// The layer and normalized time are ignored here, while Unity starts the state on that
        /// layer at that point.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            currentState = stateName;
        }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public void Rebind()
        {
            currentState = null;
            triggers.Clear();
            floats.Clear();
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            AnimationClip clip = new AnimationClip();
            clip.name = currentState;
            return new AnimatorClipInfo[] { new AnimatorClipInfo { clip = clip } };
        }

        protected internal override void OnAfterClone()
        {
            floats = new Dictionary<string, float>(floats);
        }
    }
}
