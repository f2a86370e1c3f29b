/*
 * Wraps the single interior camera behind static calls: Awake records the instance, the camera and
 * its starting orthographic size, which the SetCamera helpers scale. Each frame Update reads the
 * local player's HandleCaves and DrownBehavior and raises the cave and water events only when that
 * state changes. ZoomIn and ZoomOut switch between this camera and the exterior camera and raise
 * their own events, while FadeIn and FadeOut drive an overlay image's alpha in a coroutine. Game
 * end clears the statics.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class InteriorCameraBehavior : MonoBehaviour
{
	public delegate void InteriorCameraEvents();
	public static event InteriorCameraEvents OnZoomIn;
	public static event InteriorCameraEvents OnZoomOut;
	public static event InteriorCameraEvents OnMyPlayerInCave;
	public static event InteriorCameraEvents OnMyPlayerOutOfCave;
	public static event InteriorCameraEvents OnMyPlayerAboveWaterLevel;

	//statics
	public static Camera interiorCamera;
	/// <summary>
	/// Statics keep their values across scene loads, so ResetAllStatics puts these back when a game
	/// ends.
	/// </summary>
	public static bool isNormalSize = true;
	static InteriorCameraBehavior instance;
	static float origSize = 5f;

	//publics
	public Image fadeImage;
	public float fadeSpeed = 2f;
	public GameObject sepiaFilter;

	//private
	bool myPlayerInCave;
	bool myPlayerAboveWater;

	void Awake ()
	{
		instance = this;
		interiorCamera = GetComponent<Camera> ();
		origSize = interiorCamera.orthographicSize;
		isNormalSize = true;
		GameControllerBehavior.interiorCameraBehavior = this;
		// Paired with the unsubscribe in OnDestroy so a destroyed component's handler is not left
		// on the event.
		NetworkManagerBehavior.OnGameEnd += ResetAllStatics;
	}

	void OnDestroy ()
	{
		NetworkManagerBehavior.OnGameEnd -= ResetAllStatics;
	}

	void ResetAllStatics ()
	{
		interiorCamera = null;
		isNormalSize = true;
		instance = null;
	}

	void Update ()
	{
		bool inCave = GameControllerBehavior.myPlayerHandleCaves != null && GameControllerBehavior.myPlayerHandleCaves.inCave;
		bool aboveWater = false;
		// Surfacing is checked only inside a cave; a player with no DrownBehavior counts as
		// submerged.
		if (inCave && NetworkManagerBehavior.myLocalPlayer != null) {
			DrownBehavior drown = NetworkManagerBehavior.myLocalPlayer.GetComponentInChildren<DrownBehavior> ();
			aboveWater = drown != null && !drown.isSubmerged;
		}

		if (inCave != myPlayerInCave) {
			myPlayerInCave = inCave;
			// Resetting the water flag on each cave change lets the above-water event fire again
			// after the next entry.
			myPlayerAboveWater = false;
			if (inCave) {
				if (OnMyPlayerInCave != null)
					OnMyPlayerInCave ();
			} else {
				if (OnMyPlayerOutOfCave != null)
					OnMyPlayerOutOfCave ();
			}
		}

		if (inCave && aboveWater != myPlayerAboveWater) {
			myPlayerAboveWater = aboveWater;
			if (aboveWater) {
				if (OnMyPlayerAboveWaterLevel != null)
					OnMyPlayerAboveWaterLevel ();
			} else {
				// Sinking back under the surface raises the in-cave event again rather than a
				// separate event.
				if (OnMyPlayerInCave != null)
					OnMyPlayerInCave ();
			}
		}
	}

	public static void EnableInteriorCamera ()
	{
		// Requires Awake to have run; after ResetAllStatics the camera is null and this call
		// throws.
		interiorCamera.enabled = true;
	}

	public static void DisableInteriorCamera ()
	{
		interiorCamera.enabled = false;
	}

	public static void ZoomIn (bool fade = false)
	{
		EnableInteriorCamera ();
		isNormalSize = true;
		if (OnZoomIn != null)
			OnZoomIn ();
	}

	public static void ZoomOut (bool fade = false)
	{
		// The exterior camera is enabled and sized before this one is turned off, then listeners
		// are told.
		isNormalSize = false;
		ExteriorCameraVariables.EnableExteriorCamera ();
		ExteriorCameraVariables.SetHalfSize ();
		ExteriorCameraVariables.ZoomOut (fade);
		DisableInteriorCamera ();
		if (OnZoomOut != null)
			OnZoomOut ();
	}

	public static void FadeOut ()
	{
		if (instance != null) {
			// Stopping all coroutines on the component cancels a fade still running, so only the
			// newest target is chased.
			instance.StopAllCoroutines ();
			instance.StartCoroutine (instance.Fade (1f));
		} else {
			Debug.LogError ("InteriorCameraBehavior instance was null when running InteriorCameraBehavior.FadeOut()");
		}
	}

	public static void FadeIn ()
	{
		if (instance != null) {
			instance.StopAllCoroutines ();
			instance.StartCoroutine (instance.Fade (0f));
		} else {
			Debug.LogError ("InteriorCameraBehavior instance was null when running InteriorCameraBehavior.FadeIn()");
		}
	}

	IEnumerator Fade (float targetAlpha)
	{
		if (fadeImage == null) {
			Debug.LogError ("Image fadeImage was null when running InteriorCameraBehavior.Fade()");
			yield break;
		}
		Color c = fadeImage.color;
		while (c.a != targetAlpha) {
			// MoveTowards lands exactly on the target, which ends the loop; with fadeSpeed 2 a
			// full fade from 0 to 1 takes about half a second.
			c.a = Mathf.MoveTowards (c.a, targetAlpha, fadeSpeed * Time.deltaTime);
			fadeImage.color = c;
			yield return null;
		}
	}

	public static void TurnOnSepiaFilter ()
	{
		if (instance != null && instance.sepiaFilter != null) {
			instance.sepiaFilter.SetActive (true);
		} else {
			Debug.LogError ("GameObject sepiaFilter was null when running InteriorCameraBehavior.TurnOnSepiaFilter()");
		}
	}

	static void SetCameraSize (float multiplier)
	{
		if (interiorCamera != null) {
			// Sizes are relative to the size captured in Awake: from 5, very small gives 3 and
			// huge gives 10, a smaller size showing less of the scene.
			interiorCamera.orthographicSize = origSize * multiplier;
		}
	}

	public static void SetCameraOrig ()
	{
		SetCameraSize (1f);
	}

	public static void SetCameraVerySmall ()
	{
		SetCameraSize (0.6f);
	}

	public static void SetCameraSmall ()
	{
		SetCameraSize (0.8f);
	}

	public static void SetCameraBig ()
	{
		SetCameraSize (1.25f);
	}

	public static void SetCameraVeryBig ()
	{
		SetCameraSize (1.5f);
	}

	public static void SetCameraHuge ()
	{
		SetCameraSize (2f);
	}
}
