/*
 * Lets the lobby host spend or refund an awakened-mode token, mirrors the choice into static flags
 * that other scripts read, and keeps the button sprite in step. ButtonClicked toggles usingToken
 * only when the local player is the server. Update enables or disables the button each frame and,
 * on clients, shows the host's choice from the static flag.
 */
using UnityEngine;
using UnityEngine.UI;


//Communicates to the rest of the game via static variables in the MenuButtonToScene script. Handles sprites too.
public class AwakenedModeButtonBehavior : MonoBehaviour 
{
	public Sprite emptySprite;
	public Sprite fullSprite;
	public Sprite disabledEmptySprite;

	public SpriteState emptyState;
	public SpriteState fullState;

	Button myButton;
	Image myImage;

	bool usingToken;

	void Start()
	{
		myButton = GetComponent<Button>();
		myImage = GetComponent<Image>();
	}


	public void ButtonClicked()
	{
		if(NetworkManagerBehavior.myPlayerNetworking != null)
		{
			if(NetworkManagerBehavior.myPlayerNetworking.isServer)
			{
				// Refunds the token and turns awakened mode off, saving the stats right away so
				// the count persists.
				if(usingToken)
				{
					usingToken = false;
					GlobalStats.awakenedModeTokens += 1;
					GameSessionOptions.customGameStatic = false;
					GlobalStats.SaveStatData();
					MenuButtonToScene.useAwakenedMode = false;
					GameSessionOptions.awakenedModeStatic = false;
					if(SteamManager.Initialized)
					{
						TeldavikSteamLobbyAttempt.singleton.ChangeLobbyAwakenedModeStatus(GameSessionOptions.awakenedModeStatic);
					}
				}
				else
				{
					// Spending a token also forces mid-game joining off in the static flags, the
					// networked options object and the lobby toggle.
					usingToken = true;
					GameSessionOptions.customGameStatic = false;
					GlobalStats.awakenedModeTokens -= 1;
					GlobalStats.SaveStatData();
					MenuButtonToScene.useAwakenedMode = true;
					GameSessionOptions.awakenedModeStatic = true;
					TeldavikOldLobbyRoom.allowMidGameJoining = false;
					GameSessionOptions.staticAllowMidgameJoining = false;
					GameSessionOptions g = FindObjectOfType<GameSessionOptions>();
					g.NetworkallowMidGameJoining = false;
					Toggle midgameJoiningToggle = FindObjectOfType<LobbyManagerBehavior>().midGameJoinToggle;
					midgameJoiningToggle.isOn = false;
					if(SteamManager.Initialized)
					{
						TeldavikSteamLobbyAttempt.singleton.ChangeLobbyAwakenedModeStatus(GameSessionOptions.awakenedModeStatic);
					}

				}
			}
		}
		// This runs on every click, so for a non-host, whose usingToken never changes, it only
		// redraws the sprite.
		SetSprites(!usingToken);
	}
    
    void SetSprites(bool empty)
    {
    	if(empty)
    	{
    		myImage.sprite = emptySprite;
    		myButton.spriteState = emptyState;
    	}
    	else
    	{
    		myImage.sprite = fullSprite;
    		myButton.spriteState = fullState;
    	}
    }


    void Update()
    {
    	// The button is disabled unless the local player is the server and either the mode is on,
    	// so it can be refunded, or a token is left to spend.
    	if (NetworkManagerBehavior.myPlayerNetworking == null || !NetworkManagerBehavior.myPlayerNetworking.isServer || !(GameSessionOptions.awakenedModeStatic || GlobalStats.awakenedModeTokens > 0))
		{
			myButton.interactable = false;
			myImage.sprite = disabledEmptySprite;
		} 
		else if(GlobalStats.awakenedModeTokens >= 1 || GameSessionOptions.awakenedModeStatic)
		{
			myButton.interactable = true;
		}

		if(NetworkManagerBehavior.myPlayerNetworking != null)
		{
			if(!NetworkManagerBehavior.myPlayerNetworking.isServer)
			{
				// On clients this overrides the disabled sprite set above in the same frame,
				// showing the host's choice instead.
				SetSprites(!GameSessionOptions.awakenedModeStatic);
			}
		}
    }
}
