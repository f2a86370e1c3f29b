/*
 * A networked tentacle the boss uses to grab players. When the server starts it, a hull-breach
 * object is spawned at its position. When a client starts it, it finds the boss component and
 * flips to face its synced target point. On contact it grabs the local player, or an NPC with AI
 * when running as server, by sending a command, then releases any console that target was using.
 * The server destroys it when its animation ends. The Network-prefixed properties write the two
 * SyncVars with dirty bits 1 and 2.
 */
using UnityEngine.Networking;
using UnityEngine;

public partial class LairGuardianTentacleBehavior : NetworkBehaviour {

    public bool grabbedPlayer;
    public GameObject hullBreachPrefab;
    [SyncVar]
    public Vector3 targetPoint;
    [SyncVar]
    public GameObject lairGuardianBoss;
    private NetworkInstanceId ___lairGuardianBossNetId;

    private LairGuardianBossBehavior bossBehavior;

    public override void OnStartClient() {
        base.OnStartClient();
        // The synced boss reference has to be set by the time the client starts, or this lookup
        // fails.
        bossBehavior = lairGuardianBoss.GetComponent<LairGuardianBossBehavior>();

        // A target left of the tentacle mirrors its x scale so it reaches that way.
        if (targetPoint.x < transform.position.x) {
            transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y);
        }
    }

    public override void OnStartServer() {
        base.OnStartServer();

        GameObject tileBreakGO = Instantiate(hullBreachPrefab, transform.position, Quaternion.identity);
        BreakBehavior bb = tileBreakGO.GetComponent<BreakBehavior>();
        // Set before NetworkServer.Spawn so the breach already has it when spawned.
        bb.dontFindSafeZone = true;

        NetworkServer.Spawn(tileBreakGO);
    }

    private void OnTriggerEnter2D(Collider2D collision) {
        // One grab per tentacle; the flag is set only when a grab request is sent.
        if (!grabbedPlayer && NetworkManagerBehavior.myLocalPlayer != null) {
            if (collision.gameObject == NetworkManagerBehavior.myLocalPlayer ||
                (NetworkManagerBehavior.myPlayerNetworking.isServer && collision.gameObject.GetComponent<NPC_Module_AI>() != null)) {
                HealthController healthController = collision.gameObject.GetComponent<HealthController>();
                if (healthController != null) {
                    // Invincible targets are skipped, leaving the tentacle free to grab something
                    // else.
                    if (!healthController.invincible) {
                        grabbedPlayer = true;
                        NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestLairBossGrabPlayer(collision.gameObject, lairGuardianBoss, false);
                        KickGrabbedPlayerOffConsoles(collision.gameObject);
                    }
                } else {
                    grabbedPlayer = true;
                    NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestLairBossGrabPlayer(collision.gameObject, lairGuardianBoss, false);
                    KickGrabbedPlayerOffConsoles(collision.gameObject);
                }
            }
        }
    }

    private void KickGrabbedPlayerOffConsoles(GameObject playerRequesting) {
        // Scans every Console in the scene on each grab and releases those held by the grabbed
        // object.
        Console[] consoles = FindObjectsOfType<Console>();

        foreach (Console c in consoles) {
            if (c.playerUsing == playerRequesting) {
                NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestConsoleAccess(c.gameObject, playerRequesting, false);
            }
        }
    }

    public void AnimationEndedDeleteObject() {
        if (isServer) {
            NetworkServer.Destroy(gameObject);
        }
    }
    public Vector3 NetworktargetPoint
    {
        get
        {
            return targetPoint;
        }
        set
        {
            // Changing the target point through this setter marks dirty bit 1 for sync.
            SetSyncVar(value, ref targetPoint, 1u);
        }
    }

    public GameObject NetworklairGuardianBoss
    {
        get
        {
            return lairGuardianBoss;
        }
        set
        {
            // The boss reference syncs as a GameObject under dirty bit 2, tracked by its net id.
            SetSyncVarGameObject(value, ref lairGuardianBoss, 2u, ref ___lairGuardianBossNetId);
        }
    }
}
