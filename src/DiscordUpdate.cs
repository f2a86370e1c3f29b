/*
 * Keeps the Discord lobby presence in step with the player count and the chosen submarine. Each
 * frame it counts players: all players when they replace bots, otherwise crew members. While a
 * party id exists, it resends the lobby state only when the count or the submarine scene differs
 * from the previous frame. The previous values are stored every frame, even without a party.
 */
using UnityEngine;

public class DiscordUpdate : MonoBehaviour {

	private int prevNumPlayers;
	private string prevSelectedSubmarine = string.Empty;
	private const string crevetteScene = "Crevette_Interior";
	private const string perleScene = "Perle_Interior";
	private const string requinScene = "Requin_Interior";
	private const string espadonScene = "Espadon_Interior";

	void Update () {
		int numPlayers = GameSessionOptions.staticPlayersReplaceBots ? NetworkManagerBehavior.allPlayersInGame.Count : NetworkManagerBehavior.crewMembers.Count;
		if (DiscordBehavior.partyId != string.Empty) {
			if (numPlayers != prevNumPlayers ||
				SubmarineInteriorLoaderBehavior.selectedSubmarineScene != prevSelectedSubmarine){
				// A scene outside the four known interiors leaves the previous small image and
				// text in place.
				switch (SubmarineInteriorLoaderBehavior.selectedSubmarineScene) {
				case crevetteScene:
					DiscordBehavior.smallImage = DiscordBehavior.crevetteSmallImage;
					DiscordBehavior.smallImageText = "Crevette Submarine";
					break;
				case perleScene:
					DiscordBehavior.smallImage = DiscordBehavior.perleSmallImage;
					DiscordBehavior.smallImageText = "Perle Submarine";
					break;
				case requinScene:
					DiscordBehavior.smallImage = DiscordBehavior.requinSmallImage;
					DiscordBehavior.smallImageText = "Requin Submarine";
					break;
				case espadonScene:
					DiscordBehavior.smallImage = DiscordBehavior.espadonSmallImage;
					DiscordBehavior.smallImageText = "Espadon Submarine";
					break;
				}
				// The party size is capped at 4, matching the maximum passed alongside it.
				DiscordBehavior.UpdateState ("In Lobby", "Waiting for players", Mathf.Min(numPlayers,4), 4, DiscordBehavior.hostingSecret, false, string.Empty, string.Empty, string.Empty);
			}
		}
		prevNumPlayers = numPlayers;
		prevSelectedSubmarine = SubmarineInteriorLoaderBehavior.selectedSubmarineScene;

		if (numPlayers > 0) {
			// Any counted player clears the pending-join flag.
			DiscordBehavior.attemptingToJoin = false;
		}

	}
}
