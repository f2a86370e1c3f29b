using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class ReferenceAssociator : NetworkBehaviour {
    public delegate void GetReferencesCallback(NetworkInstanceId[] id);

    private static Dictionary<NetworkInstanceId, NetworkInstanceId[]> references;
    private static Dictionary<NetworkInstanceId, GetReferencesCallback> waitingList;
    private static System.Object lockObj;

    static ReferenceAssociator() {
        references = new Dictionary<NetworkInstanceId, NetworkInstanceId[]>();
        waitingList = new Dictionary<NetworkInstanceId, GetReferencesCallback>();
        lockObj = new System.Object();
    }

    [Command]
    public void CmdSetReference(NetworkInstanceId id, NetworkInstanceId[] refs) {
        RpcSetReference(id, refs);
    }

    [ClientRpc]
    public void RpcSetReference(NetworkInstanceId id, NetworkInstanceId[] refs) {
        lock (lockObj) {
            references.Add(id, refs);
            if (waitingList.ContainsKey(id)) {
                waitingList[id](references[id]);
                waitingList.Remove(id);
            }
        }
    }

    public static void ClearAllStatics()
    {
        references = new Dictionary<NetworkInstanceId, NetworkInstanceId[]>();
        waitingList = new Dictionary<NetworkInstanceId, GetReferencesCallback>();
    }

    public static void GetReferences(NetworkInstanceId id, GetReferencesCallback callback) {
        lock(lockObj) {
            if(references.ContainsKey(id)) {
                callback(references[id]);
            } else {
                waitingList.Add(id, callback);
            }
        }
    }

}
