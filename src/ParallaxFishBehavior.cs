/*
 * Moves one background fish in a flock. Each physics step sums a pull toward a shared destination,
 * a push away from nearby flockmates, a pull toward the flock's centre and random jitter. The
 * result becomes a clamped velocity and a facing angle. The fish takes its speeds and sorting from
 * the parallax layer two levels up. It gets its group, controller and destination from the
 * controller. When the fish nears the destination or sees the water type change, it calls back
 * into the controller.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class ParallaxFishBehavior : MonoBehaviour
{
	private ParallaxFishControllerBehavior controller;

	private List<GameObject> group = new List<GameObject>();

	public float maxScale = 1;
	public float minScale = 0.33f;

	public List<UnityEngine.Sprite> atlanticSprites;
	public List<UnityEngine.Sprite> arcticSprites;
	public List<UnityEngine.Sprite> stormySprites;

	public List<UnityEngine.Sprite> darkSprites;
	public List<UnityEngine.Sprite> barnacleSprites;
	public List<UnityEngine.Sprite> volcanicSprites;

	public List<UnityEngine.Sprite> jellyfishSprites;
	public List<UnityEngine.Sprite> mechanicalSprites;
	public List<UnityEngine.Sprite> prehistoricSprites;

	public List<UnityEngine.Sprite> meteorSprites;


	private float max_vel = 0.3f;
	/// <summary>
	/// Squared arrival radius: 2000 is about 44.7 units, and Start scales it by the layer's move
	/// reduction, so 0.5 gives 1000, about 31.6.
	/// </summary>
	private float max_rad_sqrd = 2000;
	private float centerWeight = 0.06f;
	private float randomWeight = 0.8f;
	private float closeWeight = 0.045f;
	private float targetWeight = 0.008f;

	private ParallaxLayerBehavior myLayerBehavior;
	private SpriteRenderer mySR;

	private ExteriorLevelGeneratorBehavior myExteriorGeneratorBehavior;


	private GlobalStats.WaterType waterTypeVal;
	/// <summary>
	/// Integer view of the enum so it can be compared with and assigned from the exterior
	/// generator's water type.
	/// </summary>
	private int waterType { get { return (int)waterTypeVal; } set { waterTypeVal = (GlobalStats.WaterType)value; } }

	private void Awake()
	{
		// Gives each fish a different cohesion strength, from 0 to 1.7 times the base weight.
		centerWeight *= Random.value * 1.7f;

		mySprite = gameObject.GetComponent<SpriteRenderer>();
	}

	private void Start()
	{
		mySR = GetComponent<SpriteRenderer>();

		FindExteriorGenerator();

		float s = minScale + Random.value * (maxScale - minScale);
		transform.localScale = new Vector2(Mathf.Sign(transform.localScale.x) * s, Mathf.Sign(transform.localScale.y) * s);

		myLayerBehavior = transform.parent.parent.GetComponent<ParallaxLayerBehavior>();

		transform.localScale = new Vector2(myLayerBehavior.mySize, myLayerBehavior.mySize);

		// Every speed and weight is scaled by the layer's move reduction, so a layer with a
		// smaller value moves its fish more slowly.
		max_vel *= myLayerBehavior.myMoveReduction;
		max_rad_sqrd *= myLayerBehavior.myMoveReduction;
		centerWeight *= myLayerBehavior.myMoveReduction;
		randomWeight *= myLayerBehavior.myMoveReduction;
		closeWeight *= myLayerBehavior.myMoveReduction;
		targetWeight *= myLayerBehavior.myMoveReduction;

		// A larger layer size draws in front, for example a size of 0.75 gives order 7.
		mySR.sortingOrder = (int)(10f * myLayerBehavior.mySize);
	}

	private void FixedUpdate()
	{
		UpdatePosition();
		UpdateAngle();

		// Check to see if changed water colors yet
		if (myExteriorGeneratorBehavior != null && waterType != myExteriorGeneratorBehavior.waterType) {
			waterType = myExteriorGeneratorBehavior.waterType;
			// The controller picks one sprite for the new water and applies it to the whole
			// colony, so this fish does not set its own.
			controller.UpdateColonySprite();
		}
	}

	private void UpdateAngle()
	{
		// The sign of horizontal velocity sets the sign of the x scale, so the sprite mirrors to
		// face its travel direction.
		float s = Mathf.Sign(velocity.x) * Mathf.Abs(transform.localScale.x);

		tempVec.x = s;
		tempVec.y = Mathf.Abs(transform.localScale.y);
		transform.localScale = tempVec;

		// The heading angle is offset by 270 degrees. For example, a velocity of (0.1, 0.1) facing
		// right gives 45 + 270 = 315.
		float r = Mathf.Atan2(Mathf.Sign(s) * velocity.y, velocity.x);
		r *= Mathf.Rad2Deg;
		r += 270;
		if (r > 360) r -= 360;

		// The current z rotation is converted to the same frame, and mirrored when facing left, so
		// the rotation below applies only the difference.
		float prevR = transform.localEulerAngles.z;
		prevR += 90;
		if (s < 0) {
			prevR -= 360;
			prevR *= -1;
		}
		if (prevR > 360) prevR -= 360;
		else if (prevR < 0) prevR += 360;

		transform.Rotate (0, 0, Mathf.Sign(s) * (r - prevR) + 180);
	}

	private static float sqr(float x) { return x * x; }

    [SerializeField]
    private Vector3 force;
    [SerializeField]
    private Vector3 velocity;
    [SerializeField]
    private Vector3 pos;
    
    private Vector3 tempVec;
    private Vector3 destination;

    private void UpdatePosition()
	{
		force.z = 0;
		velocity.z = 0;
		pos.z = 0;

		// The destination term is recomputed from zero every step, so force does not build up
		// across frames.
		force = targetWeight * (destination - transform.position);

		if (group != null)
		{
			center.x = 0;
			center.y = 0;

			float dist;

			foreach (GameObject g in group) {

				center += g.transform.position;

				dist = (g.transform.position - transform.position).sqrMagnitude;
				// dist is already squared, so this repulsion falls off with the fourth power of
				// distance. Fish closer than about 0.32 units are skipped, which avoids huge
				// forces.
				if (dist > 0.1) {
					force += closeWeight * (transform.position - g.transform.position) / sqr(dist);
				}
			}

			if (group.Count != 0) {

				// Turns the summed positions into an offset from this fish to the group's average
				// position.
				center = center / group.Count - transform.position;
				randomVector.x = Random.Range(-1f, 1f) * randomWeight;
				randomVector.y = Random.Range(-1f, 1f) * randomWeight;

				force += center * centerWeight + randomVector;
			}

		}

		// The force is scaled by frame time, then each axis of velocity is clamped separately to
		// max_vel.
		force *= Time.deltaTime;

		velocity += force;

		if (Mathf.Abs (velocity.x) > max_vel) velocity.x = max_vel * Mathf.Sign(velocity.x);
		if (Mathf.Abs (velocity.y) > max_vel) velocity.y = max_vel * Mathf.Sign(velocity.y);

		pos = transform.localPosition + velocity;
		transform.localPosition = pos;

		float x = transform.position.x;
		float y = transform.position.y;

		float distSQ = sqr(x - destination.x) + sqr(y - destination.y);

		// Reaching the destination makes the controller pick a new one for the whole colony.
		if (distSQ <= max_rad_sqrd && controller != null) {
			controller.UpdateDestination();
		}
	}

	private Vector3 center;
	private Vector3 randomVector;

	public void SetGroup(List<GameObject> newGroup, ParallaxFishControllerBehavior controller)
	{
		// Builds a fresh list without this fish, so its own position does not count toward the
		// centre or the repulsion.
		group = new List<GameObject>();
		this.controller = controller;
		GameObject me = this.gameObject;

		for (int i = 0; i < newGroup.Count; i++) {
			if (newGroup[i] != me)
				group.Add(newGroup[i]);
		}
	}

	// Sprite renderer of the fish
	[Header("Fish Sprites")]
	private SpriteRenderer mySprite;

	// Sets the Sprite of the current Sprite Renderer to the new Sprite
	public void SetSprite(UnityEngine.Sprite s)
	{
		mySprite.sprite = s;
	}


	public UnityEngine.Sprite FishSpriteSwitch()
	{
		// Water types with no matching case fall back to the Atlantic sprites.
		switch (waterTypeVal) {
		case GlobalStats.WaterType.Atlantic:
			return GetFishSprite(atlanticSprites);
		case GlobalStats.WaterType.Frozen:
			return GetFishSprite(arcticSprites);
		case GlobalStats.WaterType.Cursed:
			return GetFishSprite(stormySprites);
		case GlobalStats.WaterType.Dark:
			return GetFishSprite(darkSprites);
		case GlobalStats.WaterType.Infected:
			return GetFishSprite(barnacleSprites);
		case GlobalStats.WaterType.Volcanic:
			return GetFishSprite(volcanicSprites);
		case GlobalStats.WaterType.Aurelian:
			return GetFishSprite(jellyfishSprites);
		case GlobalStats.WaterType.Mechanical:
			return GetFishSprite(mechanicalSprites);
		case GlobalStats.WaterType.Prehistoric:
			return GetFishSprite(prehistoricSprites);
		case GlobalStats.WaterType.Meteor:
			return GetFishSprite(meteorSprites);
		default:
			return GetFishSprite(atlanticSprites);
		}
	}

	public void SetDestination(Vector2 dest)
	{
		destination = new Vector3(dest.x, dest.y);
	}

	// Gets Random Sprite from the input set
	private UnityEngine.Sprite GetFishSprite(List<UnityEngine.Sprite> set)
	{
		if (set == null || set.Count == 0)
			return null;

		// The 0.99 factor and the clamp keep the index below Count. For example, with 4 sprites
		// and a random value of 1.0, 3.96 truncates to 3.
		int index = (int)Mathf.Clamp(set.Count*Random.value * 0.99f, 0.0f, set.Count - 1);
		return set[index];
	}

	// Try to find the exterior generator. If it is not there yet, try again every second until it succeeds
	private void FindExteriorGenerator()
	{
		if (GameControllerBehavior.exteriorLevelGenerator != null)
		{
			myExteriorGeneratorBehavior = GameControllerBehavior.exteriorLevelGenerator;
			return;
		}
		else
		{
			// Invoke calls by method name, so renaming this method would break the retry.
			Invoke("FindExteriorGenerator", 1f);
			return;
		}
	}
}
