/*
 * An empty component with no members; adding it only marks its object.
 */
using UnityEngine;

public class DimensionPlayerSpawnPoint : MonoBehaviour
{
}
