/*
 * Holds a single static useAwakenedMode flag, which keeps its value across scene loads.
 */
using UnityEngine;

public class MenuButtonToScene : MonoBehaviour
{
	public static bool useAwakenedMode;
}
