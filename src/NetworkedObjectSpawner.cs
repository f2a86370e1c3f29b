/*
 * Spawns copies of a prefab at a fixed interval along a horizontal strip centered on this object,
 * on the server only.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NetworkedObjectSpawner : MonoBehaviour
{
	public GameObject objectToSpawn;
	public float spawnInterval = 1f;
	public float spawnWidth;
	public bool dontSpawn;


	void Start()
	{
		InvokeRepeating("SpawnObject", spawnInterval, spawnInterval);
	}


	private void OnDestroy()
	{
		CancelInvoke();
	}


	void SpawnObject()
	{
		// The timer runs everywhere, but clients and a paused spawner skip each tick.
		if (dontSpawn || !NetworkServer.active)
		{
			return;
		}
		if (objectToSpawn == null)
		{
			Debug.LogError("objectToSpawn was null when running NetworkedObjectSpawner.SpawnObject()");
			return;
		}
		// With spawnWidth 4 the x offset falls between -2 and 2; y and z match the spawner.
		Vector3 position = transform.position + new Vector3(Random.Range(-spawnWidth / 2f, spawnWidth / 2f), 0f, 0f);
		GameObject spawned = Instantiate(objectToSpawn, position, Quaternion.identity);
		NetworkServer.Spawn(spawned);
	}
}
