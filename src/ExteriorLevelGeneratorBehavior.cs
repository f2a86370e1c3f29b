using System;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Networking;

public partial class ExteriorLevelGeneratorBehavior : NetworkBehaviour {

	/// <summary>
	/// Valid values are 1–10. Every per-type array (BossChunks, PreBossChunks, waterTileTypes,
	/// trenchWallTypes, waterOverlayTypes) is indexed with waterType - 1, so each needs at least 10
	/// entries.
	/// </summary>
	[Range(1,10)]
	public int waterType; // 1 = blue, 2 = green, 3 = red, 4 = purple, 5 = yellow, 6 = pink, 7 = lavender, everything else = white

	/*
	 * Parameters used by AIDM to decide what chunk the player will see next.
	 */
	public bool claustrophobic; //if we want the lower chunks to be closer together than the upper chunks.
	public bool open; //if we want the lower chunks to be further apart than the upper chunks
	public int levelLength; //the length of the level in number of unique chunks
	[Range(0,2)]
	public int levelStyle; // sets the visual look of the level
	private int previousLevelStyle = 1;
	public int styleIncrement;
	private int myBossChunk;

	public delegate void ExteriorLevelGeneratorEvents();
	public static event ExteriorLevelGeneratorEvents ResetExteriorLevel;
	public static event ExteriorLevelGeneratorEvents OnStartedBossFight;
	public static event ExteriorLevelGeneratorEvents OnGeneratedRegularChunk;
	public static event ExteriorLevelGeneratorEvents OnChangedLevelChunk;
	public static event ExteriorLevelGeneratorEvents OnGeneratedPreBossChunk;

	//This is what the AIDM can use
	public ExteriorLevelChunk[] levelChunks;
	/// <summary>
	/// This indexes both levelChunks (the plan) and loadedLevelChunks (the instances). At most the
	/// entries around this index are alive at once.
	/// </summary>
	public int arrayPosition; //the current chunk that we have generated, not necessarily the one we're on
	/// <summary>
	/// Only ResetLevel sets this back. Moving up never lowers it.
	/// </summary>
	public int bottom; //the current chunk the player is on when moving down
	public int top; //the current chunk the player is on when moving up
	public bool loadedBossChunk; //for debug, to determine if the boss chunk has been generated
	public GameObject[] loadedLevelChunks;
	public GameObject mostRecentOverlay;

	public GameObject FirstChunkPrefab;
	public GameObject FirstChunkAfterResetLevelGenerator;
	public GameObject FirstChunkLoaded;
	public GameObject ExteriorChunkParent;
	public GameObject chunkOverlayPrefab;

	/*
	 * Other AIDM things that don't need to be seen in editor.
	 */
	public string spriteSheetName; //the sprite sheet we want to load from resources
	private int randomNumb;
	public int layer1; //"random" chunk prefabs, levelChunks[1] and levelChunks[2]
	public int layer2;
	public int layer3;
	public int layer4;
	private GameObject newChunk;
	//array of prefabs to sequentially go through
	private GameObject[] PotentialChunks = new GameObject[2]; //list of all potential chunks
	[SerializeField] private GameObject[] CChunks = new GameObject[2]; //list of all potential claustrophobic chunks
	[SerializeField] private GameObject[] OChunks = new GameObject[2]; //list of all potential open chunks
	[SerializeField] private GameObject[] MChunks = new GameObject[2]; //list of all potential media size chunks
	/// <summary>
	/// The boss chunk is built fresh from this array each time and is never stored in levelChunks.
	/// </summary>
	[SerializeField] private GameObject[] BossChunks = new GameObject[10]; //stores the boss chunks for each water type
	[SerializeField] private GameObject[] PreBossChunks = new GameObject[10]; //stores the pre-boss chunks for each water type
	[SerializeField] private GameObject[] BranchingPathChunks = new GameObject[2]; //stores the branching path chunks for each water type
	private GameObject[] waterTiles;

	[Header("RockCluster Sprites")]
	public Sprite[] rockClusterSprites; //sprite for different rock clusters
	[Header("Rock Sprites")]
	public Sprite[] rockSprites; //sprite for different rock

	[Header("Colored Lights (TEMPORARY)")]
	public SpriteRenderer[] PortholeLights;

	public Shader InteriorDarkness;
	public Camera mainCamera;

	//Level Chunk Tiles
	public Sprite[] waterTileTypes;
	private SpriteRenderer[] waterTileRenderers;

	[Header("TrenchWalls")]
	public Sprite[] trenchWallTypes;
	public SpriteRenderer[] localTrenchTops;
	public Sprite[] trenchTopTypes;

	[Header("Overlays")]
	private Image waterOverlay;
	private Image waterOverlayRenderTexture;
	private Image caveOverlay;
	public Sprite[] waterOverlayTypes;

