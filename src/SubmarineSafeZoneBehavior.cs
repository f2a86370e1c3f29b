/*
 * Exposes this object through a static field from Start until it is disabled.
 */
using UnityEngine;

public partial class SubmarineSafeZoneBehavior : MonoBehaviour
{
    public static GameObject submarineSafeZone;

    void Start()
    {
        submarineSafeZone = gameObject;
    }
    void OnDisable()
    {
        submarineSafeZone = null;
    }
}
