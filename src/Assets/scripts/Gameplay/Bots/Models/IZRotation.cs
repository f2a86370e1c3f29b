using UnityEngine;
using UnityEngine.Networking;

public abstract class IZRotation : NetworkBehaviour
{
	[SyncVar]
	public float zRotation;
}
