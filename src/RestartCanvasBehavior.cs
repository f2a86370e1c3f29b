/*
 * Restarts the game from a UI button: it closes the Curtains animation, then after one second asks
 * NetworkManagerBehavior to end the game with "PlayMenu".
 */
using UnityEngine;
using UnityEngine.Networking;

public class RestartCanvasBehavior : MonoBehaviour 
{
    public void RestartGame()
    {
        Invoke("RestartFunction", 1f);
        GameObject.Find("Curtains").GetComponent<Animator>().SetBool("open", false);
    }

    public void RestartFunction()
    {
        NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().CallFireOnGameEnd("PlayMenu");
    }

    public void ExitGame()
    {
        
    }
}
