/*
 * Stores lists of network ids under a key id and hands them to callers once they arrive. A client
 * calls CallCmdSetReference; the server's CmdSetReference forwards to RpcSetReference, which
 * records the list. GetReferences answers at once if the list is known, or parks the callback
 * until RpcSetReference runs. All state is static and shared across instances.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class ReferenceAssociator : NetworkBehaviour {
    public delegate void GetReferencesCallback(NetworkInstanceId[] id);

    /// <summary>
    /// Known reference lists and pending callbacks, keyed by id; both are guarded by lockObj.
    /// </summary>
    private static Dictionary<NetworkInstanceId, NetworkInstanceId[]> references;
    private static Dictionary<NetworkInstanceId, GetReferencesCallback> waitingList;
    private static System.Object lockObj;

    static ReferenceAssociator() {
        references = new Dictionary<NetworkInstanceId, NetworkInstanceId[]>();
        waitingList = new Dictionary<NetworkInstanceId, GetReferencesCallback>();
        lockObj = new System.Object();
        // The command is registered under this id; CallCmdSetReference writes it, and
        // InvokeCmdCmdSetReference handles it on the server.
        kCmdCmdSetReference = 1436284290;
        RegisterCommandDelegate(typeof(ReferenceAssociator), kCmdCmdSetReference, InvokeCmdCmdSetReference);
        NetworkCRC.RegisterBehaviour("ReferenceAssociator", 0);
    }

    [Command]
    public void CmdSetReference(NetworkInstanceId id, NetworkInstanceId[] refs) {
        RpcSetReference(id, refs);
    }

    [ClientRpc]
    public void RpcSetReference(NetworkInstanceId id, NetworkInstanceId[] refs) {
        lock (lockObj) {
            // Add throws if this id already has references, for example when the same id is set
            // twice before ClearAllStatics.
            references.Add(id, refs);
            if (waitingList.ContainsKey(id)) {
                // A waiting callback runs inside the lock and is then removed, so it fires only
                // once.
                waitingList[id](references[id]);
                waitingList.Remove(id);
            }
        }
    }

    public static void ClearAllStatics()
    {
        // New dictionaries drop stored references and pending callbacks; lockObj is kept.
        references = new Dictionary<NetworkInstanceId, NetworkInstanceId[]>();
        waitingList = new Dictionary<NetworkInstanceId, GetReferencesCallback>();
    }

    public static void GetReferences(NetworkInstanceId id, GetReferencesCallback callback) {
        lock(lockObj) {
            if(references.ContainsKey(id)) {
                callback(references[id]);
            } else {
                // Only one callback can wait per id; a second GetReferences for the same
                // unresolved id makes Add throw.
                waitingList.Add(id, callback);
            }
        }
    }

    private static int kCmdCmdSetReference;

    protected static void InvokeCmdCmdSetReference(NetworkBehaviour obj, NetworkReader reader) {
        if (!NetworkServer.active) {
            Debug.LogError("Command CmdSetReference called on client.");
            return;
        }
        NetworkInstanceId id = reader.ReadNetworkId();
        // Reads fields in the order CallCmdSetReference wrote them: the target id, a 16-bit count,
        // then each reference.
        NetworkInstanceId[] refs = new NetworkInstanceId[reader.ReadUInt16()];
        for (int i = 0; i < refs.Length; i++) {
            refs[i] = reader.ReadNetworkId();
        }
        ((ReferenceAssociator)obj).CmdSetReference(id, refs);
    }

    public void CallCmdSetReference(NetworkInstanceId id, NetworkInstanceId[] refs) {
        if (!NetworkClient.active) {
            Debug.LogError("Command function CmdSetReference called on server.");
            return;
        }
        if (isServer) {
            // On a host, the command runs directly without serialising.
            CmdSetReference(id, refs);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)5);
        networkWriter.WritePackedUInt32((uint)kCmdCmdSetReference);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(id);
        // The count goes out as a 16-bit unsigned value, which matches ReadUInt16 on the receiving
        // side.
        networkWriter.Write((ushort)refs.Length);
        foreach (NetworkInstanceId r in refs) {
            networkWriter.Write(r);
        }
        SendCommandInternal(networkWriter, 0, "CmdSetReference");
    }
}
