/*
 * Holds a single dontDelete flag as a component and has no behavior of its own.
 */
using UnityEngine;

public class DontDeleteOnCaveCleanup : MonoBehaviour {

    public bool dontDelete;
}
