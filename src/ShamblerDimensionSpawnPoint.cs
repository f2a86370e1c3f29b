/*
 * Registers this object as the shared shambler dimension spawn point, clearing it when disabled.
 */
using UnityEngine;

public class ShamblerDimensionSpawnPoint : MonoBehaviour
{
    private void Start()
    {
        GameControllerBehavior.shamblerDimensionSpawnPoint = gameObject;
    }

    private void OnDisable()
    {
        GameControllerBehavior.shamblerDimensionSpawnPoint = null;
    }
}
