/*
 * Registers itself as the boss spawn point and sets up the arena's water type. When the
 * boss-killed music event fires, it bursts each rock into flying rock particles and destroys the
 * rock.
 */
using UnityEngine;

public partial class BossSpawnPointBehavior : MonoBehaviour {
	public GameObject[] myRocks;

	// Use this for initialization
	void Start () {
        AIDMBehavior.bossSpawnPoint = this.gameObject;
        MusicManagerBehavior.OnBossKilledMusic += DestroyMyRocks;

        // implement boss spawning level natural features
        // because in the boss arena, there are no features
        GameControllerBehavior.exteriorLevelGenerator.WaterTypeImplement();
	}

    void OnDisable() {
        AIDMBehavior.bossSpawnPoint = null;
        MusicManagerBehavior.OnBossKilledMusic -= DestroyMyRocks;
    }

    void OnDestroy() {
        AIDMBehavior.bossSpawnPoint = null;
    }

    void DestroyMyRocks() {
        foreach(GameObject chunk in this.myRocks) {
            // The integer Random.Range excludes its upper bound, so each rock yields 4 to 9
            // particles.
            int explodeAmount = Random.Range(4, 10);
            for(int i = 0; i < explodeAmount; ++i) {
                float x = chunk.transform.position.x + Random.Range(-10, 10);
                float y = chunk.transform.position.y + Random.Range(-10, 10);
                float z = chunk.transform.position.z;
                Vector3 position = new Vector3(x, y, z);
                float vX = Random.Range(-150, 150);
                // Mathf.Sign(0) is 1, so the push away from zero means a velocity component is
                // never zero. Example: -150..149 maps to -151..-2 or 1..150.
                vX += Mathf.Sign(vX);
                float vY = Random.Range(-150, 150);
                vY += Mathf.Sign(vY);
                Vector2 force = new Vector2(vX, vY);
                Vector2 scale = new Vector2(Random.Range(0.15f, 0.4f), Random.Range(0.15f, 0.4f));
                BlastRockBehaviour brb = ParticleFactory.GetParticle(position, ParticleType.ROCK) as BlastRockBehaviour;
                if(brb != null) {
                    brb.SetScaleAndForce(scale, force);
                } else {
                    // Stops spawning for this rock when no rock particle is returned, but the rock
                    // is still destroyed below.
                    break;
                }
                
            }
            GameObject.Destroy(chunk);
        }
    }
}
