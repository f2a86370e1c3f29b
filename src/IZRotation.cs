/*
 * Abstract network base that syncs one z-rotation float to clients under dirty bit 1.
 */
using UnityEngine;
using UnityEngine.Networking;

public abstract class IZRotation : NetworkBehaviour
{
	[SyncVar]
	public float zRotation;

	public float NetworkzRotation
	{
		get
		{
			return zRotation;
		}
		set
		{
			SetSyncVar(value, ref zRotation, 1u);
		}
	}
}
