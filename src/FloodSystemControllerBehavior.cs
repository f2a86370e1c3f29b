/*
 * A scene controller, published as GameControllerBehavior.floodSystemController in Start. Each
 * frame with an empty breaks list, it drains every puddle and crossfades from the flood sound to
 * the drain sound. While any break exists, the flood sound rises quickly and the drain sound
 * fades.
 */
using UnityEngine;
using System.Collections.Generic;

public class FloodSystemControllerBehavior : MonoBehaviour 
{
    public List<PuddleBehavior> puddles;
    public List<BreakBehavior> breaks;
    public List<GameObject> spawnedWaterEffects = new List<GameObject>();
    public AudioSource myDrainSound;
    public AudioSource myFloodSound;
    private float drainVolume;
    private float maxDrainVolume;
    private float maxFloodVolume;
    private bool drainSoundPlayed = true;
	// Use this for initialization
	void Start () 
    {
        GameControllerBehavior.floodSystemController = this;
        // Inspector volumes are saved as the maxima before the flood sound is muted, so it starts
        // silent.
        maxDrainVolume = myDrainSound.volume;
        maxFloodVolume = myFloodSound.volume;
        myFloodSound.volume = 0;
	}
	
	// Update is called once per frame
	void Update () 
    {
        if(breaks.Count == 0)
        {
            DrainPuddles();
            // Each frame, Lerp moves this share of the remaining gap. The flood sound climbs at
            // 0.25, going from 0 toward 1 as 0.25, 0.44, 0.58.
            myFloodSound.volume = Mathf.Lerp(myFloodSound.volume, 0f, .05f);
            myDrainSound.volume = Mathf.Lerp(myDrainSound.volume, maxDrainVolume, .05f);
        }
        else
        {
            drainSoundPlayed = false;
            myFloodSound.volume = Mathf.Lerp(myFloodSound.volume, maxFloodVolume, .25f);
            myDrainSound.volume = Mathf.Lerp(myDrainSound.volume, 0f, .05f);
        }
	}

    // puddles are drained at a speed of 5 times water flowing in. 
    public void DrainPuddles()
    {
        foreach(PuddleBehavior p in puddles)
        {
            p.DecreaseVolume();
            p.DecreaseVolume();
            p.DecreaseVolume();
            p.DecreaseVolume();
            p.DecreaseVolume();
        }

        // drainSoundPlayed starts true and is cleared only while breaks exist. So the drain clip
        // starts once after each flood ends, and not at scene start.
        if (!myDrainSound.isPlaying && !drainSoundPlayed)
        {
            drainSoundPlayed = true;
            myDrainSound.Play();
        }
    }
}