	/// <summary>
	/// Cached so OnDestroy removes exactly the handlers Start added, whatever isServer reports at
	/// teardown.
	/// </summary>
	private bool isServerOriginal;
	private static int kRpcRpcWaterTypeImplement;
	private static int kRpcRpcResetSubPosition;

	/// <summary>
	/// Only the server subscribes to load triggers and reset. Clients only react to water-type
	/// changes and RPCs.
	/// </summary>
	void Start () {
		//root GameObject == ExteriorLevelGenerator.

		//initialize some values
		levelStyle = 1;

		//Connect all events to the NetworkManagerBehavior OnGameEnd() method so that the level generator refers to FirstChunkPrefab rather than FirstChunkAfterResetLevelGenerator
		NetworkManagerBehavior.OnGameEndLate += AllEventsNull;

		//set the level generator reference in GameControllerBehavior
		GameControllerBehavior.exteriorLevelGenerator = this;

		//establish pointers
		waterOverlay = GameObject.Find ("ExteriorColorOverlay").GetComponent<Image>();
		waterOverlayRenderTexture = GameObject.Find ("ExteriorColorOverlayRenderTexture").GetComponent<Image>();
		caveOverlay = GameControllerBehavior.caveOverlayImage;

		//initialize the array of ExteriorLevelChunks
		levelChunks = new ExteriorLevelChunk[levelLength];
		loadedLevelChunks = new GameObject[levelLength];

		//set the first 2 chunks in the array
		levelChunks [0] = new ExteriorLevelChunk(FirstChunkPrefab, 1, 1);
		// This is the instance already placed in the scene, not a clone. ResetLevel destroys it
		// and replaces it with FirstChunkAfterResetLevelGenerator.
		loadedLevelChunks [0] = FirstChunkLoaded;

		isServerOriginal = isServer;
		if (isServer) {
			//subscribe to local server player events (that only apply to local server player)
			TopChunkLoadTriggerBehavior.TopLoadTriggerHit += CheckTopLoadTrigger;
			BottomChunkLoadTriggerBehavior.BottomLoadTriggerHit += CheckBottomLoadTrigger;
			ResetExteriorLevel += ResetLevelAndRunFeast;
			PlayerNetworking.PlayerJoinedMidgame += ImplementWaterTypeForMidGameJoiner;
		}

		// Subscribed on server and clients alike, so every peer re-skins locally when the AIDM
		// changes layer.
		AIDMBehavior.WaterLayerChange += WaterTypeImplement;

		waterTiles = GameObject.FindGameObjectsWithTag ("WaterTile");
		waterTileRenderers = new SpriteRenderer[waterTiles.Length];
		for(int x=0; x<waterTiles.Length; x++){
			waterTileRenderers[x] = waterTiles[x].GetComponent<SpriteRenderer> ();
		}
	}

	/// <summary>
	/// Failures during unsubscription are logged as a warning and not rethrown.
	/// </summary>
	void OnDestroy() {
		try {
			NetworkManagerBehavior.OnGameEndLate -= AllEventsNull;
			if (isServerOriginal) {
				TopChunkLoadTriggerBehavior.TopLoadTriggerHit -= CheckTopLoadTrigger;
				BottomChunkLoadTriggerBehavior.BottomLoadTriggerHit -= CheckBottomLoadTrigger;
				ResetExteriorLevel -= ResetLevelAndRunFeast;
				PlayerNetworking.PlayerJoinedMidgame -=
					ImplementWaterTypeForMidGameJoiner;
			}
			AIDMBehavior.WaterLayerChange -= WaterTypeImplement;
		} catch (Exception) {
			Debug.LogWarning ("Error when running OnDisable in ExteriorLevelGeneratorBehavior.");
		}
	}

	/// <summary>
	/// The static events outlive this instance. Clearing them at game end drops every subscriber
	/// from the finished game before the next one starts.
	/// </summary>
	private void AllEventsNull(){
		//load-bearing method.
		ResetExteriorLevel = null;
		OnStartedBossFight = null;
		OnGeneratedRegularChunk = null;
		OnChangedLevelChunk = null;
		OnGeneratedPreBossChunk = null;
		NetworkManagerBehavior.OnGameEndLate -= AllEventsNull;
	}

	private void CheckTopLoadTrigger(){
		// Needs two chunks above the current one in the plan. This is blocked once the boss chunk
		// has loaded, so the player cannot back out of the fight.
		if (arrayPosition >= 2 && loadedLevelChunks [arrayPosition - 2] == null && !loadedBossChunk) {
			//update the top
			top++;
			LoadChunkUp (levelChunks [arrayPosition - 2]);
		}
	}

