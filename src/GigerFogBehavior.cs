/*
 * Spawns numFogs copies of fogPrefab while the exterior level's water type is Mechanical, and
 * destroys them once it changes. Start runs a coroutine that polls every frame until
 * GameControllerBehavior has both a submarine and an exterior level generator. It then parents
 * this object to the submarine and stores the generator; until that happens extBehav is null and
 * Update does nothing. After that, Update checks the water type each frame and uses spawnedFog to
 * switch between the spawned and cleared states.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class GigerFogBehavior : MonoBehaviour
{
    public GameObject fogPrefab;
    private GameObject[] fog;
    private ExteriorLevelGeneratorBehavior extBehav;
    private bool spawnedFog;
    public int numFogs = 25;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(SetTransformParent());
    }

    void OnDestroy()
    {
        CancelInvoke();
        StopAllCoroutines();
    }

    private IEnumerator SetTransformParent()
    {
        while(GameControllerBehavior.submarine == null || GameControllerBehavior.exteriorLevelGenerator == null)
        {
            yield return null;
        }
        GameObject submarine = GameControllerBehavior.submarine;
        transform.parent = submarine.transform;
        transform.position = submarine.transform.position;
        extBehav = GameControllerBehavior.exteriorLevelGenerator;
    }

    // Update is called once per frame
    void Update()
    {
        if(extBehav != null)
        {
            GlobalStats.WaterType worldForFog = (GlobalStats.WaterType)extBehav.waterType;
            if (!spawnedFog)
            {
                if(extBehav != null && worldForFog == GlobalStats.WaterType.Mechanical)
                {
                    SpawnFog();
                    spawnedFog = true;
                }
            }
            else
            {
                if(worldForFog != GlobalStats.WaterType.Mechanical)
                {
                    // The fog objects are instantiated without a parent, so each one is destroyed
                    // here before the array is dropped and the flag lets the next Mechanical frame
                    // spawn a new set.
                    for(int i = 0; i < fog.Length; i++)
                    {
                        GameObject g = fog[i];
                        Destroy(g);
                    }
                    fog = null;
                    spawnedFog = false;
                }
            }
        }
    }

    private void SpawnFog()
    {
        fog = new GameObject[numFogs];
        for(int i = 0; i < numFogs; i++)
        {
            GameObject g = Instantiate(fogPrefab);
            fog[i] = g;
        }
    }
}
