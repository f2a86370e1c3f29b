using UnityEngine;

public class WaterCameraBehavior : MonoBehaviour 
{	

	public Camera copyCameraSettingsFrom;
	
	private Camera myCamera;
	
	
	
	// Use this for initialization
	void Start () 
	{
		// Needs a Camera on this GameObject, or myCamera stays null.
		myCamera = GetComponent<Camera>();
		
	} // end Start()
	
	void FixedUpdate()
	{
	}
	


}
