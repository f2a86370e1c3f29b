/*
 * Triggers an attack animation on a repeating timer and, on the server, spawns a projectile
 * through the local player's command.
 */
using UnityEngine;

public partial class InteriorEnemyPukeBehavior : MonoBehaviour {
    public Animator myAnimator;
    public bool pukeAtIntervals;
    public float pukeIntervalTime;
    public GameObject pukedObject;
    public Transform spawner;
    public Vector3 pukeScale = new Vector3(1, 1, 1);

	// Use this for initialization
	void Start () {
        if (pukeAtIntervals) {
            Invoke("Puke", pukeIntervalTime);
        }
	}

    private void OnDisable()
    {
        // Cancels the pending Puke; Start does not run again, so re-enabling does not restart the
        // timer.
        CancelInvoke();
    }

    public void Puke()
    {
        myAnimator.SetTrigger("Attack");

		// Reschedules itself, so the one Invoke from Start keeps it going.
		if (pukeAtIntervals) {
			Invoke ("Puke", pukeIntervalTime);
		}
    }

    public void PukeSpawn()
    {
		if (NetworkManagerBehavior.myPlayerNetworking.isServer) {
			NetworkManagerBehavior.myPlayerNetworking.CmdMakeInteriorEnemyProjectile (pukedObject, spawner.transform.position, pukeScale, Quaternion.identity);
		}
    }
}
