/*
 * Sends a chat message through the module controller whenever textToPrint changes. The copy kept
 * in prev_text makes each new value send once, and because both start empty, nothing is sent until
 * the text is set.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NPC_TestChat : NPC_Module {
    public string textToPrint = string.Empty;
    string prev_text = string.Empty;

    // Update is called once per frame
    void Update() {
        if (prev_text != textToPrint) {
            prev_text = textToPrint;

            SendData(new NPC_ModuleController.ChatMessage(textToPrint));
        }
    }
#region UNET
    void UNetVersion() {}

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
