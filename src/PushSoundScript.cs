using UnityEngine;

public class PushSoundScript : MonoBehaviour
{
    public AudioSource pushSound;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        // Only Player contacts play it, and never while the clip is already playing.
        if(coll.gameObject.tag == "Player" && pushSound.isPlaying == false)
        {
            pushSound.Play();
        }
    }
}
