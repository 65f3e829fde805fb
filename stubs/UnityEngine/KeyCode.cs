// Stand-in for UnityEngine.KeyCode (Unity engine): the keys the game asks about, with Unity's values.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }
}