	/// <summary>
	/// Branches by distance from the end of the plan. For example, with levelLength 10: positions
	/// 0–6 generate regular chunks up to index 7, position 7 loads the pre-boss chunk at 8,
	/// position 8 loads the boss at 9, and position 9 fires the reset.
	/// </summary>
	private void CheckBottomLoadTrigger(){
		if (arrayPosition < levelChunks.Length-3) {
			//generate new chunks as they're needed and then load them
			ExteriorLevelChunk nextChunk = levelChunks [arrayPosition + 1];
			// A chunk is generated only the first time its index is reached. Revisiting after
			// moving up reuses the same prefab and flips.
			if (nextChunk == null) {
				if (OnGeneratedRegularChunk != null) {
					OnGeneratedRegularChunk ();
				}
				nextChunk = GenerateNextChunk ();
				levelChunks [arrayPosition + 1] = nextChunk;
			}
			if (loadedLevelChunks [arrayPosition + 1] == null) {
				//update the bottom
				bottom++;
				LoadChunkDown (nextChunk);
			}
		} else if (arrayPosition < levelChunks.Length - 2) {
			//setup prebosschunk
			ExteriorLevelChunk nextChunk = levelChunks [arrayPosition + 1];
			if (nextChunk == null) {
				// Pre-boss and boss chunks are never flipped. Both are always created with scale
				// 1, 1.
				nextChunk = new ExteriorLevelChunk (PreBossChunks [waterType - 1], 1, 1);
				levelChunks [arrayPosition + 1] = nextChunk;
				if(OnGeneratedPreBossChunk != null){
					OnGeneratedPreBossChunk ();
				}
			}
			if (loadedLevelChunks [arrayPosition + 1] == null) {
				//update bottom count
				bottom++;
				LoadChunkDown (nextChunk);
			}
		} else if (arrayPosition < levelChunks.Length - 1) {
			//load the boss chunk
			ExteriorLevelChunk nextChunk = new ExteriorLevelChunk (BossChunks [waterType - 1], 1, 1);
			if (loadedLevelChunks [arrayPosition + 1] == null) {
				//update bottom count
				bottom++;
				LoadChunkDown (nextChunk);
				loadedBossChunk = true;
				if (OnStartedBossFight != null) {
					OnStartedBossFight ();
				}
			}
		}  else if (arrayPosition <= levelChunks.Length){
			//boss must be gone. reset to first chunk
			if(ResetExteriorLevel != null){
				// This runs only when the trigger is hit past the boss index. The handler
				// (ResetLevelAndRunFeast) is attached only on the server.
				ResetExteriorLevel ();
			}
		}
	}

	/// <summary>
	/// Returns null when the chosen prefab has no ExteriorLevelChunkBehavior in its children.
	/// </summary>
	private ExteriorLevelChunk GenerateNextChunk(){
		SetLevelStyle ();

		//check if theres a branching path level. these are chunks that will always disable cave overlay
		bool branchingPath = GameControllerBehavior.AIDM.branchingPathLevels.Count > 0 && GameControllerBehavior.AIDM.branchingPathLevels.Contains (arrayPosition + 1);
                
		GameObject myChunk = null;
		// A branching-path index takes priority over levelStyle. The style is still rerolled above
		// even when it goes unused.
		if (branchingPath) {
			//pick a random substitution chunk
			int randomChunk = UnityEngine.Random.Range (0, BranchingPathChunks.Length);
			GameObject chosenPotentialChunk = BranchingPathChunks [randomChunk];
			myChunk = chosenPotentialChunk;
		} else {
			//just pick a random chunk to go down
			switch (levelStyle) {
			case 0: 
				int randomChunkIndex0 = UnityEngine.Random.Range (0, OChunks.Length);
				GameObject chosenChunk0 = OChunks [randomChunkIndex0];
				myChunk = chosenChunk0;
				break;
			case 1:
				int randomChunkIndex1 = UnityEngine.Random.Range(0, MChunks.Length);
				GameObject chosenChunk1 = MChunks [randomChunkIndex1];
				myChunk = chosenChunk1;
				break;
			case 2:
				int randomChunkIndex2 = UnityEngine.Random.Range (0, CChunks.Length);
				GameObject chosenChunk2 = CChunks [randomChunkIndex2];
				myChunk = chosenChunk2;
				break;
			}
		}

		// Flip permissions are read from the prefab asset, not from a spawned instance.
		ExteriorLevelChunkBehavior compR = myChunk.GetComponentInChildren<ExteriorLevelChunkBehavior> ();
		float desiredXscale = 1;
		float desiredYscale = 1;
		if (compR != null) {

                    if(compR.canFlipX){
			    // The float Random.Range includes both ends, so <= .5 gives very slightly more
			    // than even odds.
			    bool flip = UnityEngine.Random.Range (0f, 1f) <= .5f; //50% chance to flip on X axis
			    if(flip){
				    desiredXscale = desiredXscale * -1;
			    }
		    }
		    if(compR.canFlipY){
			    // Y flips are suppressed on indices the AIDM lists as cave levels.
			    bool flip = UnityEngine.Random.Range (0f, 1f) <= .5f && !GameControllerBehavior.AIDM.caveLevels.Contains(arrayPosition+1); //50% chance to flip on Y axis as long as it's not a cave level
			    if(flip){
				    desiredYscale = desiredYscale * -1;
			    }
                    }

			return new ExteriorLevelChunk(myChunk, desiredXscale, desiredYscale);

                } else {
			Debug.LogError("Failed to generate a level chunk in GenerateNextChunk()");
		}
		return null;
	}

