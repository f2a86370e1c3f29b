/*
 * Animates one smoke puff that starts with a random size, spin and opacity, then shrinks and fades
 * every physics step until it destroys itself. The sprite and push direction may arrive before
 * Start has cached the renderer and rigidbody, so both are stored and applied in Start.
 */
using UnityEngine;

/**
 * One smoke effect particle behaviour instantiated from ChemistryExplosionParticles.
 */
public partial class ChemistrySmokeParticleBehavior : MonoBehaviour {
  private Vector3 tempScale;
  private Vector2? direction;

  public Sprite sprite;
  private SpriteRenderer sr;
  private Rigidbody2D rb;
  private float dScale;
  private float dAlpha;
  private float a;

  // Fraction of direction added
  public float direction_scale = 5f;

  // Fraction of randomly added
  public float random_scale = 5f;

  // Use this for initialization
  void Start () {
    sr = GetComponent<SpriteRenderer>();
    rb = GetComponent<Rigidbody2D>();
    float ts = Random.Range(0.3f, 0.5f);
    tempScale = new Vector3(ts, ts + Random.Range(0.01f, 0.03f), 1);
    transform.localScale = tempScale;
    dScale = Random.Range(0.002f, 0.006f);
    dAlpha = Random.Range(0.002f, 0.07f);
    sr.sprite = sprite;
    rb.AddTorque( Random.value * 400f );
    // Applies a direction stored by an AddForceDirection call made before the rigidbody was
    // cached, as happens when the spawner calls it right after Instantiate.
    if(direction != null){
      AddForceDirection(direction ?? default(Vector2));
    }

    GameObject particle_effet_object = GameObject.Find("Particle effects");
    this.transform.parent = particle_effet_object.transform;
    a = Random.Range(0.7f, 1f);
    sr.color = new Color(1, 1, 1, a);
  }

  public void SetSprite(Sprite s)
  {
    if(sr != null){
      sr.sprite = s;
    }else{
      sprite = s;
    }
  }
  public void AddForceDirection(Vector2 direction){
    if(rb != null){
      // With the default scales, an upward direction gives a horizontal push between -2.5 and 2.5
      // and a vertical push between 2.5 and 7.5.
      rb.AddForce(new Vector2(
              direction.x * direction_scale + (Random.value - 0.5f) * random_scale,
              direction.y * direction_scale + (Random.value - 0.5f) * random_scale));
    }else{
      this.direction = direction;
    }
  }

  void FixedUpdate () {
    a -= dAlpha;
    sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, a);
    tempScale.x -= dScale;
    tempScale.y -= dScale;
    transform.localScale = tempScale;
    // Example: a starting opacity of 0.7 losing 0.07 per step reaches zero after ten steps.
    if (tempScale.x <= 0 || tempScale.y <= 0 || a <= 0){
      Destroy(gameObject);
    }
  }
}
