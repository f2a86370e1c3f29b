/*
 * A gold pickup rolls its value at start, then after a short delay lets only the local player's
 * object collect it, hiding the sprite and asking the server to share the scaled gold with all
 * players and destroy the pickup.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class GoldBehavior : NetworkBehaviour {
    public GameObject fxObject;

    //Set in the inspector
    public int minRange;
    public int maxRange;

    private SpriteRenderer myRenderer;

    public int value;

    public bool canDestroy;

    private NetworkInstanceId myNetID;

	// Use this for initialization
	void Awake () {
        canDestroy = false;
        myRenderer = GetComponent<SpriteRenderer>();


    }
    void Start()
    {
        Invoke("SetCanDestroy", .2f);

        // Random.Range with ints excludes maxRange, so the value runs from minRange to maxRange
        // minus one.
        value = Random.Range(minRange, maxRange);
        myNetID = GetComponent<NetworkIdentity>().netId;
    }

    void OnDisable()
    {
        CancelInvoke();
    }


    void OnTriggerStay2D(Collider2D col)
    {
        if (col.gameObject.tag == "Player" && canDestroy && col.gameObject == NetworkManagerBehavior.myLocalPlayer)
        {
            myRenderer.enabled = false;
            // Cleared so that staying in the trigger collects the pickup once while the destroy
            // request is pending.
            canDestroy = false;
            // For example, value 7 with multiplier 1.5 gives 10.5, which RoundToInt turns into 10.
            int resultingGold = Mathf.RoundToInt(value * AIDMBehavior.goldMultiplier);
            NetworkManagerBehavior.myPlayerNetworking.CallCmdGiveAllPlayersGold(resultingGold);
            NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestDestroyObject(gameObject);
            if (fxObject != null)
            {
                Instantiate(fxObject, new Vector3(transform.localPosition.x, transform.localPosition.y,
                transform.localPosition.z), Quaternion.identity);
            }
        }
    }

    void SetCanDestroy()
    {
        canDestroy = true;
    }
}
