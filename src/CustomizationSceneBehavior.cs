/*
 * Holds a static lookingAtPet flag that any code can read without an instance.
 */
using UnityEngine;

public class CustomizationSceneBehavior : MonoBehaviour
{
	public static bool lookingAtPet;
}
