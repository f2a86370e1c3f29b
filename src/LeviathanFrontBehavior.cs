/*
 * Forward-attack object spawned by LeviathanBehavior. On the server, ResetLeviathan sends the
 * linked leviathan back onscreen at this object's position, then destroys this object's root
 * across the network.
 */
using UnityEngine;
using UnityEngine.Networking;

public class LeviathanFrontBehavior : MonoBehaviour {
    [SerializeField]
    [Header ("Automatically Rigged")]
    private LeviathanBehavior myLeviathanBehavior;

    public void SetLeviathanBehavior (LeviathanBehavior lev) {
        this.myLeviathanBehavior = lev;
    }

	public void ResetLeviathan () {
        if (NetworkManagerBehavior.myPlayerNetworking.isServer && myLeviathanBehavior != null) {
            myLeviathanBehavior.CmdComeBackOnscreen(transform.position);
            NetworkServer.Destroy(transform.root.gameObject);
        }
    }
}
