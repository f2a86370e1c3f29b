/*
 * Holds a spawn point's bounds and reports its z rotation, corrected for a parent chunk that may
 * be flipped by negative scale.
 */
using UnityEngine.Networking;
using UnityEngine;

public class RockAttachedSpawnPointBehavior : MonoBehaviour {

	public float leftBound;
	public float rightBound;
	public float topBound;
	public float bottomBound;
	public float subY;
    public bool receivedParentScale = false;
    private float chunkXScale = 1f;
    private float chunkYScale = 1f;
    public SpriteRenderer myTempSprite;
    public bool inUse;
    public GameObject inUseBy;

    private bool isServerOrig;

	// Use this for initialization
	void Start () {
		// Whether this client was the server is read once, at start.
		isServerOrig = NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer;
        if(myTempSprite != null){
            // Destroys only the SpriteRenderer component and leaves the spawn point object in
            // place.
            Destroy(myTempSprite);
        }

	}
    
    public float zRotationValue{
        get{
            float zRot = transform.eulerAngles.z; //note that this is [0,360)
            // Until ReceiveChunkScale runs, both scales are 1 and the raw angle is returned.
            // Example: z of 30 with only Y negative gives 330; with both negative, 180-30=150,
            // then 360-150=210; z of 0 with only Y negative gives 360.
            if(chunkYScale < 0){
                if(chunkXScale < 0){
                    zRot = 180 - zRot;
                    if(zRot < 0){
                        zRot += 360;
                    }
                }
                zRot = 360 - zRot;
                if(zRot < 0){
                    zRot += 360;
                }
            }
            return zRot;
        }
    }

    public void ReceiveChunkScale(float chunkX, float chunkY){
        receivedParentScale = true;
        chunkXScale = chunkX;
        chunkYScale = chunkY;
    }
}
