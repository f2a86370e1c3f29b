/*
 * On the server, disables the submarine's shields while the sub is inside myTriggerChecker, and
 * re-enables them when it leaves or this component is disabled. shieldsDisabled records that this
 * instance turned them off, so it only re-enables what it disabled.
 */
using UnityEngine;

public class ExteriorEnemyShieldDisabler : MonoBehaviour
{
    public bool shieldsDisabled = false;
    public ExteriorEnemyTriggerChecker myTriggerChecker;
    public ExteriorEnemyNetworking myNetworkingScript;

    void Start()
    {
    }

    void Update()
    {
        if(myTriggerChecker.subInTrigger && !shieldsDisabled)
        {
            if(myNetworkingScript.isServer)
            {
                shieldsDisabled = true;
                GameControllerBehavior.shieldBehavior.DisableShields();
            }
        }
        else if(!myTriggerChecker.subInTrigger && myNetworkingScript.isServer && shieldsDisabled)
        {
            GameControllerBehavior.shieldBehavior.EnableShields();
            shieldsDisabled = false;
        }
    }

    void OnDisable()
    {
        if(myNetworkingScript.isServer && shieldsDisabled)
        {
            GameControllerBehavior.shieldBehavior.EnableShields();
        }
    }
}
