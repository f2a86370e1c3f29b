/*
 * On the server only, moves this object to myBreak's position at Start, or logs an error when
 * myBreak is unset.
 */
using UnityEngine;
using UnityEngine.Networking;

public class PenguinInteriorBehavior : InjectedObjectBehavior
{
    // Start is called before the first frame update
    void Start()
    {
        if (isServer)
        {
            if (myBreak != null)
            {
                transform.position = myBreak.transform.position;
            }
            else
            {
                Debug.LogError(gameObject + " PenguinInteriorBehavior was unable to find myBreak in Start()");
            }
        }
    }
}
