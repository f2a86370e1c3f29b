/*
 * Waits for a ground-layer collider tagged "InteractableWall" within radius 1, tells its
 * StraightSpineBehavior to destroy the spine, then removes itself. If none turns up, it destroys
 * itself after timeBeforeSelfDestruct seconds with a warning.
 */
using UnityEngine;

public class CaveSpineDestroyerBehavior : MonoBehaviour
{
    private Collider2D[] potentialCaveSpines;
    public LayerMask layerMaskForGround;
    public float timeBeforeSelfDestruct = 5;

    private void Awake()
    {
        // An empty array gives Update nothing to loop over before the first FixedUpdate fills it.
        potentialCaveSpines = new Collider2D[0];
    }

    void Start()
    {
        Invoke("SelfDestruct", timeBeforeSelfDestruct);
    }

    private void OnDisable()
    {
        // Destroying this object disables it, so a successful hit cancels the pending SelfDestruct
        // warning.
        CancelInvoke();
    }

    private void Update()
    {
        if (potentialCaveSpines != null && potentialCaveSpines.Length > 0)
        {
            foreach (Collider2D caveSpine in potentialCaveSpines)
            {
                if (caveSpine.gameObject != null && caveSpine.gameObject.tag == "InteractableWall")
                {
                    caveSpine.gameObject.GetComponent<StraightSpineBehavior>().DestroyStraightSpine();
                    // Destroy takes effect at the end of the frame, so the loop still reaches
                    // every other matching collider.
                    Destroy(this.gameObject);
                }
            }
        }
    }

    private void FixedUpdate()
    {

        potentialCaveSpines = Physics2D.OverlapCircleAll(this.transform.position, 1, (int)layerMaskForGround);
    }

    private void SelfDestruct()
    {
        Debug.LogWarning("CaveSpineDestroyer failed to find a cave spine within " + timeBeforeSelfDestruct + " seconds and destroyed itself");
        Destroy(this.gameObject);
    }
}
