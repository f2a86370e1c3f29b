/*
 * Handles a falling boulder that breaks on its first collision, or when it drops below a fixed
 * height. Breaking hides its sprite, disables its collider, spawns break particles, plays a sound
 * and shakes the interior camera. Hits on players deal damage. The server removes the object over
 * the network ten seconds after it starts.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class VolcanicBoulderBehavior : MonoBehaviour
{
    public int damage;
    public AudioSource breakSound;
    public GameObject particlesPrefab;

    SpriteRenderer mySR;
    CircleCollider2D myCollider;

    bool broke;

    void Start ()
    {
        mySR = GetComponent<SpriteRenderer>();
        myCollider = GetComponent<CircleCollider2D>();
        Invoke("DestroySelf", 10);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag.IndexOf("Player") > -1)
        {
            // Damage is applied only by one machine per target. The local player's own client
            // damages that player, and the server damages NPC players, so a hit is not counted on
            // every client.
            if (collision.gameObject == NetworkManagerBehavior.myLocalPlayer || (collision.gameObject.tag == "NPCPlayer" && NetworkManagerBehavior.myPlayerNetworking.isServer))
            {
                collision.gameObject.GetComponent<IDamageable>().ApplyDamage(damage, true, transform.position, gameObject); 
            }
        }
        // Disabling the collider stops further contacts, and broke keeps Update from breaking the
        // boulder a second time.
        mySR.enabled = false;
        myCollider.enabled = false;
        broke = true;
        Instantiate(particlesPrefab, transform.position, Quaternion.identity);
        breakSound.Play();
        GameControllerBehavior.interiorCameraFollower.Shake();
    }

    void DestroySelf()
    {
        // Only the server destroys networked objects. Clients wait for that destroy to reach them.
        if (NetworkManagerBehavior.myPlayerNetworking.isServer == true)
        {
            NetworkServer.Destroy(gameObject);
        }
    }
    void Update()
    {
        // Breaks without a hit once the boulder falls below y 99.4, with a gentler camera shake
        // than a collision.
        if (transform.position.y < 99.4 && broke == false)
        {
            mySR.enabled = false;
            myCollider.enabled = false;
            broke = true;
            Instantiate(particlesPrefab, transform.position, Quaternion.identity);
            breakSound.Play();
            GameControllerBehavior.interiorCameraFollower.ShakeGentle();
        }
    }
}
