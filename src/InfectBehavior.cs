/*
 * A trigger that makes the local player sick on contact; other players are ignored here, so each
 * client handles only its own player.
 */
using UnityEngine;

public class InfectBehavior : MonoBehaviour {
    DrownBehavior playerDrownScript;

	void Start () {
		
	}
	
	void Update () {
		
	}

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Player")
        {
            //get sick
			if (collision.gameObject == NetworkManagerBehavior.myLocalPlayer) {
				collision.GetComponentInChildren<DrownBehavior> ().TimeSick ();
			}

        }

    }

}
