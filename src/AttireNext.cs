/*
 * Half a second after Start, polls findPlayer every 0.1 seconds until it reports a player and
 * stores that object in player. GetNext does nothing.
 */
using UnityEngine.Networking;
using UnityEngine;

public partial class AttireNext : MonoBehaviour {
    public MyPlayer findPlayer;
    GameObject player;

    SpriteRenderer shirt;
    SpriteRenderer leg1;
    SpriteRenderer leg2;
    SpriteRenderer pants;

    int index = 0;
	
	public void GetNext() {
	}

    public void Start() {
        Invoke("FindPlayer", 0.5f);
    }

    private void FindPlayer() {
        player = findPlayer.myPlayer;
        if (findPlayer.myPlayer == null) {
            Invoke("FindPlayer", 0.1f);
        }
    }
}
