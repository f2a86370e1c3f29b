/*
 * Pushes a Discord rich-presence update whenever the exterior level's water type changes during a
 * dive. Update first waits for GameControllerBehavior to expose the exterior generator, then
 * compares its water type each frame with the cached one. The first real change also stamps the
 * session start time, once.
 */
using UnityEngine;

public class DiscordTrackerBehavior : MonoBehaviour {

	ExteriorLevelGeneratorBehavior exteriorBehav;
	bool setTime;
	int waterType = -1;

	void Update(){
		if (exteriorBehav != null) {

			// waterType starts at -1, so the first value seen is only cached in the else branch;
			// only a later change sends an update.
			if (waterType != exteriorBehav.waterType && waterType > -1) {
				if (!setTime) {
					// This is Unix time in seconds, and setTime limits it to the first change.
					DiscordBehavior.startTimeStamp = (int)System.DateTime.UtcNow.Subtract (new System.DateTime (1970, 1, 1)).TotalSeconds;
					setTime = true;
				}
				waterType = exteriorBehav.waterType;
				string waterTypeString = ((GlobalStats.WaterType)waterType).ToString();
				// Water types of 3 or lower are labelled Waters, and higher ones Depths.
				string waterTypeEnd = waterType <= 3 ? " Waters!" : " Depths!";

				int playerCount = GameSessionOptions.staticPlayersReplaceBots ? NetworkManagerBehavior.allPlayersInGame.Count : NetworkManagerBehavior.crewMembers.Count;
				if (playerCount < 1) {
					playerCount = 1;
				}
				if (playerCount > 4) {
					playerCount = 4;
				}
				int crewCount = GameSessionOptions.staticPlayersReplaceBots ? NetworkManagerBehavior.allPlayersInGame.Count : NetworkManagerBehavior.crewMembers.Count;
				// The count falls back to 1 when crewMembers is null or empty.
				crewCount = NetworkManagerBehavior.crewMembers == null || NetworkManagerBehavior.crewMembers.Count == 0 ? 1 : crewCount;

				DiscordBehavior.UpdateState ("In a Group", "Diving in the " + waterTypeString + waterTypeEnd, crewCount, 4, DiscordBehavior.hostingSecret, false, string.Empty, string.Empty, waterTypeString.ToLower() + "imagelarge");

			} else {
				waterType = exteriorBehav.waterType;
			}

		} else {
			exteriorBehav = GameControllerBehavior.exteriorLevelGenerator;
		}
	}
}
