/*
 * Slows players while they stay inside this object's 2D trigger, using speed effects on their
 * MoveCharacter. Entering adds one effect per player and keeps its handle in a dictionary. Leaving
 * removes that handle, and disabling the object removes every handle it still holds.
 */
using UnityEngine;
using System.Collections.Generic;

public class InteriorEnemySlower : MonoBehaviour {
    /// <summary>
    /// Maps each slowed player to the effect handle that AddSpeedEffect returned, so exit and
    /// disable remove exactly the effect this slower added. A second enter by the same player is
    /// ignored.
    /// </summary>
    private Dictionary<MoveCharacter, MoveCharacter.SpeedEffect> slowingDictionary = new Dictionary<MoveCharacter, MoveCharacter.SpeedEffect>();
    private MoveCharacter moveScript;
    public bool slowed;
    public float slowSpeed = 0.3f;


    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            moveScript = other.GetComponent<MoveCharacter>();

            if (!slowingDictionary.ContainsKey(moveScript))
            {
                MoveCharacter.SpeedEffect tempEffect = moveScript.AddSpeedEffect(-slowSpeed, 300);
                slowed = true;
                slowingDictionary.Add(moveScript, tempEffect);
            }
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            moveScript = other.gameObject.GetComponent<MoveCharacter>();

            if (slowingDictionary.ContainsKey(moveScript))
            {
                moveScript.RemoveSpeedEffect(slowingDictionary[moveScript]);
                slowed = false;
                slowingDictionary.Remove(moveScript);
            }
        }
    }

    /// <summary>
    /// Removes all effects before clearing, so players still inside are not left slowed when the
    /// object is disabled.
    /// </summary>
    void OnDisable()
    {
        foreach (KeyValuePair<MoveCharacter, MoveCharacter.SpeedEffect> entry in slowingDictionary)
        {
            entry.Key.RemoveSpeedEffect(entry.Value);
        }
        slowingDictionary.Clear();
        slowed = false;
    }
}
