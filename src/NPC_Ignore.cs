using UnityEngine;

public class NPC_Ignore : MonoBehaviour {
    [Header("Optional Rigging")]
    public ExteriorEnemyBitingBehavior myBitingBehavior;

    // Update is called once per frame
    void Update() {
        // Rigging is optional; without it this never disables.
        if (myBitingBehavior != null && myBitingBehavior.bit) {
            // Disabling stops further Update calls; nothing here re-enables it.
            enabled = false;
        }
    }
}
