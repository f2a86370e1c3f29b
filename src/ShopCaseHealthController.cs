/*
 * Tracks a networked shop case's hit points and reacts when they change. Local hits go through
 * ApplyDamage, which credits the local player's damage stats and asks the server, through that
 * player's networking object, to damage the case's parent; the synced health value then returns to
 * every client. Update compares health with the previous frame's value to flash the sprite red,
 * and calls CaseBroken on the linked case behavior once health drops below one, with the dead flag
 * keeping that to a single call.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ShopCaseHealthController : NetworkBehaviour, IDamageable {
    [Header("To Be Rigged")]
    public ShopCaseBehavior myShopCaseBehavior;
    public SpriteRenderer shopCaseSR;

    [SyncVar]
    [Header("Control Options")]
    public int health = 5;

    public int Networkhealth {
        get {
            return health;
        }
        set {
            // Assigns through SetSyncVar, which also sets dirty bit 1u so the new value is sent to
            // clients.
            SetSyncVar(value, ref health, 1u);
        }
    }
    private int prevHealth;

    private bool dead;

    private bool canHit = true;

    private Color myColor;

    private void Start() {
        prevHealth = health;

        myColor = shopCaseSR.color;
    }

    private void Update() {
        // If health has gone down, turn red
        if (health < prevHealth && health > 0) {
            TurnRed();
        }
        prevHealth = health;

        if (health < 1 && !dead) {
            dead = true;
            Die();
        }
    }

    public void ApplyDamage(int damage, bool isMyPlayer, Vector3 location, GameObject damageSource, bool overrideCanHit = false) {
        if (canHit || overrideCanHit) {
            if (health > 0) {
                PlayerStats.IncreaseDamage(NetworkManagerBehavior.myPlayerNetworking.gameObject, damage);
                NetworkManagerBehavior.myPlayerNetworking.CmdRequestApplyDamageShopCase(transform.parent.gameObject, damage);

                // Blocks further hits for 0.4 seconds; passing overrideCanHit lets a caller skip
                // this cooldown.
                canHit = false;
                Invoke("ResetCanHit", 0.4f);
            }
        }
    }

    private void ResetCanHit() {
        canHit = true;
    }

    private void ReturnToNormalColor() {
        shopCaseSR.color = myColor;
    }

    private void TurnRed() {
        shopCaseSR.color = Color.red;
        float originalAlph = myColor.a;
        Color newColor = Color.red;
        newColor.a = originalAlph;
        newColor.r = Color.red.r;
        newColor.g = Color.red.g;
        newColor.b = Color.red.b;
        shopCaseSR.color = newColor;
        Invoke("ReturnToNormalColor", 0.5f);
    }

    private void Die() {
        myShopCaseBehavior.CaseBroken();
    }
}
