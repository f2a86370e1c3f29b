/*
 * Empty component used as a tag on objects.
 */
using UnityEngine;

public class NotHomingTarget : MonoBehaviour {
}
