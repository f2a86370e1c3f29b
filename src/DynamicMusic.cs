/*
 * Names the water zones as integer constants from START (0) to END (10), nested so that callers
 * write DynamicMusic.waterType.ARCTIC.
 */
using UnityEngine;

public class DynamicMusic : MonoBehaviour
{
    public static class waterType
    {
        public const int START = 0;
        public const int ATLANTIC = 1;
        public const int ARCTIC = 2;
        public const int STORMY = 3;
        public const int DARK = 4;
        public const int BARNACLE = 5;
        public const int VOLCANIC = 6;
        public const int JELLY = 7;
        public const int GIGER = 8;
        public const int PREHISTORIC = 9;
        public const int END = 10;
    }
}
