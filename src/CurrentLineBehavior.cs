/*
 * Acts as a current: each non-kinematic rigidbody entering or staying in the trigger has its
 * velocity eased toward pushVel along a direction derived from parentAngle.
 */
using UnityEngine;

public partial class CurrentLineBehavior : MonoBehaviour {

    public float parentAngle;
	public float pushVel = 15;
    private Vector2 normPushDir;

    void OnTriggerEnter2D(Collider2D collision)
    {
        Rigidbody2D rb = collision.attachedRigidbody;
        if (rb != null){
            if(!rb.isKinematic){
                PushRigidbody(rb);
            }
        }
    }

    void OnTriggerStay2D(Collider2D collision){
        Rigidbody2D rb = collision.attachedRigidbody;
        if (rb != null){
            if(!rb.isKinematic){
                PushRigidbody(rb);
            }
        }
    }

    void PushRigidbody(Rigidbody2D rb){

        // The push points 90 degrees clockwise from parentAngle: an angle of 90 gives (cos 0, sin
        // 0) = (1, 0), pushing right.
        float xComp = Mathf.Cos(Mathf.Deg2Rad * (parentAngle - 90.0f));
        float yComp = Mathf.Sin(Mathf.Deg2Rad * (parentAngle - 90.0f));

        normPushDir = new Vector2(xComp, yComp);
        Vector2 targetVel = normPushDir * pushVel;

        // The factor is 0.01 per frame at 60 fps, scaled by frame time.
        rb.velocity = Vector2.Lerp(rb.velocity, targetVel, 0.01f * Time.deltaTime * 60.0f);
        
    }

}
