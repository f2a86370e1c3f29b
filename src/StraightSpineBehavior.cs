/*
 * A breakable spine that sends one destroy request over the network when the local player hits it.
 * Its destroy method scatters debris and plays a sound. Start records the sprite bounds that the
 * destroy method later uses as the spawn area.
 */
using UnityEngine;

public class StraightSpineBehavior : InteractableWallDamageController
{

    public AudioSource breakSound;
    private SpriteRenderer spriteRenderer;
    private AudioClip breakSoundFX;
    private bool hasDestroyed;
    private int n = 40;
    private float maxForce = 400;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();

        upperLeft = spriteRenderer.bounds.min;
        lowerRight = spriteRenderer.bounds.max;
        breakSoundFX = breakSound.clip;
    }


    public override void ApplyDamage(int damage, bool isMyPlayer, Vector3 location, GameObject damageSource, bool overrideCanHit = false)
    {
        // hasDestroyed stops repeated hits from sending more requests; the damage amount is not
        // checked.
        if (isMyPlayer && !hasDestroyed)
        {
            hasDestroyed = true;
            NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestDestroyCaveSpine(transform.position);
        }
    }

    public void DestroyStraightSpine()
    {
        Vector3 position = new Vector3(0, 0, transform.position.z);
        Vector2 scale = new Vector2(1, 1);

        // PlayClipAtPoint plays on a temporary object, so the sound keeps playing after this
        // object is deactivated below.
        AudioSource.PlayClipAtPoint(breakSoundFX, transform.position);
        for (int i = 0; i < n; i++)
        {
            position.x = Random.Range(upperLeft.x, lowerRight.x);
            // y is passed as max.y then min.y, because Start stored bounds.min in upperLeft and
            // bounds.max in lowerRight.
            position.y = Random.Range(lowerRight.y, upperLeft.y);

            scale.x = Random.Range(0.6f, 1.0f);
            scale.y = scale.x;
            GameObject go = (GameObject)Instantiate(debris1, position, transform.rotation);
            go.transform.localScale = scale;

            Rigidbody2D rb = go.GetComponent<Rigidbody2D>();
            rb.AddForce(new Vector2(Random.Range(-maxForce, maxForce), Random.Range(-maxForce, maxForce)));

            // SetActive(false) does not end the method, so all n (40) pieces still spawn.
            gameObject.SetActive(false);
        }
    }
}
