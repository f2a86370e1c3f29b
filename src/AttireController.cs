using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Inspector-assigned attire data; all its Unity callbacks are empty.
/// </summary>
public class AttireController : MonoBehaviour {
	public string spriteSheetName;
	public Sprite[] attireSprites;
	public SpriteRenderer[] attireRenderers;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	void LateUpdate () {
	}
}
