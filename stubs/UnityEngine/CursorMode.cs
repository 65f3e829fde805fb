// Stand-in for UnityEngine.CursorMode (Unity engine).
namespace UnityEngine
{
    public enum CursorMode
    {
        /// <summary>
        /// Unity also has ForceSoftware, which this stub lacks.
        /// </summary>
        Auto
    }
}