	/// <summary>
	/// Server-only. This spawns 200 units below the generator, replaces the slot ahead and destroys
	/// the slot behind, so a window of chunks stays loaded.
	/// </summary>
	private void LoadChunkDown(ExteriorLevelChunk Chunk){
		//Calculate position
		Vector2 spawnPos = new Vector2(transform.position.x, transform.position.y - 200);

		//Spawn the chunk
		GameObject clone = Instantiate(Chunk.prefab, spawnPos, Quaternion.identity) as GameObject;

		ExteriorLevelChunkBehavior cloneBehavior = clone.GetComponent<ExteriorLevelChunkBehavior> ();
		if (cloneBehavior != null) {
			// The scales must be set before NetworkServer.Spawn so the spawn message carries them.
			// The chunk reads them only once, on start.
			cloneBehavior.NetworksyncXscale = Chunk.desiredXScale;
			cloneBehavior.NetworksyncYScale = Chunk.desiredYScale;
		}

		NetworkServer.Spawn (clone);

		newChunk = clone;
		clone.transform.parent = ExteriorChunkParent.transform;
		loadedLevelChunks [arrayPosition + 1] = clone;

		//destroy the last chunk
		if (arrayPosition > 0) {
			// Destroys the chunk two behind the one just spawned (arrayPosition - 1 before the
			// increment).
			NetworkServer.Destroy (loadedLevelChunks [arrayPosition - 1]);
		}

		arrayPosition++; //update the array position

		// True only while no upward load has happened since the reset. After one, arrayPosition
		// stays below bottom and no more overlays spawn.
		if (arrayPosition == bottom) {
			//Spawn the chunkOverlay clone
			GameObject clone2 = Instantiate(chunkOverlayPrefab, spawnPos, Quaternion.identity) as GameObject;
			ExteriorChunkOverlayBehavior compR = clone2.GetComponent<ExteriorChunkOverlayBehavior>();
			mostRecentOverlay = clone2;
			NetworkServer.Spawn (clone2);
		}

		//move ExteriorLevelGenerator's collider so that it can detect the next chunk.
		MoveCollidersDown();

		// Re-skins on every client, because the newly spawned chunk arrives with default sprites.
		CallRpcWaterTypeImplement ();

		GameControllerBehavior.aStarGenerator.MoveGraphDown ();

		if (OnChangedLevelChunk != null) {
			OnChangedLevelChunk ();
		}
	}
		
	/// <summary>
	/// Spawns 400 above the generator, which is two chunk heights because the generator sits one
	/// chunk below the current one. It then destroys the chunk below the player.
	/// </summary>
	private void LoadChunkUp(ExteriorLevelChunk Chunk){
		//Calculate position
		Vector2 spawnPos = new Vector2(transform.position.x, transform.position.y + 400);

		//Spawn the chunk
		GameObject clone = Instantiate(Chunk.prefab, spawnPos, Quaternion.identity) as GameObject;

		ExteriorLevelChunkBehavior cloneBehavior = clone.GetComponent<ExteriorLevelChunkBehavior> ();
		if (cloneBehavior != null) {
			cloneBehavior.NetworksyncXscale = Chunk.desiredXScale;
			cloneBehavior.NetworksyncYScale = Chunk.desiredYScale;
		}

		NetworkServer.Spawn (clone);

		newChunk = clone;
		clone.transform.parent = ExteriorChunkParent.transform;
		// Written before arrayPosition is decremented, so this is the slot two above the current
		// one.
		loadedLevelChunks [arrayPosition - 2] = clone;

		//destroy the last chunk
		NetworkServer.Destroy (loadedLevelChunks [arrayPosition]);

		arrayPosition--; //update the array position

		//shift the network transform colliders up 200
		MoveCollidersUp();
	
		CallRpcWaterTypeImplement ();

		GameControllerBehavior.aStarGenerator.MoveGraphUp ();

		if (OnChangedLevelChunk != null) {
			OnChangedLevelChunk ();
		}
	}

	private void MoveCollidersUp(){
		this.transform.position = new Vector2 (this.transform.position.x, this.transform.position.y + 200);
	}

	private void MoveCollidersDown(){
		this.transform.position = new Vector2 (this.transform.position.x, this.transform.position.y - 200);
	}

