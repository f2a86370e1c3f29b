/*
 * At Start, waits for the reference list that ReferenceAssociator holds under this object's own
 * netId. For the CANNON type it passes that list to WeaponsFactory.LinkCannon; other types ignore
 * it.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ReferenceLinker : MonoBehaviour {
    public WeaponsFactory.WEAPON_TYPE type;

    private NetworkInstanceId networkId;

    void Start() {
        networkId = GetComponent<NetworkIdentity>().netId;
        ReferenceAssociator.GetReferences(networkId, SetReferences);
    }

    public void SetReferences(NetworkInstanceId[] ids) {
        switch(type) {
            case WeaponsFactory.WEAPON_TYPE.CANNON:
                WeaponsFactory.LinkCannon(ids);
                break;
        }
    }
}
