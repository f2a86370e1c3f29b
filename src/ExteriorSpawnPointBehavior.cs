/*
 * On the host only, keeps this spawn point in the AI manager's ExteriorSpawnPoints list only while
 * it is usable. A usable point lies outside a rectangle around the exterior camera, is no more
 * than 300 units above or below the submarine, and is not above it. Update refreshes the rectangle
 * and the submarine's height each frame. A coroutine started in Start re-tests the rule every
 * 0.02–0.1 s and removes or re-adds the point. A boss fight ends that loop and removes the point,
 * and an early game end destroys the object.
 */
using UnityEngine;
using System.Collections;

public class ExteriorSpawnPointBehavior : MonoBehaviour
{
    public float leftBound;
    public float rightBound;
    public float topBound;
    public float bottomBound;
    public float subY;

    private bool bossChunkGenerated;

    //if this controlling instance is on the single host
    private bool isServerOrig;


    void Start()
    {
        isServerOrig = NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer;

        if (isServerOrig)
        {
            StartCoroutine(CheckForOutOfBounds());
            ExteriorLevelGeneratorBehavior.OnStartedBossFight += DisableThisSpawnPoint;
            NetworkManagerBehavior.OnGameEndEarly += DestroySelf;
        }
    }

    void OnEnable()
    {
        // OnEnable runs before Start, so the host check is repeated here. Without it, isServerOrig
        // would still be false on the first enable and the point would not be added.
        isServerOrig = NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer;
        if (isServerOrig)
        {
            AddToSpawnPointList();
        }
    }

    void OnDestroy()
    {
        if (isServerOrig)
        {
            RemoveFromSpawnPointList();
        }
    }

    void OnDisable()
    {
        if (isServerOrig)
        {
            RemoveFromSpawnPointList();
            ExteriorLevelGeneratorBehavior.OnStartedBossFight -= DisableThisSpawnPoint;
            NetworkManagerBehavior.OnGameEndEarly -= DestroySelf;
        }
    }

    void DisableThisSpawnPoint()
    {
        bossChunkGenerated = true;
        RemoveFromSpawnPointList();
    }

    void Update()
    {
        if (isServerOrig && GameControllerBehavior.submarine != null)
        {
            // hCameraSize is the full visible width (2 × orthographicSize × aspect) and is added
            // on each side, so the rectangle is twice the visible area. For example, size 10 at
            // 16:9 gives hCameraSize ≈ 35.6, so the bounds sit at camera x ∓ 35.6 while the screen
            // edges sit at ∓17.8.
            float hCameraSize = (ExteriorCameraVariables.extCamera.orthographicSize * 2.0f) * ((float)Screen.width / Screen.height);
            float vCameraSize = ExteriorCameraVariables.extCamera.orthographicSize * 2.0f;
            leftBound = ExteriorCameraVariables.extCamera.transform.position.x - hCameraSize;
            rightBound = ExteriorCameraVariables.extCamera.transform.position.x + hCameraSize;
            topBound = ExteriorCameraVariables.extCamera.transform.position.y + vCameraSize;
            bottomBound = ExteriorCameraVariables.extCamera.transform.position.y - vCameraSize;
            subY = GameControllerBehavior.submarine.transform.position.y;
        }
    }

    IEnumerator CheckForOutOfBounds()
    {
        // DisableThisSpawnPoint sets bossChunkGenerated, which ends this loop. After that the
        // point is never re-added.
        while (!bossChunkGenerated)
        {
            if (CheckIfShouldBeRemoved())
            {
                RemoveFromSpawnPointList();
            }
            else //basically to prevent any bugs that might remove the spawn point and not be able to add it back
            {
                AddToSpawnPointList();
            }
            yield return new WaitForSeconds(Random.Range(0.02f, 0.1f));
        }
    }

    void RemoveFromSpawnPointList()
    {
        if (GameControllerBehavior.AIDM != null)
        {
            GameControllerBehavior.AIDM.ExteriorSpawnPoints.Remove(this);
        }
    }

    void AddToSpawnPointList()
    {
        // The Contains check prevents duplicates, because the coroutine tries to re-add the point
        // on every tick.
        if (GameControllerBehavior.AIDM != null && !GameControllerBehavior.AIDM.ExteriorSpawnPoints.Contains(this))
        {
            GameControllerBehavior.AIDM.ExteriorSpawnPoints.Add(this);
        }
    }

    /// <summary>
    /// Returns true when the point is strictly inside the camera rectangle. A point within the
    /// vertical band but outside it horizontally returns false at once and skips the submarine
    /// tests. Otherwise, with the submarine at y = -100, a point at y = -450 is removed (distance
    /// 350 &gt; 300), and so is any point above -100.
    /// </summary>
    bool CheckIfShouldBeRemoved()
    {
        if (transform.position.y < topBound)
        {
            if (transform.position.y > bottomBound)
            {
                if (transform.position.x > leftBound)
                {
                    if (transform.position.x < rightBound)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        if (Mathf.Abs(transform.position.y - subY) > 300)
        {
            return true;
        }

        //also delete spawn point if it is above the sub
        if (transform.position.y > subY)
        {
            return true;
        }
        return false;
    }

    void DestroySelf()
    {
        Destroy(gameObject);
    }
}
