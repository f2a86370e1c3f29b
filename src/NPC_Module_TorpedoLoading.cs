using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs torpedo loading for an NPC; only an instance that was the server at Start acts on anything.
/// </summary>
public class NPC_Module_TorpedoLoading : NPC_Module {

    private bool isServerOrig;                          // Was this version a server to begin with, if not, then we're going to have to wait for a command from the server to do anything
    [Header("Properties to watch for debugging")]
    [SerializeField]
    private bool loadingTorps;                          // Are we loading torpedoes right now?
    public bool holdingTorpedo;                         // Are we holding a torpedo right now?
    [SerializeField]
    private bool finishedTask;                          // Has the task of loading all torps been accomplished

    public List<TorpedoDispenserBehavior> dispensers;   // List of dispensers available for NPC to grab torps from

    private Coroutine currentTorpLoadingRoutine;        // Saved coroutine for loading torps, useful for terminating early

    void Start() {
        // A missing networking object counts as non-server. The role is captured once here, so
        // later changes are not seen.
        isServerOrig = (NetworkManagerBehavior.myPlayerNetworking != null
            && NetworkManagerBehavior.myPlayerNetworking.isServer);
    }
    protected override void ReceiveAmmoData(NPC_ModuleController.AmmoMessage message) {


        // Clients ignore ammo messages. On the server every message first cancels any running load
        // and clears the flags.
        if (isServerOrig) {
            ResetModule();

            if (!message.finished) {

            }
        }
    }

    void ResetModule() {
        
        // Stop the running routine before clearing flags so it cannot act on the reset state.
        if (currentTorpLoadingRoutine != null) StopCoroutine(currentTorpLoadingRoutine);

        finishedTask = false;
        loadingTorps = false;
        holdingTorpedo = false;
    }

    IEnumerator LoadTorpedoes() {
        bool sentMessageToGrabTorp = false;
        bool sentMessageToLoadTorp = false;

        yield return null;                      // Deal with latency and let other server-client routines update

        string currentState;
        // The state is read once before the loop. The loop then only exits when loadingTorps,
        // AIDMBehavior.inCave or isServerOrig changes.
        blackboard.GetValue("currentState", out currentState);

        while (isServerOrig && loadingTorps && !AIDMBehavior.inCave 
            && currentState == "Loading torps") {

            yield return null;
        }
    }

    void GrabAllReferences() {
        bool allGrabbed = false;
        // Get all dispensers
        var dispensersInScene = FindObjectsOfType<TorpedoDispenserBehavior>();
        if (dispensersInScene.Length > 0) {
            // Found dispensers are appended, not replaced, so a later call adds the same ones
            // again.
            foreach (var dispenser in dispensersInScene) dispensers.Add(dispenser);
        }

        // Schedules another search in 0.45 s whenever allGrabbed is false.
        if (!allGrabbed) Invoke("GrabAllReferences", 0.45f);
    }

#region UNET
    void UNetVersion() {}

    public override bool OnSerialize(NetworkWriter writer, bool forceAll) {
        bool wroteSyncVar = false;

        // wroteSyncVar is false, so base is always serialized and its result decides the return.
        bool returnValue = wroteSyncVar || base.OnSerialize(writer, forceAll);
        return returnValue;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState) {
        base.OnDeserialize(reader, initialState);
    }
#endregion
}
