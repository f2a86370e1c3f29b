using UnityEngine;

public partial class CurtainBehavior : MonoBehaviour {

    private Animator anim;
    private GameObject onlineMenuCanvas;

    // Use this for initialization
    void Start () {
        anim = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
        // The curtains are only driven while the client is connected and no game is starting.
        // Inside that window they follow keepCurtainsClosed every frame.
        if (!LobbyManagerBehavior.gameStarting && UnityEngine.Networking.NetworkManager.singleton != null 
            && UnityEngine.Networking.NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().IsClientConnected())
        {
            if (!MidGameJoiningHandler.keepCurtainsClosed)
            {
                anim.SetBool("open", true);
            }
            else
            {
                anim.SetBool("open", false);
            }

            // The lookup and the tech-log clear run only while no canvas is cached. After that,
            // only SetActive(false) repeats each frame.
            if (onlineMenuCanvas == null)
            {
                onlineMenuCanvas = GameObject.Find("OnlineMenuCanvas");
                TechLogCanvasBehavior.SetDisplayString(string.Empty, 1);    //setting so the credits don't show either on tech log
            }

            onlineMenuCanvas.SetActive(false);
        }
    }
}
