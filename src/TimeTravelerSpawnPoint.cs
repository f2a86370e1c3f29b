/*
 * Holds no members; it only marks a GameObject with this component type.
 */
using UnityEngine;

public class TimeTravelerSpawnPoint : MonoBehaviour
{
}
