/*
 * A thrown charge. Start schedules Explode after waitToExplodeTime, and AddForce launches the
 * dynamite toward a point. Explode spawns the explosion, hands it this object's owner data, and
 * destroys the dynamite.
 */
using UnityEngine;

public partial class thrownDynamiteBehavior : MonoBehaviour
{
    public GameObject explosion;
    public GameObject myPlayer;
    public bool isMyPlayer;
    private Rigidbody2D rb;

    public float waitToExplodeTime = 4f; 
    public float throwForce = 5f; 
    public int damage = 100;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    void Start()
    {
        Invoke("Explode", waitToExplodeTime);
    }

    private void OnDisable()
    {
        // Disabling before the fuse runs out cancels the explosion.
        CancelInvoke();
    }

    public void AddForce(Vector2 direction)
    {
        // The argument is used as a target point: the offset from it to the dynamite is clamped,
        // then negated below, so the throw heads toward the point.
        float x = transform.position.x - direction.x;
        float y = transform.position.y - direction.y;

        x = Mathf.Clamp(x, -1f, 1f);
        // For example, with the dynamite at (0,0), a throwForce of 5 and a target at (2,1), x is
        // -2, clamped to -1, and y is -1, which gives a force of (5,5).
        y = Mathf.Clamp(y, -1f, 3f);

        
        Vector3 forceApplied = new Vector3(throwForce * -x, throwForce * -y, 0);

        rb.AddForce(forceApplied, ForceMode2D.Impulse);
        // Spins at a fixed 40 torque; the sign of the clamped x offset sets the direction.
        rb.AddTorque(Mathf.Sign(x) * 40f);
    }

    private void Explode()
    {
        GameObject local_explosion = Instantiate(explosion, transform.position, Quaternion.identity);
        if (local_explosion != null)
        {
            dynamiteExplosionBehavior thisExplosion = local_explosion.GetComponent<dynamiteExplosionBehavior>();
            thisExplosion.myPlayer = myPlayer;
            thisExplosion.isMyPlayer = isMyPlayer;
        }
        Destroy(gameObject);
    }
}
