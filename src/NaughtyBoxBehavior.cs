/*
 * Publishes its object as the game controller's naughty box on start and clears it when disabled.
 */
using UnityEngine;

public class NaughtyBoxBehavior : MonoBehaviour
{
    void Start()
    {
        GameControllerBehavior.naughtyBox = gameObject;
    }

    void OnDisable()
    {
        GameControllerBehavior.naughtyBox = null;
    }
}
