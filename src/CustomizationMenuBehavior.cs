/*
 * Opens the curtains with a sound when the customization menu starts. BackButton closes them and
 * plays the sound again, then after one second clears the network manager's hasDisabled flag and
 * returns to the play menu.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public partial class CustomizationMenuBehavior : MonoBehaviour {
	public AudioSource curtainSound;
	private GameObject curtains;
	// Use this for initialization
	void Start () {
		curtains = GameObject.Find("Curtains");
        curtains.GetComponent<Animator>().SetBool("open", true);
        curtainSound.Play ();
    }
	
	public void BackButton() {
		curtains.GetComponent<Animator>().SetBool("open", false);
		curtainSound.Play ();
		Invoke ("BackButtonFunction", 1.0f);
	}


	public void BackButtonFunction(){
        // re-enable the network component
        NetworkManagerBehavior netMan = NetworkManager.singleton.GetComponent<NetworkManagerBehavior>();
        netMan.hasDisabled = false;
        
        // send back to main menu
        netMan.CallFireOnGameEnd("PlayMenu");
	}
}
