/*
 * On the server only, each physics step collects colliders on the chosen layers inside the
 * rectangle spanned by ULPoint and BRPoint. Through the local player's command, it asks for each
 * one carrying a NetworkIdentity to be destroyed.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class CaveItemDeletionZoneBehavior : MonoBehaviour {

	private Collider2D[] itemsInDeletionZone;
	public LayerMask layersToCheckForDeletion;
	public GameObject ULPoint;
	public GameObject BRPoint;

	void FixedUpdate() {

		if (NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer) {
			itemsInDeletionZone = Physics2D.OverlapAreaAll(ULPoint.transform.position, BRPoint.transform.position, layersToCheckForDeletion);
			Debug.DrawLine(ULPoint.transform.position, BRPoint.transform.position);

			if (itemsInDeletionZone.Length > 0) {
				DestroyNetworkedObjectsInDestructionZone();
			}
		}
	}

	void DestroyNetworkedObjectsInDestructionZone() {
		foreach (Collider2D col in itemsInDeletionZone) {
			// Null entries are skipped before GetComponent is called on them.
			if (col != null) {
				//if it is a networked object
				NetworkIdentity _netIdentity = col.GetComponent<NetworkIdentity>();
				if (_netIdentity != null) {
					NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestDestroyObject(col.gameObject);
				}
			}
		}
	}
}
