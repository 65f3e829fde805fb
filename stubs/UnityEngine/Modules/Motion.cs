// Stand-in for UnityEngine.Motion (Unity engine): a clip's length; every stand-in clip lasts one second.
namespace UnityEngine
{
    public class Motion : Object
    {
        public float averageDuration = 1f;
    }
}
