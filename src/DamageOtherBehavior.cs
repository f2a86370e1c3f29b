using UnityEngine;

public class DamageOtherBehavior : MonoBehaviour, IDamageable {

    public InteriorEnemyDamageController otherDamageController;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void ApplyDamage(int damageRef, bool isMyPlayerRef, Vector3 locationRef, GameObject damageSourceRef, bool overrideCanHitRef = false) {
        // Forwards every hit unchanged to otherDamageController, so that field must be assigned or
        // this throws.
        otherDamageController.ApplyDamage(damageRef, isMyPlayerRef, locationRef, damageSourceRef, overrideCanHitRef);
    }
}