	/// <summary>
	/// For example, subEnginePower 3 and a roll of 0.5 give (0.5*0.8 + 1*0.2)*2 = 1.2, which rounds
	/// to 1 and selects M chunks.
	/// </summary>
	private void SetLevelStyle(){
		//get a random number, get the parameters file, get the layer we're at, etc.

		//parameters
		//1. random number from 0 to 1
		float randomNumber = UnityEngine.Random.Range(0f,1f);
		//2. playerLevel parameter
		float playerLevel = (float)GameControllerBehavior.subStats.subEnginePower / 3f; //assuming 1 - 3 intervals

		//calculate a localized difficulty level for this chunk
		randomNumber = randomNumber * .8f;
		playerLevel = playerLevel * .2f;
		// With subEnginePower between 0 and 3 this lies in [0, 2]. The clamp covers higher power.
		// RoundToInt sends exact halves to the even integer, so 0.5 gives 0.
		float localizedDifficulty = (randomNumber+playerLevel)*2; //this has to equal a number between 0 and 2 for the sake of levelStyle oversight
		//if these numbers were to be floored to nearest integer, it should always be a number between 0 and 2
		//value 0 = O chunks (stress free), value 1 = M chunks (low-medium level of intensity), 2 = C chunks (high intensity)
		//I am overcomplicating this because desiredDifficulty wouldn't overlap all levels very well.

		levelStyle = Mathf.Clamp(Mathf.RoundToInt(localizedDifficulty), 0, 2);
	}

