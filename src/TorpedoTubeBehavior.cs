/*
 * A networked torpedo tube with three states, each shown by its own sprite: Locked, Empty and
 * Loaded. LoadTorpedo moves an Empty tube to Loaded, and CanShootTorpedo moves a Loaded tube back
 * to Empty. ChangeState applies each move and plays the insert sound on any real change.
 */
using UnityEngine.Networking;
using UnityEngine;

public class TorpedoTubeBehavior : NetworkBehaviour
{
	public enum TorpedoState { Locked, Empty, Loaded };
	public static class State { public const int canLoad = (int)TorpedoState.Locked; public const int canFire = (int)TorpedoState.Empty; public const int loaded = (int)TorpedoState.Loaded; }
	
	public Sprite locked;
	public Sprite unlocked;
	public Sprite filled;
	[SyncVar]
	public int state;
	[SyncVar]
	private bool hasTorpedo = false;
	
	private Sprite currentSprite;
	private SpriteRenderer myRenderer;
    public AudioSource insertSound;

	public TorpedoState CurrentState
	{
		get { return (TorpedoState)state; }
	}
	
	void Start()
	{
		if (isServer)
		{
			hasTorpedo = false;
			state = (int)TorpedoState.Locked;
		}
		
		myRenderer = GetComponent<SpriteRenderer>();
		currentSprite = locked;
	}
	
	void Update()
	{
		myRenderer.sprite = currentSprite;
						
		// change sprite to be locked, unlocked, or filled
		switch(state)
		{
		case (int)TorpedoState.Locked:
			myRenderer.sprite = locked;
			currentSprite = locked;
			break;
		case (int)TorpedoState.Empty:		
			myRenderer.sprite = unlocked;
			currentSprite = unlocked;
			break;
		case (int)TorpedoState.Loaded: 
			myRenderer.sprite = filled;
			currentSprite = filled;
			break;
		default:
			break;
		}
	}
	
	public int GetState()
	{
		return state;
	}
	
	public bool LoadTorpedo()
	{
		// A locked tube, or one already holding a torpedo, refuses the load. Only the server
		// changes state, so a client call returns false.
		if (hasTorpedo || state == (int)TorpedoState.Locked)
		{
			return false;
		}
		
		if (isServer)
		{
			hasTorpedo = true;
			ChangeState((int)TorpedoState.Loaded);
			return true;
		}
		return false;
		
	}
	
	public bool CanShootTorpedo()
	{
		// Only Loaded, the highest value, passes; firing clears hasTorpedo before the switch to
		// Empty.
		if (state < (int)TorpedoState.Loaded)
		{
			return false;
		}
		
		hasTorpedo = false;
		ChangeState((int)TorpedoState.Empty);
		
		return true;
	}
	
	public void ChangeState(int state)
	{
		// A request for Empty while a torpedo is held becomes Loaded. The parameter shadows the
		// field, hence this.state below.
		if (state == (int)TorpedoState.Empty && hasTorpedo)
		{
			state = (int)TorpedoState.Loaded;
		}
		
		// A request for the current state does nothing, so the insert sound plays only when the
		// state actually changes.
		if (state == this.state)
		{
			return;
		}
		
		this.state = state;
		insertSound.Play();
	}
}
