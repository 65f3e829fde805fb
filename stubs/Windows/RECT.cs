// Stand-in for the Win32 RECT struct (Windows user32): a rectangle in screen pixels.
namespace Windows
{
    public struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }
}
