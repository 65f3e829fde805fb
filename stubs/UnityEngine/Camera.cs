// Stand-in for UnityEngine.Camera (Unity engine): screen and world points are the same (1:1).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                Camera any = null;
                foreach (Behaviour b in PlayerHost.s_Behaviours)
                {
                    Camera c = b as Camera;
                    if ((object)c == null || c.m_Destroyed || !c.m_Live)
                    {
                        continue;
                    }
                    if (c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                    if ((object)any == null)
                    {
                        any = c;
                    }
                }
                return any;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            // The point comes back unchanged, while Unity projects it through the camera's
            // transform and projection into pixel coordinates.
            return position;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }
    }
}
