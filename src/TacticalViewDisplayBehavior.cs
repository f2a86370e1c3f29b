/*
 * Stretches its renderer to fill the followed orthographic camera's view every frame, and shows or
 * hides it when the tactical view is switched on or off. It listens through static events that are
 * subscribed in Start and removed in OnDestroy, so a destroyed instance is no longer called.
 */
using UnityEngine;

public class TacticalViewDisplayBehavior : MonoBehaviour
{
    [Header("Rig in inspector")]
    public Camera cameraToFollow;
    public MeshRenderer myRenderer;

    private float horizExtents;
    private float vertExtents;


    // Start is called before the first frame update
    void Start()
    {
        myRenderer.sortingLayerName = "UI";
        // On the UI sorting layer, order -200 places this behind UI renderers that have a higher
        // order.
        myRenderer.sortingOrder = -200;
        TacticalViewBehavior.OnEnabledTacticalView += TurnOnRenderer;
        TacticalViewBehavior.OnDisabledTacticalView += TurnOffRenderer;
    }

    private void OnDestroy()
    {
        TacticalViewBehavior.OnEnabledTacticalView -= TurnOnRenderer;
        TacticalViewBehavior.OnDisabledTacticalView -= TurnOffRenderer;
    }

    private void TurnOffRenderer()
    {
        if (myRenderer != null)
        {
            myRenderer.enabled = false;
        }
    }

    private void TurnOnRenderer()
    {
        if (myRenderer != null)
        {
            myRenderer.enabled = true;
        }
    }

    void LateUpdate()
    {
        if (cameraToFollow != null)
        {
            // orthographicSize is half the view height, so doubling it gives the full height. With
            // size 5 on a 1920x1080 screen, the scale becomes about 17.78 by 10.
            vertExtents = cameraToFollow.orthographicSize * 2f;
            horizExtents = vertExtents * ((float)Screen.width / Screen.height);
            transform.localScale = new Vector2(horizExtents, vertExtents);
        }
    }
}
