/*
 * Networked lobby entry that shows one player's name under the shared lobby list, with the name
 * synced from server to clients. On Start it parents itself to the list object, retrying every 0.1
 * seconds until LobbyPlayersListBehavior has registered that object. It then compares the synced
 * name with the local Steam persona name and, on a match, records itself on NetworkManagerBehavior
 * as this client's own entry. On the server it waits one second, polls once a second, and destroys
 * the entry across the network once playerOwner becomes null. OnSerialize and OnDeserialize carry
 * myNameString under dirty bit 1, so their write and read order must match.
 */
using System.Collections;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;


public partial class LobbyPlayerListingButtonBehavior : NetworkBehaviour
{
    public Text myNameText;
    [SyncVar]
    public string myNameString;
    bool isMyListing;
    public GameObject playerOwner;


    void Start()
    {
        SetLobbyListingParent();
        myNameText.text = myNameString;

        //determine if this is my playerCard
        Steamworks.CSteamID steamID = Steamworks.SteamUser.GetSteamID();
        string steamName = Steamworks.SteamFriends.GetFriendPersonaName(steamID);
        // Ownership is decided only by whether the two display names are equal; a match stores
        // this GameObject as the local player's listing.
        isMyListing = (myNameString == steamName);
        if (isMyListing)
        {
            NetworkManagerBehavior.myPlayerListingButton = gameObject;
        }

        if (isServer)
        {
            Invoke("BeginCheckingForDisconnect", 1.0f);
        }
    }

    void SetLobbyListingParent()
    {
        if (GameControllerBehavior.lobbyPlayerListObject != null)
        {
            transform.SetParent(GameControllerBehavior.lobbyPlayerListObject.transform);
        }
        else
        {
            Debug.LogWarning("Lobby listing for " + myNameText + " failed to find lobby player list object to parent to. Invoking SetLobbyListingParent() again.");
            Invoke("SetLobbyListingParent", 0.1f);
        }
    }


    void OnDisable()
    {
        // Cancels a pending parent retry or the delayed disconnect check so neither fires on a
        // disabled listing.
        CancelInvoke();
        StopAllCoroutines();
    }


    void BeginCheckingForDisconnect()
    {
        StartCoroutine(CheckForDisconnect());
    }

    IEnumerator CheckForDisconnect()
    {
        // A destroyed owner compares equal to null in Unity, so the loop ends within about a
        // second of the owner going away.
        while (playerOwner != null)
        {
            yield return new WaitForSeconds(1.0f);
        }

        NetworkServer.Destroy(gameObject);
    }


    public string NetworkmyNameString
    {
        get
        {
            return myNameString;
        }
        [param: In] set
        {
            // Going through SetSyncVar sets dirty bit 1 so that OnSerialize sends the new name;
            // assigning the field directly would not mark it dirty.
            SetSyncVar<string>(value, ref myNameString, 1U);
        }
    }

    private void UNetVersion()
    {
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        // forceAll covers the initial state: only the name is written, with no mask, which matches
        // the initialState branch of OnDeserialize.
        if (forceAll)
        {
            writer.Write(this.myNameString);
            return true;
        }
        bool flag = false;
        // For a delta, the dirty mask is written once and then followed by the name if bit 1 is
        // set; with nothing dirty, only the mask is written and false is returned.
        if ((base.syncVarDirtyBits & 1U) != 0U)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                flag = true;
            }
            writer.Write(this.myNameString);
        }
        if (!flag)
        {
            writer.WritePackedUInt32(base.syncVarDirtyBits);
        }
        return flag;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            this.myNameString = reader.ReadString();
            return;
        }
        // The mask is read first, just as it was written, and the name is read only when bit 1 is
        // set.
        int num = (int)reader.ReadPackedUInt32();
        if ((num & 1) != 0)
        {
            this.myNameString = reader.ReadString();
        }
    }
}
