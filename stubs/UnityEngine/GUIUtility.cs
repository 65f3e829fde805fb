// Stand-in for UnityEngine.GUIUtility (Unity engine): the system clipboard, kept in PlayerHost.clipboard.
namespace UnityEngine
{
    public static class GUIUtility
    {
        public static string systemCopyBuffer
        {
            // Uses a host string, not the system clipboard as Unity does.
            get { return PlayerHost.clipboard; }
            set { PlayerHost.clipboard = value; }
        }
    }
}
