using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Drives an NPC to a dead player's skeleton, claims it, counts down reviveTime and then asks the
/// server to revive. Only an instance that was the server at Awake ever starts a revive.
/// </summary>
public class NPC_Module_Revival : NPC_Module {

    private bool isServerOrig;                      // Was this version a server to begin with, if not, then we're going to have to wait for a command from the server to do anything

    [Header("Adjustable Settings")]
    public float reviveTime = 10f;                  // How long it takes for NPC to revive a player
    public float sqrDistThresholdForRevive = 1f;    // Square distance threshold for distance between NPC and player to revive

    [SerializeField]
    private float reviveTimer = 10f;
    [SerializeField]
    private bool isReviving = false;
    [SerializeField]
    private bool reachedTarget = false;             // Reached player target
    [SerializeField]
    private bool startedRevive = false;             // Has revive process begun
    [SerializeField]
    private bool dead;                              // Is this NPC dead
                                                    
    private Coroutine revivePlayerCoroutine;        // Coroutine for running revivePlayer method
    public string[] botReviveMessages;              // Array of possible things the bot will say when it tries to revive someone

    private GameObject reviveTarget;                // Player skeleton this NPC is trying to revive
    private NPC_Module_AI aiModule;                 // AI Module - needed to ensure bot doesn't get stuck (ideally preventing this from happening, but it's a sanity check)

    protected override void ModuleAwake() {
        // Captured once here. If no local PlayerNetworking exists yet, this stays false and every
        // later revive request only resets the module.
        isServerOrig = (NetworkManagerBehavior.myPlayerNetworking != null
            && NetworkManagerBehavior.myPlayerNetworking.isServer);
        reviveTimer = reviveTime;

        aiModule = GetComponent<NPC_Module_AI>();
    }

    protected override void ReceiveReviveData(NPC_ModuleController.ReviveMessage message) {
        if (!isServerOrig || message.finishedTask) {
            ResetModule();
            return;
        }

        if (message.playerToHeal != null) {
            // Resetting first stops any revive coroutine already running, so at most one
            // RevivePlayer runs per module.
            ResetModule();

            reviveTarget = message.playerToHeal;

            isReviving = true;
            revivePlayerCoroutine = StartCoroutine(RevivePlayer());
        }
    }

