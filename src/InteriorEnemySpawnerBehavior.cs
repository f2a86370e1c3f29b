/*
 * Spawns networked interior enemies at a set point, only on the server, up to a per-spawner limit.
 * The coroutine waits until the local player's networking object exists. It then starts the
 * optional interval loop and keeps pruning destroyed spawns from the list, so the count check in
 * Spawn reflects live creatures.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

public partial class InteriorEnemySpawnerBehavior : MonoBehaviour {
    public GameObject creatureToSpawn;
    public GameObject spawnLocationObject;
    private List<GameObject> mySpawns;
    private GameObject[] creatureList;

    [Header("Interval Spawn Properties")]
    public bool intervalSpawns; //dictates whether to spawn at set intervals or not
    public Animator myAnimator; //(Optional) animator component that can play a "Spawning" sequence for intervalSpawns

    public int creatureNumberLimit = 3; //how many interior enemies can be spawned by this spawn
    public float spawnInterval = 2f;
    public string spawnAnimationTriggerName = "Attack";

    private void Awake() {
        mySpawns = new List<GameObject>();
    }

    private void Start () {

        StartCoroutine(KeepMySpawnsListClean());
    }

    void OnDisable() {
        CancelInvoke();
    }

    IEnumerator KeepMySpawnsListClean() {
        yield return new WaitUntil(() => NetworkManagerBehavior.myPlayerNetworking != null);
        // The interval loop is started only after networking exists, because IntervalSpawn reads
        // isServer.
        if (intervalSpawns) //if we're doing intervalSpawns...
        {
            IntervalSpawn();
        }
        while (NetworkManagerBehavior.myPlayerNetworking.isServer) {
            if (mySpawns != null) {
                // Destroyed Unity objects compare equal to null, so this drops creatures that have
                // died and frees room under creatureNumberLimit.
                mySpawns = mySpawns.Where(item => item != null).ToList();
            }
            yield return new WaitForSeconds(Random.Range(0.1f, 0.5f));
        }
    }

    /// <summary>
    /// Only fires the animator trigger and schedules itself again after spawnInterval seconds. It
    /// does not instantiate anything; that happens in Spawn. The loop stops once intervalSpawns is
    /// false or OnDisable cancels the pending Invoke.
    /// </summary>
    public void IntervalSpawn() {
        if (intervalSpawns && NetworkManagerBehavior.myPlayerNetworking.isServer) {
            if (myAnimator != null)
            {
                myAnimator.SetTrigger(spawnAnimationTriggerName);
            }
                Invoke("IntervalSpawn", spawnInterval);
        }

    }

    private void GetEnemyCount() {
        creatureList = GameObject.FindGameObjectsWithTag("InteriorEnemy");
    }

    /// <summary>
    /// With the default limit of 3, a fourth call does nothing until one of the first three is
    /// destroyed and pruned.
    /// </summary>
    public void Spawn() {
        if (mySpawns.Count < creatureNumberLimit && NetworkManagerBehavior.myPlayerNetworking.isServer) {
            var tempCreature =
                Instantiate(creatureToSpawn, spawnLocationObject.transform.position, Quaternion.identity) as GameObject;
            mySpawns.Add(tempCreature);
            NetworkServer.Spawn(tempCreature);
        }
    }
}
