/*
 * Explode spawns explosionPrefab at this object's position with no rotation, and does not keep the
 * new instance.
 */
using UnityEngine;

public partial class PowerAlienExplodeBehavior : MonoBehaviour {

    public GameObject explosionPrefab;

    public void Explode()
    {
        GameObject explosion = (GameObject)Instantiate(explosionPrefab, this.transform.position, Quaternion.identity);
    }
}
