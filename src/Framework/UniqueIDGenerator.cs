/*
 * Lazily created singleton that returns a fresh random GUID string on each call, in the default
 * hyphenated 36-character form.
 */
using System;

namespace Framework
{
    public class UniqueIDGenerator
    {
        static UniqueIDGenerator instance;
        public static UniqueIDGenerator Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new UniqueIDGenerator();
                }
                return instance;
            }
        }

        public string GenerateUniqueId()
        {
            return Guid.NewGuid().ToString();
        }
    }
}
