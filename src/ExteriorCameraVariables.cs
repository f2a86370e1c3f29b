/*
 * Animates the orthographic size of this camera each physics step, driven by static flags that
 * ZoomOut and ZoomIn set. Zooming out targets a size derived from the submarine's speed, averaged
 * over three steps and widened during boss music. Zooming in shrinks toward a quarter of size0,
 * then hands control to the interior camera and disables this one. Start publishes the camera
 * statically, hides it and polls for sub stats.
 */
using UnityEngine;

public class ExteriorCameraVariables : MonoBehaviour
{
	[SerializeField]
	int zoomSpeed = 8;
	[SerializeField]
	static float size0 = 30f;

	public float logDivider = 1f;

	//statics
	public static Camera extCamera;
	static bool zoomOut;
	static bool zoomIn;
	public  bool fightingBoss;

	static bool doFade;

	//publics
	public float minSize;
	public float maxSize;
	public float desiredSize;

	//private
	SubStats subStats;
	float subSpeedPrev1;
	float subSpeedPrev2;

	// Use this for initialization
	void Start ()
	{
		extCamera = GetComponent<Camera> ();
		DisableExteriorCamera ();

		FindSubStats ();

		MusicManagerBehavior.OnBossMusic += SetFightingBossToTrue;
		MusicManagerBehavior.OnSeaMusic += SetFightingBossToFalse;

		NetworkManagerBehavior.OnGameEnd += ResetAllStatics;
	}


	void OnDisable() {
		MusicManagerBehavior.OnBossMusic -= SetFightingBossToTrue;
		MusicManagerBehavior.OnSeaMusic -= SetFightingBossToFalse;

		NetworkManagerBehavior.OnGameEnd -= ResetAllStatics;
	}

	void ResetAllStatics() {
		extCamera = null;
		zoomOut = false;
		zoomIn = false;
		size0 = 30f;
		doFade = false;
	}

	void SetFightingBossToTrue() {
		fightingBoss = true;
	}

	void SetFightingBossToFalse() {
		fightingBoss = false;
	}

	void FixedUpdate ()
	{
		if (extCamera != null && subStats != null) {
			if (zoomIn) {  
				// Each step closes 1/zoomSpeed of the gap; with size0 30 and zoomSpeed 8, a size
				// of 30 drops by 22.5/8 to about 27.19.
				extCamera.orthographicSize += ((size0 / 4) - extCamera.orthographicSize) / zoomSpeed;
			} else if (zoomOut) {
				//using y=a/(x/b) the larger [b] is the longer it takes to converge, the larger [a] is the max
				//use y=a/Log10(x) for base 10 log. Makes it faster to converge for higher values
				//Log10 gest too small for low speeds .5 is too high
				float avgSpeed = Mathf.Log10 ((subStats.subSpeed + subSpeedPrev1 + subSpeedPrev2) / 3);
				//clamp avg speed
				avgSpeed = Mathf.Clamp (avgSpeed, .5f, 2.7f);
				// Slower speeds give larger sizes; with minSize 10 and logDivider 1, an average of
				// about 3.16 gives log 0.5 and size 20, while an average of 100 gives 10/2,
				// clamped up to 10.
				desiredSize = Mathf.Clamp (minSize / (avgSpeed / logDivider), minSize, maxSize);
				//slows down change
				desiredSize = Mathf.Lerp (extCamera.orthographicSize, desiredSize, .8f);

				if (fightingBoss) {
					desiredSize = Mathf.Lerp (desiredSize, maxSize * 1.1f, .9f);
				}

				extCamera.orthographicSize += ((desiredSize - extCamera.orthographicSize) / zoomSpeed);
			}

			// The handoff at size0/2 comes before the size0/4 target is reached.
			if (zoomIn && extCamera.orthographicSize <= (size0 / 2)) {
				zoomOut = false;
				zoomIn = false;
				InteriorCameraBehavior.EnableInteriorCamera ();
				if (doFade) {
					InteriorCameraBehavior.FadeIn ();
				}
				InteriorCameraBehavior.ZoomIn (doFade);
				DisableExteriorCamera ();
			}

			// Shifted after use, so the average covers the current and two previous steps.
			subSpeedPrev2 = subSpeedPrev1;
			subSpeedPrev1 = subStats.subSpeed;

		}
	}

	void FindSubStats ()
	{
		subStats = GameControllerBehavior.subStats;

		//Fix for looking in a scene when null
		if (subStats == null) {
			// FixedUpdate does nothing until this retry finds the stats.
			Invoke ("FindSubStats", .25f);
		}
	}

	public static void EnableExteriorCamera ()
	{
		extCamera.enabled = true;
	}

	public static void DisableExteriorCamera ()
	{
		extCamera.enabled = false;
	}

	public static void ZoomOut (bool fade = false)
	{
		doFade = fade;
		zoomOut = true;
		zoomIn = false;
	}

	public static void ZoomIn (bool fade = false)
	{
		doFade = fade;
		if (extCamera.enabled) {
			zoomOut = false;
			zoomIn = true;
			if (fade) InteriorCameraBehavior.FadeOut ();
		} else {
			if (fade) InteriorCameraBehavior.FadeIn ();
			InteriorCameraBehavior.ZoomIn (fade);
		}
	}

	public static void SetHalfSize ()
	{
		extCamera.orthographicSize = size0 / 2;
	}
}
