/*
 * Slows characters standing near the mushroom. Each frame it collects the MoveCharacter components
 * within slowdownRadius on playerLayer. A character not seen in the previous frame gets a new
 * effect from AddSpeedEffect(-slowSpeed, 3), while one already tracked keeps its stored effect.
 * The map built this frame then replaces the old one, so characters that left are dropped from
 * tracking.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlowMushroomBehavior : MonoBehaviour {
    [Header("Needs to be Rigged")]
    public LayerMask playerLayer;

    [Header("Control Options")]
    public float slowSpeed = 0.5f;
    public float slowdownRadius = 0.3f;

    /// <summary>
    /// Maps each character in range to the effect it was given on entry, so that staying inside
    /// keeps one effect instead of stacking a new one every frame.
    /// </summary>
    private Dictionary<MoveCharacter, MoveCharacter.SpeedEffect> playersHit = new Dictionary<MoveCharacter, MoveCharacter.SpeedEffect>();

    // Update is called once per frame
    private void Update() {
        CheckCollisions();
    }

    private void CheckCollisions() {
        Dictionary<MoveCharacter, MoveCharacter.SpeedEffect> localPlayersHit = new Dictionary<MoveCharacter, MoveCharacter.SpeedEffect>();
        Collider2D[] collisions = Physics2D.OverlapCircleAll(transform.position, slowdownRadius, playerLayer);
        foreach (Collider2D c in collisions) {
            MoveCharacter moveCharacter = c.gameObject.GetComponent<MoveCharacter>();
            // A character with several colliders in the circle is added only once per frame.
            if (moveCharacter != null && !localPlayersHit.ContainsKey(moveCharacter)) {
                if (!playersHit.ContainsKey(moveCharacter)) {
                    MoveCharacter.SpeedEffect newSpeedEffect = EnterCollision(moveCharacter);
                    localPlayersHit.Add(moveCharacter, newSpeedEffect);
                } else {
                    localPlayersHit.Add(moveCharacter, playersHit[moveCharacter]);
                }
            }
        }

        CheckExitCollisions(playersHit, localPlayersHit);
        playersHit = localPlayersHit;
    }

    private void CheckExitCollisions(Dictionary<MoveCharacter, MoveCharacter.SpeedEffect> original, Dictionary<MoveCharacter, MoveCharacter.SpeedEffect> current) {
        foreach(MoveCharacter moveChar in original.Keys) {
            if (!current.ContainsKey(moveChar)) {
            }
        }
    }

    public MoveCharacter.SpeedEffect EnterCollision(MoveCharacter moveChar) {
        return moveChar.AddSpeedEffect(-slowSpeed, 3f);
    }

    public void ExitCollision(MoveCharacter moveChar, MoveCharacter.SpeedEffect curSpeedEffect) {
        moveChar.RemoveSpeedEffect(curSpeedEffect);
    }

}
