/*
 * A UI wheel that registers itself with GameControllerBehavior on Awake. When a button passes a
 * command index, it sends that index as a bot task request through the local player's networking
 * and then hides itself.
 */
using UnityEngine;

public class CommandWheelBehavior : MonoBehaviour
{
    public enum Commands
    {
        MoreWeapons,
        LessWeapons,
        MoreEngines,
        LessEngines,
        MoreShields,
        LessShields,
        MoreLights,
        LessLights,
        Repair,
        EMP,
        Reload,
        ManWeapons,
        Fight,
        Heal
    }

    public NPC_ControllerBehavior npcController;

    void Awake()
    {
        GameControllerBehavior.commandWheel = this;
    }

    void Start()
    {
        npcController = FindObjectOfType<NPC_ControllerBehavior>();
    }

    public void RequestCommand(int command)
    {
        if (NetworkManagerBehavior.myPlayerNetworking != null)
        {
            // The int is cast straight to Commands, so callers must use the enum order; for
            // example, 8 is Repair.
            NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestBotTask((Commands)command);
            gameObject.SetActive(false);
        }
        else
        {
            Debug.LogError("NetworkManagerBehavior.myPlayerNetworking was null when running CommandWheelBehavior.RequestCommand()");
        }
    }
}
