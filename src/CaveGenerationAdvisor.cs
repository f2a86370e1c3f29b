/*
 * Builds a cave out of chunk prefabs and themes it by the static waterType. On the server, Awake
 * turns waterType into a depth level, fixes the size (4, 5 or 6 chunks) and the layout flags, and
 * switches off the two unused cave layouts. The first server Update then has every registered
 * CaveChunkSpawner make its chunk in a fixed order, picks a layer 1 spawn and its layer 2 partner
 * for the down and up chunks, and hands the chunk list to the networking object to spawn on
 * clients. Clients learn the size through SetChunkNumber. Separately, once the hatch reports the
 * cave ready, WaterTypeImplement swaps the background, ladder, pillar and ground art to match
 * waterType.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;

public partial class CaveGenerationAdvisorBehavior : MonoBehaviour
{
    /// <summary>
    /// Values 1 to 11 select a case in WaterTypeImplement, and Awake maps them to layerNum. As a
    /// static, it stays set across scene loads until ClearAllStatics puts it back to 1.
    /// </summary>
    [Range(1, 11)] public static int waterType;
    public bool stepDown;
    public int layerNum;
    private int randomLayerOneSpawn;
    /// <summary>
    /// Every spawner and PickDownTile adds 12345 to this seed before reseeding random, so the whole
    /// layout follows from its starting value and the order of calls.
    /// </summary>
    public static int seed;
    public bool useRandomSeed, fullRandom, claustraphobic, open;
    public Material caveBackground;
    
    [Header("Ladders")]
    public Sprite[] ladderTypes;

    private SpriteRenderer[] ladderRenderers;
    
    [Header("RockPillars")]
    public Sprite[] pillarTypes;

    private SpriteRenderer[] pillarRenderers;
    
    [Header("Backgrounds")]
    public Texture atlanticBackground, arcticBackground, stormyBackground, darkBackground, barnacleBackground,
        volcanicBackground, jellyBackground, gigerBackground, prehistoricBackground, finalBackground, mudGiantBackground;

    [Header("Cave Size")]
    public bool secondFloor;
    /// <summary>
    /// Decides which one of fourCave, fiveCave or sixCave stays active; values above 6 act as 6,
    /// and values below 4 act as 4.
    /// </summary>
    [Range(4, 6)] public int chunkNumber;


    public string spriteSheetName;
    public SpriteRenderer[] groundRenderers;
    private SpriteRenderer[] groundAngleRenderers;

    /// <summary>
    /// Each spawner adds itself here in its Start; on the server, Awake first replaces the list
    /// with an empty one.
    /// </summary>
    public List<CaveChunkSpawner> chunkSpawners;

    private CavePopulatorBehavior cavePopulator;
    private bool reTiled;
    public static Random random;
    private bool hasGeneratedCave = false;

    [Header("No need to touch anything under here")]
    public bool isServer = false;

    public static int totalChunkCount = 0;
    public static int syncChunkNumber = 0;

    /// <summary>
    /// Holds every chunk the spawners instantiate. Its count is what clients are told, and the
    /// networking object spawns or destroys exactly these chunks.
    /// </summary>
    public static List<GameObject> spawnedChunks;
    public GameObject fourCave, fiveCave, sixCave;
    public GameObject chosenLayerOneSpawn, chosenLayerTwoSpawn;
    private GameObject[] layerOneSpawns, layerTwoSpawns;
    private GameObject spawnLayer2;
    private GameObject[] allLadders, allPillars, allGround, allGroundAngle;

    private void Awake()
    {
        if (spawnedChunks == null)
        {
            spawnedChunks = new List<GameObject>();
        }

        // Only the server plans the cave; with no local player networking object, this is false
        // and the whole block below is skipped.
        isServer = NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer;

        if (isServer)
        {
            // Players who join mid-game are sent the chunk count and the cave size; OnDisable
            // removes these same two handlers.
            PlayerNetworking.PlayerJoinedMidgame += SyncTotalCaveChunkCount;
            PlayerNetworking.PlayerJoinedMidgame += ServerSendCaveChunkNumber;
            
            /*These could be streamlined in an enum way, but I left it like this so that it is
             * easier to see what variables we need to set for each cave type*/
            if (waterType == 1 | waterType == 2 | waterType == 3 | waterType == 11)
            {
                // layerNum acts as depth: waterTypes 1 to 3 and 11 give 0, 4 and 5 give 1, 6 and 7
                // give 2, and 8 and 9 give 3. waterType 10 matches none of these and keeps the
                // inspector value.
                layerNum = 0;
            }

            if (waterType == 4 | waterType == 5)
            {
                layerNum = 1;
            }

            if (waterType == 6 | waterType == 7)
            {
                layerNum = 2;
            }

            if (waterType == 8 | waterType == 9)
            {
                layerNum = 3;
            }

            chunkSpawners = new List<CaveChunkSpawner>();
            // Seeded from Unity's random, so fullRandom choices differ between runs; PickDownTile
            // and the spawners later replace this generator with ones seeded from seed.
            random = new Random(UnityEngine.Random.Range(0, int.MaxValue));

            if (fullRandom)
            {
                open = false;
                secondFloor = false;
                // The upper bound is exclusive: layerNum 0 gives Next(4, 4), which returns 4,
                // while layerNum 3 gives 4, 5 or 6.
                chunkNumber = random.Next(4, 4 + layerNum);
                claustraphobic = random.NextDouble() > 0.5;
                open = random.NextDouble() > 0.5;
                // The chance of a second floor grows with depth: the threshold is 0.8 at layerNum
                // 0 (about 20%) and 0.5 at layerNum 3 (about 50%).
                secondFloor = (random.NextDouble() > (0.8 - (layerNum / 10.0)));
            }

            // This runs after the fullRandom block, so waterType 11 always gets one floor of four
            // open chunks, even with fullRandom set.
            if (waterType == 11)
            {
                secondFloor = false;
                chunkNumber = 4;
                open = true;
            }

            // Exactly one layout is left active; SetChunkNumber repeats the same three checks on
            // clients.
            if (chunkNumber >= 6)
            {
                fiveCave.SetActive(false);
                fourCave.SetActive(false);
            }

            if (chunkNumber == 5)
            {
                sixCave.SetActive(false);
                fourCave.SetActive(false);
            }

            if (chunkNumber <= 4)
            {
                fiveCave.SetActive(false);
                sixCave.SetActive(false);
            }
            
            // A static copy of the size, reset to 0 in OnDisable and in ClearAllStatics.
            syncChunkNumber = chunkNumber;
            
            cavePopulator = GameObject.Find("CavePopulator").GetComponent<CavePopulatorBehavior>();
            // These lookups run after the unused layouts are switched off, and
            // FindGameObjectsWithTag returns only active objects.
            layerOneSpawns = GameObject.FindGameObjectsWithTag("CaveChunkSpawnLayer1");
            layerTwoSpawns = GameObject.FindGameObjectsWithTag("CaveChunkSpawnLayer2");
            spawnLayer2 = GameObject.Find("SpawnLayer2");
            if (!secondFloor)
            {
                // Deactivating this object also hides its children from later GameObject.Find and
                // tag lookups, which return only active objects.
                spawnLayer2.SetActive(false);
            }
        }
    }

    private void OnDisable()
    {
        // This reset runs on every disable, on the server and on clients alike.
        syncChunkNumber = 0;
        if(isServer)
        {
            // Matches the subscriptions made in Awake, so the static event stops calling into this
            // advisor.
            PlayerNetworking.PlayerJoinedMidgame -= SyncTotalCaveChunkCount;
            PlayerNetworking.PlayerJoinedMidgame -= ServerSendCaveChunkNumber;
        }
    }

    /// <summary>
    /// Static fields survive scene changes, so outside code calls this to start the next cave from
    /// default values; the static random is left as it is.
    /// </summary>
    public static void ClearAllStatics()
    {
        waterType = 1; //simple reset to the default value
        seed = 0; //simple reset to the default value
        if (spawnedChunks != null)
        {
            spawnedChunks.Clear();
        }
        totalChunkCount = 0;
        syncChunkNumber = 0;
    }

    private void Start()
    {
        // Theming runs on the server and on clients, and waits for the hatch's caveIsReady flag
        // rather than for generation.
        StartCoroutine(ImplementWaterTypeWhenReady());
    }

    private void GenerateCave()
    {
        if (useRandomSeed)
        {
            // The int overload of Range excludes the maximum, so the seed runs from 0 to 99999;
            // without useRandomSeed, the seed already set is kept.
            seed = UnityEngine.Random.Range(0, 100000);
        }

        // Sorting by distance from the advisor fixes the call order, and with it the seed each
        // spawner gets. With four spawners and starting seed S, the spawners use S+12345 to
        // S+49380, PickDownTile uses S+61725, the down chunk S+74070 and the up chunk S+86415.
        chunkSpawners.Sort((a, b) => Vector2.Distance(transform.position, a.transform.position).CompareTo(Vector2.Distance(transform.position, b.transform.position)));

        foreach (var chunkSpawner in chunkSpawners)
        {
            chunkSpawner.MakeMyChunk();
        }
        
        // This runs after all spawners, so its seed step follows theirs, and before
        // CheckForSecondFloor, which uses the spawns it picks.
        PickDownTile();
        CheckForSecondFloor();

        

    }

    private void Update()
    {
        // Runs once, on the first server Update; this comes after the Start of every active
        // spawner, so they are all registered by then.
        if (!hasGeneratedCave && isServer)
        {
            hasGeneratedCave = true;
            GenerateCave();
            ServerSpawnAllCaveChunks();
            // The argument is null because no player is joining; the parameter exists only so the
            // method fits as a PlayerJoinedMidgame handler.
            SyncTotalCaveChunkCount(null);
        }
    }

    private void SyncTotalCaveChunkCount(GameObject joiningPlayer)
    {
        Debug.Log("MidGameJoining: Calling CaveGenerationAdvisorBehavior.SyncTotalCaveChunkCount()");
        // Sends the size of spawnedChunks to clients; the joining player argument is not used.
        NetworkManagerBehavior.myPlayerNetworking.CallRpcSyncTotalCaveChunkCount(spawnedChunks.Count);
    }

    private void ServerSpawnAllCaveChunks()
    {
        // The coroutine runs on the player networking object, so it lives as long as that object
        // does, not as long as the advisor.
        NetworkManagerBehavior.myPlayerNetworking.StartCoroutine(NetworkManagerBehavior.myPlayerNetworking.SpawnAllCaveChunks(spawnedChunks));
    }

    public void ServerDestroyAllCaveChunks()
    {
        NetworkManagerBehavior.myPlayerNetworking.DestroyAllCaveChunks(spawnedChunks);
    }

    public void CheckForSecondFloor()
    {
        // An empty list means no spawner registered before generation; that case is logged rather
        // than thrown.
        if (chunkSpawners.Count > 0)
        {
            if (secondFloor)
            {
                // The layer 1 spawn gets a down-leading chunk and its paired layer 2 spawn an
                // up-leading one. Keeping this order keeps the seed steps the same on every run.
                // Both spawns must have been set by PickDownTile and must carry a
                // CaveChunkSpawner.
                chosenLayerOneSpawn.GetComponent<CaveChunkSpawner>().CreateDownChunk();
                chosenLayerTwoSpawn.GetComponent<CaveChunkSpawner>().CreateUpChunk();
            }
        }
        else
        {
            Debug.LogError("CaveGenerationAdvisor.cs ran CheckForSecondFloor() when no chunk spanwers were registered to list");
        }
    }

    private void PickDownTile()
    {
        seed += 12345; //to keep layer 1 and 2 spawns synced
        random = new Random(seed);
        // At least one layer 1 spawn is needed; an empty array gives index 0, and the lookup then
        // throws.
        randomLayerOneSpawn = random.Next(0, layerOneSpawns.Length);

        chosenLayerOneSpawn = layerOneSpawns[randomLayerOneSpawn];
        // Spawns are paired by name, ChunkSpawn1N with ChunkSpawn2N; a name outside 11 to 14
        // leaves chosenLayerTwoSpawn as it was.
        if (chosenLayerOneSpawn.name == "ChunkSpawn11")
        {
            chosenLayerTwoSpawn = GameObject.Find("ChunkSpawn21");
        }

        if (chosenLayerOneSpawn.name == "ChunkSpawn12")
        {
            chosenLayerTwoSpawn = GameObject.Find("ChunkSpawn22");
        }

        if (chosenLayerOneSpawn.name == "ChunkSpawn13")
        {
            chosenLayerTwoSpawn = GameObject.Find("ChunkSpawn23");
        }

        if (chosenLayerOneSpawn.name == "ChunkSpawn14")
        {
            chosenLayerTwoSpawn = GameObject.Find("ChunkSpawn24");
        }
    }

    public void WaterTypeImplement()
    {
        //Setting the sprites on the ladders, ground, and other prefabs with tiles
        allLadders = GameObject.FindGameObjectsWithTag("Ladder");
        // Each renderer array is sized to its tag count, so a renderer sits at the same index as
        // its object.
        ladderRenderers = new SpriteRenderer[allLadders.Length];
        for (int i = 0; i < allLadders.Length; i++)
        {
            ladderRenderers[i] = allLadders[i].GetComponent<SpriteRenderer>();
        }
        
        allPillars = GameObject.FindGameObjectsWithTag("InteractableWall");
        pillarRenderers = new SpriteRenderer[allPillars.Length];
        for (int i = 0; i < allPillars.Length; i++)
        {
            pillarRenderers[i] = allPillars[i].GetComponent<SpriteRenderer>();
        }
        
        allGround = GameObject.FindGameObjectsWithTag("Ground");
        allGroundAngle = GameObject.FindGameObjectsWithTag("GroundAngle");
        groundRenderers = new SpriteRenderer[allGround.Length];
        groundAngleRenderers = new SpriteRenderer[allGroundAngle.Length];

        // A slot stays null where an object has no SpriteRenderer; the swap loops at the end skip
        // those slots.
        for (int i = 0; i < allGround.Length; i++)
        {
            SpriteRenderer thisSpriteRenderer = allGround[i].GetComponent<SpriteRenderer>();
            if (thisSpriteRenderer != null)
            {
                groundRenderers[i] = thisSpriteRenderer;
            }
        }

        for (int i = 0; i < allGroundAngle.Length; i++)
        {
            SpriteRenderer thisSpriteRenderer = allGroundAngle[i].GetComponent<SpriteRenderer>();
            if (thisSpriteRenderer != null)
            {
                groundAngleRenderers[i] = thisSpriteRenderer;
            }
        }
        
        // Renderer.material returns this renderer's own material instance, so setting its texture
        // below changes only this plane.
        caveBackground = GameObject.Find("BackgroundPlane").gameObject.GetComponent<Renderer>().material;

        // Each case sets the background texture, the tile sheet name and the ladder and pillar
        // sprites, using index waterType - 1. Both sprite arrays therefore need 11 entries to
        // serve case 11. A waterType outside 1 to 11 matches no case and keeps the current
        // spriteSheetName.
        switch (waterType)
        {
            //atlantic
            case 1:
                caveBackground.mainTexture = atlanticBackground;
                spriteSheetName = "AtlanticCaveTileSet";
                foreach (var sprite in ladderRenderers)
                {
                    sprite.sprite = ladderTypes[0];
                }

                foreach (var pillar in pillarRenderers)
                {
                    pillar.sprite = pillarTypes[0];
                }

                break;

            //arctic
            case 2:
                caveBackground.mainTexture = arcticBackground;
                spriteSheetName = "ArcticCaveTileSet";
                foreach (var sprite in ladderRenderers)
                {
                    sprite.sprite = ladderTypes[1];
                }
                
                foreach (var pillar in pillarRenderers)
                {
                    pillar.sprite = pillarTypes[1];
                }

                break;

            //stormy
            case 3:
                caveBackground.mainTexture = stormyBackground;
                spriteSheetName = "StormyCaveTileSet";
                foreach (var sprite in ladderRenderers)
                {
                    sprite.sprite = ladderTypes[2];
                }
                foreach (var pillar in pillarRenderers)
                {
                    pillar.sprite = pillarTypes[2];
                }

                break;

            //dark
            case 4:
                caveBackground.mainTexture = darkBackground;
                spriteSheetName = "DarkWatersCaveTileSet";
                foreach (var sprite in ladderRenderers)
                {
                    sprite.sprite = ladderTypes[3];
                }
                foreach (var pillar in pillarRenderers)
                {
                    pillar.sprite = pillarTypes[3];
                }

                break;

            //barnacle
            case 5:
                caveBackground.mainTexture = barnacleBackground;
                spriteSheetName = "BarnacleCaveTileSet";
                foreach (var sprite in ladderRenderers)
                {
                    sprite.sprite = ladderTypes[4];
                }
                foreach (var pillar in pillarRenderers)
                {
                    pillar.sprite = pillarTypes[4];
                }

                break;

            //volcanic
            case 6:
                caveBackground.mainTexture = volcanicBackground;
                spriteSheetName = "VolcanicCaveTileSet";
                foreach (var sprite in ladderRenderers)
                {
                    sprite.sprite = ladderTypes[5];
                }
                foreach (var pillar in pillarRenderers)
                {
                    pillar.sprite = pillarTypes[5];
                }

                break;

            //jelly
            case 7:
                caveBackground.mainTexture = jellyBackground;
                spriteSheetName = "JellyCaveTileSheet";
                foreach (var sprite in ladderRenderers)
                {
                    sprite.sprite = ladderTypes[6];
                }
                foreach (var pillar in pillarRenderers)
                {
                    pillar.sprite = pillarTypes[6];
                }

                break;

            //giger
            case 8:
                caveBackground.mainTexture = gigerBackground;
                spriteSheetName = "GigerCaveTileSet";
                foreach (var sprite in ladderRenderers)
                {
                    sprite.sprite = ladderTypes[7];
                }
                foreach (var pillar in pillarRenderers)
                {
                    pillar.sprite = pillarTypes[7];
                }

                break;

            //prehistoric
            case 9:
                caveBackground.mainTexture = prehistoricBackground;
                spriteSheetName = "PrehistoricCaveTileSet";
                foreach (var sprite in ladderRenderers)
                {
                    sprite.sprite = ladderTypes[8];
                }
                foreach (var pillar in pillarRenderers)
                {
                    pillar.sprite = pillarTypes[8];
                }

                break;

            //final
            case 10:
                caveBackground.mainTexture = finalBackground;
                // Case 10 reuses the Atlantic tile set but has its own background and sprites.
                spriteSheetName = "AtlanticCaveTileSet";
                foreach (var sprite in ladderRenderers)
                {
                    sprite.sprite = ladderTypes[9];
                }
                foreach (var pillar in pillarRenderers)
                {
                    pillar.sprite = pillarTypes[9];
                }

                break;

            //mudGiant
            case 11:
                caveBackground.mainTexture = mudGiantBackground;
                spriteSheetName = "MudGiantCaveTileSet2";
                foreach (var sprite in ladderRenderers)
                {
                    sprite.sprite = ladderTypes[10];
                }
                foreach (var pillar in pillarRenderers)
                {
                    pillar.sprite = pillarTypes[10];
                }

                break;
        }

        // Loads every sprite in the named sheet from the Expedition folder under Resources.
        Sprite[] ground = Resources.LoadAll<Sprite>("Expedition/" + spriteSheetName);
        foreach (var thisRenderer in groundRenderers)
        {
            //Added null check here, already knew that groundRenderers can contain null,
            //so only modify the array if not null
            if (thisRenderer != null)
            {
                string spriteName = thisRenderer.sprite.name;
                // Tiles are swapped by name: a ground sprite is replaced by the sprite of the same
                // name in the loaded sheet, so every sheet must use the names found in the chunk
                // prefabs. When there is no match, the Unity object test fails and the tile keeps
                // its current sprite.
                Sprite currentTile = System.Array.Find(ground, item => item.name == spriteName);
                if (currentTile)
                {
                    thisRenderer.sprite = currentTile;
                }
            }
        }

        foreach (var thisRenderer in groundAngleRenderers)
        {
            if (thisRenderer != null)
            {
                string spriteName = thisRenderer.sprite.name;
                Sprite currentTile = System.Array.Find(ground, item => item.name == spriteName);
                if (currentTile)
                {
                    thisRenderer.sprite = currentTile;
                }
            }
        }
    }

    private void ServerSendCaveChunkNumber(GameObject newPlayer)
    {
        Debug.Log("MidGameJoining: Calling CaveGenerationAdvisorBehavior.ServerSendCaveChunkNumber()");
        if (isServer)
        {
            // Sends the chosen size so the client's SetChunkNumber can switch off the same
            // layouts.
            NetworkManagerBehavior.myPlayerNetworking.CallRpcSetChunkNumber(chunkNumber);
        }
    }

    public void SetChunkNumber(int newChunkNumber)
    {
        // The server already did this in Awake, so only clients act here; the three checks match
        // those in Awake.
        if (!isServer)
        {
            if (newChunkNumber >= 6)
            {
                fiveCave.SetActive(false);
                fourCave.SetActive(false);
            }

            if (newChunkNumber == 5)
            {
                sixCave.SetActive(false);
                fourCave.SetActive(false);
            }

            if (newChunkNumber <= 4)
            {
                fiveCave.SetActive(false);
                sixCave.SetActive(false);
            }
        }
    }

    IEnumerator ImplementWaterTypeWhenReady()
    {
        // yield return null waits one frame between checks, so the theme is applied on the first
        // frame the flag is set.
        while (!SubmarineHatchBehavior.caveIsReady)
        {
            yield return null;
        }

        WaterTypeImplement();
    }
}
