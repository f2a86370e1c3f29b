/*
 * Instantiates each spawnList entry and parents it to the spawnParentList entry at the same index;
 * a missing or null parent leaves it unparented.
 */
using UnityEngine;

public partial class SceneSpawnerBehavior : MonoBehaviour {

	public GameObject[] spawnList;
	public GameObject[] spawnParentList;

	public void SpawnObjects() {
		for(int i = 0; i < spawnList.Length; i++) {
			GameObject toSpawn = spawnList[i];
			GameObject spawnedObject = Instantiate(toSpawn);
			if(i < spawnParentList.Length && spawnParentList[i] != null) {
				spawnedObject.transform.parent = spawnParentList[i].transform;
			}
		}
	}
}
