/*
 * Builds and maintains a UI list of LAN lobbies from pipe-separated broadcast strings. Each string
 * has at least six fields and is keyed by the IP in its first field. A new IP instantiates a
 * listing prefab under the parent and fills it in. A known IP refreshes that listing's text and
 * resets its timeToLive to 5. Every frame, and after each parsed broadcast, listings whose
 * timeToLive has gone below zero are removed from the list and destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class LANLobbyHandlerBehavior : MonoBehaviour {

    public List<LobbyListingLANBehavior> instantiatedLobbyListings;
    public GameObject lobbyListingPrefab;
    public GameObject lobbyListingParent;

    string testString = "192.168.0.5|ff:33:ff:33[testHost]3";

	// Use this for initialization
	void Start () {
        // Start replaces the list with an empty one, so broadcasts must not be parsed before Start
        // has run or the list is still null.
        instantiatedLobbyListings = new List<LobbyListingLANBehavior>();
	}
	
	// Update is called once per frame
	void Update () {
        CheckForDestroyOldLobbyListing();
	}

    public void ParseStringToLobbyListing(string lobbyBroadcastData) {
        // The broadcast needs at least six '|'-separated fields; fewer makes the indexing below
        // throw before any listing is touched.
        string[] subStrings = lobbyBroadcastData.Split('|');

        string lobbyIP = subStrings[0];
        string lobbyIPv6 = subStrings[1];
        string hostName = subStrings[2];
        string numPlayers = subStrings[3];
        string currentScene = subStrings[4];
        string subScene = subStrings[5];

        if (!CheckIfLobbyListingIsRedundant(lobbyIP)) {
            GameObject newLobbyListingGO = GameObject.Instantiate(lobbyListingPrefab);
            // Passing false keeps the prefab's local layout relative to the UI parent instead of
            // preserving its world position.
            newLobbyListingGO.transform.SetParent(lobbyListingParent.transform, false);

            LobbyListingLANBehavior lllb = newLobbyListingGO.GetComponent<LobbyListingLANBehavior>();
            SetLobbyRelatedStrings(lllb, lobbyBroadcastData);

            instantiatedLobbyListings.Add(lllb);
        }
        else {
            // Finds the existing listing with the same IP, rewrites its strings from the newest
            // broadcast, and then extends its lifetime.
            LobbyListingLANBehavior lllToKeepAlive = null;
            foreach (LobbyListingLANBehavior lobList in instantiatedLobbyListings) {
                if (lobList.IPString == lobbyIP) {
                    lllToKeepAlive = lobList;
                    SetLobbyRelatedStrings(lobList, lobbyBroadcastData);
                    break;
                }
            }

            if (lllToKeepAlive != null) {
                // Resetting to 5 keeps a listing alive only while broadcasts keep arriving, since
                // removal happens only once this value is below zero.
                lllToKeepAlive.timeToLive = 5;
            }
            else {
                Debug.LogError("LANLobbyHandler attempted to keep a listing alive but was unable to find the listing");
            }
        }

        CheckForDestroyOldLobbyListing();
    }

    void SetLobbyRelatedStrings(LobbyListingLANBehavior lllb, string broadcastData) {
        string[] subStrings = broadcastData.Split('|');

        string lobbyIP = subStrings[0];
        string lobbyIPv6 = subStrings[1];
        string hostName = subStrings[2];
        string numPlayers = subStrings[3];
        string currentScene = subStrings[4];
        string subScene = subStrings[5];

        lllb.IPString = lobbyIP;
        lllb.IPv6String = lobbyIPv6;
        lllb.lobbyName = hostName;
        // Player count is shown against a fixed four-player cap, e.g. "3" becomes "3/4".
        lllb.numPlayersString = numPlayers + "/4";
        lllb.pingString = "LAN";

        lllb.hostCurrentScene = currentScene;
        lllb.hostSubScene = subScene;

        // Gives the listing a back-reference to this handler.
        lllb.myLobbyHandler = this;
    }

    /// <summary>
    /// Returns true when any current listing already has this IP, which is the only duplicate test
    /// used; the empty-list branch returns false.
    /// </summary>
    bool CheckIfLobbyListingIsRedundant(string lobIP) {
        if (instantiatedLobbyListings.Count > 0) {
            foreach (LobbyListingLANBehavior lobList in instantiatedLobbyListings) {
                if (lobList.IPString == lobIP) {
                    return true;
                }
            }

            return false;
        }
    	else {
            return false;
        }
    }

    public void CheckForDestroyOldLobbyListing() {
        if (instantiatedLobbyListings.Count > 0) {
            // Walks backwards so RemoveAt does not shift entries that are still to be checked; a
            // timeToLive of exactly 0 survives.
            for (int i = instantiatedLobbyListings.Count - 1; i >= 0; i--) {
                LobbyListingLANBehavior lobList = instantiatedLobbyListings[i];
                if (lobList.timeToLive < 0) {
                    instantiatedLobbyListings.RemoveAt(i);
                    Destroy(lobList.gameObject);
                }
            }
        }
    }
}
