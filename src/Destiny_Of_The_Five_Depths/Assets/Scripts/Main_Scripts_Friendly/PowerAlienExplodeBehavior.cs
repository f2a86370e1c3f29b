using UnityEngine;

public partial class PowerAlienExplodeBehavior : MonoBehaviour {

    public void Explode()
    {
        GameObject explosion = (GameObject)Instantiate(explosionPrefab, this.transform.position, Quaternion.identity);
    }
}
