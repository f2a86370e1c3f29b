using UnityEngine;

/// <summary>
/// This component only carries the display name; Start is empty.
/// </summary>
public class ItemDisplayName : MonoBehaviour {
    public string displayName;
	// Use this for initialization
	void Start () {
	
	}
}
