using UnityEngine;

public class IdleTargetBehavior : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Destroyed as soon as any collider tagged "InteriorEnemy" touches it.
	/// </summary>
	void OnTriggerEnter2D(Collider2D col) {
		if (col.gameObject.tag == "InteriorEnemy") {
			Destroy (gameObject);
		}
	}
}
