/*
 * Spawns a short burst of rising smoke particles at this object's position, parented under the
 * scene's particle effects object. Start calls the batch spawner repeatedly, and each batch
 * creates fifteen particles and advances a shared elapsed-time counter. That counter alone decides
 * when batches stop.
 */
using UnityEngine;

/**
 * Oneshot smoke particles created when a chemistry flask bursts.
 */
public partial class ChemistryExplosionParticles : MonoBehaviour {
  public GameObject particles;

  public Sprite sprite;
  private float time_spent;
  private float total_time = 0.25f;
  private float delta_time = 0.07f;
  private float create_rate = 15f;
  private float distance_x = 1.5f;
  private float min_y = -0.15f;
  private float max_y = 1.2f;
  private int start_num = 60;

	// Use this for initialization
	void Start () {
	  GameObject particle_effet_object = GameObject.Find("Particle effects");
    this.transform.parent = particle_effet_object.transform;
    for (int i = 0; i < start_num; i++){
      CreateParticles();
    }
	}

  private void CreateParticles()
  {
    // Trace: batches run at counter values 0, 0.07, 0.14 and 0.21, and after the fourth the
    // counter is 0.28, past 0.25. So the loop in Start yields four batches of fifteen, and every
    // later call, including the scheduled ones, returns here.
    if(time_spent > total_time)
    {
      return;
    }
    for(int i = 0; i < create_rate; i++){
      CreateParticle();
    }
    time_spent += delta_time;
    Invoke("CreateParticles",delta_time);
  }

  private void CreateParticle()
  {
    float x_rand = Random.Range(-1f * distance_x / 2f, distance_x / 2f);
    float y_rand = Random.Range(min_y, max_y);
    var smoke = (GameObject) Instantiate(particles, new Vector3(
                               this.transform.position.x + x_rand,
                               this.transform.position.y + y_rand,
                               0), this.transform.rotation);

    ChemistrySmokeParticleBehavior smokeScript = smoke.GetComponent<ChemistrySmokeParticleBehavior>();
    smokeScript.AddForceDirection(Vector2.up);
    smokeScript.SetSprite(sprite);
  }
}
