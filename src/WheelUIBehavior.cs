/*
 * Turns a steering wheel UI toward a left or right target angle using the same inputs as the sub's
 * turning, with a sine sway added on top. A pitched spin sound plays only when the direction
 * actually changes while the canvas is shown.
 */
using System;
using UnityEngine;

public class WheelUIBehavior : MonoBehaviour 
{
	[Header("Control Options")]
	public float desiredLeftAngle;
	public float desiredRightAngle;
	public float interpConstant;
	public float sinusoidIncrement;
	public float sinusoidRange;
	public AudioSource wheelSpinSound;
	public Canvas myCanvas;
	
	[Header("Debug Values")]
	public float currentAngle;
	public float sinusoidValue;
	public bool aimedRight = true;
	
	private void Update()
	{
		// Uses same inputs as the Sub's turn keys
		if (hardInput.GetKeyDown("SubLeft"))
        {
			if (aimedRight) {
				aimedRight = false;

				if (myCanvas.enabled) {
					wheelSpinSound.pitch = UnityEngine.Random.Range(1f, 1.2f);
					wheelSpinSound.Play();
				}
			}
        }
        else if (hardInput.GetKeyDown("SubRight"))
        {
			if(!aimedRight)
			{
				aimedRight = true;

				if (myCanvas.enabled) {
                    wheelSpinSound.pitch = UnityEngine.Random.Range(1f, 1.2f);
                    wheelSpinSound.Play();
                }
			}
        }
		float desiredAngle = desiredRightAngle;
		if(!aimedRight) desiredAngle = desiredLeftAngle;
		
		// The phase advances by sinusoidIncrement degrees per frame and wraps at 360, moving the
		// target by at most sinusoidRange either way.
		sinusoidValue += sinusoidIncrement;
		desiredAngle += Mathf.Sin(sinusoidValue * Mathf.Deg2Rad) * sinusoidRange;
		sinusoidValue %= 360f;
		
		// Each frame turns a fixed fraction of the remaining gap: with interpConstant 10, a 50
		// degree gap turns 5 degrees, then 4.5, and so on. interpConstant must be nonzero.
		float toRotate = (desiredAngle - currentAngle) / interpConstant;
		transform.Rotate(0f, 0f, toRotate);
		currentAngle += toRotate;
	}
}
