/*
 * Holds a nested constant that gives the switch's ON state the value 0.
 */
using UnityEngine;

public class BinarySwitchBehavior : MonoBehaviour
{
    public static class SwitchState
    {
        public const int ON = 0;
    }
}
