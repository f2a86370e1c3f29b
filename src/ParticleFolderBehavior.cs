/*
 * Keeps the first instance as ParticleFactory's particle folder. Later duplicates destroy their
 * own game object.
 */
using UnityEngine;

public class ParticleFolderBehavior : MonoBehaviour {
    public static ParticleFolderBehavior singleton;


    private void Awake() {
        if (singleton == null) {
            singleton = this;
            ParticleFactory.particleFolder = gameObject;
        }
        else if (singleton != this) {
            GameObject.Destroy (gameObject);
        }
    }

}
