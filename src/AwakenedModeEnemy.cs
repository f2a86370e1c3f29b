using UnityEngine;

//Attached to awakened enemies to communicate with obstructor behaviors.
public class AwakenedModeEnemy : MonoBehaviour 
{
	/// <summary>
	/// INTERIOR enemies light every lantern regardless of distance.
	/// </summary>
	public EnemyType enemyType = EnemyType.EXTERIOR;

	public enum EnemyType
	{
		INTERIOR,
		EXTERIOR
	};
}
