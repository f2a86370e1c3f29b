using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

public partial class CamHazardBehavior : NetworkBehaviour {
	public enum CamHazardType{SPAWNER, MAGNET, DETACHER}
	[Header ("Properties which must be rigged")]
	public ExteriorEnemyTriggerChecker myTriggerChecker;
	public Animator camHazardAnimator;
	public AudioSource alarmSound;
	public Transform centerPoint;
	public GameObject detachedPrefab;
	public GameObject biterPrefab;
	[Header ("Adjustable properties")]
	public float maxPullForceTowardCenter;
	public float distanceForMaxForce = 10.0f;
	[Range(1, 100)]
	public int numInstantaneousPullsFromMagnet = 5;
	[Header ("Watch for debugging")]
	[SyncVar]
	public CamHazardType myHazardType = CamHazardType.MAGNET;
	[SyncVar(hook = "SetAlerted")] public bool alerted = false;

	/// <summary>
	/// The server picks the hazard type and keeps the clients' idle animation in sync until the
	/// hazard is alerted.
	/// </summary>
	public override void OnStartServer(){
		base.OnStartServer ();
		ServerSetRandomHazardType ();
		StartCoroutine (ServerSyncIdleAnimation ());
	}

	public override void OnStartClient(){
		base.OnStartClient ();
		//Some magic is needed here - imagine a cam hazard that alerted before you got within range of it by some range/time based feedback mechanism. 
		//When you ET to the sub, you need to have the SetAlerted performed in OnStartClient in order to show the current state of the hazard. This
		//line is copied verbatim from: https://unity3d.com/learn/tutorials/topics/multiplayer-networking/hooks. I don't know why it works, but it does. 
		SetAlerted (alerted);
	}

	void OnDestroy(){
		StopAllCoroutines ();
		CancelInvoke ();
	}

	void ServerSetRandomHazardType(){
		// Integer Range excludes 3, so 0 to 2 map onto the three enum values in declared order.
		// Adding a type means changing this bound.
		int randEval = Random.Range (0, 3);
		myHazardType = (CamHazardType)randEval;
	}

	/// <summary>
	/// This is the SyncVar hook, so it has to assign alerted itself. The sound is started only if
	/// it is not already playing.
	/// </summary>
	void SetAlerted(bool alertedBool){
		alerted = alertedBool;
		if (alertedBool && alarmSound != null && !alarmSound.isPlaying)
			alarmSound.Play ();
	}

	void Update(){
		if (myTriggerChecker.subInTrigger) { //If the trigger is set to true...
			if (!alerted) { //...and the detector isn't already alerted...
				
				// Only the server starts the alert; clients learn of it through the alerted
				// SyncVar and the RPC.
				if (isServer) { //...then if this is the server, trigger the alert...
					ServerRunAlert ();
				}
			} else { //...but if it is already alerted, then depending on the hazard type, execute some repeated behavior (e.g. pull the sub)
				if (myHazardType == CamHazardType.MAGNET) {
					PullSub ();
				} 
			}
		}
	}

	void PullSub(){
		GameObject sub = GameControllerBehavior.submarine;
		if (sub != null) {
			Vector2 pullNormalizedDir = (centerPoint.transform.position - sub.transform.position);
			float distanceToHazard = pullNormalizedDir.magnitude;
			// This caps the force: closer than distanceForMaxForce, the pull stays at
			// maxPullForceTowardCenter / distanceForMaxForce. With a max of 100 at distance 20,
			// the pull is 5.
			distanceToHazard = Mathf.Max(distanceForMaxForce, distanceToHazard); //If the distance is less than the distance for max force, set the distance to the distance for max force
			pullNormalizedDir.Normalize (); //From here, the distance to the hazard no longer matters; all the distance mattered for was normalizing the vector
			pullNormalizedDir *= maxPullForceTowardCenter; //This converts it into a force 
			pullNormalizedDir /= distanceToHazard; //This divides by distance
			// Scales the pull to frame time, as if it ran at 60 frames per second.
			pullNormalizedDir *= Time.deltaTime * 60f;
			sub.GetComponent<Rigidbody2D> ().AddForce (pullNormalizedDir);
		}
	}

