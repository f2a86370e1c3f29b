/*
 * Networked holder of references plus a synced z rotation; setting NetworkzRotation marks dirty
 * bit 1 so the value is sent out.
 */
using UnityEngine;
using UnityEngine.Networking;

public class InjectedObjectBehavior : NetworkBehaviour {

    public BreakBehavior myBreak;
    public GameObject myBody;
    public ExteriorEnemyGrabInjectBehavior myGrabInjectBehavior;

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
