using UnityEngine;

/// <summary>
/// Holds fields only and has no methods, so it does nothing on its own.
/// </summary>
public class SubmarineRockCheckerBehavior : MonoBehaviour
{
    public LayerMask layersToCheckFor;

    public Collider2D[] collisions;//NETWORK very important that all of these items on this script are NON networked variables

    public bool waitingForTeleport;
}