	/// <summary>
	/// Re-reads the type from the AIDM rather than a networked field. Until the AIDM exists with a
	/// non-zero type, it retries itself every second.
	/// </summary>
	public void WaterTypeImplement(){
		//box effector 2d custom needs this message - called when the player scans.

		if (GameControllerBehavior.AIDM != null && GameControllerBehavior.AIDM.currentWaterType != 0) {
			waterType = GameControllerBehavior.AIDM.currentWaterType;
		} else {
			Invoke ("WaterTypeImplement", 1);
			return;
		}
		// find rock clusters
		GameObject[] rockClusters = GameObject.FindGameObjectsWithTag ("Rock");
		// The object lists are searched again on every call because chunks spawn and despawn
		// between calls. Entries without a SpriteRenderer stay null.
		SpriteRenderer[] rockClusterRenderers = new SpriteRenderer[rockClusters.Length];

		for(int x = 0; x < rockClusters.Length; x++){
			SpriteRenderer spriteRenderer = rockClusters[x].GetComponent<SpriteRenderer>();
			if (spriteRenderer != null) {
				rockClusterRenderers [x] = spriteRenderer;
			}
		}

		//get all trenchWalls in the scene
		GameObject[] trenchWalls = GameObject.FindGameObjectsWithTag ("TrenchWall");
		SpriteRenderer[] trenchWallsRenderers = new SpriteRenderer[trenchWalls.Length];

		for (int x = 0; x < trenchWalls.Length; x++) {
			SpriteRenderer spriteRenderer = trenchWalls [x].GetComponent<SpriteRenderer> ();
			if (spriteRenderer != null) {
				trenchWallsRenderers [x] = spriteRenderer;
			}
		}

		//if we haven't already set this value - find all waterTiles
		//Setting up again to refresh newly informed waterTiles
		waterTiles = GameObject.FindGameObjectsWithTag ("WaterTile");
		waterTileRenderers = new SpriteRenderer[waterTiles.Length];
		for(int x=0; x<waterTiles.Length; x++){
			waterTileRenderers[x] = waterTiles[x].GetComponent<SpriteRenderer> ();
		}

		// An exception here, such as a short sprite array, is logged. Renderers already changed
		// keep their new sprite.
		try {
			// Outside 1–10 nothing is re-skinned, and the rock swap below reuses the previous
			// spriteSheetName.
			switch (waterType) {
			case 1: 
				//Blue
				//watertiles and trenchwalls
				spriteSheetName = "AtlanticExteriorRockTileset";
				myBossChunk = 0;
				foreach (SpriteRenderer renderer in waterTileRenderers) {
					renderer.sprite = waterTileTypes [0];
				}
				foreach (SpriteRenderer renderer in trenchWallsRenderers)  {
						renderer.sprite = trenchWallTypes [0];
				}
				// Trench tops are re-skinned only for types 1–3.
				foreach (SpriteRenderer renderer in localTrenchTops) {
					renderer.sprite = trenchTopTypes [0];
				}
				waterOverlay.sprite = waterOverlayTypes [0];
				waterOverlayRenderTexture.sprite = waterOverlayTypes [0];
				caveOverlay.sprite = waterOverlayTypes [0];
				break;
			case 2: 
				//Green
				spriteSheetName = "ArcticExteriorRockTileset";
				myBossChunk = 1;
				foreach (SpriteRenderer renderer in waterTileRenderers) {
					renderer.sprite = waterTileTypes [1];
				}
				foreach (SpriteRenderer renderer in trenchWallsRenderers)  {
						renderer.sprite = trenchWallTypes [1];
				}
				foreach (SpriteRenderer renderer in localTrenchTops) {
					renderer.sprite = trenchTopTypes [1];
				}
				waterOverlay.sprite = waterOverlayTypes [1];
				waterOverlayRenderTexture.sprite = waterOverlayTypes [1];
				caveOverlay.sprite = waterOverlayTypes [1];
				break;
			case 3: 
				//Red
				spriteSheetName = "StormyExteriorRockTileset";
				myBossChunk = 2;
				foreach (SpriteRenderer renderer in waterTileRenderers) {
					renderer.sprite = waterTileTypes [2];
				}
				foreach (SpriteRenderer renderer in trenchWallsRenderers)  {
						renderer.sprite = trenchWallTypes [2];
				}
				foreach (SpriteRenderer renderer in localTrenchTops) {
					renderer.sprite = trenchTopTypes [2];
				}
				waterOverlay.sprite = waterOverlayTypes [2];
				waterOverlayRenderTexture.sprite = waterOverlayTypes [2];
				caveOverlay.sprite = waterOverlayTypes [2];
				break;
			case 4: 
				//Purple
				spriteSheetName = "DarkWaterExteriorRockTileset";
				myBossChunk = 3;
				foreach (SpriteRenderer renderer in waterTileRenderers) {
					renderer.sprite = waterTileTypes [3];
				}
				foreach (SpriteRenderer renderer in trenchWallsRenderers)  {
						renderer.sprite = trenchWallTypes [3];
				}
				waterOverlay.sprite = waterOverlayTypes [3];
				waterOverlayRenderTexture.sprite = waterOverlayTypes [3];
				caveOverlay.sprite = waterOverlayTypes [3];
				break;
			case 5: 
				//Yellow
				spriteSheetName = "BarnacleExteriorRockTileset";
				myBossChunk = 4;
				foreach (SpriteRenderer renderer in waterTileRenderers) {
					renderer.sprite = waterTileTypes [4];
				}
				foreach (SpriteRenderer renderer in trenchWallsRenderers)  {
						renderer.sprite = trenchWallTypes [4];
				}
				waterOverlay.sprite = waterOverlayTypes [4];
				waterOverlayRenderTexture.sprite = waterOverlayTypes [4];
				caveOverlay.sprite = waterOverlayTypes [4];
				break;
			case 6: 
				//Pink
				spriteSheetName = "VolcanicExteriorRockTileset";
				myBossChunk = 5;
				foreach (SpriteRenderer renderer in waterTileRenderers) {
					renderer.sprite = waterTileTypes [5];
				}
				foreach (SpriteRenderer renderer in trenchWallsRenderers)  {
						renderer.sprite = trenchWallTypes [5];
				}
				waterOverlay.sprite = waterOverlayTypes [5];
				waterOverlayRenderTexture.sprite = waterOverlayTypes [5];
				caveOverlay.sprite = waterOverlayTypes [5];
				break;
			case 7: 
				//Lavender
				spriteSheetName = "JellyExteriorRockTileset";
				myBossChunk = 6;
				foreach (SpriteRenderer renderer in waterTileRenderers) {
					renderer.sprite = waterTileTypes [6];
				}
				foreach (SpriteRenderer renderer in trenchWallsRenderers)  {
						renderer.sprite = trenchWallTypes [6];
				}
				waterOverlay.sprite = waterOverlayTypes [6];
				waterOverlayRenderTexture.sprite = waterOverlayTypes [6];
				caveOverlay.sprite = waterOverlayTypes [6];
				break;
			case 8: 
				//Greyish
				spriteSheetName = "GigerExteriorRockTileset";
				myBossChunk = 7;
				foreach (SpriteRenderer renderer in waterTileRenderers) {
					renderer.sprite = waterTileTypes [7];
				}
				foreach (SpriteRenderer renderer in trenchWallsRenderers)  {
					renderer.sprite = trenchWallTypes [7];
				}
				waterOverlay.sprite = waterOverlayTypes [7];
				waterOverlayRenderTexture.sprite = waterOverlayTypes [7];
				caveOverlay.sprite = waterOverlayTypes [7];
				break;
			case 9: 
				//Brown
				spriteSheetName = "PrehistoricExteriorRockTileset";
				myBossChunk = 8;
				foreach (SpriteRenderer renderer in waterTileRenderers) {
					renderer.sprite = waterTileTypes [8];
				}
				foreach (SpriteRenderer renderer in trenchWallsRenderers)  {
						renderer.sprite = trenchWallTypes [8];
				}
				waterOverlay.sprite = waterOverlayTypes [8];
				waterOverlayRenderTexture.sprite = waterOverlayTypes [8];
				caveOverlay.sprite = waterOverlayTypes [8];
				break;
			case 10: 
				//Darkish
				spriteSheetName = "RlyehExteriorRockTileset";
				myBossChunk = 9;
				foreach (SpriteRenderer renderer in waterTileRenderers) {
					renderer.sprite = waterTileTypes [9];
				}
				foreach (SpriteRenderer renderer in trenchWallsRenderers)  {
						renderer.sprite = trenchWallTypes [9];
				}
				waterOverlay.sprite = waterOverlayTypes [9];
				waterOverlayRenderTexture.sprite = waterOverlayTypes [9];
				caveOverlay.sprite = waterOverlayTypes [9];
				break;
			}

			//set sprites for all visible ground tiles
			//load sprites from sprite sheet
			Sprite[] loadedSprites = Resources.LoadAll<Sprite> (spriteSheetName);
			// Rock sprites are swapped by name. Each rock keeps its sprite's name across sheets,
			// and a rock with no same-named sprite in the new sheet keeps its current one.
			foreach (SpriteRenderer renderer in rockClusterRenderers) {
				if (renderer != null) {
					string spriteName = renderer.sprite.name;
					Sprite newSprite = Array.Find (loadedSprites, delegate(Sprite item) {
						return item.name == spriteName;
					});

					if (newSprite) {
						renderer.sprite = newSprite;
					}
				}
			}
		} catch(Exception e) {
			Debug.LogError ("Threw exception when running ExteriorLevelGenerator.WaterTypeImplement(): " + e.Message);
		}
	}

