/*
 * Turns the joystick D-pad axes into static one-frame press flags that other scripts can read,
 * with Update comparing each axis against the value LateUpdate stored at the end of the previous
 * frame.
 */
using UnityEngine;

public class DPadScript : MonoBehaviour {

	public static bool up;
	public static bool down;
	public static bool left;
	public static bool right;

	/// <summary>
	/// If X stays at 1 across frames, lastX is also 1, so right is true on the first frame only.
	/// </summary>
	private float lastX;
	private float lastY;

	// Use this for initialization
	void Start () {
		bool startVal = false;
		right = startVal;
		left = startVal;
		down = startVal;
		up = startVal;
	}
	
	// Update is called once per frame
	void Update () {
		if ((Input.GetAxis ("HARD_JOY-DPAD_X") == 1.0f) && (lastX != 1f)) {
			right = true;
		} else {
			right = false;
		}
		if ((Input.GetAxis ("HARD_JOY-DPAD_X") == -1.0f) && (lastX != -1f)) {
			left = true;
		} else {
			left = false;
		}
		if ((Input.GetAxis ("HARD_JOY-DPAD_Y") == 1.0f) && (lastY != 1f)) {
			up = true;
		} else {
			up = false;
		}
		if ((Input.GetAxis ("HARD_JOY-DPAD_Y") == -1.0f) && (lastY != -1f)) {
			down = true;
		} else {
			down = false;
		}
	}

	void LateUpdate(){
		lastX = Input.GetAxis ("HARD_JOY-DPAD_X");
		lastY = Input.GetAxis ("HARD_JOY-DPAD_Y");
	}
}
