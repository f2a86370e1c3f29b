/*
 * Holds only a static allowMidGameJoining flag, which starts true.
 */
using UnityEngine;

public class TeldavikOldLobbyRoom : MonoBehaviour
{
	public static bool allowMidGameJoining = true;
}
