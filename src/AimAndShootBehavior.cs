using UnityEngine;
using UnityEngine.Networking;

public partial class AimAndShootBehavior : NetworkBehaviour {

	public bool startActivated = true;
	public float rotationRate = 20f;
	public float timeBetweenShots = 1.2f;
	public float shootingRange = 10f;
	public float maxAngleOffset = 25f;
	public float shootCheckDistance = 100f;
	public float delta_distance = 0.72f;
	[Header("Control Options")]
	public int damage;

	[Header("Needs to be Rigged")]
	public Animator animator;
	public AudioSource shootSound;
	public LayerMask subLayer;
	public LayerMask rockLayer;
	public Transform shootPoint;
	public GameObject targetingLaserFX;

	[Header("Debug")]
	public bool activated = true;

	private float originalRot;
	private bool grabbedOriginalAngle;
	private bool canShoot = true;
	private GameObject submarine;

	/*
	 * When we start:
	 * - store the submarine transform
	 * - start activated if specified in properties
	 * - get the rotation of the device
	 */

	void Start() {
		// The rest angle is read one second after Start, and Update does nothing until then.
		this.submarine = GameControllerBehavior.submarine;
		this.activated = startActivated;
		this.Invoke("GetOriginalRot", 1.0f);
	}

	private void GetOriginalRot() {
		this.originalRot = this.transform.rotation.eulerAngles.z;
		this.grabbedOriginalAngle = true;
	}

	/*
	 * Every frame:
	 * - determine if we are active or not.
	 * - if active:
	 * -- find the angle between our location and the submarine
	 * -- rotate ourselves
	 */

	private void Update() {
		if (this.activated && this.grabbedOriginalAngle && this.submarine != null) {
			// find the angle between this and the submarine
			Vector3 angleVec = (this.submarine.transform.position - this.transform.position).normalized;
			float targetAngle = (this.transform.rotation.eulerAngles.z + 90);
			Vector3 ourVector = this.transform.up;

			// calculate the extent of the rotation from our current position to the
			// position of the submarine - should be on a scale from 0 - 1
			float rotationScale = Vector2.Angle(ourVector, angleVec) / this.rotationRate;

			// use our cross product to determine which direction we should go
			float directionalPlane = Mathf.Sign(Vector3.Cross(ourVector, angleVec).z);

			// check to see if we're within our degree limit
			/* Logic: I've added an angle limit to the rotation. We need to keep track of our current angle -originalRot. if our
			 * current angle is less than maxAngleOffset or greater than 180 degrees, we can rotate clockwise. 
			 * If our current angle is greater than 360 - maxAngleOffset or less than 180 degrees, we can rotate counterclockwise.
			 */
			int diff = (int) (this.transform.rotation.eulerAngles.z - originalRot);
			// Whole degrees from the rest angle, wrapped to 0..359: current 10 and rest 350 give
			// -340, then 20.
			diff = diff > 360 ? diff %= 360 : diff < 0 ? diff + 360 : diff;
			// With maxAngleOffset 25, the positive turn is allowed below 25 or above 180 and the
			// negative turn above 335 or below 180. This keeps the turret within 25 degrees of
			// rest.
			bool canGoClockwise = diff < this.maxAngleOffset || diff > 180;
			bool canGoCounterClockwise = diff > 360-this.maxAngleOffset || diff < 180;
			
			// The turn each frame is the angle to the submarine divided by rotationRate, so 40
			// degrees off with rate 20 turns 2 degrees.
			if ((directionalPlane > 0 && canGoClockwise) || (directionalPlane < 0 && canGoCounterClockwise)) {
				// rotate ourselves by this amount (can only be max rotationRate)
				this.transform.Rotate(0.0f, 0.0f, directionalPlane * rotationScale);
			}

			// if our scale is within the rotation scale, then we're able to fire!
			if (this.canShoot && rotationScale * this.rotationRate < this.shootingRange) {
				// rotationScale * rotationRate is the angle itself, so this fires within
				// shootingRange degrees. The cooldown runs on every peer, but only the server
				// sends the RPC.
				this.canShoot = false;
				this.Invoke("ResetCanShoot", this.timeBetweenShots);
				if (this.isServer) {
					this.CallRpcFire();
				}
			}
		}
	}

	void ResetCanShoot() {
		this.canShoot = true;
	}

	/*
	 * The part that actually does the shooting.
	 */
	[ClientRpc]
	void RpcFire() {
		// The RPC only triggers the Attack animation on each client.
		if (this.animator != null) {
			this.animator.SetTrigger("Attack");
		}
	}

