/*
 * Picks the material of an overlay mesh from the current water type. Start puts the renderer on
 * the foreground sorting layer, subscribes to the water-layer change event and applies the
 * material once.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ExteriorLightingDisplayBehavior : MonoBehaviour 
{
    MeshRenderer myRenderer;
    public Material myMaterial;
    public Material atlanticMat;
    public Material arcticMat;
    public Material stormyMat;
    public Material darkMat;
	public Material barnacleMat;
	public Material volcanicMat;
	public Material jellyMat;
	public Material gigerMat;
	public Material prehistoricMat;
	public Material meteorMat;

    //Initialize components
    void Start()
    {
        myRenderer = GetComponent<MeshRenderer>();
        myRenderer.enabled = true;

        myRenderer.sortingLayerName = "Exterior Foreground";
        // Order 1000 draws this mesh above anything with a lower order on that sorting layer.
        myRenderer.sortingOrder = 1000;

        AIDMBehavior.WaterLayerChange += SetWaterLayerMat;
        SetWaterLayerMat();
    }

    private void OnDisable()
    {
        // Unsubscribing stops the static event from calling into a disabled object.
        AIDMBehavior.WaterLayerChange -= SetWaterLayerMat;
    }

    void ChangeDarknessMaterial(Material newMaterial)
    {
        myRenderer.material = newMaterial;
    }

	//If the AIDM or its water type is not available yet, try again shortly
	void SetWaterLayerMat()
	{
		// A missing AIDM or a water type of 0 means the data is not ready yet, so the method
		// re-invokes itself every .21 seconds until it is. Types 1 to 10 map to materials, and any
		// other value leaves the material unchanged.
		if (GameControllerBehavior.AIDM != null && GameControllerBehavior.AIDM.currentWaterType != 0) 
		{
			switch (GameControllerBehavior.AIDM.currentWaterType) 
			{
			case 1:
				ChangeDarknessMaterial (atlanticMat);
				break;
			case 2:
				ChangeDarknessMaterial (arcticMat);
				break;
			case 3:
				ChangeDarknessMaterial (stormyMat);
				break;
			case 4:
				ChangeDarknessMaterial (darkMat);
				break;
			case 5:
				ChangeDarknessMaterial (barnacleMat);
				break;
			case 6:
				ChangeDarknessMaterial (volcanicMat);
				break;
			case 7:
				ChangeDarknessMaterial (jellyMat);
				break;
			case 8:
				ChangeDarknessMaterial (gigerMat);
				break;
			case 9:
				ChangeDarknessMaterial (prehistoricMat);
				break;
			case 10:
				ChangeDarknessMaterial (meteorMat);
				break;
			}
		}
		else
		{
			Invoke ("SetWaterLayerMat", .21f);
		}
	}
}
