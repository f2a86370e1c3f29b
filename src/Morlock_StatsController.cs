/*
 * Holds static counters for deaths, rescues, enemy kills and broken.
 */
using UnityEngine;

public class Morlock_StatsController : MonoBehaviour {
    public static int deaths;
    public static int rescues;
    public static int enemyKills;
    public static int broken;
}
