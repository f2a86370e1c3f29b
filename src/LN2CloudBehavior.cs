/*
 * Spawns a cloud that grows, fades and slows enemies on the "ExteriorEnemy" layer inside its
 * trigger circle. Start sets the starting scale, builds the layer mask, schedules destruction and
 * starts a coroutine. Every 0.1 seconds that coroutine finds enemies in range and gives each a
 * move speed multiplier lasting freezingEffectLength seconds. Update counts down to the fade, then
 * fades the alpha, and grows the scale toward endScale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class LN2CloudBehavior : NetworkBehaviour {
	public Vector3 startScale;
	public Vector3 endScale;
	//adjustable
	public float freezingEffectLength = 4f;
	[Range(0, 2)] public float moveSpeedModifier = 0.5f;

	//rigged
	public float scaleSpeed;
	public float fadeSpeed;
	public float timeBeforeFade;
	public float timeBeforeDestruction;
	public CircleCollider2D myTrigger;

	//innate
	int enemyLayer;
	SpriteRenderer myRenderer;


	void Start () {
		myRenderer = GetComponentInChildren<SpriteRenderer> ();
		Invoke ("DestroyExplosion", timeBeforeDestruction);
		transform.localScale = startScale;
		// Shifted into a bit mask because OverlapCircleAll takes a layer mask, not a layer index.
		enemyLayer = 1 << LayerMask.NameToLayer("ExteriorEnemy");
		StartCoroutine (ApplyFreezingEffect ());
	}

	IEnumerator ApplyFreezingEffect(){
		while (gameObject.activeSelf) {
			// The radius is read from the collider's world bounds on every pass, so it follows the
			// cloud's current scale.
			float triggerRadius = myTrigger.bounds.max.x - myTrigger.bounds.center.x;
			Collider2D[] collidersInRange = Physics2D.OverlapCircleAll (transform.position, triggerRadius, enemyLayer);
			if (collidersInRange != null && collidersInRange.Length > 0) {

				foreach (Collider2D col in collidersInRange) {
					GameObject rootObj = col.transform.root.gameObject;
					// The effect interface is looked for on the collider, then on its hierarchy
					// root, then in the collider's children, and the first one found is used.
					IMoveSpeedEffects moveSpeedMod = col.GetComponent<IMoveSpeedEffects>();
					if (moveSpeedMod == null) {
						moveSpeedMod = rootObj.GetComponent<IMoveSpeedEffects>();
					}
					if (moveSpeedMod == null) {
						moveSpeedMod = col.GetComponentInChildren<IMoveSpeedEffects>();
					}
					if (moveSpeedMod != null) {
						moveSpeedMod.ApplyMoveSpeedMultiplier (moveSpeedModifier, freezingEffectLength);
					}
				}

			}
			yield return new WaitForSeconds (0.1f);
		}

	}

	void Update () {
		timeBeforeFade -= Time.deltaTime;
		if (timeBeforeFade <= 0) {
			// Each frame removes a share of the remaining alpha rather than a fixed amount. With
			// fadeSpeed 2 at 60 fps, each frame keeps about 97% of the alpha.
			float newAlpha = Mathf.Lerp (myRenderer.color.a, 0f, Time.deltaTime * fadeSpeed);
			Color newColor = new Color (myRenderer.color.r, myRenderer.color.g, myRenderer.color.b, newAlpha);
			myRenderer.color = newColor;
		}
		if (transform.localScale.x < endScale.x) {
			transform.localScale = Vector3.Lerp (transform.localScale, endScale, Time.deltaTime * scaleSpeed);
		}

		// Once the x scale passes 1 while growth is still under way, scaleSpeed eases toward 0.5,
		// which slows the rest of the growth.
		if (transform.localScale.x >= 1f) {
			if (transform.localScale.x < endScale.x) {
				scaleSpeed = Mathf.Lerp (scaleSpeed, 0.5f, Time.deltaTime * 5f);
			}
		}
	}

	void DestroyExplosion(){
		// Only the server destroys the networked object; NetworkServer.Destroy also removes it on
		// clients.
		if (isServer) {
			NetworkServer.Destroy (gameObject);
		}
	}
}
