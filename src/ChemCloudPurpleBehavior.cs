using UnityEngine;
using UnityEngine.Networking;

public partial class ChemCloudPurpleBehavior : MonoBehaviour {
  private GameObject player;
  public GameObject[] barnacleEnemies;

  private MouthBehavior mouthScript;
  private DrownBehavior drownScript;


	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnTriggerEnter2D (Collider2D col) {

		if(col == null){return;} // For some reason when we set these things to inactive, and then back to active we get 
		// OnTriggerEnter2D being called but without a player??

		if(col.gameObject.tag == "Player")
		  {
        player = col.gameObject;

        drownScript = player.GetComponentInChildren<DrownBehavior>();

        // Both scripts must be found before anything is cured.
        mouthScript = player.GetComponentInChildren<MouthBehavior>();

				//Remove drowning/temperature related afflictions
        if(drownScript != null && mouthScript != null){

          if(mouthScript.afflicted){
            mouthScript.afflicted = false;
            GameControllerBehavior.activityLog.AddLog("Afflictions Cured!", Color.yellow, 10f);
            // Curing clears the flag and also hides the heart icon and every affliction face.
            mouthScript.afflictedHeart.GetComponent<UnityEngine.UI.Image>().enabled = false;
            foreach(GameObject g in drownScript.afflictionFaces){
              g.SetActive(false);
            }
          }

          // Wet cloud module handles removing barnacles
          drownScript.CureAllAfflictions(false);
        }
        
  		} //End player tag if statement

    IDamageable other = col.GetComponent<IDamageable>();
    if(other != null){
      bool barnacleAbsorb = false;
      foreach(GameObject g in barnacleEnemies)
      {
        // Matches on Unity's clone naming, so a root renamed away from prefab name plus "(Clone)"
        // is not absorbed.
        if(col.gameObject.transform.root.name == (g.name + "(Clone)")){
          barnacleAbsorb = true;
        }
      }
	
	    if(col.gameObject.tag == "InteriorEnemy" && barnacleAbsorb){

		      if(other == null){
			      other = col.transform.root.GetComponent<IDamageable>();
		      }
		      if(other != null){
              // Needs the local player networking to exist. Its isServer value is passed with the
              // damage.
              PlayerNetworking player = NetworkManagerBehavior.myPlayerNetworking;
              // NOTE VALUE IS VERY HIGH, GET RID OF ANY BARNACLE ENEMIES
              other.ApplyDamage(100, player.isServer, transform.position, this.gameObject, false);
		      }
	      }
      }// End Barnacle

	}// END OntriggerEnter

}
