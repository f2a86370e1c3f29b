/*
 * Publishes the most recently awakened spawn point through a static field, cleared on disable, and
 * reports its z rotation corrected for a parent chunk's mirroring. Until ReceiveChunkScale is
 * called, both scales stay 1 and the raw angle is returned.
 */
using UnityEngine;
using Pathfinding;

public class CivilizationSpawnPointBehavior : MonoBehaviour
{
    public static CivilizationSpawnPointBehavior staticSpawnPoint;
    public bool receivedParentScale;
    private float chunkXScale = 1.0f;
    private float chunkYScale = 1.0f;

    public float zRotationValue
    {
        get
        {
            float retValue = transform.eulerAngles.z;

            // A negative Y scale mirrors the angle; with X also negative it is first reflected
            // about 180. Example with both flipped and z = 200: 180 - 200 = -20, wrapped to 340,
            // then 360 - 340 = 20.
            if (chunkYScale < 0)
            {
                if (chunkXScale < 0)
                {
                    retValue = (180.0f - retValue);
                    if (retValue < 0)
                    {
                        retValue += 360.0f;
                    }
                }

                retValue = 360.0f - (retValue);
                if (retValue < 0)
                {
                    retValue += 360.0f;
                }
            }

            return retValue;
        }
    }

    void Awake()
    {
        staticSpawnPoint = this;
    }

    // Use this for initialization
    void Start()
    {
        SpriteRenderer mySprite = GetComponent<SpriteRenderer>();
        if (mySprite != null)
        {
            Destroy(mySprite);
        }
    }

    public void ReceiveChunkScale(float chunkX, float chunkY)
    {
        receivedParentScale = true;
        chunkXScale = chunkX;
        chunkYScale = chunkY;
    }

    void OnDisable()
    {
        staticSpawnPoint = null;
    }
}
