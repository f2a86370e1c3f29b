/*
 * Moves a background object by a fraction of the interior camera's movement, using the first valid
 * camera position it sees as the baseline.
 */
using UnityEngine;

public partial class CivilizationParallax : MonoBehaviour
{
    [Header("Control Options")]
    [Range(-10f, 10f)]
    public float parallaxLayer = 0f;
    public bool dimensionParallax = false;

    private GameObject interiorCamera;
    private Vector3 initialCameraPosition;
    private Vector3 initialPosition;

    public void Awake()
    {
        interiorCamera = GameObject.Find("InteriorCamera");
    }
    
    void LateUpdate()
    {
        // An x of zero means no baseline has been captured yet, so capture is retried each frame
        // until the camera's y is above 70.
        if (initialCameraPosition.x == 0)
        {
            if (interiorCamera != null)
            {
                if (interiorCamera.transform.position.y > 70)
                {
                    if (interiorCamera.transform.position.y < 165)
                    {
                        initialCameraPosition = interiorCamera.transform.position;
                    }
                    else if (dimensionParallax)
                    {
                        // Above that range, dimension layers take x from the spawn point instead,
                        // keeping the camera's y and z.
                        initialCameraPosition = new Vector3(GameControllerBehavior.shamblerDimensionSpawnPoint.transform.position.x, interiorCamera.transform.position.y, interiorCamera.transform.position.z);
                    }

                    // Stored even when no camera baseline was set in this pass.
                    initialPosition = transform.position;
                }
            }
        }
        else
        {
            // The offset is the camera's movement divided by the layer, so with a layer of 2 a
            // camera move of 4 units moves this object 2.
            transform.position = initialPosition + (interiorCamera.transform.position - initialCameraPosition) / parallaxLayer;
        }
    }
}
