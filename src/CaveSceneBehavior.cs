/*
 * Builds and tears down the interior scene for a cave visit. CreateCaveScene loads a Resources
 * prefab chosen by cave type, and for civilizations by water type, makes it a child of this object
 * and applies any CivilizationRootBehavior offset. DestroyCaveScene has the server destroy chunks
 * and decorations, then resets the static chunk bookkeeping and the hatch's ready flag and
 * destroys the scene. On the server it also sweeps the ULPoint–BRPoint region two seconds later
 * for networked objects left behind.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class CaveSceneBehavior : MonoBehaviour {
	
	public delegate void CaveSceneEvents();

	/// <summary>
	/// Static, so subscribers outlive any one instance until ClearAllStatics drops them.
	/// </summary>
	public static event CaveSceneEvents OnCaveSceneLoadedLocal;
	
	public LayerMask playerLayer;
	public LayerMask enemyLayer;
	public LayerMask defaultLayer;

	public GameObject instantiatedCaveScene;
	public GameObject ULPoint;
	public GameObject BRPoint;

	void Awake() {
		// Registers this instance as the scene host that other code reaches through
		// GameControllerBehavior.
		GameControllerBehavior.caveScene = this;
	}

	public void CreateCaveScene(CaveBehavior.CaveType caveType, int waterType, int desiredBossIndex=1) {

		GameObject desiredScene = null;

		switch (caveType) {
			case (CaveBehavior.CaveType.CAVE):
				//load prefab called CaveScenePrefab
				desiredScene = (GameObject) Resources.Load("CaveScenePrefab");

				break;
			case (CaveBehavior.CaveType.CIVILIZATION):
				// Water types 1 through 10 each select one civilization prefab.
				switch (waterType) {
					case (1):
						desiredScene = (GameObject) Resources.Load("CivilizationAtlantisPrefab");
						break;
					case (2):
						desiredScene = (GameObject) Resources.Load("CivilizationIceCave2");
						break;
					case (3):
						desiredScene = (GameObject) Resources.Load("CivilizationShipwreckPrefab");
						break;
					case (4):
						desiredScene = (GameObject) Resources.Load("CivilizationWhaleCarcassPrefab");
						break;
					case (5):
						desiredScene = (GameObject) Resources.Load("CivilizationBarnacleHivePrefab");
						break;
					case (6):
						desiredScene = (GameObject) Resources.Load("CivilizationTikiPrefab");
						break;
					case (7):
						desiredScene = (GameObject) Resources.Load("CivilizationAurelianPrefab");
						break;
					case (8):
						desiredScene = (GameObject) Resources.Load("CivilizationGigerPrefab");
						break;
					case (9):
						desiredScene = (GameObject) Resources.Load("CivilizationEgyptPrefab");
						break;
					case (10):
						desiredScene = (GameObject) Resources.Load("CivilizationNautilusPrefab");
						break;
				}
				break;
			case (CaveBehavior.CaveType.BOSS):
				// The index is appended to the name, so the default of 1 loads
				// "GuardianBossLevel1".
				string bossPrefab = "GuardianBossLevel" + desiredBossIndex.ToString();
				desiredScene = (GameObject) Resources.Load(bossPrefab);
				break;
			case (CaveBehavior.CaveType.CRABSHACK):
				desiredScene = (GameObject) Resources.Load("HermitHovelInterior");
				break;
			case (CaveBehavior.CaveType.MUDGIANTCAVE):
				desiredScene = (GameObject) Resources.Load("CaveScenePrefab");
				// Reuses the normal cave prefab but sets water type 11, which
				// CaveNameCanvasBehavior checks to show its special title.
				CaveGenerationAdvisorBehavior.waterType = 11;
				break;
			case (CaveBehavior.CaveType.ANCIENTSCHOLARS):
				desiredScene = (GameObject) Resources.Load("ScholarsLevelPrefab");
				break;
			case (CaveBehavior.CaveType.LUNARGUARDIAN):
				desiredScene = (GameObject) Resources.Load("MoonBossLevel");
				break;
			case (CaveBehavior.CaveType.ANCIENTINTERIOR):
				desiredScene = (GameObject) Resources.Load("AncientOneInterior");
				break;

			default:
				break;
		}

		instantiatedCaveScene = Instantiate(desiredScene, transform.position, Quaternion.identity) as GameObject;
		// Parenting keeps the scene under this object so the offset below can be applied in local
		// space.
		instantiatedCaveScene.transform.parent = transform;

		//move the scene if it has a spawn offset;
		if (instantiatedCaveScene.GetComponent<CivilizationRootBehavior>() != null) {
			// SpawnOffset is applied as localPosition, relative to this object's position.
			instantiatedCaveScene.transform.localPosition = instantiatedCaveScene.GetComponent<CivilizationRootBehavior>().SpawnOffset;
		}

		Debug.Log("Cave instantiated: " + instantiatedCaveScene.name);
	}

	public void FireOnCaveSceneLoadedLocalEvent() {
		// Invoking an event with no subscribers would throw, hence the null check.
		if (OnCaveSceneLoadedLocal != null) {
			OnCaveSceneLoadedLocal();
		}
	}

	public static void ClearAllStatics() {

		OnCaveSceneLoadedLocal = null;
	}

	//This should Destroy the Cave Scene
	public void DestroyCaveScene() {

		//find the Cave chunk Behavior of this Cave Scene
		var caveChunks = instantiatedCaveScene.GetComponentInChildren<CaveGenerationAdvisorBehavior>();
		var cavePopulator = instantiatedCaveScene.GetComponentInChildren<CavePopulatorBehavior>();

		//if you are the server, destroy the Cave chunks!
		if (NetworkManagerBehavior.myPlayerNetworking.isServer) {
			if (caveChunks != null) {
				caveChunks.ServerDestroyAllCaveChunks();
			}

			if (cavePopulator != null) {
				cavePopulator.ServerDestroyAllDecorations();
			}
			// The coroutine runs on this component rather than on the scene being destroyed, so it
			// survives Destroy(instantiatedCaveScene) below.
			StartCoroutine(DestroyNetworkedCaveObjectsAgain());
		}

		if (caveChunks != null) {
			// Emptying the list and zeroing the count makes the next cave's chunks wait again in
			// DetermineIfReadyToPopulate until they re-register.
			CaveGenerationAdvisorBehavior.spawnedChunks.Clear();
			CaveGenerationAdvisorBehavior.totalChunkCount = 0;
		}

		SubmarineHatchBehavior.caveIsReady = false;

		//then destroy the cave Scene;
		Destroy(instantiatedCaveScene);

	}

	IEnumerator DestroyNetworkedCaveObjectsAgain(){
		yield return new WaitForSeconds(2);
		var networkedObjects = FindObjectsOfType<NetworkIdentity>();
		foreach(NetworkIdentity _net in networkedObjects){
			// Inside means strictly right of ULPoint and left of BRPoint horizontally, and
			// strictly between BRPoint and ULPoint vertically; objects exactly on the boundary are
			// left alone.
			if(_net.gameObject.transform.position.x > ULPoint.transform.position.x && 
				_net.gameObject.transform.position.x < BRPoint.transform.position.x &&
				_net.gameObject.transform.position.y > BRPoint.transform.position.y && 
				_net.gameObject.transform.position.y < ULPoint.transform.position.y){//if the object is within your cave region at all

				// A layer is in a mask when its bit (1 shifted by the layer number) is set; enemy
				// layers are checked first, so an object matching several masks is handled as an
				// enemy.
				if(((1 << _net.gameObject.layer) & enemyLayer.value) != 0){//has to be on a unit layer to be considered for destruction.
					
					if(_net.gameObject != null){
						Debug.LogWarning("Destroying networked object in cave region "+_net.gameObject);
						NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestDestroyObject(_net.gameObject);	
					}
					continue;
				}else if(((1 << _net.gameObject.layer) & defaultLayer.value) != 0){//if it is at default layer, it MIGHT be a skeleton, move it to hatch.
					if(_net.gameObject.name == "Skeleton"){
						Debug.LogWarning("Moving skeleton from cave zone to hatch "+_net.gameObject);
						// Skeletons are placed 1.5 units below the hatch, the same spot players
						// get.
						_net.gameObject.transform.position = new Vector2(GameControllerBehavior.hatchBehavior.transform.position.x, GameControllerBehavior.hatchBehavior.transform.position.y-1.5f);
					}
					continue;
					
				}else if(((1 << _net.gameObject.layer) & playerLayer.value) != 0){//move the player out of the cave to the hatch 
					Vector2 _tempHatchSpawn = new Vector2(GameControllerBehavior.hatchBehavior.transform.position.x, GameControllerBehavior.hatchBehavior.transform.position.y-1.5f);
					PlayerNetworking _isPlayer = _net.gameObject.GetComponent<PlayerNetworking>();
					if(_isPlayer != null){
						_net.gameObject.transform.position = _tempHatchSpawn;
						Debug.LogWarning("Moving player from cave zone to hatch"+_net.gameObject);
						// The position is set on the server and also pushed to clients through the
						// RPC.
						_net.gameObject.GetComponent<PlayerNetworking>().CallRpcForcePlayerToPostition(_tempHatchSpawn);
					}
					continue;
					
				}else{continue;}
			}else{continue;}
		}
	}
}
