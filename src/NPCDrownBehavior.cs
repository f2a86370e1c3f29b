/*
 * Counts down an NPC's oxygen on the server and deals drowning damage once it runs out.
 * FixedUpdate fills collisions with colliders on waterLayer inside checkRadius, and Update's
 * CheckForSubmerged scans that array for a water tag. While the NPC is submerged or pathfinding
 * reports inDimension, breathTimer drains first and then drownTimer; out of water, both refill
 * toward their maxima.
 */
using UnityEngine;

public class NPCDrownBehavior : MonoBehaviour {
    public NPC_Module_Health healthModule;
    public float checkRadius = 0.2f;

    public LayerMask waterLayer;
    public Collider2D[] collisions;
    public bool isSubmerged;

    public float breathTime = 10f;
    public float drownTime = 3f;
    public float breathTimer = 10f;
    public float drownTimer = 3f;

    private NPC_Module_Pathfinding myPathfinding;

    void Awake() {
        // Taken from the root object, and Update reads inDimension from it every server frame, so
        // the component must exist there.
        myPathfinding = transform.root.GetComponent<NPC_Module_Pathfinding>();
    }

    // Update is called once per frame
    void Update() {
        if (NetworkManagerBehavior.myPlayerNetworking.isServer) {
            CheckForSubmerged();

            if (isSubmerged || myPathfinding.inDimension) {
                if (breathTimer > 0) //If we still have oxygen left
                {
                    breathTimer -= Time.deltaTime;
                } else     //If we're out of oxygen
                {
                    if (drownTimer > 0) {
                        breathTimer = 0; //Visually represents oxygen being at 0%
                        drownTimer -= Time.deltaTime;
                    } else {
                        // Reset here before TakeDamage, so a hit repeats every drownTime seconds:
                        // with drownTime 3, one point lands every 3 s.
                        drownTimer = drownTime;
                        TakeDamage();
                    }
                }
            } else {
                if (breathTimer < breathTime) {
                    breathTimer += Time.deltaTime;
                }
                if (drownTimer < drownTime) {
                    drownTimer += Time.deltaTime;
                }
            }
        }
    }
    void TakeDamage() {
        if (GameControllerBehavior.AIDM.currentWaterType != 7) //if not electrified
        {
            healthModule.ApplyDamage(1, true, transform.position, gameObject, false);
            drownTimer = drownTime;
        }
    }

    void CheckForSubmerged() {
        // Cleared on each call so that leaving the water drops the flag; the first tagged hit ends
        // the scan.
        isSubmerged = false;
        if (collisions != null && collisions.Length > 0) {
            foreach (Collider2D hit in collisions) {
                if (hit != null) {
                    if (hit.gameObject.tag == "Puddle" || hit.gameObject.tag == "Water Drop") {
                        isSubmerged = true;
                        return;
                    }
                }
            }
        }
    }

    void FixedUpdate() {
        if (NetworkManagerBehavior.myPlayerNetworking.isServer) {
            collisions = Physics2D.OverlapCircleAll(transform.position, checkRadius, waterLayer);
        }
    }
}
