/*
 * Holds spare particle objects in a stack: AddParticle pushes one, and GetParticle pops the most
 * recently added one or returns null when none are left. The stack is created in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class WaterParticleControllerBehavior : MonoBehaviour {

    public int totalParticleCount; 
    private Stack<GameObject> availableParticles;

    // Use this for initialization
    void Start () {
        availableParticles = new Stack<GameObject>();
	}

    public GameObject GetParticle() {
        if (availableParticles.Count > 0)
        {
            return availableParticles.Pop();
        }

        return null;
    }

    public void AddParticle(GameObject obj) {
        availableParticles.Push(obj);
    }

}
