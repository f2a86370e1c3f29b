/*
 * Runs a server-side dimension instance for one victim. When the server starts it, one coroutine
 * spawns a networked object at each DimensionRigger child, and another polls the victim until they
 * die or leave. On a death an exit portal is placed at the victim's skeleton, and five seconds
 * after either outcome the dimension destroys itself over the network, so OnDestroy then requests
 * removal of every object it spawned. Separately, Update on every peer swaps the music for the
 * dimension ambience while the interior camera is at or above y 165.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class ShamblerDimension : NetworkBehaviour 
{
    /// <summary>
    /// Set only by the polling coroutine; either flag ends its loop.
    /// </summary>
    bool victimDied;
    bool victimEscaped;

    [Header("Properties to watch for debugging")]
    [SerializeField]
    DimensionRigger[] foundRiggers;

    [SerializeField]
    bool isServerOrig; //Inspector value to test for whether we were ever set as server or not.

    private MusicManagerBehavior musicSource;

    public AudioSource dimensionAmbience;

    public GameObject exitPortalPrefab;
    public GameObject victim;
    private GameObject skelForVictim;
    /// <summary>
    /// Filled by SpawnDimensionObjects and read by DestroyAllDimensionObjects, so cleanup covers
    /// just what this instance created.
    /// </summary>
    private List<GameObject> spawnedObjs = new List<GameObject>();

    /// <summary>
    /// Starts true so the restore branch in Update does nothing until the camera has been inside
    /// once; after that it makes the restore run once per exit instead of every frame.
    /// </summary>
    private bool resetAudioBackToNormal = true;

    public override void OnStartServer()
    {
        base.OnStartServer();

        isServerOrig = true;

        // Only OnStartServer starts these coroutines, so the spawning and victim checks happen on
        // the server alone.
        StartCoroutine(CheckForDeadVictimDeadOrNull());

        StartCoroutine(SpawnDimensionObjects());
    }

    private void OnDestroy()
    {
        // Only the server instance spawned anything, so other peers skip the cleanup.
        if (isServerOrig)
        {
            DestroyAllDimensionObjects();
        }
    }

    IEnumerator CheckForDeadVictimDeadOrNull()
    {
        // Grace period before the first check; after it the victim is checked once per second.
        yield return new WaitForSeconds(18f);

        while (!victimDied && !victimEscaped)
        {
            // A victim object that no longer exists counts as an escape, not a death.
            if (victim == null)
            {
                victimEscaped = true;
            }
            else
            {
                skelForVictim = SkeletonForVictim();
                if (skelForVictim != null)
                {
                    victimDied = true;
                }

                // The height check still runs after a death is found, so a victim with a skeleton
                // who is at y 150 sets both flags in the same pass.
                Vector3 positionCheck = victim.transform.position;

                if (positionCheck.y < 165f)
                {
                    victimEscaped = true;
                }
            }

            yield return new WaitForSeconds(1f);
        }

        if (victimDied || victimEscaped)
        {
            //Only the server collector should end us, sequence a teleport after the Skeleton element spawns. 
            if (skelForVictim != null)
            {
                // Only a death leaves a skeleton, so an escape goes straight to the five second
                // wait without a portal.
                GameObject skVictimBack = Instantiate(exitPortalPrefab, skelForVictim.transform.position, Quaternion.identity);

                ShamblerPortalBehavior sPB = skVictimBack.GetComponent<ShamblerPortalBehavior>();

                // Setting the type right after Instantiate works because the portal reads it in
                // Start, which runs later.
                sPB.myTeleportType = ShamblerPortalBehavior.TeleportType.TO_SUB;
            }

            yield return new WaitForSeconds(5f);

            NetworkServer.Destroy(gameObject);
        }
    }

    private GameObject SkeletonForVictim()
    {
        // The first skeleton in the shared list whose myPlayer is the victim is returned; null
        // means no death has been recorded yet.
        foreach (SkeletonBehavior sB in NetworkManagerBehavior.deadBodies)
        {
            if (sB.myPlayer == victim)
            {
                return sB.gameObject;
            }
        }

        return null;
    }

    IEnumerator SpawnDimensionObjects()
    {
        yield return null; //Let everything spawn

        foundRiggers = GetComponentsInChildren<DimensionRigger>(); //Get all spawn points that have DimensionRigger script attached

        if(foundRiggers != null && foundRiggers.Length > 0) //If we have any 
        {
            foreach(DimensionRigger dR in foundRiggers)
            {
                if(dR.myPrefab != null) //Make sure there's a real thing to spawn (from inspector/script reference)
                {
                    // Spawned with identity rotation, so a rigger's own rotation is ignored.
                    GameObject spawnedObj = Instantiate(dR.myPrefab, dR.transform.position, Quaternion.identity); //Spawn

                    // The same local player networking object is later asked to destroy these in
                    // DestroyAllDimensionObjects.
                    NetworkManagerBehavior.myPlayerNetworking.CmdSERVERONLYSpawnInstantiatedObject(spawnedObj);
                    spawnedObjs.Add(spawnedObj); //Remember them for later
                }
            }
        }
    }

    private void DestroyAllDimensionObjects()
    {
        if(spawnedObjs.Count > 0)
        {
            foreach(GameObject obj in spawnedObjs)
            {
                // Entries already destroyed elsewhere compare equal to null under Unity's
                // overloaded check and are skipped.
                if(obj != null)
                {
                    NetworkManagerBehavior.myPlayerNetworking.CmdRequestDestroyObject(obj);
                }
            }
        }
    }

    /// <summary>
    /// Runs on every peer and reacts only to that peer's interior camera, so each client handles
    /// its own audio.
    /// </summary>
    private void Update()
    {
        //Play some dimension ambience that we house in this script while the camera is in the dimension. 
        if (GameControllerBehavior.interiorCameraFollower != null)
        {
            if (GameControllerBehavior.interiorCameraFollower.transform.position.y >= 165f)
            {
                resetAudioBackToNormal = false;

                // On the first frame inside, the music manager is only looked up; muting and the
                // ambience start on the next frame.
                if (musicSource != null) {
                    musicSource.musicPlayer.volume = 0;

                    if (dimensionAmbience.isPlaying == false) {
                        dimensionAmbience.Play();
                        dimensionAmbience.volume = 1;
                    }
                    else {
                        // Forcing volume to 1 also undoes the zero left by an earlier exit when
                        // the source kept playing.
                        dimensionAmbience.volume = 1;
                    }
                }
                else {
                    musicSource = FindObjectOfType<MusicManagerBehavior>();
                }
            }
            else
            {
                // Leaving mutes the ambience instead of stopping it and brings the music back to
                // full volume.
                if (resetAudioBackToNormal == false)
                {
                    resetAudioBackToNormal = true;
                    dimensionAmbience.volume = 0;

                    if (musicSource != null)
                    {
                        musicSource.musicPlayer.volume = musicSource.musicPlayer.volume = 1;
                    }
                }
            }
        }
    }

    IEnumerator PlayAmbienceOnDimensionEnter()
    { 
        GameObject camFollower = GameControllerBehavior.interiorCameraFollower.gameObject;

        while (GameControllerBehavior.interiorCameraFollower == null)
        {
            yield return null;
        }

        //Wait for player/cam to arrive, to reduce wasted cycles...
        while (GameControllerBehavior.interiorCameraFollower.transform.position.y < 165f)
        {
            yield return null;
        }

        dimensionAmbience.Play();

        AudioSource musicPlayer = FindObjectOfType<MusicManagerBehavior>().musicPlayer;
        musicPlayer.volume = 0;
        yield return new WaitForSeconds(.5f);

        do
        {
            musicPlayer.volume = 0;
            yield return new WaitForSeconds(.5f);
        }
        while (GameControllerBehavior.interiorCameraFollower.transform.position.y >= 165f);
    }
}
