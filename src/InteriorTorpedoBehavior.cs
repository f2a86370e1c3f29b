/*
 * Runs a torpedo object that, once grabbed, rides along with the holding player or bot. The server
 * removes it when that holder lets go or disappears. Grab wires the holder's script to this object
 * and restyles the sprite layers so the torpedo draws over the holder. Update then tracks the
 * holder every frame and turns on mod sprites from the shared sub stats. The held object and a
 * gravity flag are synced by hand-written serialization, with dirty bit 1 for gravityOn and bit 2
 * for grabbingPlayer, and OnStartClient replays Grab so a client that spawns the torpedo late
 * still shows it held.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class InteriorTorpedoBehavior : NetworkBehaviour
{
    private HandleWeapons playerScript;
	public SpriteRenderer myRenderer;
	public AudioSource grabSound;
    private HandleWeapons playerWeaponsScript;

    private NPC_Module_AI botScript;
    /// <summary>
    /// Becomes true at the end of Grab, which lets Update tell a torpedo never grabbed from one
    /// whose holder has since gone.
    /// </summary>
    public bool grabbed = false;

    [SyncVar]
    private bool gravityOn;

    [SyncVar]
    public GameObject grabbingPlayer;

    public GameObject laserMod;
    public GameObject ln2Mod;
    public GameObject acidMod;
    public GameObject homingMod;
    public GameObject rocketMod;
    public GameObject duplicatorMod;

    private GameObject currPlayer;
    private Vector3 tempPos;
    /// <summary>
    /// Net id of the held object, read during initial deserialization and resolved into
    /// grabbingPlayer in PreStartClient.
    /// </summary>
    private NetworkInstanceId ___grabbingPlayerNetId;

    public override void OnStartClient()
    {
        base.OnStartClient();
        // PreStartClient has already resolved grabbingPlayer from the spawn data, so a client that
        // joins after the grab rebuilds the held state locally.
        if (grabbingPlayer != null)
        {
            Grab(grabbingPlayer);
        }
    }

    // Update is called once per frame
    void Update()
	{
        ShowActiveMods();
        if (currPlayer != null)
		{
			// X snaps to the holder while y closes half the remaining gap each frame. For a holder
			// at y 4 and a tempPos.y of 0, the torpedo moves to 2, then 3, then 3.5. Z stays at
			// the value copied in Grab.
			tempPos.x = currPlayer.transform.position.x;
			tempPos.y = tempPos.y + ((currPlayer.transform.position.y - tempPos.y) / 2);
			transform.position = tempPos;

			// If either holder script reports it no longer holds a torpedo, this object ends. Only
			// the server destroys it, and the removal reaches clients through network destruction.
			if ((playerScript != null && playerScript.holdingTorpedo == false) || (botScript != null && botScript.holdingTorpedo == false))
			{
                if (isServer)
                {
                    NetworkServer.Destroy(gameObject);
                }
			}
		}
        else if (grabbed && isServer)
        {
            // Reached when the holder reference compares null after a grab, as Unity does for
            // destroyed objects, so the server cleans up a torpedo whose holder is gone.
            NetworkServer.Destroy(gameObject);
        }
    }

    /// <summary>
    /// Reads the static subStats every frame and only ever activates mod objects here, so a mod
    /// stays shown once its flag has been seen.
    /// </summary>
    void ShowActiveMods()
    {
        if (GameControllerBehavior.subStats != null)
        {
            if (GameControllerBehavior.subStats.laserMod)
            {
                laserMod.SetActive(true);
            }

            if (GameControllerBehavior.subStats.ln2Mod)
            {
                ln2Mod.SetActive(true);
            }

            if (GameControllerBehavior.subStats.acidMod)
            {
                acidMod.SetActive(true);
            }

            if (GameControllerBehavior.subStats.homingMod)
            {
                homingMod.SetActive(true);
            }

            if (GameControllerBehavior.subStats.rocketMod)
            {
                rocketMod.SetActive(true);
            }

            if (GameControllerBehavior.subStats.duplicatorMod)
            {
                duplicatorMod.SetActive(true);
            }
            
            
        }
    }

	public void Grab(GameObject player)
	{
        //this sets the sorting order of the torpedo to be on top of the sub it is parented to
        GetComponent<UnityEngine.Rendering.SortingGroup>().sortingOrder = Mathf.Abs(myRenderer.sortingOrder);
        // The group order above and this body order both take the absolute value, so -5 becomes 5,
        // and the mod lines below read this updated value.
        myRenderer.sortingOrder = Mathf.Abs(myRenderer.sortingOrder);
       
        //this is just offsetting the sorting layers of the autoloader parts, so they appear above the torpedo body sprites
        acidMod.GetComponent<SpriteRenderer>().sortingOrder = myRenderer.sortingOrder + 1;
        // With a body order of 5, these mods get 6 and draw above the body. The rocket mod instead
        // gets 4 and draws beneath it.
        ln2Mod.GetComponent<SpriteRenderer>().sortingOrder = myRenderer.sortingOrder + 1;
        homingMod.GetComponent<SpriteRenderer>().sortingOrder = myRenderer.sortingOrder + 1;
        rocketMod.GetComponent<SpriteRenderer>().sortingOrder = myRenderer.sortingOrder - 1;
        laserMod.GetComponent<SpriteRenderer>().sortingOrder = myRenderer.sortingOrder + 1;
        duplicatorMod.GetComponent<SpriteRenderer>().sortingOrder = myRenderer.sortingOrder + 1;

        currPlayer = player;

		tempPos = currPlayer.transform.position;
		transform.position = currPlayer.transform.position;

        playerScript = currPlayer.GetComponent<HandleWeapons>();
        botScript = currPlayer.GetComponent<NPC_Module_AI>();

        if (playerScript != null)
		{
			playerScript.holdingTorpedo = true;
			playerScript.torpedo = this.gameObject;
		}
        else if (botScript != null && isServer)
        {
            botScript.holdingTorpedo = true;
            botScript.currentTorp = this.gameObject;
        }
		
        //changing the sorting layers of the torpedo and the autoloader parts to match the sub that the torpedo is parented to
        GetComponent<UnityEngine.Rendering.SortingGroup>().sortingLayerID = currPlayer.GetComponentInChildren<SpriteRenderer>().sortingLayerID;
        // GetComponentInChildren searches the holder and its children and returns the first
        // SpriteRenderer found, so the torpedo and every mod take that renderer's layer.
        myRenderer.sortingLayerID = currPlayer.GetComponentInChildren<SpriteRenderer>().sortingLayerID;
        acidMod.GetComponent<SpriteRenderer>().sortingLayerID = currPlayer.GetComponentInChildren<SpriteRenderer>().sortingLayerID;
        ln2Mod.GetComponent<SpriteRenderer>().sortingLayerID = currPlayer.GetComponentInChildren<SpriteRenderer>().sortingLayerID;
        homingMod.GetComponent<SpriteRenderer>().sortingLayerID = currPlayer.GetComponentInChildren<SpriteRenderer>().sortingLayerID;
        rocketMod.GetComponent<SpriteRenderer>().sortingLayerID = currPlayer.GetComponentInChildren<SpriteRenderer>().sortingLayerID;
        laserMod.GetComponent<SpriteRenderer>().sortingLayerID = currPlayer.GetComponentInChildren<SpriteRenderer>().sortingLayerID;
        duplicatorMod.GetComponent<SpriteRenderer>().sortingLayerID = currPlayer.GetComponentInChildren<SpriteRenderer>().sortingLayerID;

        grabSound.Play();
	    grabbed = true;
	}

    private void UNetVersion()
    {
    }

    public bool NetworkgravityOn
    {
        get
        {
            return gravityOn;
        }
        set
        {
            SetSyncVar(value, ref gravityOn, 1u);
        }
    }

    public GameObject NetworkgrabbingPlayer
    {
        get
        {
            return grabbingPlayer;
        }
        set
        {
            SetSyncVarGameObject(value, ref grabbingPlayer, 2u, ref ___grabbingPlayerNetId);
        }
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        // forceAll writes both fields with no mask, in the same order that the initialState branch
        // of OnDeserialize reads them.
        if (forceAll)
        {
            writer.Write(gravityOn);
            writer.Write(grabbingPlayer);
            return true;
        }
        bool flag = false;
        // The mask is written once, before the first dirty field. For example, dirty bits 2
        // produce the packed value 2 followed only by grabbingPlayer.
        if ((syncVarDirtyBits & 1u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(gravityOn);
        }
        if ((syncVarDirtyBits & 2u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(grabbingPlayer);
        }
        // With nothing dirty, the mask is still written as 0 so the reader always finds one, and
        // false reports that nothing changed.
        if (!flag)
        {
            writer.WritePackedUInt32(syncVarDirtyBits);
        }
        return flag;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            gravityOn = reader.ReadBoolean();
            // Only the id is kept at first, since the held object may not exist on this client
            // yet; PreStartClient resolves it later.
            ___grabbingPlayerNetId = reader.ReadNetworkId();
            return;
        }
        int num = (int)reader.ReadPackedUInt32();
        if ((num & 1) != 0)
        {
            gravityOn = reader.ReadBoolean();
        }
        if ((num & 2) != 0)
        {
            grabbingPlayer = reader.ReadGameObject();
        }
    }

    public override void PreStartClient()
    {
        // An empty id means no holder was sent, which leaves grabbingPlayer null so OnStartClient
        // skips Grab.
        if (!___grabbingPlayerNetId.IsEmpty())
        {
            NetworkgrabbingPlayer = ClientScene.FindLocalObject(___grabbingPlayerNetId);
        }
    }
}