    IEnumerator RevivePlayer() {
        // dead is read only this once. The loop tests this snapshot, so a death after the start
        // has to end the revive through the other loop conditions.
        blackboard.GetValue("dead", out dead);

        bool botMessageSent = false;
        SkeletonBehavior skeletonBehavior = null;

        float arrivalTimer = 15f;
        Vector3 lastPos = transform.position;
        Vector3 last2Pos = transform.position;
        // Starts at 1, above the 0.1 stuck threshold, so the first frames never count as stuck.
        float stuckTimer = 1f;
        float posDif1;
        float posDif2;
        float fanTimer = 0f;
        float fanTill = 1f;
        string currentState;

        // One frame passes before the skeleton and currentState are read, so both reflect anything
        // set in the frame the revive was requested.
        yield return null;

        if (reviveTarget != null) {
            skeletonBehavior = reviveTarget.GetComponent<SkeletonBehavior>();
        }

        blackboard.GetValue("currentState", out currentState);

        // Any failed condition ends the loop and drops to the closing steps below, which release
        // the skeleton and report the task finished.
        while (!GameSessionOptions.awakenedModeStatic
            && isReviving && !dead && reviveTarget != null
            && currentState == "Reviving dead player"
            && skeletonBehavior != null) {
#region Arrive At Target Section of Revive Method

            if (!reachedTarget) {
                if (!botMessageSent) {                      // Before reaching the target, we send commands to move to target and then send a chatmessage to inform everyone about the fact that we're about to revive them
                    NPC_ModuleController.MoveMessage moveMessage = new NPC_ModuleController.MoveMessage(reviveTarget.transform);
                    SendData(moveMessage);
                    botMessageSent = true;

                    // An empty message array sends no chat. Random.Range with int bounds excludes
                    // the upper bound, so the index is always valid.
                    if (botReviveMessages.Length > 0) {
                        int randomMessageSelect = Random.Range(0, botReviveMessages.Length);
                        string selectedMessage = botReviveMessages[randomMessageSelect];
                        NPC_ModuleController.ChatMessage botChatMessage = new NPC_ModuleController.ChatMessage(selectedMessage);

                        SendData(botChatMessage);
                    }
                }

                if (stuckTimer < 0.1f && aiModule != null) {                // Checks to see if bot is stuck, skip if it's not close to target though - if it's the latter, then that's expected!
                    // Stuck time only accrues while the AI is not disarmed. Being disarmed refills
                    // the full 15 seconds.
                    if (arrivalTimer > 0f) {
                        if (!aiModule.GetDisarmed()) {
                            arrivalTimer -= Time.deltaTime;
                        }
                        else {
                            arrivalTimer = 15f;
                        }
                    }
                    else {
                        // After 15 seconds of accrued stuck frames the NPC is teleported 0.5 above
                        // the skeleton, with z forced to 0.
                        transform.position = new Vector3(reviveTarget.transform.position.x, reviveTarget.transform.position.y + 0.5f, 0f);
                        arrivalTimer = 15f;
                        Debug.LogError($"Forcing NPC to dead body position as they are stuck.");
                    }
                }

                // Squared 2D distance with z ignored. With the default threshold of 1, the NPC
                // must be within 1 unit.
                reachedTarget = ((Vector2)reviveTarget.transform.position - (Vector2)transform.position).sqrMagnitude <= sqrDistThresholdForRevive;             // Distance to target
            }
#endregion
#region Reviving Section of Revive Method
            else if (skeletonBehavior != null) {                // If this is null, then NPC will just get stuck in update forever, so we exit out of update when this happens

                if (skeletonBehavior.revivingPlayer == null && skeletonBehavior.waitedBeforeCanRevive) {            // No one is reviving player right now, and they are ready to be revived!
                    // Cleared again in ResetModule, not at the end of this coroutine.
                    blackboard.SetValue("forcedDucking", true);
                    NetworkManagerBehavior.myPlayerNetworking.CallCmdSetBeingRevived(skeletonBehavior.gameObject, gameObject, true);
                    // Claiming the skeleton restarts the countdown from the full reviveTime.
                    reviveTimer = reviveTime;
                }
                else if (skeletonBehavior.revivingPlayer == gameObject) {              // We are reviving player
                    if (reviveTimer > 0f) {
                        reviveTimer -= Time.deltaTime;                             // Count down the timer

                        // Exit out if we move too far away from the player we're trying to revive (trying to prevent the edge case where we somehow started the revive method from a much further distance than this)

                        if (((Vector2)reviveTarget.transform.position - (Vector2)transform.position).sqrMagnitude > sqrDistThresholdForRevive) {

                            // Grace period: the NPC may stay out of range for fanTill (1 second)
                            // of accumulated frames before abandoning. Coming back in range resets
                            // it.
                            if (fanTimer < fanTill) {
                                fanTimer += Time.deltaTime;
                            }
                            else {
                                isReviving = false;
                                Debug.Log($"NPC {gameObject.name} exited reviving state because it moved too far from the skeleton");
                            }
                        }
                        else {
                            fanTimer = 0f;
                        }
                    }
                    else {                                                      // Timer done, revive player by running CmdRevivePlayer
                        if (reviveTarget.GetComponent<SkeletonBehavior>() != null) {
                            // The revived player is placed 0.5 above the skeleton with z 0, the
                            // same offset as the stuck teleport.
                            NetworkManagerBehavior.myPlayerNetworking.CallCmdRevivePlayer(gameObject, reviveTarget, new Vector3(reviveTarget.transform.position.x, reviveTarget.transform.position.y + 0.5f, 0f));
                        }
                        // Only one revive request is sent; the loop then exits.
                        isReviving = false;
                    }
                }
                else {                                                          // Someone else started reviving before us, just exit
                    isReviving = false;
                    Debug.Log($"NPC {gameObject.name} exited reviving state because someone else began reviving skeleton");
                }
            }
            else {
                isReviving = false;
                Debug.LogError($"SkeletonBehavior could not be found when running NPC revival");
            }
#endregion

            blackboard.GetValue("currentState", out currentState);

            // stuckTimer is the mean squared movement over the last two frames. Example: moving
            // 0.3 units in each of two frames gives (0.09 + 0.09) / 2 = 0.09, below 0.1, so it
            // still counts as stuck.
            posDif1 = (transform.position - lastPos).sqrMagnitude;
            posDif2 = (lastPos - last2Pos).sqrMagnitude;
            stuckTimer = (posDif1 + posDif2) / 2f;
            last2Pos = lastPos;
            lastPos = transform.position;

            yield return null;
        }
        
        // The skeleton is released only if this NPC still holds the claim, so another reviver's
        // claim is left alone.
        if (reviveTarget != null && skeletonBehavior != null && skeletonBehavior.revivingPlayer == gameObject) {
            NetworkManagerBehavior.myPlayerNetworking.CallCmdSetBeingRevived(skeletonBehavior.gameObject, gameObject, false);
        }

        // Reached only when the loop ends on its own. A revive stopped through ResetModule sends
        // no finished message.
        var message = new NPC_ModuleController.ReviveMessage(true);
        SendData(message);

    }

    /// <summary>
    /// Clears all revive state, stops the coroutine and lifts forcedDucking. Stopping the coroutine
    /// here skips its closing steps.
    /// </summary>
    void ResetModule() {
        isReviving = false;
        reachedTarget = false;
        startedRevive = false;
        reviveTarget = null;
        reviveTimer = reviveTime;

        if (revivePlayerCoroutine != null) StopCoroutine(revivePlayerCoroutine);

        blackboard.SetValue("forcedDucking", false);
    }
#region UNET
    void UNetVersion() {}

    /// <summary>
    /// This module has no synced state of its own; serialization is whatever the base writes.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll) {
        bool wroteSyncVar = false;

        bool returnValue = wroteSyncVar || base.OnSerialize(writer, forceAll);
        return returnValue;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState) {
        base.OnDeserialize(reader, initialState);
    }
#endregion
}
