/*
 * Holds a single static key count shared across scenes.
 */
using UnityEngine;

public class Morlock_KeyController : MonoBehaviour {
    public static int keyCount;
}
