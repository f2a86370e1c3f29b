/*
 * Keeps a networked 2D rigidbody in step across clients. The owning client runs a coroutine that,
 * every sendRate seconds, sends its position, rotation and velocities to the server by command,
 * and skips sending once it has stood still for 60 or more frames. The server relays each update
 * to all clients by RPC. Remote copies extrapolate the received position by the elapsed time, then
 * snap or blend toward it. They keep re-applying the received velocities in FixedUpdate until
 * timeoutTime passes without an update, after which Update zeroes their motion.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

[NetworkSettings(channel = 4, sendInterval = 0.010f)]
public partial class PlayerNetworkTransform : NetworkBehaviour
{
    /// <summary>
    /// Seconds since the last RPC arrived; Update adds frame time to it and
    /// RpcUpdatePlayerTransform resets it to zero, so it is the shared clock for prediction and
    /// timeout.
    /// </summary>
    [Header("Properties to watch for debugging")]
    public float timeSinceLastUpdate = 0.0f;

    public Rigidbody2D rb;
    /// <summary>
    /// Counted only on the owning client; capped at 100 by Update, and sends pause while it is 60
    /// or more.
    /// </summary>
    public int framesNotMoved = 0;
    /// <summary>
    /// Last velocities received from the network, re-applied every physics step by FixedUpdate so
    /// local physics keeps matching them between updates.
    /// </summary>
    [SerializeField] private float syncAngularVel;
    [SerializeField] private Vector2 syncVel;
    /// <summary>
    /// Position at the end of the previous Update, used to detect a frame without movement.
    /// </summary>
    private Vector3 previousPos;

    [Header("Adjustable settings")]
    public float snapDistance = 1f;
    [Range(0.01f, 3.0f)]
    public float sendRate = 0.05f;
    [Range(1.0f, 10.0f)]
    public float timeoutTime = 5.0f;
    [Range(0.0f, 1.0f)]
    public float lerpAmount = 0.5f;

    /// <summary>
    /// Records that Start registered the sceneLoaded handler, so OnDisable removes only a handler
    /// that was actually added.
    /// </summary>
    private bool isLocalPlayerOriginal = false;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        if (isLocalPlayer)
        {
            isLocalPlayerOriginal = true;
            StartCoroutine(ClientRequestServerUpdate());
            // Each scene load stops and restarts the send loop through RestartCoroutine.
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += RestartCoroutine;

            previousPos = transform.position;
        }
    }

    void OnDisable()
    {
        if (isLocalPlayerOriginal)
        {
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= RestartCoroutine;
        }
        StopAllCoroutines();
        CancelInvoke();
    }

    void Update()
    {
        timeSinceLastUpdate += Time.deltaTime;
        if (!isLocalPlayer)
        {
            // A remote copy with no update for more than timeoutTime seconds is brought to rest;
            // FixedUpdate stops re-applying velocities at the same threshold.
            if (timeSinceLastUpdate > timeoutTime && rb != null)
            {
                rb.velocity = Vector2.zero;
                rb.angularVelocity = 0f;
            }
        }
        else
        {
            // Unity's Vector3 equality uses a tiny tolerance, so near-zero drift still counts as
            // not moving.
            if (previousPos == transform.position)
            {
                framesNotMoved++;
                if (framesNotMoved > 100)
                {
                    framesNotMoved = 100; // Reset to prevent int overflow after a long time of not moving
                }
            }
            else
            {
                framesNotMoved = 0;
            }

            previousPos = transform.position;
        }
    }

    void RestartCoroutine(UnityEngine.SceneManagement.Scene newScene, UnityEngine.SceneManagement.LoadSceneMode mode)
    {
        // Stopping first keeps two send loops from running at once.
        StopAllCoroutines();
        StartCoroutine(ClientRequestServerUpdate());
    }

    IEnumerator ClientRequestServerUpdate()
    {
        while (isLocalPlayer)
        {
            // Example: after 60 frames standing still nothing is sent, until the position changes
            // and Update resets the counter to 0.
            if (framesNotMoved < 60)
            {
                CmdRequestPlayerTransformUpdate(transform.position, transform.rotation, rb.velocity, rb.angularVelocity);
            }
            
            yield return new WaitForSeconds(sendRate);
        }
    }

    [Command]
    public void CmdRequestPlayerTransformUpdate(Vector3 pos, Quaternion rotation, Vector2 vel, float angularVel)
    {
        // Runs on the server and rebroadcasts the values unchanged to every client, including the
        // sender.
        RpcUpdatePlayerTransform(pos, rotation, vel, angularVel);
    }

    [ClientRpc]
    public void RpcUpdatePlayerTransform(Vector3 pos, Quaternion rotation, Vector2 vel, float angularVel)
    {
        // The owner ignores its own echo but still resets its clock.
        if (!isLocalPlayer)
        {
            UpdateTransformLocal(pos, rotation, vel, angularVel, timeSinceLastUpdate);
        }
        timeSinceLastUpdate = 0.0f;
    }

    void UpdateTransformLocal(Vector3 pos, Quaternion rotation, Vector2 vel, float angularVel, float timeBetweenUpdates)
    {
        // Extrapolates only when the gap since the previous update is under 2 seconds; otherwise
        // the raw position is used. Example: pos (2, 3), vel (4, 0) and 0.05 s give (2.2, 3, 0); z
        // is forced to 0.
        Vector3 predictedPos = pos;
        if (rb != null && timeSinceLastUpdate < 2f)
        {
            float newXPos = pos.x + (vel.x * timeBetweenUpdates);
            float newYPos = pos.y + (vel.y * timeBetweenUpdates);
            predictedPos = new Vector3(newXPos, newYPos, 0f);
        }

        // Squared distances avoid a square root: with snapDistance 1 the threshold is 1, so an
        // error of 1.5 units (squared 2.25) snaps.
        float distTopredictedPos = Vector3.SqrMagnitude(predictedPos - transform.position);
        float snapDistanceSquared = snapDistance * snapDistance;

        if (distTopredictedPos > snapDistanceSquared)
        {
            transform.position = predictedPos;
        }
        else
        {
            // The blend factor equals lerpAmount at 60 frames per second: with 0.5 and a 1/60 s
            // frame the copy moves halfway to the target.
            transform.position = Vector3.Lerp(transform.position, predictedPos, lerpAmount * Time.deltaTime * 60f);
        }
        transform.rotation = rotation;

        if (rb != null)
        {
            rb.velocity = vel;
            rb.angularVelocity = angularVel;
            // Stored so FixedUpdate can keep enforcing them until the next update or the timeout.
            syncVel = rb.velocity;
            syncAngularVel = rb.angularVelocity;
        }
    }

    void FixedUpdate()
    {
        if (!isLocalPlayer && timeSinceLastUpdate < timeoutTime && rb != null)
        {
            rb.velocity = syncVel;
            rb.angularVelocity = syncAngularVel;
        }
    }
}
