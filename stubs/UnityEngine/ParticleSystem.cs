// Stand-in for UnityEngine.ParticleSystem (Unity engine): Play and Stop set isPlaying; no particles.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool m_Playing;

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        public void Play()
        {
            m_Playing = true;
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }
}
