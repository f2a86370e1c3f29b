/*
 * Swaps the material on this object's mesh when the water type changes. Start caches the
 * MeshRenderer, draws it on the "Submarine Foreground" sorting layer at order 100, and subscribes
 * WaterTypeImplement to the static AIDMBehavior.WaterLayerChange event, which OnDisable
 * unsubscribes. Each time the event fires, the handler reads
 * GameControllerBehavior.AIDM.currentWaterType and picks the matching entry of waterMaterials.
 */
using UnityEngine;

public class WaterDisplayBehavior : MonoBehaviour {
    public Camera myCamera;
    public float divX;
    public float divY;
    public Material myMaterial;
    private MeshRenderer myRenderer;
    public Material[] waterMaterials;

    // Use this for initialization
    void Start() {
        myRenderer = GetComponent<MeshRenderer>();
        myMaterial = GetComponent<MeshRenderer>().materials[0];

        myRenderer.sortingLayerName = "Submarine Foreground";
        myRenderer.sortingOrder = 100;

        //Subscribe to AIDM Reading for Input Parameters
        AIDMBehavior.WaterLayerChange += WaterTypeImplement;
    }

	// Update is called once per frame
	void Update () {
		
	}

    void FixedUpdate()
    {
    }

    void WaterTypeImplement()
    {
        // Water types 1 to 10 map to waterMaterials[type - 1], so type 4 uses waterMaterials[3].
        // Any other value leaves the current material unchanged. The array needs as many entries
        // as the highest type in use, or the lookup throws.
        switch (GameControllerBehavior.AIDM.currentWaterType)
        {
            case 1:
                myRenderer.material = waterMaterials[0];
                break;
            case 2:
                myRenderer.material = waterMaterials[1];
                break;
            case 3:
                myRenderer.material = waterMaterials[2];
                break;
            case 4:
                myRenderer.material = waterMaterials[3];
                break;
            case 5:
                myRenderer.material = waterMaterials[4];
                break;
            case 6:
                myRenderer.material = waterMaterials[5];
                break;
            case 7:
                myRenderer.material = waterMaterials[6];
                break;
            case 8:
                myRenderer.material = waterMaterials[7];
                break;
            case 9:
                myRenderer.material = waterMaterials[8];
                break;
            case 10:
                myRenderer.material = waterMaterials[9];
                break;
        }
    }


    void OnDisable()
    {
        // Removing the handler stops the static event from calling into this disabled component.
        AIDMBehavior.WaterLayerChange -= WaterTypeImplement;
    }
}
