/*
 * At Start, keeps this GameObject alive across scene loads when persistentBetweenScenes is set.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour {

    public bool persistentBetweenScenes = true;

	void Start () {
        if (persistentBetweenScenes)
        {
            DontDestroyOnLoad(gameObject);
        }
	}
}
