/*
 * Registers its GameObject in Awake as the shared lobby list that player listings parent
 * themselves to.
 */
using UnityEngine;

public class LobbyPlayersListBehavior : MonoBehaviour
{
	void Awake ()
    {
        GameControllerBehavior.lobbyPlayerListObject = gameObject;
	}

    void Update()
    {

    }
}
