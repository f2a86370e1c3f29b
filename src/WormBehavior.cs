/*
 * Server-side movement and lifetime for a worm that bursts out of rock. Each physics step it
 * speeds up along its facing until it reaches maxVelocity. It checks whether its head and tail
 * segments overlap the rock layer and sprays rock particles whenever the head crosses in or out.
 * Until both ends have been outside rock, it keeps turning toward the submarine. After that, once
 * both ends are back in rock, its controller destroys it. A timer also destroys it after
 * maxLifetime, and destruction reports the death.
 */
using UnityEngine;

public partial class WormBehavior : MonoBehaviour 
{
	[Header("Control Options")]
	public float acceleration;
	public float maxVelocity;
	public LayerMask rockLayer;
	public float minTorque;
	public float minRockForce;

	public Rigidbody2D rb;

	public float maxLifetime = 17f;

	public WormControllerBehavior myWormController;
	public ExteriorEnemyHealth myHealth;

	[Header("Rock Particle Attributes")]
	public int maxNumRocks = 20;
	public int minNumRocks = 10;
	public float scaleChangeRate = 0.005f;
	public float alphaChangeRate = 0.005f;
	public float maxAngleChange = 15f;
	public float maxTorque = 1f;
	public float initialForce = 1f;
	public float maxRockForce = 1000f;

	/// <summary>
	/// Starts true, so a head that is outside rock on the first step counts as a crossing and
	/// sprays particles.
	/// </summary>
	private bool prevHeadInRocks = true;

    /// <summary>
    /// Latched flags: they are only ever set to true, so leaving rock is recorded once per worm.
    /// </summary>
    private bool headLeftRocks;
    private bool tailLeftRocks;
    private bool leftRocks;

    private bool headInRocks;
    private bool tailInRocks;

    private GameObject submarine;
    private GameObject wormHead;
    private GameObject wormTail;

    private void Start () 
	{
        submarine = GameControllerBehavior.submarine;

        // Read in Start, after the animation component's Awake has built the segments. Without
        // that component, both ends stay null.
        WormAnimationBehavior myWAnim = GetComponent<WormAnimationBehavior>();
        if (myWAnim != null)
        {
            wormHead = myWAnim.wHead;
            wormTail = myWAnim.wTail;
        }

        if (NetworkManagerBehavior.myPlayerNetworking.isServer)
        {
            // Only the server schedules the lifetime limit.
            Invoke("DestroyFromTimer", maxLifetime);
        }
    }
	
	//Should be physics controlled rather than Update()
	private void FixedUpdate()
	{
		if(NetworkManagerBehavior.myPlayerNetworking.isServer)
		{
			if(rb.velocity.magnitude < maxVelocity)
			{
				// Force is added only below maxVelocity, so the speed settles near that limit
				// instead of growing without bound.
				rb.AddForce(acceleration * transform.right);
			}
			// An end counts as in rock when any rock-layer collider lies within 0.5 units of it.
			headInRocks = Physics2D.OverlapCircle(wormHead.transform.position, 0.5f, rockLayer) != null;
			tailInRocks = Physics2D.OverlapCircle(wormTail.transform.position, 0.5f, rockLayer) != null;

			//Create Particles
			if((!headInRocks && prevHeadInRocks) || (headInRocks && !prevHeadInRocks))
			{
				CreateRockParticles();
			}
			if(!headInRocks && !headLeftRocks)
			{
				headLeftRocks = true;
			}
			if(!tailInRocks && !tailLeftRocks)
			{
				tailLeftRocks = true;
			}
			if(!leftRocks)
			{
				// Becomes true once both ends have each been outside rock at some point, not
				// necessarily at the same moment.
				leftRocks = headLeftRocks && tailLeftRocks;
			}
			if(leftRocks)
			{
				if(tailInRocks && headInRocks)
				{
					try
					{
						// Any exception from this call is caught and ignored, including one from a
						// missing controller or health component.
						myWormController.DestroyWorm(gameObject, myHealth.health);
					}
					catch (System.Exception) {};
				}
			}
			else
			{
				// While emerging, the worm faces straight at the submarine, and its velocity is
				// redirected along that facing with the same speed.
				Vector3 relativeDirection = (submarine.transform.position - transform.position).normalized;

				Vector3 right = new Vector3(1, 0);
				float signOfAngle = Mathf.Sign( Vector3.Cross(right, relativeDirection).z );
				transform.localRotation = Quaternion.Euler(0, 0, signOfAngle * Vector3.Angle(right, relativeDirection));
				rb.velocity = transform.right * rb.velocity.magnitude;
			}
			 // For next frame
			prevHeadInRocks = headInRocks;
		}
	}

	private void CreateRockParticles()
	{
		Vector3 rockParticleDirection = transform.right;
		Vector3 right = new Vector3(1, 0);
		float signOfWormAngle = Mathf.Sign( Vector3.Cross(right, rockParticleDirection).z );
		float startAngle = signOfWormAngle * Vector3.Angle(right, rockParticleDirection);
		float xDir;
		float yDir;
		float currentAngle = startAngle + Random.Range(-maxAngleChange, maxAngleChange);
		rockParticleDirection = transform.rotation.eulerAngles;
		xDir = Mathf.Cos(Mathf.Deg2Rad * rockParticleDirection.z);
		yDir = Mathf.Sin(Mathf.Deg2Rad * rockParticleDirection.z);
		//Choose the number of rocks
		int numRocks = Random.Range(minNumRocks, maxNumRocks);
		for(int i = 0; i < numRocks; i++)
		{
			float x, y, z;
			x = transform.position.x;
			y = transform.position.y;
			z = transform.position.z;
			Vector3 pos = new Vector3(x, y, z);
			//Get the direction of the rock
			float deltaAngle = Random.Range(-maxAngleChange, maxAngleChange);
			currentAngle = startAngle + deltaAngle;
			rockParticleDirection = transform.rotation.eulerAngles;

			// Each rock's base direction is the unit vector for the worm's z rotation.
			xDir = Mathf.Cos(Mathf.Deg2Rad * rockParticleDirection.z);
			yDir = Mathf.Sin(Mathf.Deg2Rad * rockParticleDirection.z);
            
			//Get a random force
			Vector2 normalDir = new Vector2(xDir, yDir);
			// The x and y components get separate random forces, so the push can lean away from
			// the facing.
			normalDir.x *= Random.Range(minRockForce, maxRockForce);
			normalDir.y *= Random.Range(minRockForce, maxRockForce);
            
			Vector2 scale = new Vector2(Random.Range(0.15f, 0.4f), Random.Range(0.15f, 0.4f));
			BlastRockBehaviour br = ParticleFactory.GetParticle(pos, ParticleType.ROCK) as BlastRockBehaviour;
			if(br != null)
			{
				br.SetScaleAndForce(scale, normalDir);
			}
			// We ran out of rocks to spawn
			else
			{
				break;
			}
		}
	}

	private void DestroyFromTimer()
	{
		if (NetworkManagerBehavior.myPlayerNetworking.isServer)
		{
			try
			{
				myWormController.DestroyWorm(gameObject, myHealth.health);
			}
			catch (System.Exception) {};
		}
	}

	private void OnDestroy()
	{
		// Cancels the pending lifetime timer so DestroyFromTimer cannot run after destruction. On
		// the server it then tells the controller a worm died.
		CancelInvoke();
		if (NetworkManagerBehavior.myPlayerNetworking.isServer)
		{
			try
			{
				myWormController.WormDied();
			}
			catch (System.Exception) {};
		}
	}
}
