/*
 * Relays submarine motion from one client through the server to all clients. A caller invokes
 * CmdSetSyncScale with scale, direction, rotation, force, pose and velocities. The server writes
 * these into its MoveSubmarine and transform, then rebroadcasts them through RpcApplyScale, which
 * repeats the same writes on each non-server client. On both sides the writes are skipped on the
 * machine whose local player is GameControllerBehavior.playerInNavigation.
 */
using UnityEngine;
using UnityEngine.Networking;

[NetworkSettings (channel = 4, sendInterval = 0.05f)]
public class SubmarineStateUpdater : NetworkBehaviour
{
    MoveSubmarine subScript;

    void Start ()
    {
        subScript = GetComponent<MoveSubmarine>();
    }

    void Update()
    {

    }


    [Command]
    public void CmdSetSyncScale(float newSyncXScale, float newSyncHorizDir, float newSyncSubRotation, float newSyncSubForce, Vector3 subPosition, Quaternion subRotation, Vector2 rbVel, float rbAngularVel)
    {
        if (GameControllerBehavior.playerInNavigation != NetworkManagerBehavior.myLocalPlayer && subScript != null)
        {
            subScript.syncXScale = newSyncXScale;
            subScript.desiredXScale = subScript.syncXScale;
            subScript.horizDir = newSyncHorizDir;
            subScript.syncSubRotation = newSyncSubRotation;
            subScript.syncSubForce = newSyncSubForce;
            // Rotation moves halfway toward the received value instead of snapping to it.
            transform.localRotation = Quaternion.Lerp(transform.rotation, subRotation, 0.5f);
            subScript.rb.velocity = rbVel;
            // Position blends toward the received position. If either axis is 10 units or more
            // apart it moves 80% of the way, otherwise 25%. For example, at x 0, a received x of
            // 12 gives 9.6 and a received x of 4 gives 1.
            if (Mathf.Abs(transform.position.x - subPosition.x) >= 10 || Mathf.Abs(transform.position.y - subPosition.y) >= 10)
            {
                transform.position = Vector3.Lerp(transform.position, subPosition, 0.8f);
            }
            else
            {
                transform.position = Vector3.Lerp(transform.position, subPosition, 0.25f);
            }
        }

        // This runs whether or not the server applied the values itself, so clients get every
        // update the server receives.
        RpcApplyScale(newSyncXScale, newSyncHorizDir, newSyncSubRotation, newSyncSubForce, subPosition, subRotation, rbVel, rbAngularVel);
    }

    [ClientRpc]
    public void RpcApplyScale(float newXScale, float newHorizDir, float newSyncSubRotation, float newSyncSubForce, Vector3 subPosition, Quaternion subRotation, Vector2 rbVel, float rbAngularVel)
    {
        // Writes need a local player to exist. The !isServer check keeps a host, which is also a
        // client, from applying the values a second time after CmdSetSyncScale has already done
        // so.
        if (NetworkManagerBehavior.myLocalPlayer != null && GameControllerBehavior.playerInNavigation != NetworkManagerBehavior.myLocalPlayer && subScript != null && !isServer)
        {
            subScript.syncXScale = newXScale;
            subScript.desiredXScale = subScript.syncXScale;
            subScript.horizDir = newHorizDir;
            subScript.syncSubRotation = newSyncSubRotation;
            subScript.syncSubForce = newSyncSubForce;
            transform.localRotation = Quaternion.Lerp(transform.rotation, subRotation, 0.5f);
            // This side checks rb before writing velocity and logs an error when it is missing.
            if(subScript.rb != null)
            {
                subScript.rb.velocity = rbVel;
            }
            else
            {
                Debug.LogError("Rigidbody2D subScript.rb was null when running SubmarineStateUpdater.RpcApplyScale()");
            }
            
            if (Mathf.Abs(transform.position.x - subPosition.x) >= 10 || Mathf.Abs(transform.position.y - subPosition.y) >= 10)
            {
                transform.position = Vector3.Lerp(transform.position, subPosition, 0.8f);
            }
            else
            {
                transform.position = Vector3.Lerp(transform.position, subPosition, 0.25f);
            }
        }

    }
}
