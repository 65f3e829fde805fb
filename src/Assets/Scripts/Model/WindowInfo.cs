/*
 * Holds serializable window width, height, position and a Top flag.
 */
using System;

namespace Framework
{
    [Serializable]
    public struct WindowInfo
    {
        public int width;
        public int height;
        public int posX;
        public int posY;
        public bool Top;
    }
}