	[ClientRpc]
	public void RpcWaterTypeImplement(){
		WaterTypeImplement ();
	}

	/// <summary>
	/// Delays the reset by half a second after the event fires.
	/// </summary>
	private void ResetLevelAndRunFeast(){
		Invoke ("ResetLevel", .5f);
	}

	/// <summary>
	/// Server-only. This rebuilds the plan from index 0 and puts the generator and the submarine
	/// back at (270, -100).
	/// </summary>
	private void ResetLevel(){
		//destroy previous chunks
		foreach(GameObject chunk in loadedLevelChunks){
			if (chunk != null) {
				NetworkServer.Destroy (chunk);
			}
		}

		//reset level generation
		levelChunks = new ExteriorLevelChunk[levelLength];
		levelChunks [0] = new ExteriorLevelChunk (FirstChunkAfterResetLevelGenerator, 1, 1);
		loadedLevelChunks = new GameObject[levelLength];
		loadedBossChunk = false;
		arrayPosition = 0;
		top = 0;
		bottom = 0;

		//destroy the previoulsy loaded FirstChunkLoaded that's now going to be replaced by FirstChunkAfterResetLevelGenerator
		NetworkServer.Destroy (FirstChunkLoaded);

		//load the new chunk after assigning it to the array of loaded chunks
		Vector2 spawnPos = new Vector2 (270, -100);
		// Spawned after the slot and parent are set, so the spawn message includes the parent
		// assignment.
		GameObject clone = Instantiate (FirstChunkAfterResetLevelGenerator, spawnPos, Quaternion.identity) as GameObject;
		loadedLevelChunks [0] = clone;
		clone.transform.parent = ExteriorChunkParent.transform;
		NetworkServer.Spawn (clone);

		//move colliders (so that it doesn't attempt to write a level).
		this.transform.position = new Vector2 (270, -100);

		//grant the player all their subEnginePower
		GameControllerBehavior.subStats.NetworksubPower = GameControllerBehavior.subStats.subPower + GameControllerBehavior.subStats.subEnginePower; //this could be done from classes since it's not privileged code
		// Adds all engine power to sub power before zeroing it. SetLevelStyle's playerLevel term
		// then starts from 0.
		GameControllerBehavior.subStats.NetworksubEnginePower = 0;

		//relay to all sub stuff that should be reset: resetSubmarinePosition & all auto/disengaged from consoles
		CallRpcResetSubPosition();

		//debug the boss death event
		ExteriorEnemyHealth.FireOnBossKilledDebug ();
	}

