/*
 * Keeps a sprite renderer showing the guardian boss's current off-hand type and swaps only when
 * that type changes. offhandT starts null, so the first Update always runs the switch; a type not
 * listed there is still cached but leaves the sprite unchanged.
 */
using UnityEngine;

public class OffHandSpriteSwap : MonoBehaviour {
    [Header("Needs to be Rigged")]
    public LairGuardianBossBehavior guardianAI;
    public Sprite gun;
    public Sprite sword;
    public Sprite spawner;

    public SpriteRenderer mySR;

    private LairGuardianBossBehavior.OffHandType? offhandT = null;

    // Update is called once per frame
    void Update() {
        if (guardianAI.offHandT != offhandT) {
            offhandT = guardianAI.offHandT;
            switch (guardianAI.offHandT) {
                case LairGuardianBossBehavior.OffHandType.GUN:
                    mySR.sprite = gun;
                    break;
                case LairGuardianBossBehavior.OffHandType.SPAWNER:
                    mySR.sprite = spawner;
                    break;
                case LairGuardianBossBehavior.OffHandType.SWORD:
                    mySR.sprite = sword;
                    break;
            }
        }
    }
}
