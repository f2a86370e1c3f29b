/*
 * Plays one random clip from creakSounds when the submarine has turned hard and no creak is
 * sounding. One coroutine samples the absolute subRotation every 0.1 s and flags values above
 * 2000. Another polls whether any creak is still playing. Update plays a clip when the flags allow
 * and sets creakPlaying itself, so no second creak starts before the next poll.
 */
using UnityEngine;
using System.Collections;

public class ExteriorSubmarineCreaking : MonoBehaviour
{
    public AudioSource[] creakSounds;
    public bool creakPlaying;
    public bool hasRotated;
    public MoveSubmarine subScript;
    public float subRotation;
	// Use this for initialization
	void Start ()
	{
	    StartCoroutine("CheckRotated");
	    StartCoroutine("CheckCreakPlaying");
	}

    // Update is called once per frame
    void Update()
    {
        if (hasRotated && !creakPlaying)
        {
            int creakIndex = Random.Range(0, creakSounds.Length);
            creakSounds[creakIndex].Play();
            hasRotated = false;
            creakPlaying = true;
        }
    }

    IEnumerator CheckRotated()
    {
        while (true)
        {
            hasRotated = Mathf.Abs(subScript.subRotation) > 2000;
            subRotation = Mathf.Abs(subScript.subRotation);
            yield return new WaitForSeconds(0.1f);
        }
    }
    IEnumerator CheckCreakPlaying()
    {
        while (true)
        {
            // The loop stops at the first playing clip. An empty array leaves creakPlaying
            // unchanged.
            foreach (var sound in creakSounds)
            {
                if (sound.isPlaying)
                {
                    creakPlaying = true;
                    break;
                }
                else
                {
                    creakPlaying = false;
                }
            }
            // Because of the 2–10 s poll delay, creakPlaying can stay true for several seconds
            // after a clip ends, which spaces creaks out.
            yield return new WaitForSeconds(Random.Range(2f, 10f));
        }
    }
}
