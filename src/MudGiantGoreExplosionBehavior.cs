/*
 * Spawns bursts of gore particles around its own position every repeatGoreEvery seconds and
 * destroys its object after timeToDestroySelf seconds. Each burst places goreAmount particles at
 * random offsets inside the box spanned by ulPoint and brPoint, and pushes each particle in a
 * random direction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class MudGiantGoreExplosionBehavior : MonoBehaviour {
    public Vector2 ulPoint;
    public Vector2 brPoint;

    public float timeToDestroySelf = 10;
    public int goreAmount = 25;
    public float repeatGoreEvery = 1;

	// Use this for initialization
	void Start () {
        StartCoroutine(DestroySelf());
        StartCoroutine(MakeGore());
	}

    void OnDisable () {
        StopAllCoroutines();
    }

    IEnumerator DestroySelf () {
        yield return new WaitForSeconds(timeToDestroySelf);
        Destroy(gameObject);
    }

    IEnumerator MakeGore () {
        while (gameObject.activeSelf) {
            for (int i = 0; i < goreAmount; i++) {
                float rangeX = Random.Range(ulPoint.x, brPoint.x);
                float rangeY = Random.Range(brPoint.y, ulPoint.y);
                Vector2 position = new Vector2(transform.position.x + rangeX, transform.position.y + rangeY);
                GoreBodyBehavior newGore = ParticleFactory.GetParticle(position, ParticleType.GORE_BODY) as GoreBodyBehavior;
                // Particles that the factory does not return as a GoreBodyBehavior are skipped.
                if (newGore != null) {
                    // The int overload returns -30 to 29, so each force component lies between
                    // -2100 and 2030.
                    float randomVelX = 70 * Random.Range(-30, 30);
                    float randomVelY = 70 * Random.Range(-30, 30);
                    newGore.AddForce(new Vector3(randomVelX, randomVelY, 0));
                }
            }
            yield return new WaitForSeconds(repeatGoreEvery);
        }
    }
}
