/*
 * Runs a networked NPC that stays hidden until a player comes within range, then emerges, chats
 * and throws a series of spawned items. Each peer polls for nearby players to animate the reveal.
 * Only the server runs the timed sequence, which posts chat lines and fires RpcMakeTrash once per
 * remaining item. Each RPC plays the throw effects everywhere and, on the server, spawns a random
 * trash or pickup. The saidGoodbye SyncVar and its hook send the crab back into hiding.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class TrashCrabBehavior : NetworkBehaviour
{
    [Header("Adjustable Settings")]
    public int numGeneratedItems;

    /// <summary>
    /// ServerSpawnTrash rolls 0 to 1 and picks trash when the roll is at or below this value,
    /// otherwise any pickup.
    /// </summary>
    [Range(0f, 1f)]
    public float trashChance = 0.5f;
    public float waitTimeBetweenTrash = 1.5f;
    /// <summary>
    /// Throws take x velocity in [x, 0] and y velocity in [0, y], so the default (-1, 1) tosses
    /// items left and upward at up to 1 each.
    /// </summary>
    public Vector2 maxThrowSpeed = new Vector2(-1f, 1f);
    public string trashCrabName = "Dirt Hermit";
    public PlayerNetworking.ChatMessageType myMessageType = PlayerNetworking.ChatMessageType.NPC;
    /// <summary>
    /// An entry may hold several lines separated by '|' and may use NUM for the item count; each
    /// array needs at least one entry, since one is picked at random.
    /// </summary>
    public string[] introductionMessages;
    public string[] trashAnnouncements;
    public string[] goodbyeMessages;


    [Header("Rig in inspector")]
    public Animator myAnimator;
    public Transform Center;
    public Transform trashSpawnPoint;
    public LayerMask playerLayer;
    public float playerCheckRadius = 6;
    public AudioSource trashSound;
    public AudioSource trashThrowSound;

    [Header("Watch for debugging")]
    public bool playersFirstEntered = false;
    public bool announcedTrash = false;

    /// <summary>
    /// Once true, the crab goes back into hiding; the hook runs on clients when the value changes.
    /// </summary>
    [SyncVar(hook = "GoBackToHiding")]
    public bool saidGoodbye;



    private void OnDisable()
    {
        StopAllCoroutines();
    }

    public override void OnStartClient()
    {
        base.OnStartClient();

        // Applies the current saidGoodbye so a client joining after the goodbye sees the crab
        // hidden right away.
        GoBackToHiding(saidGoodbye);

        // A crab that has already left starts no player polling, so it never reappears.
        if (!saidGoodbye)
        {
            StartCoroutine(CheckForPlayerOverlap());
        }
    }

    #region RPC
    [ClientRpc]
    public void RpcMakeTrash()
    {
        if (myAnimator != null)
        {
            myAnimator.SetTrigger("dropItem");
        }

        if (trashThrowSound != null)
        {
            trashThrowSound.Play();
        }

        // Every peer plays the animation and sound, but only the server instantiates the item, so
        // it exists once.
        if (isServer)
        {
            ServerSpawnTrash();
        }
    }

    void GoBackToHiding(bool hide)
    {
        // With a hook the field isn't assigned automatically, so the new value is stored here.
        saidGoodbye = hide;

        if (hide)
        {
            myAnimator.SetBool("exposed", false);
        }
    }

    #endregion


    #region server side spawning

    void ServerSpawnTrash()
    {
        bool isTrash = Random.Range(0f, 1f) <= trashChance;

        GameObject spawnObj = null;

        if (isTrash)
        {
            spawnObj = GameControllerBehavior.pickupManager.GetRandomTrash(true);
        }
        else
        {
            spawnObj = GameControllerBehavior.pickupManager.GetAnyPickup(false);
        }

        if (spawnObj != null)
        {
            // The item is placed at the spawn point with no rotation and set up before
            // NetworkServer.Spawn sends it to clients.
            GameObject throwObj = (GameObject)(Instantiate(spawnObj, trashSpawnPoint.position, Quaternion.identity));
            Rigidbody2D throwRB = throwObj.GetComponent<Rigidbody2D>();

            if (throwRB != null)
            {
                float randXVel = Random.Range(maxThrowSpeed.x, 0);
                float randYVel = Random.Range(0, maxThrowSpeed.y);
                Vector2 throwVel = new Vector2(randXVel, randYVel);

                throwRB.velocity = throwVel;
            }

            ItemPickupBehavior myItemBehavior = throwObj.GetComponent<ItemPickupBehavior>();

            if (myItemBehavior != null)
            {
                myItemBehavior.showDeadBody = false;
            }

            NetworkServer.Spawn(throwObj);
        }
        else
        {
            Debug.LogError("GameObject spawnObj was null when running TrashCrabBehavior.ServerSpawnTrash()");
        }
    }

    IEnumerator CheckForPlayerOverlap()
    {
        // Polls every 0.2 s on each peer until a player collider overlaps the check circle; the
        // loop ends after the first detection.
        while (!playersFirstEntered)
        {
            Collider2D[] objectAtPoint = Physics2D.OverlapCircleAll(Center.position, playerCheckRadius, playerLayer);

            if (objectAtPoint != null && objectAtPoint.Length > 0)
            {
                myAnimator.SetBool("exposed", true);
                StartCoroutine(WaitThenMakeTrashIntroSound());

                playersFirstEntered = true;

                // Only the server drives the timed sequence, since it sends the chat lines and
                // spawns the items.
                if (isServer)
                {
                    StartCoroutine(MakeTrashTimed());
                }
            }
            else
            {
                myAnimator.SetBool("exposed", false);
            }

            yield return new WaitForSeconds(.2f);
        }
    }

    IEnumerator WaitThenMakeTrashIntroSound()
    {
        yield return new WaitForSeconds(.5f);

        if (trashSound != null)
        {
            trashSound.Play();
        }
    }

    IEnumerator MakeTrashTimed()
    {
        // Timeline from first sighting: intro at 1 s, announcement at 4 s, first throw at 6 s.
        // With 3 items at 1.5 s apart, throws happen at 6, 7.5 and 9 s and the goodbye at 10.5 s.
        yield return new WaitForSeconds(1f);

        IntroduceSelf();

        yield return new WaitForSeconds(3f);

        AnnounceTrash();

        yield return new WaitForSeconds(2f);

        while (numGeneratedItems > 0)
        {
            // Decremented before the RPC, so the count holds throws still to come and reaches zero
            // before the goodbye.
            numGeneratedItems -= 1;
            CallRpcMakeTrash();
            yield return new WaitForSeconds(waitTimeBetweenTrash);
        }

        SayGoodbye();
    }
    #endregion

    #region Chatlog messages

    void IntroduceSelf()
    {
        int randIndex = Random.Range(0, introductionMessages.Length);
        string messageCopy = introductionMessages[randIndex];

        SendChatMessage(messageCopy);
    }

    void AnnounceTrash()
    {
        announcedTrash = true;

        int randIndex = Random.Range(0, trashAnnouncements.Length);
        string messageCopy = trashAnnouncements[randIndex];

        SendChatMessage(messageCopy);
    }

    void SayGoodbye()
    {
        saidGoodbye = true;

        int randIndex = Random.Range(0, goodbyeMessages.Length);
        string messageCopy = goodbyeMessages[randIndex];

        SendChatMessage(messageCopy);
    }

    void SendChatMessage(string input)
    {
        string[] allMessages = input.Split('|');

        foreach (string message in allMessages)
        {
            string trim = trashCrabName + ": " + message;
            trim = trim.Replace("NUM", numGeneratedItems.ToString());

            //replicate the text and prefix
            NetworkManagerBehavior.myPlayerNetworking.CallRpcSetMessageParameters(trim, (int)myMessageType, gameObject.GetInstanceID());
        }
    }
    #endregion

    private static int kRpcRpcMakeTrash;

    protected static void InvokeRpcRpcMakeTrash(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcMakeTrash called on server.");
            return;
        }
        ((TrashCrabBehavior)obj).RpcMakeTrash();
    }

    public void CallRpcMakeTrash()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcMakeTrash called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)2);
        // Header, RPC id and this object's netId only; RpcMakeTrash takes no arguments.
        networkWriter.WritePackedUInt32((uint)kRpcRpcMakeTrash);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        SendRPCInternal(networkWriter, 0, "RpcMakeTrash");
    }

    static TrashCrabBehavior()
    {
        // Binds the RPC id to InvokeRpcRpcMakeTrash so incoming calls reach RpcMakeTrash.
        kRpcRpcMakeTrash = 1290421835;
        NetworkBehaviour.RegisterRpcDelegate(typeof(TrashCrabBehavior), kRpcRpcMakeTrash, InvokeRpcRpcMakeTrash);
        NetworkCRC.RegisterBehaviour("TrashCrabBehavior", 0);
    }
}
