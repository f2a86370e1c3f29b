/*
 * Holds the shared gold total; ClearAllStatics resets it to zero.
 */
using UnityEngine;
using UnityEngine.Networking;

public class GoldControllerBehavior : MonoBehaviour {

    public static int gold;
    

    public static void ClearAllStatics()
    {
        gold = 0;
    }
}
