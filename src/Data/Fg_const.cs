/*
 * Serializable row holding one integer value under an integer id.
 */
using System;

namespace Framework
{
    [Serializable]
    public class Fg_const
    {
        public int id { get; set; }
        public int value { get; set; }
    }
}