	/// <summary>
	/// Runs on every client, including a host. On a host the server branch at the end schedules a
	/// check.
	/// </summary>
	[ClientRpc]
	public void RpcResetSubPosition(){
		//all clients get the submarine object and move it back to start position.
		if (GameControllerBehavior.submarine != null) {
			// The camera is snapped to the sub as well, so it does not trail in from the old
			// depth.
			GameControllerBehavior.submarine.transform.position = new Vector2 (270, -100);
			ExteriorCameraVariables.extCamera.transform.position = GameControllerBehavior.submarine.transform.position; //this helps with delays
		} else {
			Debug.LogError ("GameControllerBehavior.submarine was null when running ExteriorLevelGeneratorBehavior.RpcResetSubPosition()");
		}
		//also disengage all from consoles
		Console[] allConsoles = GameObject.FindObjectsOfType<Console> ();
		foreach (Console con in allConsoles) {
			// Each console is handled in its own try, so one failure does not stop the rest from
			// disengaging.
			try {
				// Beds and the main power switch keep their users through a reset.
				if (con.gameObject.tag != "Bed" && con.gameObject.tag != "MainPowerConsoleSwitch") {
					//reset the scriptref for each player
					if (con.playerUsing != null && NetworkManagerBehavior.myLocalPlayer != null) {
						if (con.playerUsing == NetworkManagerBehavior.myLocalPlayer) {
							NetworkManagerBehavior.myLocalPlayer.GetComponent<MoveCharacter> ().SetOnConsole (false);
						}
					}
					con.Disengage ();
				}
			} catch (Exception) {
				Debug.LogWarning ("Threw exception when trying to disengage from all consoles in ExteriorLevelGeneratorBehavior.RpcResetSubPosition()");
			}
		}
		//only on server, check if it worked. if it didn't work, do it again.
		if (isServer) {
			// On a host this and CheckIfSubPositionReset form a loop that resends the reset every
			// half second until the sub is at or above y = -130.
			Invoke ("CheckIfSubPositionReset", .5f);
		}
	}

	private void CheckIfSubPositionReset(){
		if (GameControllerBehavior.submarine != null) {
			// -130 is 30 below the reset height of -100. Anything deeper means the move did not
			// take.
			if (GameControllerBehavior.submarine.transform.position.y < -130) {
				CallRpcResetSubPosition ();
			}
		} else {
			Debug.LogError ("GameControllerBehavior.submarine was null when running ExteriorLevelGeneratorBehavior.CheckIfSubPositionReset()");
		}
	}

	private void ImplementWaterTypeForMidGameJoiner(GameObject newPlayer){
		StartCoroutine (ThrowRpcWaterTypeImplement());
	}

	private IEnumerator ThrowRpcWaterTypeImplement(){
		// Waits a random 2–4 seconds, then broadcasts to all clients, not only the joiner.
		float randWait = UnityEngine.Random.Range (2f, 4f);
		yield return new WaitForSeconds (randWait);
		CallRpcWaterTypeImplement ();
	}

	void UNetVersion()
	{}

	public partial class ExteriorLevelChunk{
		public GameObject prefab;
		public float desiredXScale;
		public float desiredYScale;

		/// <summary>
		/// Plain data for one planned chunk. Scales are 1 or -1 as produced by GenerateNextChunk.
		/// </summary>
		public ExteriorLevelChunk(GameObject myPrefab, float myXScale, float myYScale){
			prefab = myPrefab;
			desiredXScale = myXScale;
			desiredYScale = myYScale;
		}
	}

	public void CallRpcWaterTypeImplement()
	{
		// Only a peer with an active server may send. Elsewhere the call is logged and dropped.
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcWaterTypeImplement called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcWaterTypeImplement);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		// Sends to all clients on channel 0. The id written above must be the one registered in
		// the static constructor.
		SendRPCInternal(networkWriter, 0, "RpcWaterTypeImplement");
	}

	public void CallRpcResetSubPosition()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcResetSubPosition called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcResetSubPosition);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(networkWriter, 0, "RpcResetSubPosition");
	}

	/// <summary>
	/// Receiving side. It rejects the call when no client is active.
	/// </summary>
	static protected void InvokeRpcRpcWaterTypeImplement(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcWaterTypeImplement called on server.");
			return;
		}
		((ExteriorLevelGeneratorBehavior)obj).RpcWaterTypeImplement();
	}

	static protected void InvokeRpcRpcResetSubPosition(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcResetSubPosition called on server.");
			return;
		}
		((ExteriorLevelGeneratorBehavior)obj).RpcResetSubPosition();
	}

	/// <summary>
	/// Links each RPC id to its invoke handler. The sender and the receiver read the same static
	/// fields, so the ids match.
	/// </summary>
	static ExteriorLevelGeneratorBehavior()
	{
		kRpcRpcWaterTypeImplement = 1450558919;
		NetworkBehaviour.RegisterRpcDelegate(typeof(ExteriorLevelGeneratorBehavior), kRpcRpcWaterTypeImplement, InvokeRpcRpcWaterTypeImplement);
		kRpcRpcResetSubPosition = 1052331663;
		NetworkBehaviour.RegisterRpcDelegate(typeof(ExteriorLevelGeneratorBehavior), kRpcRpcResetSubPosition, InvokeRpcRpcResetSubPosition);
		NetworkCRC.RegisterBehaviour("ExteriorLevelGeneratorBehavior", 0);
	}


	/// <summary>
	/// Writes no state and reports nothing dirty. The water type reaches clients only through
	/// RpcWaterTypeImplement.
	/// </summary>
	public override bool OnSerialize(NetworkWriter writer, bool forceAll)
	{
		bool flag = default(bool);
		return flag;
	}

	public override void OnDeserialize(NetworkReader reader, bool initialState)
	{
	}
}
