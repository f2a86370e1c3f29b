/*
 * Keeps up to eight crew member objects in fixed, network-synchronized slots so that every peer
 * sees the same ordering. On the server, a coroutine polls NetworkManagerBehavior.crewMembers
 * every half second. It puts each new member that has a NetworkIdentity into the lowest empty slot
 * through the Network-prefixed setters, which mark that slot dirty. OnSerialize sends the dirty
 * slots, OnDeserialize applies them on clients, and PreStartClient resolves the ids received in
 * the initial state. Every frame, ArrangeOrderedCrew copies the eight slots into orderedCrew,
 * which the server then uses for membership checks and for finding free slots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.Runtime.InteropServices;

public partial class PlayerListingsHandler : NetworkBehaviour {

	/// <summary>
	/// Network ids of the slot objects, read from the initial state in OnDeserialize and turned
	/// into objects later by PreStartClient; the setters also record each assigned object's id
	/// here.
	/// </summary>
	private NetworkInstanceId ___playerObj0NetId;

	private NetworkInstanceId ___playerObj1NetId;

	private NetworkInstanceId ___playerObj2NetId;

	private NetworkInstanceId ___playerObj3NetId;

	private NetworkInstanceId ___playerObj4NetId;

	private NetworkInstanceId ___playerObj5NetId;

	private NetworkInstanceId ___playerObj6NetId;

	private NetworkInstanceId ___playerObj7NetId;

    /// <summary>
    /// Holds the eight slots in order 0 to 7, with null for an empty slot. ArrangeOrderedCrew
    /// rebuilds it from the slot fields, so direct edits to this list last only until the next
    /// rebuild.
    /// </summary>
    public List<GameObject> orderedCrew;

    /// <summary>
    /// Slot fields: assign them through the matching Network-prefixed property so the change is
    /// marked dirty and sent to clients; plain assignment is not sent.
    /// </summary>
    [SyncVar]
    public GameObject playerObj0;
    [SyncVar]
    public GameObject playerObj1;
    [SyncVar]
    public GameObject playerObj2;
    [SyncVar]
    public GameObject playerObj3;
    [SyncVar]
    public GameObject playerObj4;
    [SyncVar]
    public GameObject playerObj5;
    [SyncVar]
    public GameObject playerObj6;
    [SyncVar]
    public GameObject playerObj7;

    /// <summary>
    /// Publishes this instance through a static field on GameControllerBehavior; OnDisable sets it
    /// back to null.
    /// </summary>
    private void OnEnable()
    {
        GameControllerBehavior.playerListingsHandler = this;
    }
    // Use this for initialization
    void Start () {
        // Only the server assigns slots; clients get the slot values through OnDeserialize and
        // PreStartClient.
        if (isServer)
            StartCoroutine(UpdateCrew());
	}
    private void OnDisable()
    {
        // Stops the polling coroutine; because Unity calls Start only once per object, re-enabling
        // the component does not restart it.
        StopAllCoroutines();
        CancelInvoke();
        GameControllerBehavior.playerListingsHandler = null;
    }
    /// <summary>
    /// Creating the list here means orderedCrew is never null, even before Start or the first
    /// Update.
    /// </summary>
    public PlayerListingsHandler()
    {
        orderedCrew = new List<GameObject>();
    }
    /// <summary>
    /// Each pass gives a slot to every crew member with a NetworkIdentity that is not already in
    /// orderedCrew, then waits half a second; the loop ends once this peer stops being the server.
    /// </summary>
    IEnumerator UpdateCrew()
    {
        while(isServer) // while we're the server, inform clients of new players
        {

            foreach (GameObject crewMember in NetworkManagerBehavior.crewMembers)
            {
                NetworkIdentity c = crewMember.GetComponent<NetworkIdentity>();
                // Members without a NetworkIdentity are skipped, since a slot is sent over the
                // network by the object's network id.
                if (c != null)
                {
                    // Contains checks the current slot contents, so a member who already holds a
                    // slot is not given a second one.
                    if (!orderedCrew.Contains(crewMember))
                    {
                        AddPlayerToLowestIndex(crewMember);
                        // Rebuilding right after each addition marks the new slot as taken, so a
                        // second new member in the same pass goes to the next free slot instead of
                        // the same one.
                        ArrangeOrderedCrew();
                    }
                }
            }
            yield return new WaitForSeconds(.5f);
        }
        
    }
    /// <summary>
    /// Puts obj into the lowest-numbered null entry of orderedCrew by setting the matching slot
    /// property. Example: with slots 0 and 1 filled and slot 2 empty, the loop stops at i = 2 and
    /// sets NetworkplayerObj2. Only orderedCrew.Count entries are scanned, so if the list is empty
    /// or all eight slots are filled, nothing is assigned and the error below is logged.
    /// </summary>
    void AddPlayerToLowestIndex(GameObject obj)
    {
        bool isAdded = false;
        for (int i = 0; i < orderedCrew.Count; i++)
        {
            if (orderedCrew[i] == null)
            {
                isAdded = true;
                // The list index maps directly to a slot field; indexes past 7 match no field and
                // fall to the default case.
                switch (i)
                {
                    case 0:
                        NetworkplayerObj0 = obj;
                        break;
                    case 1:
                        NetworkplayerObj1 = obj;
                        break;
                    case 2:
                        NetworkplayerObj2 = obj;
                        break;
                    case 3:
                        NetworkplayerObj3 = obj;
                        break;
                    // Slots 4 to 7 are still filled and synchronized; the warning records that
                    // PlayerSlots shows only the first four.
                    case 4:
                        NetworkplayerObj4 = obj;
                        Debug.LogWarning("Adding crew member object " + obj.name + "to index " + i + ", which is beyond display by PlayerSlots");
                        break;
                    case 5:
                        NetworkplayerObj5 = obj;
                        Debug.LogWarning("Adding crew member object " + obj.name + "to index " + i + ", which is beyond display by PlayerSlots");
                        break;
                    case 6:
                        NetworkplayerObj6 = obj;
                        Debug.LogWarning("Adding crew member object " + obj.name + "to index " + i + ", which is beyond display by PlayerSlots");
                        break;
                    case 7:
                        NetworkplayerObj7 = obj;
                        Debug.LogWarning("Adding crew member object " + obj.name + "to index " + i + ", which is beyond display by PlayerSlots");
                        break;

                    default:
                        break;
                }
                // Leaves the loop at the first free slot, so obj takes exactly one slot.
                break;

            }
        }
        if (!isAdded)
        {
            Debug.LogError("Failed to add new crew member to a slot!");
        }
    }
	// Update is called once per frame
	void Update () {
        // Running every frame keeps orderedCrew current on clients too, where the slot fields
        // change through OnDeserialize rather than through the server loop.
        ArrangeOrderedCrew();
	}
    /// <summary>
    /// Clearing and then adding in a fixed order keeps index i equal to slot i, which
    /// AddPlayerToLowestIndex relies on when it maps an index back to a slot field.
    /// </summary>
    public void ArrangeOrderedCrew()
    {
        orderedCrew.Clear();
        orderedCrew.Add(playerObj0);
        orderedCrew.Add(playerObj1);
        orderedCrew.Add(playerObj2);
        orderedCrew.Add(playerObj3);
        orderedCrew.Add(playerObj4);
        orderedCrew.Add(playerObj5);
        orderedCrew.Add(playerObj6);
        orderedCrew.Add(playerObj7);
    }
    /// <summary>
    /// Each setter passes its own dirty bit (1 for slot 0, doubling up to 128 for slot 7) and its
    /// id field to SetSyncVarGameObject, which stores the object, records its network id and marks
    /// the slot for the next OnSerialize.
    /// </summary>
    public GameObject NetworkplayerObj0
    {
        get
        {
            return playerObj0;
        }
        [param: In]
        set
        {
            SetSyncVarGameObject(value, ref playerObj0, 1u, ref ___playerObj0NetId);
        }
    }
    public GameObject NetworkplayerObj1
    {
        get
        {
            return playerObj1;
        }
        [param: In]
        set
        {
            SetSyncVarGameObject(value, ref playerObj1, 2u, ref ___playerObj1NetId);
        }
    }
    public GameObject NetworkplayerObj2
    {
        get
        {
            return playerObj2;
        }
        [param: In]
        set
        {
            SetSyncVarGameObject(value, ref playerObj2, 4u, ref ___playerObj2NetId);
        }
    }
    public GameObject NetworkplayerObj3
    {
        get
        {
            return playerObj3;
        }
        [param: In]
        set
        {
            SetSyncVarGameObject(value, ref playerObj3, 8u, ref ___playerObj3NetId);
        }
    }
    public GameObject NetworkplayerObj4
    {
        get
        {
            return playerObj4;
        }
        [param: In]
        set
        {
            SetSyncVarGameObject(value, ref playerObj4, 16u, ref ___playerObj4NetId);
        }
    }
    public GameObject NetworkplayerObj5
    {
        get
        {
            return playerObj5;
        }
        [param: In]
        set
        {
            SetSyncVarGameObject(value, ref playerObj5, 32u, ref ___playerObj5NetId);
        }
    }
    public GameObject NetworkplayerObj6
    {
        get
        {
            return playerObj6;
        }
        [param: In]
        set
        {
            SetSyncVarGameObject(value, ref playerObj6, 64u, ref ___playerObj6NetId);
        }
    }
    public GameObject NetworkplayerObj7
    {
        get
        {
            return playerObj7;
        }
        [param: In]
        set
        {
            SetSyncVarGameObject(value, ref playerObj7, 128u, ref ___playerObj7NetId);
        }
    }
    void UNetVersion()
    {
    }
    /// <summary>
    /// With forceAll, all eight objects are written in slot order with no mask. Otherwise the dirty
    /// mask is written once, just before the first changed slot, followed by only the dirty slots
    /// in bit order. Example: a mask of 5 (bits 1 and 4) writes the mask, then playerObj0, then
    /// playerObj2. The return value tells whether any slot was written.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        if (forceAll)
        {
            writer.Write(playerObj0);
            writer.Write(playerObj1);
            writer.Write(playerObj2);
            writer.Write(playerObj3);
            writer.Write(playerObj4);
            writer.Write(playerObj5);
            writer.Write(playerObj6);
            writer.Write(playerObj7);
            return true;
        }
        bool wroteSyncVar = false;
        if ((base.syncVarDirtyBits & 1u) != 0u)
        {
            if (!wroteSyncVar)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                wroteSyncVar = true;
            }
            writer.Write(playerObj0);
        }
        if ((base.syncVarDirtyBits & 2u) != 0u)
        {
            if (!wroteSyncVar)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                wroteSyncVar = true;
            }
            writer.Write(playerObj1);
        }
        if ((base.syncVarDirtyBits & 4u) != 0u)
        {
            if (!wroteSyncVar)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                wroteSyncVar = true;
            }
            writer.Write(playerObj2);
        }
        if ((base.syncVarDirtyBits & 8u) != 0u)
        {
            if (!wroteSyncVar)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                wroteSyncVar = true;
            }
            writer.Write(playerObj3);
        }
        if ((base.syncVarDirtyBits & 16u) != 0u)
        {
            if (!wroteSyncVar)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                wroteSyncVar = true;
            }
            writer.Write(playerObj4);
        }
        if ((base.syncVarDirtyBits & 32u) != 0u)
        {
            if (!wroteSyncVar)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                wroteSyncVar = true;
            }
            writer.Write(playerObj5);
        }
        if ((base.syncVarDirtyBits & 64u) != 0u)
        {
            if (!wroteSyncVar)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                wroteSyncVar = true;
            }
            writer.Write(playerObj6);
        }
        if ((base.syncVarDirtyBits & 128u) != 0u)
        {
            if (!wroteSyncVar)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                wroteSyncVar = true;
            }
            writer.Write(playerObj7);
        }
        // When no slot is dirty, the mask is still written because OnDeserialize always reads a
        // mask outside the initial state; the method then returns false.
        if (!wroteSyncVar)
        {
            writer.WritePackedUInt32(base.syncVarDirtyBits);
        }
        return wroteSyncVar;
    }
    /// <summary>
    /// Reads in the same order that OnSerialize writes. In the initial state, the eight values are
    /// stored as ids for PreStartClient instead of objects; otherwise a mask is read, followed by
    /// only the flagged slots.
    /// </summary>
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            ___playerObj0NetId = reader.ReadNetworkId();
            ___playerObj1NetId = reader.ReadNetworkId();
            ___playerObj2NetId = reader.ReadNetworkId();
            ___playerObj3NetId = reader.ReadNetworkId();
            ___playerObj4NetId = reader.ReadNetworkId();
            ___playerObj5NetId = reader.ReadNetworkId();
            ___playerObj6NetId = reader.ReadNetworkId();
            ___playerObj7NetId = reader.ReadNetworkId();
            return;
        }
        // These bits must match the setter bits: 1 is slot 0, 2 is slot 1, and so on up to 128 for
        // slot 7.
        int num = (int)reader.ReadPackedUInt32();
        if ((num & 1) != 0)
        {
            playerObj0 = reader.ReadGameObject();
        }
        if ((num & 2) != 0)
        {
            playerObj1 = reader.ReadGameObject();
        }
        if ((num & 4) != 0)
        {
            playerObj2 = reader.ReadGameObject();
        }
        if ((num & 8) != 0)
        {
            playerObj3 = reader.ReadGameObject();
        }
        if ((num & 16) != 0)
        {
            playerObj4 = reader.ReadGameObject();
        }
        if ((num & 32) != 0)
        {
            playerObj5 = reader.ReadGameObject();
        }
        if ((num & 64) != 0)
        {
            playerObj6 = reader.ReadGameObject();
        }
        if ((num & 128) != 0)
        {
            playerObj7 = reader.ReadGameObject();
        }
    }
    /// <summary>
    /// Turns each id stored from the initial state into the local object with that id; a slot whose
    /// id is empty is left unchanged.
    /// </summary>
    public override void PreStartClient()
    {
        if (!___playerObj0NetId.IsEmpty())
        {
            NetworkplayerObj0 = ClientScene.FindLocalObject(___playerObj0NetId);
        }
        if (!___playerObj1NetId.IsEmpty())
        {
            NetworkplayerObj1 = ClientScene.FindLocalObject(___playerObj1NetId);
        }
        if (!___playerObj2NetId.IsEmpty())
        {
            NetworkplayerObj2 = ClientScene.FindLocalObject(___playerObj2NetId);
        }
        if (!___playerObj3NetId.IsEmpty())
        {
            NetworkplayerObj3 = ClientScene.FindLocalObject(___playerObj3NetId);
        }
        if (!___playerObj4NetId.IsEmpty())
        {
            NetworkplayerObj4 = ClientScene.FindLocalObject(___playerObj4NetId);
        }
        if (!___playerObj5NetId.IsEmpty())
        {
            NetworkplayerObj5 = ClientScene.FindLocalObject(___playerObj5NetId);
        }
        if (!___playerObj6NetId.IsEmpty())
        {
            NetworkplayerObj6 = ClientScene.FindLocalObject(___playerObj6NetId);
        }
        if (!___playerObj7NetId.IsEmpty())
        {
            NetworkplayerObj7 = ClientScene.FindLocalObject(___playerObj7NetId);
        }
    }
}
