/*
 * Plays the assigned loot AudioSource whenever LootSound is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldPanelBehavior : MonoBehaviour
{
    public AudioSource lootSound;

    public void LootSound()
    {
        lootSound.Play();
    }
}
