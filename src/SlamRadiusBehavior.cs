/*
 * Fading damage area that hurts each overlapping IDamageable at most once, tracked in objectsHurt,
 * while its sprite alpha decays until the object destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlamRadiusBehavior : MonoBehaviour {
    public int damageAmount = 2;
    public float fadeSpeed = 1;

    private List<IDamageable> objectsHurt;
    private SpriteRenderer spr;

    private void Awake() {
        objectsHurt = new List<IDamageable>();
        spr = GetComponent<SpriteRenderer>();
    }

    private void OnTriggerStay2D(Collider2D collision) {
        IDamageable damageScript = collision.GetComponent<IDamageable>();
        if (damageScript != null && !objectsHurt.Contains(damageScript)) {
            // Clients damage only their own local player; objects with an NPC AI module are
            // damaged only where the local player is the server.
            if((NetworkManagerBehavior.myLocalPlayer != null && collision.gameObject == NetworkManagerBehavior.myLocalPlayer)
                || (NetworkManagerBehavior.myPlayerNetworking.isServer && collision.gameObject.GetComponent<NPC_Module_AI>() != null)) {
                objectsHurt.Add(damageScript);
                damageScript.ApplyDamage(damageAmount, true, transform.position, gameObject);
            }
        }
    }

    // Update is called once per frame
    void Update() {
        Color color = spr.color;
        // The lerp factor is deltaTime*60*fadeSpeed: at 60 fps with fadeSpeed 1 it is 1, so alpha
        // drops to zero in one frame, while a smaller fadeSpeed fades gradually.
        color.a = Mathf.Lerp(color.a, 0, Time.deltaTime * 60 * fadeSpeed);
        spr.color = color;
        if (spr.color.a < 0.05f) {
            Destroy(gameObject);
        }
    }
}
