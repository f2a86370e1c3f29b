/*
 * Changes the interior camera size while the local player stands inside the rectangle spanned by
 * ULPoint and BRPoint. A coroutine polls at a jittered interval. Until the local player exists it
 * only looks for it; after that it overlap-checks the player layer. On entry it applies
 * desiredCameraSize if the camera reports normal size, and on leaving it restores the original
 * size. The zone destroys itself when a linked walker or swimmer becomes aggroed or when a shop
 * breaks, and disabling it restores the camera if the player was inside.
 */
using UnityEngine;
using System.Collections;

public partial class CameraZoneBehavior : MonoBehaviour {

    public enum CameraSizes{
        VERYSMALL,
        SMALL,
        NORMAL,
        BIG,
        VERYBIG,
        HUGE
    }
	[Header("Rig these")]
	public Transform ULPoint;
	[Header("Rig these")]
	public Transform BRPoint;
	[Header("Optional")]
	public InteriorEnemyWalkerBehavior walkerBehavior;
	public InteriorEnemySwimBehavior swimBehavior;
	[Header("Adjustable Settings")]
	public float avgCheckRate = 0.2f;
    public CameraSizes desiredCameraSize = CameraSizes.BIG;
	private int playerLayer;
	private GameObject myPlayer;
	private bool playerInBounds = false;
	private bool playerInBoundsPrev = false;

	void Start(){
		// OverlapAreaAll takes a layer mask, so the layer index is shifted into a bit.
		playerLayer = 1 << LayerMask.NameToLayer ("Player");
		StartCoroutine (CheckForPlayerInBounds ());
		ShopCaseBehavior.OnShopBroken += DestroySelf;
	}

	void OnDisable(){
		StopAllCoroutines ();
		// Unsubscribing here keeps the static event from calling Destroy on a dead zone.
		ShopCaseBehavior.OnShopBroken -= DestroySelf;
		if (playerInBounds)
			InteriorCameraBehavior.SetCameraOrig ();
	}

	void Update(){
		if (swimBehavior != null && swimBehavior.aggroed) {
			DestroySelf ();
		} else if (walkerBehavior != null && walkerBehavior.aggroed) {
			DestroySelf ();
		}
	}

	void DestroySelf(){
		Destroy (this.gameObject);
	}

	IEnumerator CheckForPlayerInBounds () {
		
		while(true)
		{
			if (myPlayer != null) {
				// Reset on each pass, so a player who has walked out reads as outside.
				playerInBounds = false;
				Collider2D[] cols = Physics2D.OverlapAreaAll (ULPoint.position, BRPoint.transform.position, playerLayer);
				if (cols != null && cols.Length > 0) {
					foreach (Collider2D c in cols) {
						if (c.gameObject == myPlayer)
							playerInBounds = true;
					}
				}
				if (playerInBounds) {
					if (InteriorCameraBehavior.isNormalSize) {
                        switch(desiredCameraSize){
                        case CameraSizes.VERYSMALL:
                            InteriorCameraBehavior.SetCameraVerySmall();
                            break;
                        case CameraSizes.SMALL:
                            InteriorCameraBehavior.SetCameraSmall();
                            break;
                        case CameraSizes.NORMAL:
                            InteriorCameraBehavior.SetCameraOrig();
                            break;
                        case CameraSizes.BIG:
                            InteriorCameraBehavior.SetCameraBig();
                            break;
                        case CameraSizes.VERYBIG:
                            InteriorCameraBehavior.SetCameraVeryBig();
                            break;
                        case CameraSizes.HUGE:
                            InteriorCameraBehavior.SetCameraHuge();
                            break;
                        }
						
					}
				} else {
					// The previous-state check restores the camera only on the poll where the
					// player just left, not on every poll while outside.
					if (playerInBoundsPrev) {
						InteriorCameraBehavior.SetCameraOrig ();
					} 
				}
				playerInBoundsPrev = playerInBounds;

			} else {
				if (NetworkManagerBehavior.myLocalPlayer != null) {
					myPlayer = NetworkManagerBehavior.myLocalPlayer;
				}
			}
			// For example, an avgCheckRate of 0.2 waits between 0.18 and 0.22 seconds.
			float randTime = Random.Range(avgCheckRate * 0.9f, avgCheckRate * 1.1f);
			yield return new WaitForSeconds(randTime);
		}
	}
}
