/*
 * Spawns one cave chunk prefab at this object's position from pools set in the inspector, and can
 * later swap it for a down-leading or up-leading chunk. Each spawner registers with the
 * CaveGenerationAdvisorBehavior in Start. The advisor then calls MakeMyChunk on every registered
 * spawner, and calls CreateDownChunk and CreateUpChunk on the pair it picks. All three methods
 * share the advisor's static seed and Random: each call adds 12345 to the seed and reseeds, so a
 * pick depends only on the starting seed and the order of calls. Every spawned chunk is kept in
 * the advisor's static spawnedChunks list.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;

public partial class CaveChunkSpawner : MonoBehaviour
{
    public int randomChunk, randomCChunk, randomOChunk, randomDownChunk, randomUpChunk;
    private int randomLayerOneSpawn;
    public static bool open = true;
    private CaveGenerationAdvisorBehavior AdvisorScript;
    private BoxCollider2D myCollider;
    public static bool claustraphobic;
    public bool chunkMade;
    public GameObject[] myChunks, myCChunks, myOChunks, myDownChunks, myUpChunks;
    public GameObject myChunk;
    private GameObject chosenChunk, chosenDownChunk, chosenUpChunk;
    private GameObject chosenLayerOneSpawn, chosenLayerTwoSpawn;
    private GameObject[] layerOneSpawns, layerTwoSpawns;
    private GameObject CaveGenerationAdvisor;

    private void Start()
    {
        layerOneSpawns = GameObject.FindGameObjectsWithTag("CaveChunkSpawnLayer1");
        layerTwoSpawns = GameObject.FindGameObjectsWithTag("CaveChunkSpawnLayer2");
        CaveGenerationAdvisor = GameObject.Find("CaveGenerationAdvisor");
        AdvisorScript = CaveGenerationAdvisor.GetComponent<CaveGenerationAdvisorBehavior>();
        // Registering lets the advisor's GenerateCave reach this spawner; on the server, the
        // advisor's Awake creates this list before any Start runs in the same scene load.
        AdvisorScript.chunkSpawners.Add(this);
        // These statics are shared by every spawner, so all of them read the same layout flags
        // from the advisor.
        claustraphobic = AdvisorScript.claustraphobic;
        open = AdvisorScript.open;
        chunkMade = true;
    }

    public void MakeMyChunk()
    {
        // This overwrites myChunks for good. The open check comes second, so when both flags are
        // set and both pools are filled, the open pool wins; an empty pool leaves the default one
        // in place.
        if (claustraphobic && myCChunks.Length > 0)
        {
            myChunks = myCChunks;
        }

        if (open && myOChunks.Length > 0)
        {
            myChunks = myOChunks;
        }
        
            // Example: from seed 100, the first spawner reseeds with 12445 and the second with
            // 24790, so visiting the spawners in the same order gives the same chunks.
            CaveGenerationAdvisorBehavior.seed += 12345; //to keep layer 1 and 2 spawns synced
        CaveGenerationAdvisorBehavior.random = new Random(CaveGenerationAdvisorBehavior.seed);
        // The upper bound is exclusive, so the index runs from 0 to Length - 1; an empty pool
        // gives 0, and the array access then throws.
        randomChunk = CaveGenerationAdvisorBehavior.random.Next(0, myChunks.Length);


        chosenChunk = myChunks[randomChunk]; //chunk that was picked for this spawn point
        myChunk = Instantiate(chosenChunk, transform.position,
            Quaternion.identity); //this spawns the chunk in the correct location
        CaveGenerationAdvisorBehavior.spawnedChunks.Add(myChunk);
        myChunk.transform.parent = GameControllerBehavior.caveScene.instantiatedCaveScene.transform;
        chosenLayerOneSpawn = AdvisorScript.chosenLayerOneSpawn;

        chosenLayerTwoSpawn = AdvisorScript.chosenLayerTwoSpawn;
        
        
        // The chunk keeps the exact seed that chose it.
        myChunk.GetComponent<CaveChunkBehavior>().Networkseed = CaveGenerationAdvisorBehavior.seed;
    }

    public void CreateDownChunk() //instantiates a random down-leading chunk on layer 2
    {
        CaveGenerationAdvisorBehavior.seed += 12345; //to keep layer 1 and 2 spawns synced
        CaveGenerationAdvisorBehavior.random = new Random(CaveGenerationAdvisorBehavior.seed);
        randomDownChunk = CaveGenerationAdvisorBehavior.random.Next(0, myDownChunks.Length);

        chosenDownChunk = myDownChunks[randomDownChunk];

        // The old chunk leaves the shared list before it is destroyed, so the count sent to
        // clients matches the live chunks.
        if (CaveGenerationAdvisorBehavior.spawnedChunks.Contains(myChunk))
        {
            CaveGenerationAdvisorBehavior.spawnedChunks.Remove(myChunk);
        }


        // Destroy takes effect at the end of the frame, and the replacement goes in at the same
        // position, so the slot is kept.
        Destroy(myChunk);
        myChunk = Instantiate(chosenDownChunk, transform.position,
            Quaternion.identity); //this spawns the down chunk in the correct location
        myChunk.transform.parent = GameControllerBehavior.caveScene.instantiatedCaveScene.transform;
        CaveGenerationAdvisorBehavior.spawnedChunks.Add(myChunk);
        
        myChunk.GetComponent<CaveChunkBehavior>().Networkseed = CaveGenerationAdvisorBehavior.seed;
    }

    /// <summary>
    /// This works like CreateDownChunk but uses the up pool. The advisor calls it right after the
    /// down chunk, so it gets the next seed step.
    /// </summary>
    public void CreateUpChunk()
    {
        CaveGenerationAdvisorBehavior.seed += 12345; //to keep layer 1 and 2 spawns synced
        CaveGenerationAdvisorBehavior.random = new Random(CaveGenerationAdvisorBehavior.seed);
        randomUpChunk = CaveGenerationAdvisorBehavior.random.Next(0, myUpChunks.Length);

        chosenUpChunk = myUpChunks[randomUpChunk];

        if (CaveGenerationAdvisorBehavior.spawnedChunks.Contains(myChunk))
        {
            CaveGenerationAdvisorBehavior.spawnedChunks.Remove(myChunk);
        }

        Destroy(myChunk);
        myChunk = Instantiate(chosenUpChunk, transform.position,
            Quaternion.identity); //this spawns the up chunk in the correct location
        myChunk.transform.parent = GameControllerBehavior.caveScene.instantiatedCaveScene.transform;
        CaveGenerationAdvisorBehavior.spawnedChunks.Add(myChunk);
        
        myChunk.GetComponent<CaveChunkBehavior>().Networkseed = CaveGenerationAdvisorBehavior.seed;
    }
}
