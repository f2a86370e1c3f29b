/*
 * Shows timed messages: AddLog instantiates a text prefab under this object with the given text
 * and colour, and a coroutine destroys it after time seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public partial class ActivityLogBehavior : MonoBehaviour {
	public float timeToDisplay = 10f;
	public GameObject activityTextPrefab;
	public void Awake() {
		GameControllerBehavior.activityLog = this;
	}
	public void AddLog(string logText, Color c, float time = 10f){
		GameObject a = Instantiate(activityTextPrefab, gameObject.transform);
		a.GetComponent<Text>().text = logText;
		a.GetComponent<Text>().color = c;
		StartCoroutine(LogExpire(time, a));
	}

	private IEnumerator LogExpire(float delay, GameObject obj) {
		// Zero skips the wait, destroying the entry at once.
		if (delay != 0) {
			yield return new WaitForSeconds(delay);
		}
		Destroy(obj);
	}
}
