/*
 * Synchronizes position, rotation and optionally Rigidbody2D velocities from the server to clients
 * on network channel 4. Once DetermineIfServer sees the server role, the server runs
 * ServerUpdatePosition, sending one of three RPCs every sendRate seconds while the object has
 * moved recently. Each client RPC passes the gap since the previous one to UpdateTransformLocal.
 * That method extrapolates, snaps or lerps the position and stores the velocities that FixedUpdate
 * keeps reapplying. After sendTimeout seconds without an RPC, clients zero the rigidbody instead.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

[NetworkSettings(channel = 4, sendInterval = 0.05f)]

public partial class Channel4NetworkTransform : NetworkBehaviour
{
    [Header("Adjustable settings")]
    public float snapDistance = 1f;
    [Range(0.05f, 5f)]
    public float sendRate = 0.1f;
    [Range(1f, 10f)]
    public float sendTimeout = 5f;

    [Header("Properties to watch for debugging")]
    [SerializeField]
    float timeSinceLastUpdate = 0;
    public Rigidbody2D rigidBody;
    /// <summary>
    /// Server-side count of consecutive frames without movement, capped at 100; sending pauses at
    /// 60.
    /// </summary>
    int framesInSamePos = 0;
    [SerializeField]
    float syncAngularVel = 0 ;
    [SerializeField]
    Vector2 syncVel;
    Vector3 previousPos;

    //True if this object needs to have its physics settings lerped, even when it's not being updated by a RPC
    //Useful for reducing jarring changes in complex movements such as a leaping slime
    public bool lerpPhysicsSettings = false;
    public bool updateAngularVelocity = false;
    public bool ignoreRigidbody = false;

    /// <summary>
    /// Fraction of the remaining distance covered per RPC when not snapping.
    /// </summary>
    float lerpValue = .1f;

    void Start()
    {
        rigidBody = GetComponent<Rigidbody2D>();
        //Invoke won't always run the first time so manually have it loop until the server/host has been identified
        DetermineIfServer();
        previousPos = this.transform.position;
    }

    /// <summary>
    /// Polls every 0.1 s until the object has a network role; a pure client then stops polling and
    /// starts nothing.
    /// </summary>
    private void DetermineIfServer()
    {
        if (!isServer && !isClient)
        {
            Invoke("DetermineIfServer", .1f);
        }
        else if (isServer)
        {
            StartCoroutine(ServerUpdatePosition());
        }
    }

    private void OnDisable()
    {
        // Stops the server send loop and any pending DetermineIfServer poll.
        StopAllCoroutines();
        CancelInvoke();
    }

    private void Update()
    {
        timeSinceLastUpdate += Time.deltaTime;

        if (isServer)
        {
            if(previousPos != transform.position)
            {
                framesInSamePos = 0;
            }
            else
            {
                framesInSamePos += 1;
                // The cap keeps the counter from growing without bound; any movement resets it to
                // 0.
                if(framesInSamePos > 100)
                {
                    framesInSamePos = 100;
                }
            }
        }
        else if(rigidBody != null && !ignoreRigidbody && timeSinceLastUpdate > sendTimeout)
        {
            // After sendTimeout seconds with no RPC the body is stopped, and FixedUpdate stops
            // reapplying the synced velocities at the same point.
            rigidBody.velocity = Vector2.zero;
            rigidBody.angularVelocity = 0;
        }
        
        previousPos = this.transform.position;
    }
    
    IEnumerator ServerUpdatePosition()
    {
        while (isServer)
        {
            // After 60 still frames nothing is sent; moving again resets the count, and sending
            // resumes on the next tick.
            if (framesInSamePos < 60)
            {
                if (rigidBody != null && !ignoreRigidbody)
                {
                    if (updateAngularVelocity)
                    {
                        RpcUpdateTransformAngular(this.transform.position, this.transform.rotation, rigidBody.velocity, rigidBody.angularVelocity);
                    }
                    else
                    {
                        RpcUpdateTransformNoAngular(this.transform.position, this.transform.rotation, rigidBody.velocity);
                    }
                }
                else
                {
                    // Sends zero velocity, which a client with an active rigidbody applies as its
                    // velocity.
                    RpcUpdateTransformNoPhysics(this.transform.position, this.transform.rotation);
                }
            }
            yield return new WaitForSeconds(sendRate);
        }
    }

    [ClientRpc]
    public void RpcUpdateTransformNoPhysics(Vector3 pos, Quaternion rotation)
    {
        UpdateTransformLocal(pos, rotation, Vector2.zero, 0, timeSinceLastUpdate);
        timeSinceLastUpdate = 0;
    }

    [ClientRpc]
    public void RpcUpdateTransformNoAngular(Vector3 pos, Quaternion rotation, Vector2 velocity)
    {
        UpdateTransformLocal(pos, rotation, velocity, 0, timeSinceLastUpdate);
        timeSinceLastUpdate = 0;
    }

    [ClientRpc]
    public void RpcUpdateTransformAngular(Vector3 pos, Quaternion rotation, Vector2 velocity, float angularVel)
    {
        UpdateTransformLocal(pos, rotation, velocity, angularVel, timeSinceLastUpdate);
        timeSinceLastUpdate = 0;
    }

    private void UpdateTransformLocal(Vector3 pos, Quaternion rotation, Vector2 velocity, float angularVel, float timeSinceUpdate)
    {
        if (!isServer)
        { //If I'm a Host I should not execute RPCs against myself.
            Vector3 targetPos = pos;
            if (rigidBody != null && !ignoreRigidbody)
            {
                // The field still holds the gap since the previous RPC, the same value as
                // timeSinceUpdate, because the caller resets it only afterward. Gaps of 2 s or
                // more skip extrapolation and apply the velocities directly.
                if (timeSinceLastUpdate < 2)
                {
                    // Mathf.Sign returns 1 for zero, so a stationary axis counts as positive.
                    float signX = Mathf.Sign(rigidBody.velocity.x);
                    float signY = Mathf.Sign(rigidBody.velocity.y);

                    float targetX = pos.x;
                    float targetY = pos.y;

                    //If we're updating in the same direction as we were heading before, continue with our extrapolation of movement
                    if (signX == Mathf.Sign(velocity.x))
                    {
                        // Example: pos.x 10, velocity.x 4 and a 0.25 s gap give a target of 11. If
                        // the local and received directions differ, the raw position is the
                        // target.
                        targetX += (velocity.x * timeSinceUpdate);
                    }
                    if (signY == Mathf.Sign(velocity.y))
                    {
                        targetY += (velocity.y * timeSinceUpdate);
                    }
                    // Z is forced to 0 on the extrapolated target.
                    targetPos = new Vector3(targetX, targetY, 0);

                    rigidBody.velocity = velocity;
                    float tempAngularVel = angularVel;
                    if (lerpPhysicsSettings)
                    {
                        // The factor is lerpValue scaled by frame time, which is 0.1 at 60 fps
                        // (0.1 × 1/60 × 60). It only takes effect when updateAngularVelocity is
                        // set.
                        tempAngularVel = Mathf.Lerp(rigidBody.angularVelocity, angularVel, lerpValue * Time.deltaTime * 60);
                    }
                    if (updateAngularVelocity)
                    {
                        rigidBody.angularVelocity = tempAngularVel;
                    }
                }
                else
                {
                    rigidBody.velocity = velocity;
                    if (updateAngularVelocity)
                    {
                        rigidBody.angularVelocity = angularVel;
                    }
                }
                // Stored so FixedUpdate keeps reapplying these velocities until the next RPC or
                // the timeout.
                syncVel = rigidBody.velocity;
                syncAngularVel = rigidBody.angularVelocity;
            }

            //Set the position
            float distanceBetweenObjs = Vector3.SqrMagnitude(targetPos - transform.position);
            //If I'm too far, then set at position directly. This prevents too much slide.
            bool isBigMove = distanceBetweenObjs > snapDistance * snapDistance;
            // Comparing squared values avoids a square root: with snapDistance 1, a target 1.5
            // away gives 2.25 > 1 and snaps.
            if (isBigMove)
            {
                // Snapping uses the received position, not the extrapolated target.
                transform.position = pos;
            }
            else
            {
                // Covers 10% of the gap per RPC, not per frame.
                transform.position = Vector3.Lerp(transform.position, targetPos, lerpValue);
            }
            //Don't need to lerp rotation since it isn't nearly as noticeable a change
            transform.rotation = rotation;
        }
    }

    private void FixedUpdate()
    {
        if(!isServer && rigidBody != null && !ignoreRigidbody && timeSinceLastUpdate < sendTimeout)
        {
            rigidBody.velocity = syncVel;
            rigidBody.angularVelocity = syncAngularVel;
        }
    }
}
