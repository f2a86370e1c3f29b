using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using System.Diagnostics;

/// <summary>
/// Persistent singleton that watches gold, player health and sub health every frame, and flags the
/// session once any value is out of range.
/// </summary>
public class CheatCheckerBehavior : MonoBehaviour
{
  // Singleton
  public static CheatCheckerBehavior singleton = null;

  /// <summary>
  /// True when this session must not be saved. CheatingDetected sets both flags, so either one
  /// alone is enough.
  /// </summary>
  public static bool cheatedOrCustomGame 
  {
    get {    
      return cheated || GameSessionOptions.customGameStatic;
    }
  }
  
  // Health controller of the local player, watched for impossible health values.
  public static HealthController myPlayerHealthController;
  
  // Set to true when any sort of cheating is detected. Usually means the player's save will not
  // be updated at the end of the game.
  public static bool cheated;

  private void Awake () {
    // Only the first instance survives scene loads, so there is never a second check loop or a
    // second sceneLoaded handler.
    if (singleton != null) {
      Destroy(gameObject);
    } else {
      singleton = this;
      DontDestroyOnLoad(gameObject);
    }
  }

  private void Start () {
    StartCoroutine(CheckCheatStats());

    // CheatingDetected stops the loop, so each scene load starts it again.
    SceneManager.sceneLoaded += StartCheatCheckerCoroutine;
  }

  void OnDisable(){
    StopAllCoroutines();
    CancelInvoke();
    SceneManager.sceneLoaded -= StartCheatCheckerCoroutine;
  }

  public static void ClearAllStaticsAfterSave(){
    myPlayerHealthController = null;
  }

  private void StartCheatCheckerCoroutine(Scene newScene, LoadSceneMode mode){
    // Stop first so a scene load never leaves two check loops running.
    StopAllCoroutines();
    StartCoroutine(CheckCheatStats());
  }

  private IEnumerator CheckCheatStats () {
    while (true) {
      //Check gold
      if(GlobalStats.globalGold > 0){
        // The shadow total is always kept exactly 20 above the real gold. Code that changes one
        // without the other will flag a cheat.
        if(GlobalStats.globalGoldCheat != GlobalStats.globalGold + 20){
          	CheatingDetected();
		    }
		    if(GoldControllerBehavior.gold >= 1000000){
			    CheatingDetected();
		    }
      }

      //Check health
      if(myPlayerHealthController != null && myPlayerHealthController.playerHealth >= 999){
        CheatingDetected();
      }

      //Check sub health
      if(GameControllerBehavior.subStats != null && GameControllerBehavior.subStats.subHealth >= 999){
        CheatingDetected();
      }
			
      // Checks run once per frame, after rendering.
      yield return new WaitForEndOfFrame();
    }//End of infinite loop
  }


  /**
   * Called when cheating is detected. Marks the session as cheated so it will not be saved,
   * and tells the server.
   **/
  private void CheatingDetected(){
    if(!SubStats.devMode){  // Don't throw cheating error in devmode
      cheated = true;
      GameSessionOptions.customGameStatic = true;
      UnityEngine.Debug.LogError("Cheating software was detected running. Items, gold, and score from this session will not be saved.");
      TechLogCanvasBehavior.SetDisplayString("Cheating has been detected. Items, gold, and score from this session will not be saved.",180);

      // Ends the check loop, so this fires at most once until the next scene load.
      StopAllCoroutines();

      if(NetworkManagerBehavior.myPlayerNetworking != null){
        NetworkManagerBehavior.myPlayerNetworking.CallCmdICheated();
      }
    }
  }

  private bool ConfirmCheatProcess(){
    Process[] processes = Process.GetProcesses();
    foreach(Process childProcess in processes){
      // A process can exit between listing and reading its name. Catching per process keeps the
      // rest of the scan going.
      try{
        string processNameLowered = childProcess.ProcessName.ToLower();
        if(processNameLowered.Contains("cheat")){return true;}
      }catch(System.Exception){
        UnityEngine.Debug.LogWarning("Exception thrown when doing cheat checking for-loop. Most often this is a process quitting before getting its name.");
      }
    }
    return false;
  }

  private void NetworkManagerCleanup(){
    UnityEngine.Debug.LogError("CheatChecker is running NetworkManagerCleanup");
    if (NetworkManager.singleton != null) {
      NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().CallFireOnGameEnd("PlayMenu");
    }
  }

  private void QuitGame(){
    UnityEngine.Debug.LogError("CheatChecker is closing the application");
    Application.Quit();
  }

}
