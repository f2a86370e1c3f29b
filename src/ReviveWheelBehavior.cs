/*
 * Shows a skeleton's revive progress as one of a set of sprites. The server maps the skeleton's
 * revive timer to a SyncVar index that every instance renders. The server also destroys the wheel
 * twenty seconds after it starts.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

public class ReviveWheelBehavior : NetworkBehaviour 
{
    public Sprite[] reviveSprites;
    public SkeletonBehavior mySkeleton;
    SpriteRenderer myRenderer;

    [SyncVar]
    int spriteIndex;

    void Start()
    {
        myRenderer = GetComponent<SpriteRenderer>();
    }

    public override void OnStartServer()
    {
        base.OnStartServer();
        StartCoroutine(FailsafeDestroyReviveWheel());
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }

    void Update()
    {
        if (isServer)
        {
            float amount = (mySkeleton.reviveTimer / mySkeleton.timeToRevive);
            // For example, reviveTimer 3 of timeToRevive 6 gives 0.5 and index 5. A full timer
            // gives 10, so reviveSprites needs eleven entries to reach it.
            spriteIndex = (int)(amount * 10);
            //Just for safety
            if (spriteIndex < 0)
            {
                spriteIndex = 0;
            }
        }

        myRenderer.sprite = reviveSprites[spriteIndex];
    }

    IEnumerator FailsafeDestroyReviveWheel()
    {
        yield return new WaitForSeconds(20);
        NetworkServer.Destroy(this.gameObject);
    }
}
