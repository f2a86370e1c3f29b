using UnityEngine;
using UnityEngine.Networking;

public class BadEndingSpaceBehavior : MonoBehaviour
{
    public Transform[] playerSpots;
}
