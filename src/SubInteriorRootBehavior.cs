/*
 * Keeps one persistent submarine interior root across scene loads and tells the server when it has
 * loaded. Awake destroys any previously registered root, and Start registers this one with
 * GameControllerBehavior, marks it DontDestroyOnLoad and waits 60 frames before calling
 * CallCmdSetLoadedSubInterior. OnGameEnd clears the static fields and destroys the root, and
 * OnDisable unsubscribes both handlers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.Networking;

public class SubInteriorRootBehavior : MonoBehaviour {

	public SubInteriorRigger[] allSubRiggers;

	public static string mySceneName = null;

	public static bool disableCurtains;

	void Awake () {

		if(GameControllerBehavior.subInteriorRoot != null) {

			Destroy(GameControllerBehavior.subInteriorRoot.gameObject);

			GameControllerBehavior.subInteriorRoot = null;
		}

		allSubRiggers = GetComponentsInChildren<SubInteriorRigger>();

		NetworkManagerBehavior.OnGameEnd += ResetAllStatics;
	}

	void Start () {

		GameControllerBehavior.subInteriorRoot = this.transform.gameObject;

		Debug.Log("Set sub interior root to: " + this.transform.gameObject);

		StartCoroutine(SetLoadedSubInterior());

		DontDestroyOnLoad(this.gameObject);

		NetworkManagerBehavior.OnGameEnd += DestroySelf;

		// Records the scene the interior came from, unless that scene is StableMainScene.
		if(SceneManager.GetActiveScene().name != "StableMainScene") {

			mySceneName = SceneManager.GetActiveScene().name;
		}
	}

	void OnDisable() {

		NetworkManagerBehavior.OnGameEnd -= DestroySelf;

		NetworkManagerBehavior.OnGameEnd -= ResetAllStatics;
	}

	void ResetAllStatics() {

		mySceneName = null;

		disableCurtains = false;
	}

	IEnumerator SetLoadedSubInterior () {

		int frames = 0;

		// Counts rendered frames rather than time, so the wait is about one second at 60 fps.
		while(frames < 60) {

			frames++;

			yield return null;
		}

		if(NetworkManagerBehavior.myPlayerNetworking != null) {

			NetworkManagerBehavior.myPlayerNetworking.CallCmdSetLoadedSubInterior();
		}
	}

	void DestroySelf () {

		try {

			Destroy(this.gameObject);
		}
		catch(Exception) {

			Debug.LogError("Threw an exception when trying to destroy submarine interior root object.");
		}
	}
}
