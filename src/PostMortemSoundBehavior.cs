/*
 * Destroys its own GameObject 1.5 seconds after Start by invoking DeleteSelf.
 */
using UnityEngine;

public class PostMortemSoundBehavior : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Invoke("DeleteSelf", 1.5f);
	}
	
	public void DeleteSelf()
    {
        Destroy(this.gameObject);
    }
}
