/*
 * Holds the boss display name that the boss canvas shows.
 */
using UnityEngine;

public class BossNameBehavior : MonoBehaviour {
    public string name_t;

}
