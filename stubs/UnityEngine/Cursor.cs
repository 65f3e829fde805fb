// Stand-in for UnityEngine.Cursor (Unity engine): keeps the last cursor texture, hotspot and mode set.
namespace UnityEngine
{
    public static class Cursor
    {
        public static Texture2D texture;
        public static Vector2 hotspot;
        public static CursorMode mode;

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Cursor.texture = texture;
            Cursor.hotspot = hotspot;
            mode = cursorMode;
        }
    }
}
