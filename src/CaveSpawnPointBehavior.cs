/*
 * Picks a cave type for this spawn point, waits a few frames, checks for a cave entrance nearby,
 * then asks the game controller to spawn a cave. FixedUpdate collects nearby colliders into
 * potentialCaves, Update (on the server) scans them for a "CaveEntrance" tag, and LateUpdate
 * counts framesBeforeMakingCave down before making a single spawn attempt. The countdown gates the
 * other two: scanning happens only while it is above 2, and the attempt only once it reaches 1.
 * ReceiveChunkScale must be called before the countdown can finish, and its scales feed
 * zRotationValue.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class CaveSpawnPointBehavior : MonoBehaviour
{
    #region Set by Components
    /// <summary>
    /// Latest overlap result from FixedUpdate; it stays null until the first physics step, which
    /// makes Update skip its scan.
    /// </summary>
    private Collider2D[] potentialCaves;
    /// <summary>
    /// Set before the spawn conditions are checked, so the attempt happens once even when a
    /// condition fails.
    /// </summary>
    public bool hasAttemptedToSpawnCave;
    private bool hasSearchedForPreExistingCave = false;
    private bool hasIteratedForPreExistingCave = false;
    private bool foundAnotherCave = false;
    /// <summary>
    /// Entrance found by the scan; a non-null value blocks spawning.
    /// </summary>
    private GameObject previousCaveFound;
    #endregion

    #region assignedInEditor
    public SpriteRenderer tempSprite;
    public CaveSpawnPointBehavior otherCaveSpawnPointOnThisChunk;

    public bool receivedParentScale;
    /// <summary>
    /// Countdown ticked by LateUpdate, which stalls while no chunk scale has arrived. With the
    /// scale received it goes 5, 4, 3, 2, 1: scans run at 5 to 3, and the spawn attempt happens at
    /// 1.
    /// </summary>
    private int framesBeforeMakingCave = 5;
    #endregion

    #region Cave Type
    public CaveBehavior.CaveType myCaveType = CaveBehavior.CaveType.UNASSIGNED;
    #endregion

    #region Rotation and Scaling Values
    //Necessary for fixing rotation, since the caves scale in weird ways depending on the transferred scale from the LevelGenerator
    private float chunkXScale = 1;
    private float chunkYScale = 1;

    /// <summary>
    /// Z angle passed to SpawnCave, mirrored when the chunk is flipped on Y. Example: an angle of
    /// 30 with only Y negative gives 360 - 30 = 330. With both scales negative it gives 180 - 30 =
    /// 150, then 360 - 150 = 210. A positive Y scale returns the angle unchanged whatever X is.
    /// </summary>
    public float zRotationValue
    {
        get
        {
            float rotationRight = this.transform.eulerAngles.z;
            float toReturnValue = rotationRight;
            if (chunkYScale < 0)
            {
                if (chunkXScale < 0)
                {
                    toReturnValue = 180 - toReturnValue;
                    if (toReturnValue < 0)
                    {
                        toReturnValue += 360;
                    }
                }
                toReturnValue = 360 - toReturnValue; //Rotation over 360 becomes a negative rotation value

                // Only negatives wrap, so an input of 0 with Y negative returns 360.
                if (toReturnValue < 0)
                {
                    toReturnValue += 360;
                }
            }
            return toReturnValue;
        }
    }
    #endregion

    void Start()
    {
        if (tempSprite != null)
        {
            Destroy(tempSprite);
        }
        if (otherCaveSpawnPointOnThisChunk != null) {
            List<CaveBehavior.CaveType> potentialCaveTypes = new List<CaveBehavior.CaveType>();
            potentialCaveTypes.Add(CaveBehavior.CaveType.CAVE);
            potentialCaveTypes.Add(CaveBehavior.CaveType.BOSS);
            potentialCaveTypes.Add(CaveBehavior.CaveType.CRABSHACK);
            // Removing the partner's type keeps the two points on a chunk different. If that type
            // isn't in the list, such as the UNASSIGNED default, all three stay possible.
            potentialCaveTypes.Remove(otherCaveSpawnPointOnThisChunk.myCaveType);

            int randChoice = UnityEngine.Random.Range(0, potentialCaveTypes.Count);
            myCaveType = potentialCaveTypes[randChoice];
        } else {
            myCaveType = CaveBehavior.CaveType.CAVE;
        }
    }

    public void ReceiveChunkScale(float chunkX, float chunkY)
    {
        receivedParentScale = true;

        chunkXScale = chunkX;
        chunkYScale = chunkY;
    }

    private void LateUpdate()
    {
        if (framesBeforeMakingCave > 1)
        {
            framesBeforeMakingCave--;
            // Undo the decrement so the countdown holds until ReceiveChunkScale has run.
            if (!receivedParentScale)
            {
                framesBeforeMakingCave++;
            }
        }
        else if (!hasAttemptedToSpawnCave && hasIteratedForPreExistingCave)
        {
            hasAttemptedToSpawnCave = true;
            // Spawning needs the AI manager present, the current exterior level listed in
            // caveLevels, a received scale, no entrance found nearby, and this instance to be the
            // server.
            if (GameControllerBehavior.AIDM != null && GameControllerBehavior.AIDM.caveLevels.Contains(GameControllerBehavior.exteriorLevelGenerator.arrayPosition) && receivedParentScale
                && previousCaveFound == null && NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer)
            {
                GameControllerBehavior.AIDM.SpawnCave(this.transform.position, zRotationValue, myCaveType);
                Debug.Log("Spawned cave at coordinates: " + this.transform.position + ". Current water type: " + GameControllerBehavior.AIDM.currentWaterType);
                GameControllerBehavior.AIDM.ResetNeedForCaveSpawn();
            }
        }
    }

    private void Update()
    {
        if (NetworkManagerBehavior.myPlayerNetworking.isServer && framesBeforeMakingCave > 2 && !foundAnotherCave && potentialCaves != null)
        {
            foreach (Collider2D potentialCave in potentialCaves)
            {
                if (potentialCave != null && potentialCave.gameObject.tag == "CaveEntrance")
                {
                    previousCaveFound = potentialCave.gameObject;

                    foundAnotherCave = true;
                    break; //Here to avoid iterating through an array further after finding an active cave
                }
            }
            // Marked after every scan, found or not. On a client this never runs, so
            // hasIteratedForPreExistingCave stays false and LateUpdate never attempts a spawn.
            hasIteratedForPreExistingCave = true;
        }
    }

    private void FixedUpdate()
    {
        if (framesBeforeMakingCave > 2)
        {
            // Unfiltered search within radius 30; Update keeps only colliders tagged
            // "CaveEntrance".
            potentialCaves = Physics2D.OverlapCircleAll(this.transform.position, 30);
            hasSearchedForPreExistingCave = true;
        }
    }
}
