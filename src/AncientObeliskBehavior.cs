/*
 * Networked obelisk whose colour type and orb state are sync vars whose hook methods update
 * sprites, orb, light and sound. On clients the stored rotation and both states are applied at
 * start. On the server, the first trigger entry grabs the orb and reports the obelisk's type to
 * the boss. The Network properties let code set either value so the host's own view updates and
 * the change is marked for sending.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

public class AncientObeliskBehavior : IZRotation {
	public enum ObeliskType {
		Orange,
		Purple,
		Green
	}

	public SpriteRenderer mySprite;
	public SpriteRenderer myOrbSprite;
	public SpriteRenderer[] myLightSprites;
	public Sprite orangeSprite;
	public Sprite purpleSprite;
	public Sprite greenSprite;
	public Color orangeOrbColor;
	public Color purpleOrbColor;
	public Color greenOrbColor;
	public AudioSource dingSound;
	public GameObject myOrb;
	public GameObject myLight;

	[Header("Watch for debugging")]
	[SyncVar(hook="SetObeliskSprite")]
	public ObeliskType myObeliskType;
	[SyncVar(hook="SetOrbGrabbed")]
	public bool orbGrabbed;
	public AncientOneBossBehavior bossBehavior;

	public float lightAlpha = 0.25f;

	public override void OnStartClient() {
		base.OnStartClient();
		// The rotation is applied now, and ConfirmRotation puts it back half a second later if it
		// has changed since.
		this.transform.rotation = Quaternion.Euler(0.0f, 0.0f, this.zRotation);
		StartCoroutine(this.ConfirmRotation());
		// The hook methods are called directly so the spawned state shows on the orb, light and
		// sprites.
		this.SetOrbGrabbed(this.orbGrabbed);
		this.SetObeliskSprite(this.myObeliskType);
	}

	IEnumerator ConfirmRotation() {
		yield return new WaitForSeconds(0.5f);
		if (this.transform.rotation.eulerAngles.z != this.zRotation) {
			this.transform.rotation = Quaternion.Euler(0.0f, 0.0f, this.zRotation);
		}
	}

	void OnTriggerEnter2D(Collider2D collision) {
		// This runs only on the server and only while the orb is still in place; any collider
		// entering the trigger grabs it.
		if (this.isServer && !this.orbGrabbed) {
			// Bit 4 is the orbGrabbed sync var, matching NetworkorbGrabbed; it is marked by hand
			// because the hook method sets the field directly, not through the property.
			this.SetDirtyBit(4u);
			this.SetOrbGrabbed(true);
			bossBehavior.HitObelisk(this.myObeliskType);
		}
	}

	/// <summary>
	/// This is also the orbGrabbed hook; the ding plays only when the orb is grabbed, not when it
	/// returns.
	/// </summary>
	public void SetOrbGrabbed(bool newGrabbedVal) {
		this.orbGrabbed = newGrabbedVal;
		if (newGrabbedVal == true) {
			this.myOrb.SetActive(false);
			this.myLight.SetActive(false);
			this.dingSound.Play();
		} else {
			this.myOrb.SetActive(true);
			this.myLight.SetActive(true);
		}
	}

	/// <summary>
	/// The body sprite and orb colour are chosen by type, and every light sprite is tinted with
	/// that colour at lightAlpha, e.g. 0.25 gives a quarter-opaque tint; other values change only
	/// the stored field.
	/// </summary>
	public void SetObeliskSprite(ObeliskType ot) {
		this.myObeliskType = ot;
		if (ot == ObeliskType.Orange) {
			this.mySprite.sprite = this.orangeSprite;
			this.myOrbSprite.color = this.orangeOrbColor;
			foreach (SpriteRenderer spr in this.myLightSprites) {
				spr.color = new Color(this.orangeOrbColor.r, this.orangeOrbColor.g, this.orangeOrbColor.b, this.lightAlpha);
			}
		} else if (ot == ObeliskType.Purple) {
			this.mySprite.sprite = this.purpleSprite;
			this.myOrbSprite.color = this.purpleOrbColor;
			foreach (SpriteRenderer spr in this.myLightSprites) {
				spr.color = new Color(this.purpleOrbColor.r, this.purpleOrbColor.g, this.purpleOrbColor.b, this.lightAlpha);
			}
		} else if (ot == ObeliskType.Green) {
			this.mySprite.sprite = this.greenSprite;
			this.myOrbSprite.color = this.greenOrbColor;
			foreach (SpriteRenderer spr in this.myLightSprites) {
				spr.color = new Color(this.greenOrbColor.r, this.greenOrbColor.g, this.greenOrbColor.b, this.lightAlpha);
			}
		}
	}

	public ObeliskType NetworkmyObeliskType {
		get {
			return this.myObeliskType;
		}
		set {
			// On a host the hook is called here for the local view; the guard keeps it from
			// running again if the hook sets this property.
			if (NetworkServer.localClientActive && !this.syncVarHookGuard) {
				this.syncVarHookGuard = true;
				this.SetObeliskSprite(value);
				this.syncVarHookGuard = false;
			}
			// SetSyncVar stores the value and marks dirty bit 2 so the new type is sent to
			// clients.
			this.SetSyncVar(value, ref this.myObeliskType, 2u);
		}
	}

	public bool NetworkorbGrabbed {
		get {
			return this.orbGrabbed;
		}
		set {
			if (NetworkServer.localClientActive && !this.syncVarHookGuard) {
				this.syncVarHookGuard = true;
				this.SetOrbGrabbed(value);
				this.syncVarHookGuard = false;
			}
			this.SetSyncVar(value, ref this.orbGrabbed, 4u);
		}
	}
}
