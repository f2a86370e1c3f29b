using UnityEngine;

public partial class CustomizationSpawnPlayerBehavior : MonoBehaviour {
	public GameObject playerPrefab;
	
	// Use this for initialization
	void Start () {
        // Spawns one player at this object's position, unrotated, once on Start.
        Object.Instantiate(playerPrefab, transform.position, Quaternion.identity);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
