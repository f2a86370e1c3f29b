using UnityEngine;
using UnityEngine.Networking;

public class InjectedObjectBehavior : NetworkBehaviour {

    public BreakBehavior myBreak;
    public ExteriorEnemyGrabInjectBehavior myGrabInjectBehavior;

    [SyncVar]
    public float zRotation;
}
