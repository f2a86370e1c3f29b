/*
 * Randomly keeps or removes a placed object on Awake, and removes its placeholder SpriteRenderer
 * in Start.
 */
using UnityEngine;

public class CivilizationRigger : MonoBehaviour
{
    public bool randomChanceToSpawn;
    [Range(0f, 1f)]
    public float chanceToSpawnPrefab = 0.5f;
    public GameObject myPrefab;

    public virtual void Awake()
    {
        if (randomChanceToSpawn)
        {
            // A roll at or below the chance keeps the object, so a chance of 1 always keeps it.
            bool spawnPrefab = Random.Range(0f, 1f) <= chanceToSpawnPrefab;

            if (!spawnPrefab)
            {
                Destroy(gameObject);
            }
        }
    }

    public virtual void Start()
    {
        // Removes only the sprite component, leaving the object and its other components.
        SpriteRenderer mySprite = GetComponent<SpriteRenderer>();
        if (mySprite != null)
        {
            Destroy(mySprite);
        }
    }
}
