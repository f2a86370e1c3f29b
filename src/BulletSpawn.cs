/*
 * Instantiates bulletPrefab as a child of this transform and places it at the local origin.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class BulletSpawn : MonoBehaviour {
	public GameObject bulletPrefab;

	public void SpawnUIBullet(){
		GameObject bulletGO = Instantiate (bulletPrefab);
		bulletGO.transform.SetParent(transform, false);
		bulletGO.transform.localPosition = new Vector3 ();
	}
}
