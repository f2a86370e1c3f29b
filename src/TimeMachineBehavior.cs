/*
 * When the player enters this trigger, it spawns the time traveller and spiral, destroys the
 * machine, and hides both the player and the scene object named Particles, which Start must have
 * found first.
 */
using UnityEngine;

public partial class TimeMachineBehavior : MonoBehaviour
{
    public GameObject timeTraveller;
    public GameObject timeSpiral;
    private GameObject particles;
    private Vector3 offset;

    void Start()
    {
        // Because this offset is subtracted, the traveller appears 0.1 to the right of the machine
        // and 0.8 below it.
        offset = new Vector3(-0.1f, 0.8f, 0.0f);

        particles = GameObject.Find("Particles");
    }

    void Update()
    {
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag == "Player")
        {
            Instantiate(timeTraveller, transform.position - offset, Quaternion.identity);
            Instantiate(timeSpiral, transform.position, Quaternion.identity);
            Destroy(this.gameObject);

            particles.gameObject.SetActive(false);
            col.gameObject.SetActive(false);
        }
    }

}
