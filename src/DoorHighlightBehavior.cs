/*
 * Has empty Start and Update methods and does nothing at run time.
 */
using UnityEngine;

public class DoorHighlightBehavior : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {
    }
}
