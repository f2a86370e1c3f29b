/*
 * Sets GameControllerBehavior.canEarnDiseaseCheevo to true when this object starts.
 */
using UnityEngine;

public class SurfaceBehavior : MonoBehaviour
{
	void Start() {
        GameControllerBehavior.canEarnDiseaseCheevo = true;
	}
}
