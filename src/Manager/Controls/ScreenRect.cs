namespace Framework
{
    // a rectangle in screen pixels, as Windows gives it
    public struct ScreenRect
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public int Width
        {
            get { return Right - Left; }
        }

        public int Height
        {
            get { return Bottom - Top; }
        }
    }
}
