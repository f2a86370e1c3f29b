/*
 * Sends a puddle's Y scale and volume from the server to clients through one client RPC.
 * CallRpcPuddleStateUpdate serializes the two floats on the server. On each client the registered
 * handler reads them back in the same order and passes them to RpcPuddleStateUpdate. That method
 * applies them only on non-server instances whose PuddleBehavior is rigged, so updates that arrive
 * earlier are dropped.
 */
using UnityEngine;
using UnityEngine.Networking;

[NetworkSettings(channel = 4, sendInterval = 0.1f)]
public class PuddleStateUpdate : NetworkBehaviour
{
	private PuddleBehavior myPuddle;

	private static int kRpcRpcPuddleStateUpdate;

	private void Start()
	{
		myPuddle = GetComponent<PuddleBehavior>();
	}

	[ClientRpc]
	public void RpcPuddleStateUpdate(float newYScale, float newVolume)
	{
		// The server side is skipped because it is the one sending these values.
		if (!base.isServer && myPuddle != null && myPuddle.rigged)
		{
			base.transform.localScale = new Vector3(base.transform.localScale.x, newYScale, base.transform.localScale.z);
			myPuddle.volume = newVolume;
		}
	}

	protected static void InvokeRpcRpcPuddleStateUpdate(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcPuddleStateUpdate called on server.");
		}
		else
		{
			((PuddleStateUpdate)obj).RpcPuddleStateUpdate(reader.ReadSingle(), reader.ReadSingle());
		}
	}

	public void CallRpcPuddleStateUpdate(float newYScale, float newVolume)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcPuddleStateUpdate called on client.");
			return;
		}
		// The payload order here, Y scale then volume, must match the two ReadSingle calls in
		// InvokeRpcRpcPuddleStateUpdate.
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcPuddleStateUpdate);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(newYScale);
		networkWriter.Write(newVolume);
		SendRPCInternal(networkWriter, 0, "RpcPuddleStateUpdate");
	}

	public override int GetNetworkChannel()
	{
		// Matches the channel given in the NetworkSettings attribute.
		return 4;
	}

	static PuddleStateUpdate()
	{
		kRpcRpcPuddleStateUpdate = -1583650518;
		NetworkBehaviour.RegisterRpcDelegate(typeof(PuddleStateUpdate), kRpcRpcPuddleStateUpdate, InvokeRpcRpcPuddleStateUpdate);
		NetworkCRC.RegisterBehaviour("PuddleStateUpdate", 4);
	}

	public override bool OnSerialize(NetworkWriter writer, bool forceAll)
	{
		// There are no sync variables, so nothing is written and false reports no change.
		return false;
	}

	public override void OnDeserialize(NetworkReader reader, bool initialState)
	{
	}
}
