/*
 * Console that holds batteries in a fixed set of slots and turns the number of filled slots into
 * overcharge. InitializePowerConsole must run first to size the slot array. Placement starts at
 * RequestPlaceBattery through the local player's networking command, and RpcAddBatteryToSlot
 * clears the placing player's held battery on every client while the server spawns the inserted
 * battery and records it. GetOverchargeCount moves the synced overChargeCount toward the slot
 * count one step at a time, calling the virtual power hooks, and OnSerialize and OnDeserialize
 * carry that count.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Networking;

public partial class PowerConsole : Console
{
    public enum BatteryType
    {
        Battery,
        PowerZap
    }

    /// <summary>
    /// Synced count of batteries already turned into overcharge; change it through
    /// NetworkoverChargeCount so the change is sent.
    /// </summary>
    [SyncVar]
    public int overChargeCount;

    public GameObject batteryInsertedPrefab;
    public Transform[] batterySlots;
    /// <summary>
    /// Parallel to batterySlots; null means the slot is open.
    /// </summary>
    private GameObject[] batteriesInSlots;

    private static int kRpcRpcAddBatteryToSlot;

    public void InitializePowerConsole()
    {
        InitializeConsole();
        // Until this runs the array is null and the slot searches and count throw.
        batteriesInSlots = new GameObject[batterySlots.Length];
    }

    //Counts the batteries in my slots and moves their power in or out of my subsystem when it changes
    public int GetOverchargeCount()
    {
        int newCount = 0;
        for(int i = 0; i < batteriesInSlots.Length; i++)
        {
            if(batteriesInSlots[i] != null)
            {
                newCount++;
            }
        }

        // Power moves only outside a cave while the main power switch, if any, is not negative;
        // otherwise the count still changes with no power moved.
        bool powerOn = AIDMBehavior.inCave == false && (GameControllerBehavior.mainPowerConsoleSwitch == null || GameControllerBehavior.mainPowerConsoleSwitch.switchState >= 0);
        // Stepping one at a time calls the hook once per battery: going from 1 to 3 filled slots
        // gives two AddOverchargePower calls.
        while(overChargeCount < newCount)
        {
            NetworkoverChargeCount = overChargeCount + 1;
            if(powerOn)
            {
                AddOverchargePower();
            }
        }
        while(overChargeCount > newCount)
        {
            NetworkoverChargeCount = overChargeCount - 1;
            if(powerOn)
            {
                RemoveOverchargePower();
            }
        }
        return overChargeCount;
    }

    /// <summary>
    /// Empty here; subclasses override these hooks to move the power.
    /// </summary>
    public virtual void AddOverchargePower()
    {
    }

    public virtual void RemoveOverchargePower()
    {
    }

    /// <summary>
    /// Sends the request to the server through the local player's networking.
    /// </summary>
    public void RequestPowerChange(int powerType, bool increase)
    {
        NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestPowerChange(powerType, increase);
    }

    public void RequestPlaceBattery(GameObject playerPlacing)
    {
        NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestAddBatteryToConsole(gameObject, playerPlacing);
    }

    public int FindOpenBatterySlot(int slotsNeeded)
    {
        List<int> openSlots = FindAllOpenBatterySlots();
        // Returns only the lowest open index, not a run of slots: with slots 1 and 2 open and 2
        // needed it returns 1, and -1 when too few or none are open.
        if(openSlots.Count >= slotsNeeded && openSlots.Count > 0)
        {
            return openSlots[0];
        }
        return -1;
    }

    public List<int> FindAllOpenBatterySlots()
    {
        List<int> openSlots = new List<int>();
        for(int i = 0; i < batteriesInSlots.Length; i++)
        {
            if(batteriesInSlots[i] == null)
            {
                openSlots.Add(i);
            }
        }
        return openSlots;
    }

    [ClientRpc]
    public void RpcAddBatteryToSlot(int slotIndex, GameObject playerRequesting, bool usedHeldBattery, int batteryType)
    {
        // Each client clears the placing player's held battery; only the server destroys the
        // networked battery object.
        if(usedHeldBattery && playerRequesting != null)
        {
            HandleWeapons handleWeapons = playerRequesting.GetComponent<HandleWeapons>();
            if(handleWeapons != null)
            {
                if(isServer && handleWeapons.batteryHeld != null)
                {
                    NetworkServer.Destroy(handleWeapons.batteryHeld);
                }
                handleWeapons.holdingBattery = false;
                handleWeapons.batteryHeld = null;
            }
            else
            {
                Debug.LogError("HandleWeapons handleWeapons was null when running PowerConsole.RpcAddBatteryToSlot()");
            }
        }

        // Only the server creates the inserted battery, links it to this console by netId and
        // records it, so here the slot array is filled only on the server.
        if(isServer)
        {
            if(batteryInsertedPrefab != null)
            {
                // slotIndex must be a valid index into batterySlots, such as one from
                // FindOpenBatterySlot.
                GameObject newBattery = Instantiate(batteryInsertedPrefab, batterySlots[slotIndex].position, batterySlots[slotIndex].rotation);
                BatteryInsertedBehavior batteryInserted = newBattery.GetComponent<BatteryInsertedBehavior>();
                batteryInserted.powerConsoleNetID = netId.Value;
                batteryInserted.batteryType = (BatteryType)batteryType;
                NetworkServer.Spawn(newBattery);
                batteriesInSlots[slotIndex] = newBattery;
            }
            else
            {
                Debug.LogError("Prefab batteryInsertedPrefab was null when running PowerConsole.RpcAddBatteryToSlot()");
            }
        }
    }

    private void UNetVersion()
    {
    }

    public int NetworkoverChargeCount
    {
        get
        {
            return overChargeCount;
        }
        set
        {
            // Marks dirty bit 4, which OnSerialize tests before sending the count.
            SetSyncVar(value, ref overChargeCount, 4u);
        }
    }

    protected static void InvokeRpcRpcAddBatteryToSlot(NetworkBehaviour obj, NetworkReader reader)
    {
        // Arguments are read in the order CallRpcAddBatteryToSlot writes them, with packed ints
        // cast back to int.
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcAddBatteryToSlot called on server.");
        }
        else
        {
            ((PowerConsole)obj).RpcAddBatteryToSlot((int)reader.ReadPackedUInt32(), reader.ReadGameObject(), reader.ReadBoolean(), (int)reader.ReadPackedUInt32());
        }
    }

    public void CallRpcAddBatteryToSlot(int slotIndex, GameObject playerRequesting, bool usedHeldBattery, int batteryType)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcAddBatteryToSlot called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        // Header shorts 0 and 2, the RPC key and this object's netId come before the four
        // arguments.
        networkWriter.Write((short)0);
        networkWriter.Write((short)2);
        networkWriter.WritePackedUInt32((uint)kRpcRpcAddBatteryToSlot);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.WritePackedUInt32((uint)slotIndex);
        networkWriter.Write(playerRequesting);
        networkWriter.Write(usedHeldBattery);
        networkWriter.WritePackedUInt32((uint)batteryType);
        SendRPCInternal(networkWriter, 0, "RpcAddBatteryToSlot");
    }

    static PowerConsole()
    {
        // The same key is used for sending and for the handler registered below.
        kRpcRpcAddBatteryToSlot = -2117425694;
        NetworkBehaviour.RegisterRpcDelegate(typeof(PowerConsole), kRpcRpcAddBatteryToSlot, InvokeRpcRpcAddBatteryToSlot);
        NetworkCRC.RegisterBehaviour("PowerConsole", 0);
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        // Base data is written first, so OnDeserialize must read the base first as well.
        bool result = base.OnSerialize(writer, forceAll);
        if (forceAll)
        {
            // The initial state sends the count alone, with no dirty mask.
            writer.WritePackedUInt32((uint)overChargeCount);
            return true;
        }
        bool flag = false;
        // Otherwise the dirty mask is written exactly once, followed by the count when bit 4 is
        // set; the result is true when the count or the base wrote data.
        if ((syncVarDirtyBits & 4u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.WritePackedUInt32((uint)overChargeCount);
        }
        if (!flag)
        {
            writer.WritePackedUInt32(syncVarDirtyBits);
        }
        return flag || result;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        base.OnDeserialize(reader, initialState);
        if (initialState)
        {
            overChargeCount = (int)reader.ReadPackedUInt32();
            return;
        }
        // Reads the mask OnSerialize wrote, then the count only when bit 4 is set.
        int num = (int)reader.ReadPackedUInt32();
        if ((num & 4) != 0)
        {
            overChargeCount = (int)reader.ReadPackedUInt32();
        }
    }
}
