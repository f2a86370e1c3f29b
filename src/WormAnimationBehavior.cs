/*
 * Builds a chain of worm segments under this object and waves them. Awake places a head,
 * wormLength - 1 body pieces and a tail sprite, spaced segmentOffset apart toward the left. Each
 * frame Update scales the wave's height and period from the rigidbody speed. It then sets every
 * segment's height from a travelling sine and turns each segment along the chain. FixedUpdate
 * advances the phase counter.
 */
using UnityEngine;

public partial class WormAnimationBehavior : MonoBehaviour 
{
	[Header("Animation Controls")]
	public uint animationTime;
	public uint wormLength;
	public float segmentOffset; // How far horizontally apart each part is
	public float amplitude;

	public Rigidbody2D rb; // Used for speed

	public GameObject wormHead;
	public GameObject wormBody;
	public GameObject wormTail;

	public GameObject wHead;
	public GameObject wTail;
	private GameObject[] wormParts;
	
	private SpriteRenderer[] wormSprites;
	private uint time = 0;
	
	private void Awake()
	{
		// wormLength must be at least 2, because SetDirections reads wormParts[1] and
		// wormParts[Length - 2].
		wormParts = new GameObject[wormLength];
		// The head
		wormParts[0] = Instantiate(wormHead);
		//Body
		for(int i = 1; i < wormLength; i++)
		{
			wormParts[i] = Instantiate(wormBody);
			SpriteRenderer theSprite = wormParts[i].GetComponent<SpriteRenderer>();
			if(theSprite != null)
				theSprite.sortingOrder -=  i;
		}
		for(int i = 0; i < wormLength; i++)
		{
			GameObject obj = wormParts[i];
			obj.transform.parent = this.transform;
			// Segment i starts at x = -i * segmentOffset. Only y changes afterwards, so this
			// spacing holds for the object's whole life.
			obj.transform.localPosition = new Vector2(-i * segmentOffset, 0);
		}
		
		wHead = wormParts[0];
		wTail = wormParts[wormParts.Length - 1];
		//The tail
		GameObject wTailObj = Instantiate(wormTail);
		
		SpriteRenderer theSprite2 = wTailObj.GetComponent<SpriteRenderer>();
		if(theSprite2 != null)
			theSprite2.sortingOrder -=  (int) wormLength;
		// Parented to the last segment at its origin, so the tail sprite follows that segment's
		// height and rotation.
		wTailObj.transform.parent = wTail.transform;
		wTailObj.transform.localPosition = new Vector3();
	}
	
	private void Update()
	{
		// At speed 69 the amplitude is 3.6 and animationTime falls from 40 at rest to 10. At speed
		// 34.5 they are 1.8 and 25.
		amplitude = (rb.velocity.magnitude / 69f) * 3.6f; // Makes the animation make more sense visually
		animationTime = 40u - (uint)((rb.velocity.magnitude / 69f) * 30f);
		SetOffsets();
		SetDirections();
	}
	
	private void SetOffsets()
	{
		for(int i = 0; i < wormParts.Length; i++)
		{
			float height = -GetSinValue(i);
			float xpos = wormParts[i].transform.localPosition.x;
			wormParts[i].transform.localPosition = new Vector2(xpos, height);
		}
	}
	
	private void SetDirections()
	{
		// First worm part
		Vector2 posAhead = new Vector2(segmentOffset, GetSinValue(-1));
		Vector2 posBehind = wormParts[1].transform.localPosition;
		SetSingleDirection(wormParts[0], posAhead, posBehind);
		
		// The middle worm parts
		for(int i = 1; i < wormParts.Length - 1; i++)
		{
			posAhead = wormParts[i-1].transform.localPosition;
			posBehind = wormParts[i+1].transform.localPosition;
			SetSingleDirection(wormParts[i], posAhead, posBehind);
		}
		
		// Last worm part
		posAhead = wormParts[wormParts.Length - 2].transform.localPosition;
		// The last part compares the part ahead with its own position.
		posBehind = wormParts[wormParts.Length - 1].transform.localPosition;
		SetSingleDirection(wormParts[wormParts.Length - 1], posAhead, posBehind);
	}
	
	// Derived from http://answers.unity3d.com/questions/856573/what-is-the-correct-equivalent-of-findlookat-in-20.html
	private void SetSingleDirection(GameObject obj, Vector2 positionAhead, Vector2 positionBehind)
	{
		// The cross product's z sign turns the unsigned angle from +x into a signed one, so a
		// direction pointing downward gives a negative rotation.
		Vector2 direction = (positionAhead - positionBehind).normalized;

		Vector3 right = new Vector3(1, 0);
		float angleToRot = Mathf.Sign( Vector3.Cross(right, direction).z );
		
		obj.transform.localRotation = Quaternion.Euler(0, 0, angleToRot * Vector3.Angle(right, direction));
	}
	
	private float GetSinValue(int index)
	{
		// The phase falls as time grows, so the wave travels along the body. Height scales
		// linearly with index from 0 at the head; for example, with wormLength 10, index 5 gets
		// half the amplitude.
		return Mathf.Sin((-time / (float)animationTime * Mathf.PI * 2) + ((index / (float)wormLength) * Mathf.PI * 2)) * (amplitude * (index / (float)wormLength));
	}
	
	private void FixedUpdate()
	{
		// Counts fixed steps and wraps at animationTime, which must stay above zero.
		time = (time + 1) % animationTime;
	}
}
