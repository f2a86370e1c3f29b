using UnityEngine;

/**
 * Green cloud behavior, reduces time scale temporarily 
 **/
public class ChemCloudGreenBehavior : MonoBehaviour{

	// chem variable 
	public float timeFactor;
	public float timer;

	// Use this for initialization
	void Start () {
		// This is global and resets to 1, not the previous scale. Invoke runs on scaled time:
		// factor 0.5 with timer 2 resets after about 4 real seconds.
		Time.timeScale = timeFactor;
		Invoke("ResetTime", timer);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/**
	 * Stop changing the time scale 
	 **/
	void ResetTime(){
		Time.timeScale = 1;
	}
}
