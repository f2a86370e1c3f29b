/*
 * A boiling-water hazard that enables its trigger after 0.5 s, damages the local player once on
 * contact, drops its bubble effect partway through, and is destroyed by the server after 3 s.
 */
using UnityEngine;
using UnityEngine.Networking;

public class BoilingWaterBehavior : NetworkBehaviour {
    public BubbleFactoryBehavior bubbleFactory;
    public Collider2D myCollider;
    public bool hasHit = false;
    private float timeToLive = 3f;
	// Use this for initialization
	void Start () {
        this.Invoke("TurnOnCollider", 0.5f);
	}

    void OnDisable() {
        this.CancelInvoke();
    }
	
	// Update is called once per frame
	void Update () {
	    if(this.timeToLive > 0) {
            this.timeToLive -= Time.deltaTime;
            // Example: with a bubble lifeTime of 3, the factory is destroyed when 2 s of life
            // remain, which is 1 s after spawn.
            if(this.bubbleFactory != null && this.timeToLive <= this.bubbleFactory.lifeTime/1.5f) {
                Destroy(this.bubbleFactory.gameObject);
                this.bubbleFactory = null;
            }
        } else {
            if(isServer) {
                this.DestroySelf();
            }
        }
	}

    void OnTriggerEnter2D(Collider2D col) {
        // Each client only damages its own local player, and hasHit limits this instance to a
        // single hit.
        if(!this.hasHit && col.tag == "Player" && col.gameObject == NetworkManagerBehavior.myLocalPlayer) {
            HealthController hc = col.gameObject.GetComponent<HealthController>();
            hc.ApplyDamage(1, true, col.gameObject.transform.position, this.gameObject);
            this.hasHit = true;
        }
    }

    private void TurnOnCollider() {
        this.myCollider.enabled = true;
    }

    private void DestroySelf() {
        NetworkServer.Destroy(this.gameObject);
    }

}
