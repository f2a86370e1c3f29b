/*
 * Keeps a darkness sprite centred on the torso object and makes its scale flicker, with
 * UpdateLight nudging both axes by the same small random step and rescheduling itself every 0.01
 * to 0.03 seconds from Start onward.
 */
using UnityEngine;

public partial class DarknessBehavior : MonoBehaviour {

	public Camera cam;

	private SpriteRenderer sr;

	private float minWidth;
	private float minHeight;

	private float StandardUnitLength = 5.12f;

	private GameObject follow;
	private Vector3 tempScale;
	private Vector2 size0;

	public float maxX;
	public float maxY;

	// Use this for initialization
	void Start () {
		
		follow = GameObject.Find("obj_Torso");
		sr = GetComponent<SpriteRenderer> ();
		tempScale = transform.localScale;

		size0 = new Vector2(transform.localScale.x, transform.localScale.y);

		maxX = 1.1f*size0.x;
		maxY = 1.1f*size0.y;

		UpdateLight ();
	}
	
	// Update is called once per frame
	void Update () {
		if (follow != null) {
			transform.position = follow.transform.position;
		}
	}

	void UpdateLight(){
		minHeight = 2f * cam.orthographicSize;
		minWidth = minHeight * cam.aspect;

		minHeight *= 0.7f;
		minWidth *= 0.7f;

		float currentXRatio = StandardUnitLength * tempScale.x;
		float currentYRatio = StandardUnitLength * tempScale.y;

		float decreaseMagnitude = Random.Range (-0.015f, 0.015f); 

		// The sprite is forced to grow when it is too small: below 70% of the camera view (taking
		// 5.12 world units per scale unit) or under 99% of its start scale. At or above 110% of
		// the start scale it is forced to shrink, and otherwise the step goes randomly either way.
		if ((currentXRatio <= minWidth) || (currentYRatio <= minHeight) || (tempScale.x <= 0.99f*size0.x) || (tempScale.y <= 0.99f*size0.y)) {
			decreaseMagnitude = Mathf.Abs (decreaseMagnitude);
		} else if ((tempScale.x >= maxX) || (tempScale.y >= maxY)) {
			decreaseMagnitude = -1.0f * Mathf.Abs (decreaseMagnitude);
		} 

		tempScale.x += decreaseMagnitude;
		tempScale.y += decreaseMagnitude;

		transform.localScale = tempScale;
		Invoke ("UpdateLight",Random.Range(0.01f,0.03f));
	}

}
