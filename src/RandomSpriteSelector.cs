/*
 * Networked random sprite. The server picks an index into randomSprites, and clients receive it as
 * a SyncVar. Every frame, each instance shows the sprite at that index.
 */
using UnityEngine;
using UnityEngine.Networking;

public class RandomSpriteSelector : NetworkBehaviour {

    [Header("Need to Rig")]
    public SpriteRenderer spriteRenderer;
    public Sprite[] randomSprites;

    [SyncVar]
    private int index = 0;

    private void Start()
    {
        // Only the server rolls; if a setup check fails, index stays 0.
        if (isServer)
        {
            if ( randomSprites.Length == 0 )
            {
                Debug.LogError("RandomSpriteSelector randomSprites length is 0");
                return;
            }

            if (spriteRenderer == null)
            {
                Debug.LogError("RandomSpriteSelector spriteRenderer is null");
                return;
            }

            // The int overload excludes the upper bound, so any slot of randomSprites can be
            // picked.
            index = Random.Range(0, randomSprites.Length);
        }
    }

    private void Update()
    {
        // Reassigned every frame, so a synced index arriving after Start still shows.
        spriteRenderer.sprite = randomSprites[index];
    }
} 
