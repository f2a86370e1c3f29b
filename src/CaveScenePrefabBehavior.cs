/*
 * Two seconds after Start, marks the cave ready to enter if AIDMBehavior.inCave is set; disabling
 * cancels the pending wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CaveScenePrefabBehavior : MonoBehaviour {

	void Start(){
		StartCoroutine(SetReadyToEnterCave());
	}

	void OnDisable(){
		StopAllCoroutines();
		CancelInvoke();
	}

	IEnumerator SetReadyToEnterCave(){
		yield return new WaitForSeconds(2);
		if(AIDMBehavior.inCave){
			SubmarineHatchBehavior.caveIsReady = true;
		}
	}
}
