/*
 * Makes a networked battery ride on a player and lets that player drop it. The synced
 * playerToFollow sets the holder's HandleWeapons flags through its hook, and LateUpdate copies the
 * holder's position and rotation. On the client whose local player holds the battery, the Action
 * key or death clears the flags and asks the server to drop it. A three-second failsafe
 * re-attaches the battery if it still exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class BatteryFollowPlayer : NetworkBehaviour
{
    [Header("Watch for debugging")]
    public bool sentToDestroy = false;
    [SyncVar(hook = "SetPlayerToFollow")]
    public GameObject playerToFollow;
    /// <summary>
    /// Kept separately so OnDestroy can still clear the last holder's flags.
    /// </summary>
    private GameObject lastPlayerToFollow;

    public override void OnStartClient()
    {
        base.OnStartClient();

        // Runs the hook body for the value already synced at spawn, so this client marks the
        // holder too.
        SetPlayerToFollow(playerToFollow);
    }

    /// <summary>
    /// LateUpdate makes the copy use the holder's position after its own Update has moved it.
    /// </summary>
    private void LateUpdate()
    {
        if(playerToFollow != null)
        {
            transform.position = playerToFollow.transform.position;
            transform.eulerAngles = playerToFollow.transform.eulerAngles;
        }
    }

    private void OnDestroy()
    {
        if(lastPlayerToFollow != null)
        {
            HandleWeapons handleWeapons = lastPlayerToFollow.GetComponent<HandleWeapons>();
            if(handleWeapons != null)
            {
                handleWeapons.holdingBattery = false;
                handleWeapons.batteryHeld = null;
            }
        }
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    void SetPlayerToFollow(GameObject newFollowPlayer)
    {
        playerToFollow = newFollowPlayer;
        lastPlayerToFollow = newFollowPlayer;
        if (newFollowPlayer != null)
        {
            HandleWeapons handleWeapons = newFollowPlayer.GetComponent<HandleWeapons>();
            if (handleWeapons != null)
            {
                handleWeapons.holdingBattery = true;
                handleWeapons.batteryHeld = gameObject;
            }
        }
    }

    void Update()
    {
        if (playerToFollow != null && NetworkManagerBehavior.myLocalPlayer != null && playerToFollow == NetworkManagerBehavior.myLocalPlayer)
        {
            HealthController healthController = NetworkManagerBehavior.myLocalPlayer.GetComponent<HealthController>();
            // sentToDestroy blocks repeat drop requests while one is pending.
            if (healthController != null && !sentToDestroy)
            {
                if (hardInput.GetKeyDown("Action") || healthController.dead)
                {
                    //Tell the player they don't have the battery anymore
                    HandleWeapons handleWeapons = NetworkManagerBehavior.myLocalPlayer.GetComponent<HandleWeapons>();
                    if (handleWeapons != null && handleWeapons.holdingBattery)
                    {
                        handleWeapons.batteryHeld = null;
                        handleWeapons.holdingBattery = false;
                        handleWeapons.PickUpObject();

                        //Whether the player is aiming at the left or right - can trace it back to who's main scale (left or right) is negative (right)
                        sentToDestroy = true;
                        // If the Renderers child is absent, directionIsLeft is false.
                        Transform renderersTransform = playerToFollow.transform.Find("Renderers");
                        GameObject renderers = renderersTransform != null ? renderersTransform.gameObject : null;
                        bool directionIsLeft = renderers != null && renderers.transform.localScale.x < 0f;
                        NetworkManagerBehavior.myPlayerNetworking.CallCmdDropBattery(playerToFollow, directionIsLeft, transform.position, gameObject);
                        StartCoroutine(FailsafeGiveBackBatteryToPlayer());
                    }
                }
            }
        }
    }

    private IEnumerator FailsafeGiveBackBatteryToPlayer()
    {
        // If the battery still exists after three seconds, the flag is cleared and the holder's
        // flags are set again, so the player keeps the battery.
        yield return new WaitForSeconds(3);
        sentToDestroy = false;
        SetPlayerToFollow(playerToFollow);
    }
}
