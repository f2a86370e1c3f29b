/*
 * Spawns radar rings on a repeating timer while tactical view is on. Static TacticalViewBehavior
 * events switch a flag. Spawn reschedules itself through Invoke and only creates a ring when both
 * the flag and MoveCharacter.viewingSub are true. Turning the view off clears the rings.
 */
using UnityEngine;

public partial class RadarCircleProducer : MonoBehaviour {
    private bool tacticalViewEnabled;

    [Range(0f, 5f)]     public float timeToSpawn = 1.5f;
    public GameObject radarCirclePrefab;

	// Use this for initialization
	void Start () {
        TacticalViewBehavior.OnEnabledTacticalView += TacticalViewEnabled;
        TacticalViewBehavior.OnDisabledTacticalView += TacticalViewDisabled;
        Invoke("Spawn", timeToSpawn);
	}
	
	void OnDestroy () {
        // Unsubscribing keeps the static events from calling into a destroyed producer, and
        // CancelInvoke stops the Spawn loop.
        TacticalViewBehavior.OnEnabledTacticalView -= TacticalViewEnabled;
        TacticalViewBehavior.OnDisabledTacticalView -= TacticalViewDisabled;
        CancelInvoke();
    }

    private void TacticalViewEnabled()
    {
        tacticalViewEnabled = true;
    }

    private void TacticalViewDisabled()
    {
        tacticalViewEnabled = false;

        // Removes every radar circle in the scene, including those made by other producers.
        RadarCircleBehavior[] allRadarCircles = FindObjectsOfType<RadarCircleBehavior>();

        foreach(RadarCircleBehavior radarCircle in allRadarCircles)
        {
            Destroy(radarCircle.gameObject);
        }

    }
    

    void Spawn()
    {
        if (MoveCharacter.viewingSub && tacticalViewEnabled)
        {
            GameObject tempObject = (GameObject)Instantiate(radarCirclePrefab, transform);
            // Parented to the producer with a zero local position, so each ring is centred on it.
            tempObject.transform.localPosition = new Vector3(0, 0, 0);
        }

        // Spawn reschedules itself whether or not it spawned, and it reads timeToSpawn afresh each
        // time.
        Invoke("Spawn", timeToSpawn);
    }
}
