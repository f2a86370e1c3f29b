/*
 * Limits which network clients observe this object to those near a reference point, using the UNET
 * interest-management hooks. On the server, Update rebuilds the observer set every
 * visUpdateInterval seconds. For each player, OnRebuildObservers and OnCheckObserver pick either
 * what that player's camera is viewing (or the player itself) or the shared submarine.
 * CheckProximity then compares the squared distance with visRange. The local player's own
 * connection is admitted in both hooks without a distance test.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

[RequireComponent(typeof(NetworkIdentity))]
public class DistanceBasedNetProximityChecker : NetworkBehaviour {
	/// <summary>
	/// PLAYER measures from each observer's viewed object or body. SUBMARINE measures from the one
	/// submarine, so every observer gets the same answer.
	/// </summary>
	public enum ReferenceObject{
		PLAYER,
		SUBMARINE	
	}

    public ReferenceObject myReference;

    [Tooltip("The maximum range that objects will be visible at.")]
    public float visRange = 30;

    [Tooltip("How often (in seconds) that this object should update the set of players that can see it.")]
    public float visUpdateInterval = 1;

    public bool randomOffsetVisUpdateInterval = true;

    float m_VisUpdateTime;

	void Start(){
		if (randomOffsetVisUpdateInterval) {
			// Jitters the interval by up to 5% either way, so 1 s becomes 0.95–1.05 s, spreading
			// rebuilds of different instances across frames.
			visUpdateInterval = UnityEngine.Random.Range (0.95f * visUpdateInterval, 1.05f * visUpdateInterval);
		}
	}

    void Update()
    {
        // Observer sets are only rebuilt on the server.
        if (!NetworkServer.active)
        {
            return;
        }
        if (Time.time - m_VisUpdateTime > visUpdateInterval)
        {
            // Passing false marks this as a later rebuild rather than the initial one.
            GetComponent<NetworkIdentity>().RebuildObservers(false);
            m_VisUpdateTime = Time.time;
        }
    }

    bool CheckProximity(GameObject refObj)
    {
        if (refObj == null){
			return false;
		}
        // Squared distances avoid a square root; for example, a visRange of 30 accepts anything
        // under 900.
        float dist = (transform.position - refObj.transform.position).sqrMagnitude;
		return dist < (visRange * visRange);
    }

    public override bool OnCheckObserver(NetworkConnection newObserver)
    {
        GameObject myPlayer = null;
        // Takes the first non-null controlled player object of the connection.
        for (int i = 0; i < newObserver.playerControllers.Count; i++)
        {
            PlayerController pc = newObserver.playerControllers[i];
            if (pc != null && pc.gameObject != null) {
                myPlayer = pc.gameObject;
                break;
            }
        }
		if (myPlayer != null && myPlayer == NetworkManagerBehavior.myLocalPlayer) {
			return true;
		}
		GameObject myReferenceObj = null;
		switch (myReference) {
			case ReferenceObject.PLAYER:
				myReferenceObj = myPlayer;
				PlayerIdentification playerIdentification = myPlayer != null ? myPlayer.GetComponent<PlayerIdentification> () : null;
				if (playerIdentification != null && playerIdentification.objCameraIsViewing != null) {
					myReferenceObj = playerIdentification.objCameraIsViewing;
				} else {
					myReferenceObj = myPlayer;
				}
				break;
			case ReferenceObject.SUBMARINE:
				myReferenceObj = GameControllerBehavior.submarine;
				break;
		}
		// A missing reference, such as no submarine yet, means the object is not visible.
		if (myReferenceObj == null) {
			return false;
		}
		return CheckProximity (myReferenceObj);
    }

    public override bool OnRebuildObservers(HashSet<NetworkConnection> observers, bool initial)
    {
        GameObject sub = GameControllerBehavior.submarine;

        foreach (GameObject obj in NetworkManagerBehavior.allPlayersInGame) {
            if (obj != null){
                if (obj == NetworkManagerBehavior.myLocalPlayer){
                    NetworkIdentity identity = obj.GetComponent<NetworkIdentity> ();
                    observers.Add (identity.connectionToClient);
                } else {
                    NetworkIdentity identity = obj.GetComponent<NetworkIdentity>();
                    if (identity != null) {
						GameObject myReferenceObj = null;
						switch (myReference) {
							case ReferenceObject.PLAYER:
								PlayerIdentification playerIdentification = obj.GetComponent<PlayerIdentification> ();
								if (playerIdentification != null && playerIdentification.objCameraIsViewing != null) {
									myReferenceObj = playerIdentification.objCameraIsViewing;
								} else {
									myReferenceObj = obj;
								}
								break;
							case ReferenceObject.SUBMARINE:
								myReferenceObj = sub;
								break;
						}
						if (myReferenceObj != null) {
                            bool isVisible = CheckProximity(myReferenceObj);
                            // Players without a client connection are skipped.
                            if (isVisible && identity.connectionToClient != null){
                                observers.Add(identity.connectionToClient);
                            }
                        }
                    }
                }
            } else {
                Debug.LogError("An input player object was null when running DistanceBasedNetProximityChecker.OnRebuildObservers() for " + gameObject);
            }
        }
        
        // Returning true tells UNET that this method filled the observer set itself.
        return true;
    }

    /// <summary>
    /// Scans all dead bodies and returns the last one whose myPlayer matches, or null if none does.
    /// </summary>
    GameObject FindAssociatedDeadBody(GameObject playerToCheckAgainst)
    {
        GameObject returnObj = null;
        foreach (SkeletonBehavior body in NetworkManagerBehavior.deadBodies)
        {
            if (body.myPlayer == playerToCheckAgainst)
            {
                returnObj = body.gameObject;
            }
        }
        return returnObj;
    }
}
