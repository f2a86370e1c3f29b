/*
 * Moves a 2D platformer character from keyboard and mouse input. Update samples input and the
 * ground, ladder and wall checkers into fields, turns the character toward the mouse and sets the
 * walking animation. FixedUpdate turns those fields into Rigidbody2D velocity and jump impulses,
 * and keeps a short history of x positions. While moveLock is set, ducking and horizontal movement
 * are suppressed.
 */
using UnityEngine;

	public class Morlock_MoveCharacter : MonoBehaviour
	{
		public float moveSpeedScalar = 100f;

		public float jumpForce = 100f;

		public float crouchSpeed = 150f;

		public float crouchDistance;

		private bool crouching;

		private float originalUpperBodyPosition;

		public Animator anim;

		private float inputHAxis;

		private float inputVAxis;

		private bool inputJump;

		public bool moveLock;

		private bool grounded;

		private bool jumping;

		private Rigidbody2D rb;

		private float buffer = 0.13f;

		[SerializeField]
		private CheckWallCollisions LeftWallCollider;

		[SerializeField]
		private CheckWallCollisions RightWallCollider;

		[SerializeField]
		private CheckGrounded groundChecker;

		[SerializeField]
		private bool touchingWallLeft;

		[SerializeField]
		private bool touchingWallRight;

		private bool touchingLadder;

		private float moveHorizontal;

		private float mouseX;

		private float myX;

		public Camera interiorCamera;

		private Transform myUpperBody;

		private float[] oldXPositions = new float[5];

		private FollowPlayer cameraBehavior;

		private SpriteRenderer sr;

		// Use this for initialization
		private void Start()
		{
			rb = GetComponent<Rigidbody2D>();
			interiorCamera = GameObject.Find("InteriorCamera").GetComponent<Camera>();
			cameraBehavior = GameObject.Find("obj_CameraFollower").GetComponent<FollowPlayer>();
			myUpperBody = base.transform.Find("obj_UpperBody");
			// The upper body's starting local y is the height restored whenever the duck key is
			// not held.
			originalUpperBodyPosition = myUpperBody.localPosition.y;
			for (int i = 0; i < oldXPositions.Length; i++)
			{
				// Seeding every slot with the start x means the history holds real positions from
				// the first physics step.
				oldXPositions[i] = base.transform.position.x;
			}
		}

		// Update is called once per frame
		private void Update()
		{
			if (hardInput.GetKey("Duck") && !moveLock)
			{
				Duck();
			}
			else
			{
				myUpperBody.localPosition = new Vector2(myUpperBody.localPosition.x, originalUpperBodyPosition);
				crouching = false;
			}
			grounded = groundChecker.grounded;
			touchingLadder = groundChecker.touchingLadder;
			if (base.transform.localScale.x > 0f)
			{
				touchingWallLeft = LeftWallCollider.TouchingWall;
				touchingWallRight = RightWallCollider.TouchingWall;
			}
			else
			{
				// With a negative x scale the two checkers' readings are exchanged, so left and
				// right keep meaning the same world sides whichever way the character faces.
				touchingWallLeft = RightWallCollider.TouchingWall;
				touchingWallRight = LeftWallCollider.TouchingWall;
			}
			inputHAxis = Input.GetAxis("Horizontal");
			inputVAxis = Input.GetAxis("Vertical");
			inputJump = hardInput.GetKey("Jump");
			// jumping stays true on every frame the key is held on the ground; the
			// vertical-velocity check in FixedUpdate limits how often the impulse is applied.
			if (inputJump && grounded && !touchingLadder)
			{
				jumping = true;
			}
			else
			{
				jumping = false;
			}
			if (touchingLadder)
			{
				rb.gravityScale = 0f;
			}
			else if (!moveLock)
			{
				// Gravity is restored only while moveLock is off, so a lock keeps whatever gravity
				// scale was last set.
				rb.gravityScale = 1f;
			}
			PlayerScale();
			if (inputHAxis > 0f || inputHAxis < 0f)
			{
				anim.SetBool("isWalking", true);
			}
			else
			{
				anim.SetBool("isWalking", false);
			}
		}

		private void PlayerScale()
		{
			mouseX = interiorCamera.ScreenToWorldPoint(Input.mousePosition).x;
			myX = base.transform.position.x;
			float num = Mathf.Sign(base.transform.localScale.x);
			// Facing defaults to right (0.88) and flips to -0.88 only when the mouse is far enough
			// left. The margin depends on the previous facing: at x = 5, a right-facing character
			// turns when the mouse goes below 4.87, and a left-facing one stays turned while the
			// mouse is below 5.13. Small mouse movement around x therefore does not flip it back
			// and forth.
			base.transform.localScale = new Vector3(0.88f, base.transform.localScale.y, base.transform.localScale.z);
			if (mouseX < myX - buffer * num)
			{
				base.transform.localScale = new Vector3(-0.88f, base.transform.localScale.y, base.transform.localScale.z);
			}
		}

		private void FixedUpdate()
		{
			if (!moveLock)
			{
				if (crouching)
				{
					moveHorizontal = inputHAxis * crouchSpeed;
				}
				else
				{
					moveHorizontal = inputHAxis * moveSpeedScalar;
				}
				if (touchingWallLeft)
				{
					// Against a wall, movement into it is cancelled with a 1% overshoot away from
					// it: input -100 becomes -100 + 101 = 1, and +100 into a right wall becomes
					// -1.
					moveHorizontal += Mathf.Abs(Mathf.Min(moveHorizontal, 0f)) * 1.01f;
				}
				else if (touchingWallRight)
				{
					moveHorizontal += -1.01f * Mathf.Max(moveHorizontal, 0f);
				}
				rb.velocity = new Vector2(moveHorizontal, rb.velocity.y);
				if (jumping && rb.velocity.y < 2f)
				{
					rb.AddForce(base.transform.up * jumpForce, ForceMode2D.Impulse);
				}
				if (touchingLadder)
				{
					// On a ladder, vertical velocity follows the vertical axis directly and
					// replaces any jump impulse added above.
					rb.velocity = new Vector2(rb.velocity.x, inputVAxis * moveSpeedScalar);
				}
			}
			else
			{
				rb.velocity = new Vector2(0f, rb.velocity.y);
			}
			// Shift the history one slot. Index 0 is the newest position and index 4 the position
			// from four steps earlier.
			oldXPositions[4] = oldXPositions[3];
			oldXPositions[3] = oldXPositions[2];
			oldXPositions[2] = oldXPositions[1];
			oldXPositions[1] = oldXPositions[0];
			oldXPositions[0] = base.transform.position.x;
		}

		private void Duck()
		{
			myUpperBody.localPosition = new Vector2(myUpperBody.localPosition.x, originalUpperBodyPosition - crouchDistance);
			crouching = true;
		}
	}
