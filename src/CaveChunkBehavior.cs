/*
 * Populates one cave chunk on the server from a synced seed. Coroutines started in Start register
 * the chunk in CaveGenerationAdvisorBehavior.spawnedChunks and note whether the object is server
 * or client. They also wait until every chunk is registered and the seed has arrived. Update then
 * runs GetAllSpawnPoints, CalculateProportions and SetSpawnPoints once, in that order. Spawn
 * points are child transforms whose names contain "ExpeditionObjectSpawn"; a random share is set
 * aside as decoration points, and the rest are split into treasure, enemy and decoration points
 * and handed to the CavePopulatorBehavior found by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Random = System.Random;

public partial class CaveChunkBehavior : NetworkBehaviour {

	private CavePopulatorBehavior cavePopulator;

	[Header("Adjustable Settings")] public int desiredTreasure = 1;
	public int desiredEnemies = 1;
	public int desiredDecorations = 4;
	public Sprite[] atlanticOverlays;
	public Sprite[] arcticOverlays;
	public Sprite[] cursedOverlays;
	public Sprite[] darkOverlays;
	public Sprite[] barnacleOverlays;
	public Sprite[] volcanicOverlays;
	public Sprite[] jellyOverlays;
	public Sprite[] gigerOverlays;
	public Sprite[] prehistoricOverlays;

	/// <summary>
	/// Bounds on the fraction of spawn points diverted to decorations before proportions are
	/// computed; the fraction is drawn uniformly between them.
	/// </summary>
	public static double minPercentPointsRemoved = 0.25;
	public static double maxPercentPointsRemoved = 0.5;

	public int treasureCount;
	public int enemyCount;
	public int decorationCount;

	public bool checkedIfServer;
	public bool readyToPopulate;

	/// <summary>
	/// Static, so the GetProportions call below is serialized across all chunks.
	/// </summary>
	static Object spawnLock = new Object();
	
	private bool populated=false;
	
	private Random rand;

	/// <summary>
	/// DetermineIfReadyToPopulate treats a seed of zero as not yet received; a nonzero seed feeds
	/// the System.Random behind every population choice.
	/// </summary>
	[SyncVar] public int seed;

	public GameObject overlayPrefab;

	private List<GameObject> spawnPoints = new List<GameObject>();
	private List<GameObject> treasureSpawnPoints = new List<GameObject>();
	private List<GameObject> enemySpawnPoints = new List<GameObject>();
	private List<GameObject> decorationSpawnPoints = new List<GameObject>();
	/// <summary>
	/// Static buffer of points pulled out in CalculateProportions; SetSpawnPoints empties it into
	/// this chunk's decoration list within the same Update.
	/// </summary>
	private static List<GameObject> extraDecorationSpawnPoints = new List<GameObject>();

	public int Networkseed {
		get {
			return seed;
		}
		set {
			// Marks dirty bit 1 so the new seed is sent to clients.
			SetSyncVar(value, ref seed, 1u);
		}
	}

	void Awake() {
		GameObject _cavePopulator = GameObject.Find("CavePopulator");
		if (_cavePopulator != null) {
			cavePopulator = _cavePopulator.GetComponent<CavePopulatorBehavior>();
		}
	}

	void Start() {

		StartCoroutine(DetermineIfServer());
		StartCoroutine(DetermineIfReadyToPopulate());
		StartCoroutine(AddChunkToList());

		//if you are the server take a note
		if (NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer) {
			cavePopulator.Pre_CaveGeneration();
		}
	}

	void Update() {

		// populated is set before the work so a chunk populates at most once, even though the
		// condition keeps holding afterwards.
		if (readyToPopulate && !populated && checkedIfServer && isServer) {
			this.populated = true;
			GetAllSpawnPoints();
			CalculateProportions();
			SetSpawnPoints();
		}
	}

	void OnDisable() {
		StopAllCoroutines();
		// Removing the chunk when disabled keeps it out of the spawnedChunks count that
		// DetermineIfReadyToPopulate compares against totalChunkCount.
		if (CaveGenerationAdvisorBehavior.spawnedChunks.Contains(gameObject)) {
			CaveGenerationAdvisorBehavior.spawnedChunks.Remove(gameObject);
		}
	}

	public static void ClearAllStatics() {
		if (extraDecorationSpawnPoints != null) {
			extraDecorationSpawnPoints.Clear();
		}
	}

	void GetAllSpawnPoints() {

		Transform[] childrenTransforms = GetComponentsInChildren<Transform>();
		foreach (Transform child in childrenTransforms) {
			if (child.name.Contains("ExpeditionObjectSpawn")) {
				spawnPoints.Add(child.gameObject);
			}
		}
	}

	void CalculateProportions() {

		if (NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer) {

			// Worked example: 20 points with NextDouble 0.4 gives 20*0.25 + 20*0.4*0.25 = 5 + 2 =
			// 7 points removed; an empty list yields zero and skips the loop.
			int pointsToRemove = (int) ((spawnPoints.Count * minPercentPointsRemoved) + spawnPoints.Count*rand.NextDouble()*(maxPercentPointsRemoved-minPercentPointsRemoved));
			for (int i = 0; i < pointsToRemove; i++) {

				// NextDouble is below 1, so the index stays within 0..Count-1 even as the list
				// shrinks.
				int sampleIndex = (int) (rand.NextDouble()* spawnPoints.Count);
				GameObject randomPoint = spawnPoints[sampleIndex];

				extraDecorationSpawnPoints.Add(randomPoint);
				spawnPoints.RemoveAt(sampleIndex);
			}

			lock (spawnLock) {
				Proportions numbers = cavePopulator.GetProportions(spawnPoints.Count, rand);
				treasureCount = numbers.treasure;
				enemyCount = numbers.enemies;
				decorationCount = numbers.decorations;
			}
		}
	}

	void SetSpawnPoints() {

		// Points are taken from the end of the list, and each loop also stops when the list runs
		// out, so the counts from GetProportions are upper limits; treasure is served first, then
		// enemies, then decorations.
		for (int i = 0; i < treasureCount && spawnPoints.Count > 0; i++) {

			treasureSpawnPoints.Add(spawnPoints[spawnPoints.Count-1]);
			spawnPoints.RemoveAt(spawnPoints.Count-1);
		}
		for (int i = 0; i < enemyCount && spawnPoints.Count > 0; i++) {

			enemySpawnPoints.Add(spawnPoints[spawnPoints.Count-1]);
			spawnPoints.RemoveAt(spawnPoints.Count-1);
		}
		
		// Set-aside points join the decoration list ahead of the remaining ones.
		decorationSpawnPoints.AddRange(extraDecorationSpawnPoints);
		extraDecorationSpawnPoints.Clear();
		
		for (int i = 0; i < decorationCount && spawnPoints.Count > 0; i++) {

			decorationSpawnPoints.Add(spawnPoints[spawnPoints.Count-1]);
			spawnPoints.RemoveAt(spawnPoints.Count-1);
		}

		//if there is a cave populator, populate it!
		if (cavePopulator != null && isServer) {
			// SpawnTreasure returns further points, which are added to the decorations before
			// SpawnDecorations runs.
			List<GameObject> extraDecorationList = cavePopulator.SpawnTreasure(treasureSpawnPoints, rand, seed);
			decorationSpawnPoints.AddRange(extraDecorationList);

			cavePopulator.SpawnEnemies(enemySpawnPoints, rand);
			cavePopulator.SpawnDecorations(decorationSpawnPoints, rand);

			//To spawn or not to spawn?
			if (rand.Next(0, 10) <= 3) {
				GameObject _overlay = Instantiate(overlayPrefab, transform.position, Quaternion.identity);
				ChunkOverlayBehavior _overlayBehavior = _overlay.GetComponent<ChunkOverlayBehavior>();
				_overlayBehavior.Networkseed = UnityEngine.Random.Range(0, 9999999);
				NetworkServer.Spawn(_overlay);
			}
		}
	}

	/// <summary>
	/// Ends with checkedIfServer set once the object is either server or client; a non-server
	/// client leaves early through the yield break.
	/// </summary>
	IEnumerator DetermineIfServer() {
		while (!isServer) {
			if (!isClient) {
				yield return null;
			} else {
				checkedIfServer = true;
				yield break;
			}
		}

		checkedIfServer = true;
	}

	public class Proportions {
		public int treasure;
		public int enemies;
		public int decorations;

		public Proportions() : this(0, 0, 0) {
		}

		public Proportions(int treasure, int enemies, int decorations) {
			this.treasure = treasure;
			this.enemies = enemies;
			this.decorations = decorations;
		}
	}

	IEnumerator AddChunkToList() {
		while (CaveGenerationAdvisorBehavior.spawnedChunks == null) {
			yield return null;
		}
		
		if (!CaveGenerationAdvisorBehavior.spawnedChunks.Contains(gameObject)) {
			CaveGenerationAdvisorBehavior.spawnedChunks.Add(gameObject);
		}
	}

	/// <summary>
	/// Each wait yields one frame per check; one extra frame passes before the ready flag, the
	/// cave-ready flag and the seeded generator are set together, so rand exists before Update can
	/// populate.
	/// </summary>
	IEnumerator DetermineIfReadyToPopulate() {
		while (CaveGenerationAdvisorBehavior.totalChunkCount <= 0) {
			yield return null;
		}

		while (seed == 0) {
			yield return null;
		}

		while (CaveGenerationAdvisorBehavior.spawnedChunks == null) {
			yield return null;
		}

		while (CaveGenerationAdvisorBehavior.spawnedChunks.Count < CaveGenerationAdvisorBehavior.totalChunkCount) {
			yield return null;
		}

		yield return null;

		readyToPopulate = true;
		SubmarineHatchBehavior.caveIsReady = true;

		rand = new Random(seed);
	}

}
