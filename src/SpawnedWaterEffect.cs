/*
 * Registers this object in the flood system's spawnedWaterEffects list on Start, logging an error
 * if the flood controller is missing, and removes it whenever the component is disabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnedWaterEffect : MonoBehaviour {
    // Use this for initialization
    private void Start() {
        if (GameControllerBehavior.floodSystemController != null) {
            GameControllerBehavior.floodSystemController.spawnedWaterEffects.Add(gameObject);
        } else {
            Debug.LogError("GameControllerBehavior.floodSystemController was null when attempting to add spawned water effect to list: " + gameObject);
        }
    }

    /// <summary>
    /// Start runs only once, so re-enabling the object after this removal does not add it back to
    /// the list.
    /// </summary>
    private void OnDisable() {
        if(GameControllerBehavior.floodSystemController != null) {
            GameControllerBehavior.floodSystemController.spawnedWaterEffects.Remove(gameObject);
        }
    }
}