	// A function that handles shooting logic. This requires creating a ray and having
	// a max distance, and we want to know what the ray collides with.
	private void Shoot() {
		Vector3 shootingVec = this.transform.up;

		if (this.shootSound != null) {
			this.shootSound.pitch = Random.Range(0.90f, 1.15f);
			this.shootSound.Play();
		}

		// create a loop in which we start at zero and move forwards,
		// onwards, and outwards checking to see if we hit something
		float i = 0.0f;
		// Marches from shootPoint along transform.up in delta_distance steps. At each point the
		// submarine check comes before the rock check, and either hit ends the shot.
		while (i <= this.shootCheckDistance) {
			Vector2 checkPoint = this.shootPoint.position + (shootingVec * i);
			Collider2D[] subCols = Physics2D.OverlapPointAll(checkPoint, this.subLayer);
			Collider2D[] rockCols = Physics2D.OverlapPointAll(checkPoint, this.rockLayer);
			
			if (subCols.Length > 0) {
				// we know this is the submarine - lets hurt the sub.
				if (this.isServer) {
					// Only the server applies damage, scaled by loops: damage 5 with numLoops 2
					// gives 5 + 10 = 15.
					int damageToDo = this.damage + (this.damage * GameControllerBehavior.xpHandler.numLoops);
					GameControllerBehavior.shieldBehavior.HitShields(damageToDo);
				}
				return;
			} else if (rockCols.Length > 0) {
				// explode some rocks!
				int num = Random.Range(2, 3);
				for (int j = 0; j < num; j++) {
					float xPos = checkPoint.x;
					float yPos = checkPoint.y;
					float zPos = this.shootPoint.position.z;
					Vector3 fPos = new Vector3(xPos, yPos, zPos);

					// pick a random X and Y force to send the rock off in
					float xForce = Random.Range(-80, 80);
					// Pushes the force one away from zero (Mathf.Sign(0) is 1), so -80..79 becomes
					// -81..-2 or 1..80 and is never 0.
					xForce += Mathf.Sign(xForce);
					float yForce = Random.Range(-80, 80);
					yForce += Mathf.Sign(xForce);
					Vector2 forceVec = new Vector2(xForce, yForce);

					// calculate the new scale
					Vector2 rndScale = new Vector2(Random.Range(0.15f, 0.4f), Random.Range(0.15f, 0.4f));

					// get blast rock
					BlastRockBehaviour part = ParticleFactory.GetParticle(fPos, ParticleType.ROCK) as BlastRockBehaviour;
					if (part != null) {
						part.SetScaleAndForce(rndScale, forceVec);
					} else {
						// A null particle from the factory ends rock spawning for this shot.
						break;
					}
				}
				return;
			} else {
				// The happy default bubble case. Create a bubble at this position on the circle!
				BubbleBehavior bubble = ParticleFactory.GetParticle(checkPoint, ParticleType.BUBBLE_EXTERIOR) as BubbleBehavior;
				if (bubble != null) {
					// Bubbles shrink with distance. With defaults, i = 50 gives 50 / (100 / 0.72)
					// = 0.36, so size is 3 - 0.72 plus noise in -0.5..0.5, never below 0.2.
					float normalizedDistance = i / (this.shootCheckDistance / this.delta_distance);
					bubble.size = Mathf.Max(0.2f, 3.0f - (normalizedDistance * 2) + (UnityEngine.Random.value - 0.5f));
					bubble.alpha = 1.0f;
					bubble.disappearRate = 0.31f;
					bubble.shrinkRate = 0.81f;
					bubble.velocity.y = 0.68f;
				}
			}
			i += this.delta_distance;
		}

		// Hide targeting laser fx.
		if (this.targetingLaserFX != null) {
			// Reached only when nothing was hit. The laser comes back after timeBetweenShots /
			// 1.5, which is 0.8 seconds with the default.
			this.targetingLaserFX.SetActive(false);
			this.Invoke("ReEnableTargetingLaserFX", this.timeBetweenShots / 1.5f);
		}
	}

	void ReEnableTargetingLaserFX() {
		if (this.targetingLaserFX != null) {
			this.targetingLaserFX.SetActive(true);
		}
	}
	protected static void InvokeRpcRpcFire(NetworkBehaviour obj, NetworkReader reader)
	{
		// Receiving side of RpcFire; it refuses to run where no client is active.
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcFire called on server.");
			return;
		}
		((AimAndShootBehavior)obj).RpcFire();
	}

	public void CallRpcFire()
	{
		// Sends only from an active server. The message carries the RPC id and this object's netId
		// so clients dispatch to this instance.
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcFire called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)((ushort)2));
		networkWriter.WritePackedUInt32((uint)kRpcRpcFire);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(networkWriter, 0, "RpcFire");
	}

	static AimAndShootBehavior()
	{
		// Registers InvokeRpcRpcFire under kRpcRpcFire, the id that CallRpcFire writes; the two
		// must stay in step.
		kRpcRpcFire = 1925876347;
		NetworkBehaviour.RegisterRpcDelegate(typeof(AimAndShootBehavior), kRpcRpcFire, InvokeRpcRpcFire);
		NetworkCRC.RegisterBehaviour("AimAndShootBehavior", 0);
	}

	static int kRpcRpcFire;
}
