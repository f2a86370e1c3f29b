/*
 * On start, unlocks the LairGuardian achievement, records a kill and runs the wreck check.
 */
using UnityEngine;

public class LairGuardianCheevo : MonoBehaviour {
	
	void Start () {
        GameControllerBehavior.achievementManager.UnlockAchievement("LairGuardian");
        GameControllerBehavior.achievementManager.IncrementLairGuardianKills();
        GameControllerBehavior.achievementManager.CheckWreck();
	}
	
}
