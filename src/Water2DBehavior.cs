/*
 * Declares only a nested enum whose single member equals Water.gigerWater.
 */
using UnityEngine;

public class Water2DBehavior : MonoBehaviour
{
	public enum WATERTYPE
	{
		TheWork = Water.gigerWater
	}
}
