/*
 * Stores a player object reference set through setMyPlayer.
 */
using UnityEngine;

public class MyPlayer : MonoBehaviour
{
    public GameObject myPlayer;

    public void setMyPlayer(GameObject player)
    {
        myPlayer = player;
    }
}
