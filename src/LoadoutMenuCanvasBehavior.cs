/*
 * Loadout screen canvas. Awake loads item data, which the item buttons read in their Start. Start
 * subscribes DisableLoadoutCanvas to the game start event and sets the starting curtain states. It
 * then waits until the sub interior has spawned all its objects before opening both animators. On
 * disable the curtains close, then OnDisableFunction is invoked to open both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using Rewired;

public class LoadoutMenuCanvasBehavior : NetworkBehaviour {
	[Header("Needs to be Rigged")]
	public Animator curtainsAnim;
	public Animator drapesAnim;

	void Awake(){
		PublicItemVariables.LoadItemData ();
	}

	void Start () {
		NetworkManagerBehavior.OnStartGame += new NetworkManagerBehavior.NetworkLevelEvents (DisableLoadoutCanvas);
		if (curtainsAnim != null) {
			curtainsAnim.SetBool ("open", true);
		}
		if (drapesAnim != null) {
			drapesAnim.SetBool ("open", false);
		}
		StartCoroutine (OpenWhenNetworkingObjectsArePresent ());
	}

	private void OnDisable () {
		if (curtainsAnim != null) {
			curtainsAnim.SetBool ("open", false);
		}
		Invoke ("OnDisableFunction", 0f);
	}

	private void OnDisableFunction () {
		if (curtainsAnim != null && drapesAnim != null) {
			curtainsAnim.SetBool ("open", true);
			drapesAnim.SetBool ("open", true);
		}
	}
	private void OnDestroy () {
		NetworkManagerBehavior.OnStartGame -= new NetworkManagerBehavior.NetworkLevelEvents (DisableLoadoutCanvas);
	}

	void Update () {

	}

	void DisableLoadoutCanvas(){
		Debug.Log ("Disabling loadout canvas");
		int numChildren = transform.childCount;
		// Children are gathered into a list first and deactivated afterward.
		List<Transform> childTransforms = new List<Transform> ();
		// Starts at index 1, so the first child stays active while all the others are deactivated.
		for (int i = 1; i < numChildren; i++) {
			childTransforms.Add (transform.GetChild (i));
		}
		foreach (Transform child in childTransforms) {
			child.gameObject.SetActive (false);
		}

		// The canvas, scaler and raycaster are disabled instead of deactivating this GameObject,
		// so the GameObject itself stays active.
		CanvasScaler canvScaler = GetComponent<CanvasScaler> ();
		canvScaler.enabled = false;

		GraphicRaycaster gfxRay = GetComponent<GraphicRaycaster> ();
		gfxRay.enabled = false;

		Canvas myCanvas = GetComponent<Canvas> ();
		myCanvas.enabled = false;
		Debug.Log ("Finished disabling loadout canvas");
	}

	void EnableLoadoutCanvas () {
		gameObject.SetActive (true);
		if (curtainsAnim != null) {
			curtainsAnim.SetBool ("open", true);
		}
		if (drapesAnim != null) {
			drapesAnim.SetBool ("open", true);
		}
	}

	IEnumerator OpenWhenNetworkingObjectsArePresent(){
		// Checks once per frame until the picker exists and reports that every interior object has
		// spawned.
		while (GameControllerBehavior.subInteriorPickerBehavior == null || GameControllerBehavior.subInteriorPickerBehavior.spawnedAllInteriorObjects == false) {
			yield return null;
		}
		EnableLoadoutCanvas ();
	}


}
