/*
 * Eases the object it is attached to toward a point beside the player on every physics step,
 * giving a smoothed camera follow. Start finds the InteriorCamera, and for the first two seconds
 * Update copies that camera's orthographic size and aspect into camHeight and camWidth through the
 * UpdateSize delegate.
 */
using UnityEngine;

public partial class Morlock_FollowPlayer : MonoBehaviour
{
    private delegate void UpdateSizeFunc();

    private UpdateSizeFunc UpdateSize = EmptyFunc;

    private Camera cam;

    public GameObject player;

    private Vector2 positionVector;

    private Vector2 tempPosition;

    [SerializeField]
	private float camWidth;

    [SerializeField]
	private float camHeight;

    public float xDif;

    public float yDif;

    public float newX;

    public float newY;

    public int followSpeed = 10;

    public float xOffset = 1.3f;

    public float yOffset = 0.4f;

    // Use this for initialization
    private void Start()
    {
		tempPosition = new Vector2 (0f, 0f);
        GameObject gameObject = GameObject.Find("InteriorCamera");
        cam = gameObject.GetComponent<Camera>();
        positionVector = default(Vector2);
        camHeight = 0f;
        camWidth = 0f;
        UpdateSize = UpdateCameraSizeVars;
        // EmptyFunc stays in the delegate after ResetUpdateSize removes UpdateCameraSizeVars, so
        // UpdateSize never becomes null and the call in Update cannot throw.
        UpdateSize += EmptyFunc;
        Invoke("ResetUpdateSize", 2f);
    }

    private static void EmptyFunc()
    {
    }

    private void ResetUpdateSize()
    {
        if (UpdateSize != null)
        {
            UpdateSize -= UpdateCameraSizeVars;
        }
    }

    private void UpdateCameraSizeVars()
    {
        camHeight = cam.orthographicSize;
        camWidth = camHeight * cam.aspect;
    }

    // Update is called once per frame
    private void Update()
    {
        UpdateSize();
        positionVector.x = base.transform.position.x;
        positionVector.y = base.transform.position.y;
        // Writing a Vector2 back to the position sets z to 0 every frame.
        base.transform.position = positionVector;
    }

    private void FixedUpdate()
    {
        if (player != null)
        {
            // xOffset is scaled by the player's x scale, so the target moves to the other side of
            // the player when that scale is negative.
            xDif = player.transform.position.x + xOffset * player.transform.localScale.x - base.transform.position.x;
            yDif = player.transform.position.y + yOffset - base.transform.position.y;
            // Each step covers 1/followSpeed of the gap: with followSpeed 10 and a 5-unit gap, the
            // object moves 0.5 units.
            tempPosition.x = base.transform.position.x + xDif / followSpeed;
            tempPosition.y = base.transform.position.y + yDif / followSpeed;
            base.transform.position = tempPosition;
        }
    }
}
