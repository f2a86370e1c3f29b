/*
 * Gives every child current line the spawner's own Z rotation angle once, in Awake.
 */
using UnityEngine;

public class WaterStreamSpawnerBehavior : MonoBehaviour
{
    CurrentLineBehavior[] childCurrentLines;

    void Awake()
    {
        childCurrentLines = GetComponentsInChildren<CurrentLineBehavior>();
        foreach (CurrentLineBehavior childLine in childCurrentLines)
        {
            childLine.parentAngle = gameObject.transform.rotation.eulerAngles.z;
        }
    }
}
