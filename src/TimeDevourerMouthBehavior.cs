/*
 * Spins three mouth parts while the submarine is within spinupRadius of the top of this object's
 * hierarchy. Each physics step, the spin speed ramps up or down by appliedTorque and stays between
 * 0 and maxAngularVelocity. If no submarine is known, it logs a warning and tries to fetch it
 * again.
 */
using UnityEngine;

public partial class TimeDevourerMouthBehavior : MonoBehaviour
{
	public float spinupRadius = 100;
	public float appliedTorque = 1;
	public float maxAngularVelocity = 3;
	public GameObject mouth1;
	public GameObject mouth2;
	public GameObject innerMouth;

	private float mouthVelocity = 0;
	private bool spinup = false;

    private Transform parentTransform;
    private GameObject submarine;

    private void Awake()
    {
        submarine = GameControllerBehavior.submarine;
        parentTransform = transform;
        // Walks to the topmost parent, so distance is measured from the whole creature rather than
        // from this child.
        while (parentTransform.parent != null)
        {
            parentTransform = parentTransform.parent;
        }
    }


    void FixedUpdate()
    {
        if(submarine != null)
        {
            var distance = Vector3.Distance(parentTransform.position, submarine.transform.position);
            if (distance < spinupRadius)
            {
                spinup = true;
            }
            else
            {
                spinup = false;
            }
        }
        else
        {
            Debug.LogWarning("Warning! Time Devourer did not have instance of sub");
            submarine = GameControllerBehavior.submarine;
        }


        if (spinup)
		{
			if (mouthVelocity < maxAngularVelocity)
			{
				// With torque 1 and maximum 3, the speed goes 1, 2, 3 degrees per step over three
				// steps, then holds.
				mouthVelocity += appliedTorque;
				mouthVelocity = Mathf.Min(mouthVelocity, maxAngularVelocity);
			}
		}
		else if (mouthVelocity > 0)
		{
			mouthVelocity -= appliedTorque;
			// Winds down the same way once the submarine is out of range, stopping at 0.
			mouthVelocity = Mathf.Max(mouthVelocity, 0);
		}
		ApplyAngularVelocity();
    }

	void ApplyAngularVelocity()
	{
		mouth1.transform.Rotate(new Vector3(0, 0, mouthVelocity));
		// The second mouth turns the opposite way; the rotation is applied every fixed step, even
		// at speed 0.
		mouth2.transform.Rotate(new Vector3(0, 0, -mouthVelocity));
		innerMouth.transform.Rotate(new Vector3(0, 0, mouthVelocity));
	}
}
