/*
 * A component whose Awake and LateUpdate are both empty, so it has no effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class StraightenCamera : MonoBehaviour
{
    void Awake()
    {

    }

    void LateUpdate()
    {

    }
}
