/*
 * Carries a swimming enemy's physics state from the server to clients. The server calls
 * RpcSwimmerPosUpdate, and each client copies the values into the swimming behavior and applies
 * them at once.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.NetworkSystem;
using UnityEngine.Networking.Match;

[NetworkSettings(channel = 4, sendInterval = .05f)]
public class ExteriorEnemyStateUpdater : NetworkBehaviour
{
	ExteriorEnemySwimmingBehavior swimmingBehavior;
	bool isServerOriginal;

	// Use this for initialization
	void Start () 
	{
		swimmingBehavior = GetComponent<ExteriorEnemySwimmingBehavior>();
		if(isServer)
		{
			// This flag is set in Start, so a host also receiving its own client RPCs skips
			// overwriting the state it simulates.
			isServerOriginal = true;
		}
	}

	//Called when the entity needing updates is the SERVER
	[ClientRpc]
	public void RpcSwimmerPosUpdate(Vector3 syncPos, Quaternion syncQuat, Vector2 syncFrc, 
		Vector2 syncVel, float syncAngularVel, float syncTrq, float netScale, float syncDrg, float syncAnglDrg)
	{
		if(!isServerOriginal && swimmingBehavior != null)
		{
			swimmingBehavior.syncPosition = syncPos;
			swimmingBehavior.syncAngle = syncQuat;
			swimmingBehavior.syncVelocity = syncVel;
			swimmingBehavior.syncForce = syncFrc;
			swimmingBehavior.syncAngularVelocity = syncAngularVel;
			swimmingBehavior.syncTorque = syncTrq;
			swimmingBehavior.syncScale = netScale;
			swimmingBehavior.syncDrag = syncDrg;
			swimmingBehavior.syncAngularDrag = syncAnglDrg;

			// The rotation is passed again so the client can snap to it immediately.
			swimmingBehavior.ClientStateUpdateImmediate(syncQuat);
		}
	}
}
