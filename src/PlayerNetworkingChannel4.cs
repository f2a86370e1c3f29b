/*
 * Relays a player's arm angle and water pump actions to the other peers on network channel 4. The
 * local player's instance publishes itself in NetworkManagerBehavior.myChannel4Networking. Each
 * CallCmd method either runs its command directly when this peer is also the server, or serializes
 * it and sends it. The server's registered Invoke handler then calls the Cmd method, which fires a
 * ClientRpc. Each Rpc skips the copy where isLocalPlayer is true and applies the change to the arm
 * or water pump on the other copies.
 */
using UnityEngine;
using UnityEngine.Networking;

[NetworkSettings(channel = 4, sendInterval = 0.05f)]
public class PlayerNetworkingChannel4 : NetworkBehaviour
{
    void Start()
    {
        // Only the instance owned by this peer's player is published, so other players' copies
        // never overwrite the static field.
        if (isLocalPlayer)
        {
            NetworkManagerBehavior.myChannel4Networking = this;
        }
    }
    void OnDisable()
    {
        CancelInvoke();
    }
    [Command]
    public void CmdSyncArmAngle(float angle)
    {
        // Runs on the server and forwards the angle to every client.
        RpcSyncArmAngle(angle);
    }
    [ClientRpc]
    public void RpcSyncArmAngle(float angle)
    {
        // The Rpc also reaches the sender's own client; this check leaves that copy alone.
        if (!isLocalPlayer)
        {
            PointArm move = GetComponentInChildren<PointArm>();
            if (move != null)
            {
                // Sets the target angle first, then switches the arm into aim swing.
                move.desired_angle = angle;
                move.SetSwing(ArmInteraction.aim);
            }
        }
    }
    [Command]
    public void CmdAnimateWaterPump()
    {
        RpcAnimateWaterPump();
    }
    [ClientRpc]
    public void RpcAnimateWaterPump()
    {
        if (!isLocalPlayer)
        {
            // Item1 is checked before item2, so if both are water pumps, item1's pump is used; if
            // neither is, an error is logged and nothing else happens.
            WaterPumpBehavior wpb = null;
            HandleWeapons hw = GetComponent<HandleWeapons>();
            // We know which item arm is holding from HandleWeapons, just use one with the waterpump type
            if (hw.item1 != null && hw.item1.myItemType == ItemType.waterPump)
            {
                wpb = hw.item1.gameObject.GetComponent<WaterPumpBehavior>();
            }
            else if (hw.item2 != null && hw.item2.myItemType == ItemType.waterPump)
            {
                wpb = hw.item2.gameObject.GetComponent<WaterPumpBehavior>();
            }
            else
            {
                Debug.LogError("RpcCreateWaterPumpSteam failed to create steam");
            }
            // If we successfully found the water pump, call its Action() method
            if (wpb != null)
            {
                wpb.Action();
            }
        }
    }

    /// <summary>
    /// Finds the pump the same way as RpcAnimateWaterPump but calls CreateSteam instead of Action.
    /// </summary>
    [ClientRpc]
    public void RpcCreateWaterPumpSteam()
    {
        if (!isLocalPlayer)
        {
            WaterPumpBehavior wpb = null;
            HandleWeapons hw = GetComponent<HandleWeapons>();
            // We know which item arm is holding from HandleWeapons, just use one with the waterpump type
            if (hw.item1 != null && hw.item1.myItemType == ItemType.waterPump)
            {
                wpb = hw.item1.gameObject.GetComponent<WaterPumpBehavior>();
            }
            else if (hw.item2 != null && hw.item2.myItemType == ItemType.waterPump)
            {
                wpb = hw.item2.gameObject.GetComponent<WaterPumpBehavior>();
            }
            else
            {
                Debug.LogError("RpcCreateWaterPumpSteam failed to create steam");
            }
            // If we successfully found the water pump, call its CreateSteam() method
            if (wpb != null)
            {
                wpb.CreateSteam();
            }
        }
    }
    /// <summary>
    /// Keys under which the static constructor registers the command handlers; each outgoing
    /// command carries its key so the server can find the handler.
    /// </summary>
    private static int kCmdCmdSyncArmAngle;
    private static int kCmdCmdAnimateWaterPump;
    /// <summary>
    /// Must be called on an active client. On a host, the Cmd runs directly with no message.
    /// Otherwise the method writes a header, the command key, this object's netId and the angle,
    /// then sends them on channel 4.
    /// </summary>
    public void CallCmdSyncArmAngle(float angle)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdSyncArmAngle called on server.");
            return;
        }
        if (isServer)
        {
            CmdSyncArmAngle(angle);
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)5);
        networkWriter.WritePackedUInt32((uint)kCmdCmdSyncArmAngle);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // The angle must be the last field because InvokeCmdCmdSyncArmAngle reads exactly one
        // float after the routing data.
        networkWriter.Write(angle);
        SendCommandInternal(networkWriter, 4, "CmdSyncArmAngle");
    }
    public void CallCmdAnimateWaterPump()
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdAnimateWaterPump called on server.");
            return;
        }
        if (isServer)
        {
            CmdAnimateWaterPump();
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)5);
        networkWriter.WritePackedUInt32((uint)kCmdCmdAnimateWaterPump);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        SendCommandInternal(networkWriter, 4, "CmdAnimateWaterPump");
    }
    /// <summary>
    /// Server-side handler: rejects the call when no server is active, otherwise reads the
    /// arguments in the order they were written and calls the Cmd on the target object.
    /// </summary>
    protected static void InvokeCmdCmdSyncArmAngle(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdSyncArmAngle called on client.");
            return;
        }
        ((PlayerNetworkingChannel4)obj).CmdSyncArmAngle(reader.ReadSingle());
    }
    protected static void InvokeCmdCmdAnimateWaterPump(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdAnimateWaterPump called on client.");
            return;
        }
        ((PlayerNetworkingChannel4)obj).CmdAnimateWaterPump();
    }
    /// <summary>
    /// Registers both command handlers and the behaviour once per type, before any instance handles
    /// a command.
    /// </summary>
    static PlayerNetworkingChannel4()
    {
        kCmdCmdSyncArmAngle = 1288372915;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworkingChannel4), kCmdCmdSyncArmAngle, InvokeCmdCmdSyncArmAngle);
        kCmdCmdAnimateWaterPump = 1733458471;
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerNetworkingChannel4), kCmdCmdAnimateWaterPump, InvokeCmdCmdAnimateWaterPump);
        NetworkCRC.RegisterBehaviour("PlayerNetworkingChannel4", 0);
    }
    void UNetVersion()
    {
    }
    public override int GetNetworkChannel()
    {
        return 4;
    }
    /// <summary>
    /// Matches the sendInterval given in the NetworkSettings attribute.
    /// </summary>
    public override float GetNetworkSendInterval()
    {
        return 0.05f;
    }
    /// <summary>
    /// There are no synchronized fields, so nothing is written and false is returned.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        bool wroteSyncVar = false;
        return wroteSyncVar;
    }
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
    }
}
