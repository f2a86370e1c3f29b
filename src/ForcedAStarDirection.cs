/*
 * Holds one AStar.Action, set in the Inspector for other code to read, and has no behavior of its
 * own.
 */
using UnityEngine;

public class ForcedAStarDirection : MonoBehaviour {

    public AStar.Action direction;
    
}
