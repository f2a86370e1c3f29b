/*
 * A networked explosion. As it starts on each client, it throws rock particles back along
 * relativeVelForPush and pushes the submarine away. It then grows and fades its sprite until the
 * server destroys it. Start schedules that destruction after timeBeforeDestruction.
 */
using UnityEngine.Networking;
using UnityEngine;

public partial class TorpedoExplosionBehavior : NetworkBehaviour
{
	public float scaleSpeed;
	public float fadeSpeed;
	public float subPushForce;
	public float forceRange;
	
	public SpriteRenderer myRenderer;
	public float timeBeforeDestruction;
	public float timeBeforeFade;
	public Vector3 startScale;
	public Vector3 endScale;
	[SyncVar]
	public Vector2 relativeVelForPush;
	
	void Start()
	{
		myRenderer = GetComponent<SpriteRenderer>();
		
		Invoke("DestroyExplosion", timeBeforeDestruction);
		transform.localScale = startScale;
	}
	
	public override void OnStartClient()
	{
		base.OnStartClient();
		// This runs on every client, so each client spawns its own rocks and applies the submarine
		// push to its own copy.
		ExplosionFX(relativeVelForPush.x, relativeVelForPush.y);
	}
	
	private void ExplosionFX(float relativeVelocityX, float relativeVelocityY)
	{
		// Integer Random.Range excludes the upper bound, so this gives 7 to 14 rocks.
		int rockFXCount = Random.Range(7, 15);
		for (int i = 0; i < rockFXCount; i++)
		{
			float positionX, positionY, positionZ;
			// Rocks start opposite the relative velocity, 1.5 to 3 times its size away from the
			// blast centre.
			positionX = transform.position.x + -1 * Random.Range(1.5f, 3f) * relativeVelocityX;
			positionY = transform.position.y + -1 * Random.Range(1.5f, 3f) * relativeVelocityY;
			positionZ = (float) transform.position.z;
			
			Vector3 fxPosition = new Vector3(positionX, positionY, positionZ);
			float forceX = Random.Range(-forceRange, forceRange);
			// Adding the sign keeps each component at least 1 in magnitude: a draw of 0.3 becomes
			// 1.3, -0.3 becomes -1.3, and 0 becomes 1.
			forceX = forceX + Mathf.Sign(forceX);
			
			float forceY = Random.Range(-forceRange, forceRange);
			forceY = forceY + Mathf.Sign(forceY);
			
			Vector2 force = new Vector2(forceX, forceY);
			Vector2 rockScale = new Vector2(Random.Range(0.15f, 0.4f), Random.Range(0.15f, 0.4f));
			BlastRockBehaviour blastRock = ParticleFactory.GetParticle(fxPosition, ParticleType.ROCK) as BlastRockBehaviour;
			if (blastRock != null)
			{
				blastRock.SetScaleAndForce(rockScale, force);
			}
			else
			{
				// Stops spawning as soon as the factory returns nothing usable as a
				// BlastRockBehaviour.
				break;
			}
		}

		if (GameControllerBehavior.submarine != null)
		{
            Rigidbody2D subRigidBody = GameControllerBehavior.submarine.GetComponent<Rigidbody2D>();
			if (subRigidBody != null)
			{
				float range = Vector2.Distance(transform.position, subRigidBody.gameObject.transform.position);
                // This is the unit direction from the blast to the submarine, computed with the
                // unclamped distance.
                float xMagnitude = (subRigidBody.gameObject.transform.position.x - transform.position.x) / range;
                float yMagnitude = (subRigidBody.gameObject.transform.position.y - transform.position.y) / range;
				// Only the divisor is clamped, so anything closer than 1 counts as 1. Example:
				// subPushForce 10, mass 2 and distance 4 straight along x give a push of 10*1*2/4
				// = 5 on x.
				range = Mathf.Clamp(range, 1f, 1000f);
                float pushX = subPushForce * xMagnitude * subRigidBody.mass / range;
                float pushY = subPushForce * yMagnitude * subRigidBody.mass / range;
                Vector2 subPush = new Vector2(pushX, pushY);
				subRigidBody.AddForce(subPush);
			}
		}
		else
		{
			Debug.LogError("GameControllerBehavior.submarine was null when running ExternalTorpedoBehavior.RpcExplodeOnClients()");
		}
	}
	
	void Update()
	{
		timeBeforeFade -= Time.deltaTime;
		
		if (timeBeforeFade <= 0)
		{
			// Each frame moves alpha a Time.deltaTime*fadeSpeed fraction of the remaining way to
			// 0, so it approaches zero gradually.
			float newAlpha = Mathf.Lerp(myRenderer.color.a, 0, Time.deltaTime * fadeSpeed);
			Color newColor = new Color(myRenderer.color.r, myRenderer.color.g, myRenderer.color.b, newAlpha);
			myRenderer.color = newColor;
		}

		// Scale grows toward endScale until x reaches it. Once x is at least 1, scaleSpeed itself
		// eases toward 0.5, which slows the remaining growth.
		if (transform.localScale.x < endScale.x)
		{
			transform.localScale = Vector3.Lerp(transform.localScale, endScale, Time.deltaTime*scaleSpeed);
		}

		if (transform.localScale.x >= 1)
		{
			if (transform.localScale.x < endScale.x)
			{
				scaleSpeed = Mathf.Lerp(scaleSpeed, 0.5f, Time.deltaTime*5);
			}
		}
		
	}
	
	private void DestroyExplosion()
	{
		// Only the server destroys the object; NetworkServer.Destroy removes it on clients as
		// well.
		if (isServer)
			NetworkServer.Destroy(gameObject);
	}

	private void UNetVersion()
	{
	}

	public Vector2 NetworkrelativeVelForPush
	{
		get
		{
			return relativeVelForPush;
		}
		set
		{
			SetSyncVar(value, ref relativeVelForPush, 1u);
		}
	}

	/// <summary>
	/// A full state writes the vector alone. Otherwise the dirty mask comes first and the vector
	/// follows when bit 1 is set, matching OnDeserialize.
	/// </summary>
	public override bool OnSerialize(NetworkWriter writer, bool forceAll)
	{
		if (forceAll)
		{
			writer.Write(relativeVelForPush);
			return true;
		}
		bool flag = false;
		if ((syncVarDirtyBits & 1u) != 0)
		{
			if (!flag)
			{
				writer.WritePackedUInt32(syncVarDirtyBits);
				flag = true;
			}
			writer.Write(relativeVelForPush);
		}
		if (!flag)
		{
			writer.WritePackedUInt32(syncVarDirtyBits);
		}
		return flag;
	}

	public override void OnDeserialize(NetworkReader reader, bool initialState)
	{
		if (initialState)
		{
			relativeVelForPush = reader.ReadVector2();
			return;
		}
		int num = (int)reader.ReadPackedUInt32();
		if ((num & 1) != 0)
		{
			relativeVelForPush = reader.ReadVector2();
		}
	}
}
