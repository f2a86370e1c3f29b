using UnityEngine;

/// <summary>
/// Rotates the head toward the mouse, or toward the right stick when a controller is used
/// </summary>
public class HeadAiming : MonoBehaviour, IMainSceneChange{

    public float mouseX = 0, mouseY = 0, relMX = 0, relMY = 0;
    public float angleToMouse= 0, currAngle = 0;

    Camera interiorCamera;
    public float scale;

    private void Start() {
        MainSceneChange();
    }

    //---------------------------------------------------------------------------
    /// <summary>
    /// Sets a few references to objects either when this object becomes active, or when the main scene is loaded
    /// Moved this from the start method so that it'll work when the scene is reloaded
    /// </summary>
    public void MainSceneChange() {
        GameObject cameraGO = GameObject.Find("InteriorCamera");
        if (cameraGO != null) {
            interiorCamera = cameraGO.GetComponent<Camera>();
        }
    }
	
	void FixedUpdate () {
        if (interiorCamera != null)
        {
            if (!GameControllerBehavior.usingController)
            {
                mouseX = interiorCamera.ScreenToWorldPoint(Input.mousePosition).x;
                mouseY = interiorCamera.ScreenToWorldPoint(Input.mousePosition).y;
            }
            else
            {
                // The stick axes are added to the head position, so the aim point sits within one
                // unit of the head.
                mouseX = transform.position.x + Input.GetAxis("HARD_JOY-RIGHT_X");
                mouseY = transform.position.y + Input.GetAxis("HARD_JOY-RIGHT_Y");
            }
            relMX = transform.position.x - mouseX;
            relMY = transform.position.y - mouseY;

            // Atan2 of (self minus target) points away from the target; converted to degrees and
            // shifted by 270 to match the head's z rotation. Example: a target straight to the
            // right gives atan2(0, -1) = 180, then 180 + 270 = 450, which becomes 90.
            angleToMouse = Mathf.Atan2(relMY, relMX);
            angleToMouse = angleToMouse * (180 / Mathf.PI);
            angleToMouse = angleToMouse + 270;

            // Atan2 in degrees lies in [-180, 180], so after adding 270 a single subtraction
            // brings the angle into (0, 360].
            if (angleToMouse > 360)
            {
                angleToMouse -= 360;
            }

            currAngle = transform.localEulerAngles.z;
            currAngle += 90;
            // A negative x scale on the grandparent means the body is mirrored. This line requires
            // the transform to have a grandparent.
            scale = transform.parent.parent.localScale.x;
            if (scale < 0) {
                // Together with the next line this gives 360 - currAngle, reflecting the measured
                // angle to match the mirrored body.
                currAngle -= 360;
                currAngle *= -1;
            }
            
            if (currAngle > 360)
            {
                currAngle -= 360;
            }
            else if (currAngle < 0)
            {
                currAngle += 360;
            }

            // Clamps the aim to 70..115 degrees when facing right and to 240..285 when mirrored.
            if (scale > 0) {
                if (angleToMouse > 115) {
                    angleToMouse = 115;
                }
                else if (angleToMouse < 70) {
                    angleToMouse = 70;
                }
            }
            else {
                if (angleToMouse > 285) {
                    angleToMouse = 285;
                }
                else if (angleToMouse < 240) {
                    angleToMouse = 240;
                }
            }

            // Each fixed step turns one thirteenth of the remaining gap, which eases the head
            // toward the target. Multiplying by scale reverses the turn when mirrored, and its
            // size also scales the step.
            transform.Rotate(0, 0, scale*(angleToMouse - currAngle) / 13);
            
        }
	}
}