	void ServerRunAlert(){
		alerted = true;
		string newAnimState = "CamHazardIdle";
		// Sends the current idle phase so every client jumps to the same point before switching
		// animation.
		float normTime = camHazardAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime;
		switch (myHazardType) {
			case CamHazardType.MAGNET:
				newAnimState = "CamHazardMagneticPull";
				break;
			case CamHazardType.DETACHER:
				newAnimState = "CamHazardDetach";
				//The following is called in the server only, because the client-side gameobject representing the hazard will get a new SpawnAfterTime script,
				//which will load the new object in through the network manager. That way, all new items in the scene are instantiated server-side correctly,
				//because calling a spawn in the client does not work.
				StartCoroutine (WaitThenBecomeGrabber (detachedPrefab));
				break;
			case CamHazardType.SPAWNER:
				newAnimState = "CamHazardSpawnEnemies";
				StartCoroutine (WaitThenSpawnBiter ());
				break;
		}
		RpcCrossFadeAnimation (normTime, newAnimState);
	}

	IEnumerator WaitThenBecomeGrabber(GameObject prefabToSpawn){
		yield return new WaitForSeconds (1);
		// After a 1 second delay the hazard replaces itself with the detached version, turned 90°
		// from its own angle.
		GameObject hazardReplacement = Instantiate (prefabToSpawn, centerPoint.transform.position, Quaternion.Euler(0, 0, transform.rotation.eulerAngles.z + 90));
		NetworkServer.Spawn (hazardReplacement);
		NetworkServer.Destroy (this.gameObject);
	}

	IEnumerator WaitThenSpawnBiter(){
		yield return new WaitForSeconds (1);
		GameObject biter = Instantiate (biterPrefab, centerPoint.transform.position, Quaternion.identity);
		NetworkServer.Spawn (biter);
	}

	[ClientRpc]
	void RpcCrossFadeAnimation (float normalizedTimeForIdleAnim, string newStateName){
		StartCoroutine (CrossFadeAnimation (normalizedTimeForIdleAnim, newStateName));
	}

	IEnumerator CrossFadeAnimation (float normalizedTimeForIdleAnim, string newStateName){
		// The idle animation is set to the server's phase and left for one frame before the
		// instant switch.
		camHazardAnimator.Play("CamHazardIdle", 0, normalizedTimeForIdleAnim);
		yield return null;
		camHazardAnimator.CrossFade (newStateName, 0f);
		if (newStateName == "CamHazardMagneticPull") {
			// When the magnet starts there is a burst of numInstantaneousPullsFromMagnet pulls at
			// once, on top of the pull each frame.
			for (int i = 0; i < numInstantaneousPullsFromMagnet; i++) {
				PullSub ();
			}
		}
	}

	IEnumerator ServerSyncIdleAnimation(){
		yield return new WaitForSeconds (Random.Range(0.5f, 1.0f));
		// Repeats every 0.5 to 1 second until the hazard is alerted.
		while (isServer && !alerted) {
			float normTime = camHazardAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime;
			RpcUpdateIdleAnimation (normTime);
			yield return new WaitForSeconds (Random.Range(0.5f, 1.0f));
		}
	}

	[ClientRpc]
	void RpcUpdateIdleAnimation(float newNormalizedTime){
		if (camHazardAnimator != null) {
			// Once a client has switched to an alert animation, late idle updates are ignored.
			if (camHazardAnimator.GetCurrentAnimatorStateInfo (0).IsName ("CamHazardIdle")) {
				camHazardAnimator.Play ("CamHazardIdle", 0, newNormalizedTime);
			}
		}
	}
}
