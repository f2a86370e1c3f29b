/*
 * Sends one successful-connect report at Start, tagged with the inspector-set online flag.
 */
using UnityEngine;

public class LogConnectionSuccess : MonoBehaviour
{
    public bool online = true;


	void Start ()
    {
        InsightsLogger.SendSuccessfulConnect(online);
	}
}
