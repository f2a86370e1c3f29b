/*
 * Runs a networked enemy that starts walking once a player enters its surprise trigger, grabs a
 * crew member who reaches its mouth trigger, holds them at a fixed point and damages them on an
 * interval. Grabs and releases are requested with CmdRequestGetEatenByStargazer, where a null
 * victim asks for release. The synced playerBeingEaten value reaches HandlePlayerBeingEaten on
 * each machine through its hook. That method frees the previous victim, freezes the new one and
 * starts the damage coroutine. LateUpdate does the per-frame holding and sends the requests,
 * throttled by backOffNoSend, while the swallowed and surprise flags are synced and mirrored into
 * animator bools.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class StargazerBehavior : NetworkBehaviour
{
    [Header("Rig in inspector")]
    public InteriorEnemyWalkerBehavior walkerBehavior;
    public Animator stargazerAnimator;
    public InteriorEnemyPlayerChecker surprisePlayerChecker;
    public InteriorEnemyPlayerChecker mouthPlayerChecker;
    public Transform holdPlayerPoint;
    public UnityEngine.Rendering.SortingGroup sortingGroup;
    public LayerMask groundLayer;

    [Header("Adjustable settings")]
    public int damagePerInterval = 1;
	public float timeBetweenDamage = 2.0f;
	
    [SyncVar(hook="SetSwallowed")] [Header("Properties to watch for debugging")]
    public bool swallowed;
    [SyncVar(hook="SetSurprise")]
    public bool surprise;
    /// <summary>
    /// Handle of the running DamagePlayer coroutine, kept so LetGoOfOldPlayerBeingEaten can stop
    /// it; it is null when no damage is being dealt.
    /// </summary>
    private Coroutine hurtPlayerRoutine;
    /// <summary>
    /// Set right after a request is sent and cleared 0.3 s later by ResetBackOffNoSend, so
    /// LateUpdate sends at most one request per 0.3 s instead of one per frame.
    /// </summary>
    private bool backOffNoSend;

    public override void OnStartClient()
	{
        #region Calling syncvar hooks once upon sync
        base.OnStartClient();
        // Hooks run on value changes, so this coroutine also applies the values that were already
        // synced when the object spawned.
        StartCoroutine(WaitThenCallSyncvarHooks());
        #endregion
    }

    private void OnDisable()
	{
        // Cancels a pending ResetBackOffNoSend and stops the damage coroutine; the handle is
        // cleared by hand because StopAllCoroutines leaves the field set.
        CancelInvoke();
        StopAllCoroutines();
        hurtPlayerRoutine = null;
        #region Handle letting go of playerBeingEaten upon this object disabling

        // Releases a held victim so they are not left incapacitated, or with a disabled weapon,
        // once this object is gone.
        if (playerBeingEaten != null)
		{
            LetGoOfOldPlayerBeingEaten(playerBeingEaten);
        }
        #endregion
    }

    #region Trigger syncvar hooks
    IEnumerator WaitThenCallSyncvarHooks()
	{
        /* For some reason these sometimes aren't getting called. */
        yield return null;
        // Two frames pass before the current values are pushed to the animator and to the hold
        // state.
        yield return null;
        SetSwallowed(swallowed);
        SetSurprise(surprise);
        if (playerBeingEaten != null)
        {
            HandlePlayerBeingEaten(playerBeingEaten);
        }
    }
    #endregion

    private void LateUpdate()
	{
		// Only the server turns surprise on, and nothing here turns it off again; SetSurprise is
		// called so the server's own animator updates as well.
		if (isServer && surprisePlayerChecker.playerInTrigger && !surprise)
		{
			surprise = true;
			SetSurprise(surprise);
        }

		#region Logic for behavior when playerBeingEaten
		if (playerBeingEaten != null)
		{
            // While someone is held, the victim is pinned to the hold point with zero velocity
            // every frame, and the walker is halted with no target.
            playerBeingEaten.transform.position = holdPlayerPoint.position;
			Rigidbody2D playerRigidbody = playerBeingEaten.GetComponent<Rigidbody2D>();
			if (playerRigidbody != null)
			{
				playerRigidbody.velocity = Vector2.zero;
			}
			walkerBehavior.enemySpeedFactor = 0.0f;
			walkerBehavior.myTarget = null;
			// Only the victim's own client asks for release once its player is dead, and the
			// server does the same for a dead NPC; the null argument means let go.
			if (NetworkManagerBehavior.myLocalPlayer != null && playerBeingEaten == NetworkManagerBehavior.myLocalPlayer)
			{
				if (!backOffNoSend && NetworkManagerBehavior.myLocalPlayer.GetComponent<HealthController>().dead)
				{
					NetworkManagerBehavior.myPlayerNetworking.CmdRequestGetEatenByStargazer(gameObject, null);
					backOffNoSend = true;
					Invoke("ResetBackOffNoSend", 0.3f);
				}
			} else if (isServer && playerBeingEaten.GetComponent<NPC_Module_Health>() != null && playerBeingEaten.GetComponent<NPC_Module_Health>().dead)
			{
				NetworkManagerBehavior.myPlayerNetworking.CmdRequestGetEatenByStargazer(gameObject, null);
			}
		}
		#endregion
		else
		{
            #region React to being surprised
            if (surprise)
            {
                walkerBehavior.enemySpeedFactor = 1;
				//Stargazer will err backwards at speed 0.
				if (walkerBehavior.speed <= 0 && isServer)
				{
					walkerBehavior.speed = walkerBehavior.walkSpeed;
				}
			}
			else
            {
                walkerBehavior.enemySpeedFactor = 0;
            }
            #endregion

            #region Logic when trying to eat player
            // A grab is requested only by the client whose local player is in the mouth, or by the
            // server for an NPC with NPC_Module_AI, so each victim has one requester;
            // backOffNoSend blocks repeats for 0.3 s.
            if (mouthPlayerChecker.playerInTrigger && mouthPlayerChecker.collidingCrewMember != null &&
                !backOffNoSend && NetworkManagerBehavior.myLocalPlayer != null && mouthPlayerChecker.collidingCrewMember != null &&
                (mouthPlayerChecker.collidingCrewMember == NetworkManagerBehavior.myLocalPlayer ||
                (isServer && mouthPlayerChecker.collidingCrewMember.GetComponent<NPC_Module_AI>() != null))
                )
			{
				NetworkManagerBehavior.myPlayerNetworking.CmdRequestGetEatenByStargazer(gameObject, mouthPlayerChecker.collidingCrewMember);
				backOffNoSend = true;
				Invoke("ResetBackOffNoSend", 0.3f);
            }
            #endregion
        }
	}

    private void ResetBackOffNoSend()
	{
        backOffNoSend = false;
    }

    /// <summary>
    /// Hook for swallowed: stores the value and mirrors it into the animator bool of the same name,
    /// skipping the animator if none is assigned.
    /// </summary>
    void SetSwallowed(bool swallowedVal)
    {
        swallowed = swallowedVal;

		if (stargazerAnimator != null)
		{
			stargazerAnimator.SetBool("swallowed", swallowedVal);
		}
    }

	void SetSurprise(bool surpriseVal)
	{
		surprise = surpriseVal;

		if (stargazerAnimator != null)
		{
			stargazerAnimator.SetBool("surprise", surpriseVal);
		}
	}

    /// <summary>
    /// Hook for playerBeingEaten, also called from WaitThenCallSyncvarHooks and from the property
    /// setter. Passing null releases the current victim and, on the server, clears swallowed.
    /// </summary>
    private void HandlePlayerBeingEaten(GameObject newPlayerBeingEaten)
    {
        #region Letting go of old player, if any
        if (playerBeingEaten != null)
        {
            LetGoOfOldPlayerBeingEaten(playerBeingEaten);
        }
        #endregion

        playerBeingEaten = newPlayerBeingEaten;

        #region Logic to freeze AI or Player if is newPlayerBeingEaten
        if (newPlayerBeingEaten != null)
        {
            MoveCharacter newPlayerMoveChar = newPlayerBeingEaten.GetComponent<MoveCharacter>();
            NPC_Module_AI newNPCBeingEaten = newPlayerBeingEaten.GetComponent<NPC_Module_AI>();

            if (newPlayerMoveChar != null)
            {
                newPlayerMoveChar.incapacitatedByEnemy = true;
                // Damage to a player is dealt only by that player's own client, and damage to an
                // NPC only where the NPC is on the server, so each hit is applied once.
                if (NetworkManagerBehavior.myLocalPlayer != null && newPlayerBeingEaten == NetworkManagerBehavior.myLocalPlayer)
                {
                    IDamageable damageable = newPlayerBeingEaten.GetComponent<IDamageable>();
                    if(damageable != null)
                        hurtPlayerRoutine = StartCoroutine(DamagePlayer(damageable, newPlayerBeingEaten));
                }
            }
            if (newNPCBeingEaten != null && newNPCBeingEaten.isServer)
            {
                newNPCBeingEaten.DisableWeapon();
                IDamageable damageable = newPlayerBeingEaten.GetComponent<IDamageable>();
                if (damageable != null)
                    hurtPlayerRoutine = StartCoroutine(DamagePlayer(damageable, newPlayerBeingEaten));
            }
        }
        #endregion

        // Only the server writes swallowed; clients receive it by sync.
        if (isServer)
        {
            swallowed = (newPlayerBeingEaten != null);
            SetSwallowed(swallowed);
        }

        // Holding someone draws the stargazer on the layer in front of players; otherwise it is
        // drawn behind them.
        if (newPlayerBeingEaten != null)
        {
            sortingGroup.sortingLayerName = "In Front of Player Layer";
        }
        else
        {
            sortingGroup.sortingLayerName = "Behind Player Layer";
        }
    }

    /// <summary>
    /// Undoes what HandlePlayerBeingEaten did: clears incapacitatedByEnemy, re-enables an NPC's
    /// weapon on the server and stops the damage coroutine.
    /// </summary>
    private void LetGoOfOldPlayerBeingEaten(GameObject oldPlayer)
	{
        MoveCharacter oldPlayerMoveChar = oldPlayer.GetComponent<MoveCharacter>();
        NPC_Module_AI oldNPCBeingEaten = oldPlayer.GetComponent<NPC_Module_AI>();

        if (oldPlayerMoveChar != null)
        {
            oldPlayerMoveChar.incapacitatedByEnemy = false;
        }
        if (oldNPCBeingEaten != null && oldNPCBeingEaten.isServer)
        {
            oldNPCBeingEaten.EnableWeapon();
        }

        #region Stop coroutine dealing period damage to swallowed player
        if (hurtPlayerRoutine != null)
        {
            StopCoroutine(hurtPlayerRoutine);
            hurtPlayerRoutine = null;
        }
        #endregion
    }

    /// <summary>
    /// The first hit lands after one full interval; with the defaults that is 1 damage at 2 s, 4 s,
    /// 6 s and so on. Health is read before each hit, so the loop ends after the hit that follows a
    /// reading of 0 or less. With neither health component present, it runs until it is stopped.
    /// </summary>
    private IEnumerator DamagePlayer(IDamageable damageable, GameObject hurtPlayer)
    {
        HealthController hc = hurtPlayer.GetComponent<HealthController>();
        NPC_Module_Health nmh = hurtPlayer.GetComponent<NPC_Module_Health>();
        // This start value only lets the loop begin; it is replaced by the real health when a
        // health component exists.
        int health = 10;
        yield return new WaitForSeconds(timeBetweenDamage);
        while (health > 0)
        {
            if (hc != null)
            {
                health = hc.playerHealthActual;
            }
            if (nmh != null)
            {
                health = nmh.health;
            }
            damageable.ApplyDamage(damagePerInterval, true, this.transform.position, this.gameObject, false);
            yield return new WaitForSeconds(timeBetweenDamage);
        }
    }

    #region playerBeingEaten
    [SyncVar(hook = "HandlePlayerBeingEaten")]
    public GameObject playerBeingEaten;
    private NetworkInstanceId ___playerBeingEatenNetId;

    public GameObject NetworkplayerBeingEaten
    {
        get
        {
            return playerBeingEaten;
        }
        set
        {
            // On a host the hook runs directly before the value is stored, and syncVarHookGuard
            // keeps it from running again from inside itself.
            if (NetworkServer.localClientActive && !syncVarHookGuard)
            {
                syncVarHookGuard = true;
                HandlePlayerBeingEaten(value);
                syncVarHookGuard = false;
            }
            // Stores the object and its network id and marks the field dirty with bit 4u so it is
            // synced.
            SetSyncVarGameObject(value, ref playerBeingEaten, 4u, ref ___playerBeingEatenNetId);
        }
    }
    #endregion
}
