/*
 * Animates a portal and, for the TO_SUB type, sends whatever enters it back to a
 * TimeTravelerSpawnPoint. Each portal grows from a scale of 0.1 toward 1; a NONE portal also loses
 * its collider and, after three seconds, shrinks and destroys itself. Touching a TO_SUB portal
 * with a crew member or a root tagged Skeleton moves that object to the first spawn point found,
 * leaves a NONE portal there as the arrival effect, and moves the interior camera when the moved
 * object is, or is the skeleton of, the local player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class ShamblerPortalBehavior : MonoBehaviour
{
    public enum TeleportType { NONE, TO_SUB };
    public TeleportType myTeleportType;

    bool reachedFullSize;
    public float scaleSpeed = 2;
    public GameObject shamblerPortalPrefab;

    private void Start()
    {
        // The type is read in Start rather than at Instantiate, so callers set it on the returned
        // component before this runs.
        if (myTeleportType == TeleportType.NONE)
        {
            //A final teleport, so there shouldn't be any touching after this. 
            Collider2D myCol = GetComponent<Collider2D>();
            if (myCol != null)
            {
                Destroy(myCol);
            }

            StartCoroutine(ShrinkThenDelete());
        }

        // Runs for both types; on a NONE portal it overlaps ShrinkThenDelete, which waits three
        // seconds before pulling the scale down.
        StartCoroutine(GrowToFullSize());
    }

    //We're a fresh portal being spawned back into our home dimension, so teleport scale up nicely:
    IEnumerator GrowToFullSize()
    {
        transform.localScale = new Vector2(.1f, .1f);

        while (transform.localScale.x < .95f)
        {
            // Each frame closes a fraction of the remaining gap: with scaleSpeed 2 and a 0.02 s
            // frame, t is 0.04, so 0.1 becomes 0.1 + 0.9 × 0.04 = 0.136; the loop stops at 0.95
            // since the curve only approaches 1.
            float resultingScale = Mathf.Lerp(transform.localScale.x, 1, Time.deltaTime * scaleSpeed);

            transform.localScale = new Vector2(resultingScale, resultingScale);

            yield return null;
        }
    }

    //We're a portal ppened within the interior only, scale shrink after sucking someone out of the sub. 
    IEnumerator ShrinkThenDelete()
    {
        yield return new WaitForSeconds(3f);

        // Same easing toward 0, ending once the scale is at or below 0.05.
        while (transform.localScale.x > .05f)
        {
            float resultingScale = Mathf.Lerp(transform.localScale.x, 0, Time.deltaTime * scaleSpeed);

             transform.localScale = new Vector2(resultingScale, resultingScale);

            yield return null;
        }

        Destroy(gameObject);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (myTeleportType == TeleportType.TO_SUB)
        {
            // Both checks use the root object, so a collider on any child counts for the whole
            // character.
            bool crewmemberBuriedInHimself = collision.transform.root.gameObject.GetComponent<CrewMember>() != null;
            bool skelBuriedAlive = collision.transform.root.gameObject.tag == "Skeleton";

            if (crewmemberBuriedInHimself || skelBuriedAlive)
            {
                TeleportBackToSub(collision.transform.root.gameObject);
            }
        }
    }

    void TeleportBackToSub(GameObject whoToTeleport)
    {
        TimeTravelerSpawnPoint[] foundSpawnPoints = FindObjectsOfType<TimeTravelerSpawnPoint>();

        // Uses the first element of the array FindObjectsOfType returns.
        Vector2 spawnHere = foundSpawnPoints[0].transform.position;

        //Make a new portal to spawn them back
        GameObject newShamblerPortal = Instantiate(shamblerPortalPrefab, spawnHere, Quaternion.identity);
        ShamblerPortalBehavior sPB = newShamblerPortal.GetComponent<ShamblerPortalBehavior>();
        // The arrival portal is NONE, so it has no collider to trigger another teleport and
        // removes itself.
        sPB.myTeleportType = TeleportType.NONE;

        whoToTeleport.transform.position = spawnHere;

        bool flipCameraIfOurVictim = false;

        if (whoToTeleport == NetworkManagerBehavior.myLocalPlayer)
        {
            flipCameraIfOurVictim = true;
        }

        SkeletonBehavior skOrNull = whoToTeleport.GetComponent<SkeletonBehavior>();

        if (skOrNull != null && skOrNull.myPlayer == NetworkManagerBehavior.myLocalPlayer)
        {
            flipCameraIfOurVictim = true;
        }

        if (flipCameraIfOurVictim)
        {
            // Keeps the camera's own z so only its x and y snap to the teleported object.
            GameControllerBehavior.interiorCameraFollower.transform.position = new Vector3(whoToTeleport.transform.position.x, whoToTeleport.transform.position.y, GameControllerBehavior.interiorCameraFollower.transform.position.z);
        }
    }
}
