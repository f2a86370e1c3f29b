using UnityEngine;

public class LairGuardianOverrideAnimatorColorChanges : MonoBehaviour {

    public LairGuardianBossBehavior bossBehavior;
    SpriteRenderer spr;

	// Use this for initialization
	void Start () {
        spr = GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void LateUpdate () {
        if (bossBehavior.isRed) {
            spr.color = Color.red;
        }
	}
}
