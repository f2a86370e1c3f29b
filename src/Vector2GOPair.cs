/*
 * Mutable holder that pairs a Vector2 with a GameObject.
 */
using UnityEngine;

public class Vector2GOPair
{
    public Vector2 vec;
    public GameObject go;

    public Vector2GOPair(Vector2 vec, GameObject go)
    {
        this.vec = vec;
        this.go = go;
    }
}
