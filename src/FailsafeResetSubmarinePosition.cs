using UnityEngine;
using System.Collections;

/// <summary>
/// On the host, after an exterior level reset, this spends about ten seconds pushing the submarine
/// back to this object's position whenever it is below y −800.
/// </summary>
public class FailsafeResetSubmarinePosition : MonoBehaviour 
{
    /// <summary>
    /// The flag is static and shared by every instance. OnDisable clears it so it cannot stay set.
    /// </summary>
    public static bool resettingSubPosition = false;


    //if this controlling instance is on the single host
    private bool isServerOrig;
    void Start()
    {
        isServerOrig = NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer;
        if (isServerOrig)
        {
            ExteriorLevelGeneratorBehavior.ResetExteriorLevel += ListenForSubOutOfBounds;
        }
    }

    void OnDisable()
    {
        if (isServerOrig)
        {
            ExteriorLevelGeneratorBehavior.ResetExteriorLevel -= ListenForSubOutOfBounds;
        }
        resettingSubPosition = false;
    }

    void ListenForSubOutOfBounds()
    {
        // The host status is checked again when the event fires, not only at Start.
        if (NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer)
        {
            resettingSubPosition = true;
            StartCoroutine(ForceResetSubPosition());
        }
    }

    IEnumerator ForceResetSubPosition()
    {
        //The game just loaded values from a previous level, so we need to wait a bit to let it settle, otherwise it will send us back to maingame
        yield return new WaitForSeconds(.5f);
        //for 9.5 seconds, push the submarine up to the first chunk!
        for (float time = 9.5f; time > 0f; time -= .5f)
        {
            if (GameControllerBehavior.submarine != null)
            {
                if (GameControllerBehavior.submarine.transform.position.y < -800)
                {//move player to first generator
                    if (NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer)
                    {
                        NetworkManagerBehavior.myPlayerNetworking.CallCmdForceSubToPositionAndStop(this.transform.position);
                        Debug.LogError("FailsafeResetSubmarinePosition is moving submarine up to first chunk!");
                        // The flag clears after the first push or the first pass without one, yet
                        // pushes continue until the time runs out.
                        FailsafeResetSubmarinePosition.resettingSubPosition = false;
                    }
                }
                else
                {
                    FailsafeResetSubmarinePosition.resettingSubPosition = false;
                }
            }
            else
            {
                FailsafeResetSubmarinePosition.resettingSubPosition = false;
            }
            //Wait 0.5 seconds
            yield return new WaitForSeconds(.5f);
        }
        // This leaves the flag false once the loop ends.
        FailsafeResetSubmarinePosition.resettingSubPosition = false;
    }
}
