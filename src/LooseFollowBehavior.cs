/*
 * On the server only, pushes this rigidbody so it hovers around the submarine and, optionally,
 * rocks it back and forth with torque. Each physics step it pushes away from the submarine when
 * nearer than the square root of desiredDistanceSquared and pulls toward it when farther. The
 * submarine reference is fetched at Start and again every step while it is null.
 */
using UnityEngine;

public partial class LooseFollowBehavior : MonoBehaviour
{
    [Header("Needs to be Rigged")]
    public Rigidbody2D rb;

    [Header("Control Options")]
	public float addedForce = 100f;
    public float desiredDistanceSquared = 1000;
    public float oscillationAngle = 30;
    public float appliedTorque = 100;
    public bool oscillate = true;

    bool turnLeft = true;
    GameObject submarine;

	// Use this for initialization
	void Start ()
    {
        submarine = GameControllerBehavior.submarine;
	}
	

	void FixedUpdate ()
    {
        if(NetworkManagerBehavior.myPlayerNetworking.isServer)
        {
            if(submarine != null)
            {
                float distanceSquared = (transform.position - submarine.transform.position).sqrMagnitude;
                if(distanceSquared < desiredDistanceSquared)
                {
                    // Force is addedForce times the raw offset, so it grows with distance: an
                    // offset of length 10 with addedForce 100 gives a push of 1000; the default of
                    // 1000 puts the switch point at about 31.6 units.
                    rb.AddForce(addedForce * (transform.position - submarine.transform.position));
                }
                else
                {
                    rb.AddForce(addedForce * (submarine.transform.position- transform.position));
                }
            }
            else
            {
                submarine = GameControllerBehavior.submarine;
            }

            Oscillate();
        }
	}

    void Oscillate()
    {
        if(oscillate)
        {
            if(turnLeft)
            {
                rb.AddTorque(appliedTorque);

                // eulerAngles.z lies in 0 to 360, and the below-90 and above-270 guards keep
                // wrapped angles from flipping direction. With oscillationAngle 30, turning left
                // stops once z passes 30 and turning right stops once z drops below 330; z at 350
                // during a left turn flips nothing.
                if(transform.rotation.eulerAngles.z < 90)
                {
                    if (transform.rotation.eulerAngles.z > oscillationAngle)
                    {
                        turnLeft = false;
                    }
                }
            }
            else
            {
                rb.AddTorque(-appliedTorque);

                if (transform.rotation.eulerAngles.z > 270)
                {
                    if (transform.rotation.eulerAngles.z < 360 - oscillationAngle)
                    {
                        turnLeft = true;
                    }
                }
                
            }
        }
    }
}
