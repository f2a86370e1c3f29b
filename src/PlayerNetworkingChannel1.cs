/*
 * Puts a player component on network channel 1 with a 0.1 second send interval; it has no
 * synchronized fields, so serialization writes nothing.
 */
using UnityEngine;
using UnityEngine.Networking;

[NetworkSettings(channel = 1, sendInterval = 0.1f)]
public class PlayerNetworkingChannel1 : NetworkBehaviour
{
    void UNetVersion()
    {
    }
    public override int GetNetworkChannel()
    {
        return 1;
    }
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        bool wroteSyncVar = false;
        return wroteSyncVar;
    }
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
    }
}
