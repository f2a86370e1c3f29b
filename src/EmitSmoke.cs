/*
 * Spawns between one and six smoke copies, each shifted up to 0.15 sideways from this object, then
 * repeats every 0.075 to 0.2 seconds.
 */
using UnityEngine;

public partial class EmitSmoke : MonoBehaviour {
	public GameObject smoke;

	// Use this for initialization
	void Start () {
		MakeParticles ();
	}
	
	void MakeParticles () {
		
		Vector3 loc = transform.position;
		int rand = Random.Range (1, 7);
		for (int i = 0; i < rand; i++) {
			loc.x += Random.Range (-0.15f, 0.15f);
			Instantiate (smoke, loc, transform.rotation);
			loc = transform.position;
		}
		Invoke ("MakeParticles", Random.Range (0.075f, 0.2f));
	}
}
