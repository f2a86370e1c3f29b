/*
 * On the server, the first frame the linked damage controller's health is zero or below, spawns
 * objToSpawn here on the network; the dead flag limits this to one spawn.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class SpawnObjectOnDeath : NetworkBehaviour {
    public GameObject objToSpawn;
    public InteriorEnemyDamageController damageController;
    private bool dead;

    public void Update() {
        if (damageController.health <= 0 && !dead && isServer) {
            dead = true;
            GameObject spawnObj = (GameObject)Instantiate(objToSpawn, transform.position, Quaternion.identity);
            NetworkServer.Spawn(spawnObj);
        }
    }
}
