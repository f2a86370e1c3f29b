/*
 * Places an on-screen alert marker that points at a target object and stays inside the interior
 * camera's view, 50 pixels from each edge. Awake parents the marker to the AlertCanvas object and
 * caches the images on its first two children. If that canvas is missing, Awake asks for the
 * marker to be deleted. Each physics step turns the first child toward the target, clamps the
 * marker to the target's position and hides both images while the target is on screen, unless the
 * marker is a speech bubble. If the target or the panel child is missing, the marker is deleted,
 * but only the server can destroy it.
 */
using UnityEngine;
using UnityEngine.Networking;

using UnityEngine.UI;

public partial class AlertArrowFollowBehavior : NetworkBehaviour {
	private Transform myPanelChild;
	private Transform myColorChild;

	public Camera interiorCamera;
	public GameObject myTarget;
	private Vector3 CameraMin;
	private Vector3 CameraMax;

	private float xMin = 0;
	private float yMin = 0;
	private float xMax = 0;
	private float yMax = 0;

	private Image ColorChildImage;
	private Image PanelChildImage;
	public bool isSpeechBubble;

	public float lifeTime = 10;
	public float offsetY = 0.5f;
	// Use this for initialization
	void Awake () {
        if(GameObject.Find("AlertCanvas") != null)
        {
            transform.parent = GameObject.Find("AlertCanvas").transform;

            // Changing the parent keeps the world scale, so the local scale is set back to one
            // under the canvas.
            transform.localScale = new Vector3(1, 1, 1);
            // The order of the children matters: child 0 is the panel that rotates, and child 1 is
            // the color image.
            myPanelChild = transform.GetChild(0);
            myColorChild = transform.GetChild(1);

            ColorChildImage = myColorChild.gameObject.GetComponent<Image>();
            PanelChildImage = myPanelChild.gameObject.GetComponent<Image>();

            interiorCamera = GameObject.Find("InteriorCamera").GetComponent<Camera>();
        }
        else
        {
            DeleteAlert();
        }
	}
	void FixedUpdate() {
		if (myTarget != null) {
			if (myPanelChild != null) {
				Vector3 diff = myTarget.transform.position - transform.position;
				// Atan2 of the offset gives the angle measured from +x. For example, a target
				// straight above the marker gives 90 degrees.
				float rotZ = Mathf.Atan2 (diff.y, diff.x) * Mathf.Rad2Deg;

				myPanelChild.transform.rotation = Quaternion.AngleAxis (rotZ, Vector3.forward);

				// Screen points 50 pixels in from the lower-left and upper-right corners are
				// converted at the near clip plane, giving the world rectangle the marker is
				// clamped to.
				CameraMin = interiorCamera.ScreenToWorldPoint(new Vector3(50, 50, interiorCamera.nearClipPlane));
                CameraMax = interiorCamera.ScreenToWorldPoint(new Vector3(interiorCamera.pixelWidth - 50, interiorCamera.pixelHeight - 50, interiorCamera.nearClipPlane));
                
				xMin = CameraMin.x;
				yMin = CameraMin.y;
				xMax = CameraMax.x;
				yMax = CameraMax.y;

				var clampedX = Mathf.Clamp (myTarget.transform.position.x, xMin, xMax);
				var clampedY = Mathf.Clamp (myTarget.transform.position.y + offsetY, yMin, yMax);
				
				transform.position = new Vector2(clampedX, clampedY);

				if (myTarget != null) {
					// When any camera renders the target, the arrow is not needed, so both images
					// are hidden and the marker is raised one unit. Speech bubbles always stay
					// visible.
					if (myTarget.GetComponentInChildren<Renderer> () != null && myTarget.GetComponentInChildren<Renderer> ().isVisible && !isSpeechBubble) {
						PanelChildImage.enabled = false;
						ColorChildImage.enabled = false;
						transform.position = new Vector2 (clampedX, clampedY + 1);
					} else {
						PanelChildImage.enabled = true;
						ColorChildImage.enabled = true;
					}
				}
			} else {
				DeleteAlert();
			}
		} else {
			DeleteAlert ();
		}
	}

	/// <summary>
	/// On a client this does nothing; the server's NetworkServer.Destroy removes the object on
	/// every peer.
	/// </summary>
	void DeleteAlert() {
		if(isServer) {
			NetworkServer.Destroy(gameObject);
		}
	}
}
