/*
 * Inspector-set references to player spot transforms and two cave objects; the class has no
 * behaviour.
 */
using UnityEngine;
using UnityEngine.Networking;

public class BadEndingSpaceBehavior : MonoBehaviour
{
    public Transform[] playerSpots;
    public GameObject caveUpperLeft;
    public GameObject caveLowerRight;
}
