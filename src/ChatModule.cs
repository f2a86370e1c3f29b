/*
 * Splits each chat text that reaches the server into lines, prefixes each with the synced NPC
 * name, and queues them. A coroutine started once in Start sends one queued line every half second
 * through the player networking RPC. The name label copies the synced name every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class NPC_Module_Chat : NPC_Module {
    [SyncVar]
    public string npc_name = string.Empty;

    public Text nameText;

    public string Networknpc_name {
        get {
            return npc_name;
        }
        set {
            // Bit 1u marks this first sync var dirty so the new name replicates.
            SetSyncVar(value, ref npc_name, 1u);
        }
    }

    public Queue<string> outboundMessages = new Queue<string>();

    bool isServerOrig;

    void Start () {
        // Read once; on clients incoming chat is dropped and nothing is ever sent.
        isServerOrig = NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer;
        if(isServerOrig) {
            StartCoroutine(SendMessages());
        }
    }

    void OnDisable () {
        StopAllCoroutines();
        if(nameText != null) {
            nameText.text = string.Empty;
        }
    }

    protected override void ReceiveChatData(NPC_ModuleController.ChatMessage message) {
        
        if (isServerOrig) {

			List<string> msgStrings = new List<string>();
			// For example, "Hi|Bye" yields two lines, "Hi" and "Bye".
			if (message.text.Contains("|")) {

				string[] msgs = message.text.Split('|');
				
				foreach (string m in msgs) {
					msgStrings.Add(m);
				}

			} else {
				msgStrings.Add(message.text);
			}
			
			foreach (string m in msgStrings) {
				// With name "Bob", "Hi" becomes "Bob: Hi"; an empty name leaves it bare.
				string composedMessage = (npc_name == string.Empty) ? m : npc_name + ": " + m;
				outboundMessages.Enqueue(composedMessage);
			}
		}
		
		
	}

    void LateUpdate () {
        if (nameText != null) {
            nameText.text = npc_name;
        }
    }

    IEnumerator SendMessages () {
        while(isServerOrig) {
            if(outboundMessages.Count > 0) {
                // With six or more waiting, the whole backlog is discarded that tick.
                if(outboundMessages.Count <= 5) {
                    NetworkManagerBehavior.myPlayerNetworking.CallRpcSetMessageParameters(outboundMessages.Dequeue(), 2, gameObject.GetInstanceID());
                } else {
                    outboundMessages.Clear();
                    Debug.LogError("Had to clear NPC chat messages on bot named " + npc_name + " because they had more than 5 queued messages.");
                }
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

}
