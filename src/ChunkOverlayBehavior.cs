/*
 * Gives a networked chunk overlay one sprite from the set for the current water type, using a
 * server-synced seed so every client draws the same index. The server also subscribes to the
 * leave-cave event so it can destroy the object across the network. The seed travels through
 * custom serialization that writes a dirty-bit mask followed by the seed, and the deserializer
 * reads them back in the same order.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

public class ChunkOverlayBehavior : NetworkBehaviour {

  // Use this to read in sprite variants  to instantiate with
  [Header("Overlays")]
  public Sprite[] atlanticOverlays;
  public Sprite[] arcticOverlays;
  public Sprite[] cursedOverlays;
  public Sprite[] darkOverlays;
  public Sprite[] barnacleOverlays;
  public Sprite[] volcanicOverlays;
  public Sprite[] jellyOverlays;
  public Sprite[] gigerOverlays;
  public Sprite[] prehistoricOverlays;

  // Seeded with the synced seed, so every client picks the same overlay
  System.Random rand;

  [SyncVar]
  public int seed;      //Used for network syncing. Server will send this to all connected clients. 
  
  // Cache initial server state
  private bool isServerOriginal;

  private void Awake(){

    // The server flag is captured once so that OnDisable unsubscribes from the same event it
    // subscribed to, even if the networking state has changed by then.
    isServerOriginal = NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer;
    if(isServerOriginal){
      NetworkManagerBehavior.LeaveCave += ServerDestroySelf;
    }
  }

  void OnDisable(){
    if(isServerOriginal){
      NetworkManagerBehavior.LeaveCave -= ServerDestroySelf;
    }
  }

	// Use this for initialization
	void Start () {
    // Water types outside 1 to 9 keep the atlantic set.
    Sprite[] overlaysToSpawn = atlanticOverlays;

    if(GameControllerBehavior.AIDM.currentWaterType == 1){
      overlaysToSpawn = atlanticOverlays;
    }
    if(GameControllerBehavior.AIDM.currentWaterType == 2){
      overlaysToSpawn = arcticOverlays;
    }
    if(GameControllerBehavior.AIDM.currentWaterType == 3){
      overlaysToSpawn = cursedOverlays;
    }
    if(GameControllerBehavior.AIDM.currentWaterType == 4){
      overlaysToSpawn = darkOverlays;
    }
    if(GameControllerBehavior.AIDM.currentWaterType == 5){
      overlaysToSpawn = barnacleOverlays;
    }
    if(GameControllerBehavior.AIDM.currentWaterType == 6){
      overlaysToSpawn = volcanicOverlays;
    }
    if(GameControllerBehavior.AIDM.currentWaterType == 7){
      overlaysToSpawn = jellyOverlays;
    }
    if(GameControllerBehavior.AIDM.currentWaterType == 8){
      overlaysToSpawn = gigerOverlays;
    }
    // Prehistoric Check
    if(GameControllerBehavior.AIDM.currentWaterType == 9){
      overlaysToSpawn = prehistoricOverlays;
    }
    // The same seed and the same array length give the same index on every machine, so all clients
    // show an identical overlay.
    rand = new System.Random(seed);

    int index = rand.Next(0, overlaysToSpawn.Length);
    GetComponent<SpriteRenderer>().sprite = overlaysToSpawn[index];
  }

  /**
   * Server sends destroy command on this network object to all connected game objects. 
   **/
  void ServerDestroySelf(){
    NetworkServer.Destroy(gameObject);
  }

  void UNetVersion () {

  }

  public int Networkseed {
    get {
      return seed;
    }
    set {
      // Dirty bit 1 marks the seed for the next incremental update written by OnSerialize.
      SetSyncVar(value,ref seed, 1u);
    }
  }


  // Overrode due to additional behaviour: https://docs.unity3d.com/ScriptReference/Networking.NetworkBehaviour.OnSerialize.html
  public override bool OnSerialize (NetworkWriter writer, bool forceAll){
    // A full-state write sends only the seed with no mask, matching the initialState branch of
    // OnDeserialize.
    if (forceAll) {
      writer.WritePackedUInt32((uint) seed);
      return true;
    }
    bool wroteSyncVar = false;
    if((base.syncVarDirtyBits & 1u) != 0u){
      if(!wroteSyncVar){
        writer.WritePackedUInt32(base.syncVarDirtyBits);
        wroteSyncVar = true;
      }
      writer.WritePackedUInt32((uint) seed);
    }

    // When the seed bit is clear, the mask is still written so the reader always finds one, and
    // returning false reports that nothing changed.
    if (!wroteSyncVar){
    writer.WritePackedUInt32(base.syncVarDirtyBits);
    }
    return wroteSyncVar;
  }

  // https://docs.unity3d.com/ScriptReference/Networking.NetworkBehaviour.OnDeserialize.html
  public override void OnDeserialize (NetworkReader reader, bool initialState){
    if (initialState){
      seed = (int) reader.ReadPackedUInt32();
      return;
    }
    int num = (int) reader.ReadPackedUInt32();
    if((num & 1) != 0){
      seed = (int) reader.ReadPackedUInt32();
    }
  }
}
