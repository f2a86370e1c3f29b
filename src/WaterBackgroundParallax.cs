/*
 * Moves a tiled water background so that it trails the exterior camera at a fraction of the
 * camera's motion. When the camera gets a whole tile away, the tile is shifted by one tile size so
 * the background keeps covering the view.
 */
using UnityEngine;

public partial class WaterBackgroundParallax : MonoBehaviour
{	
	public float followDampening;
	
	public float newX;
	
	public float newY;
	
	private float x0;
		
	private float y0;
	
	private GameObject ExteriorCamera;
	
	private GameObject waterTile;
	
	private SpriteRenderer waterTileSR;
	
	[SerializeField]
	private float jumpX;
	
	[SerializeField]
	private float jumpY;
		
	[SerializeField]
	private float xOffset;
	
	[SerializeField]
	private float yOffset;

	
	private bool ready;
	
	void Awake()
	{
		ExteriorCamera = GameObject.Find ("ExteriorCamera");
		
		if (ExteriorCamera != null)
		{
			ready = true;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		x0 = ExteriorCamera.transform.position.x;
		
		y0 = ExteriorCamera.transform.position.y;
		
		transform.position = ExteriorCamera.transform.position;
		
		waterTile = transform.Find ("obj_WaterBackground").gameObject;
					
		waterTileSR = waterTile.GetComponent<SpriteRenderer>();
		
		// Tile size in world units: the sprite's extents doubled and then scaled by the tile's
		// local scale.
		jumpX = waterTileSR.sprite.bounds.extents.x * 2.0f * waterTile.transform.localScale.x;
			
		jumpY = waterTileSR.sprite.bounds.extents.y * 2.0f * waterTile.transform.localScale.y;

	} // end Start()
	
	// Update is called once per frame
	void Update ()
	{
		if (ready)
		{
			// The camera's travel from its start is divided by followDampening, which must not be
			// zero; with dampening 4 and the camera 8 units right, the background sits 2 units
			// right before offsets.
			newX = x0 + (ExteriorCamera.transform.position.x - x0) / followDampening;
				
			newY = y0 + (ExteriorCamera.transform.position.y - y0) / followDampening;
			
			float xDiff = ExteriorCamera.transform.position.x - (newX + xOffset);
			
			float yDiff = ExteriorCamera.transform.position.y - (newY + yOffset);
			
			float xSign = Mathf.Sign (xDiff);
			
			float ySign = Mathf.Sign (yDiff);
			
			// When the camera is a full tile or more away on an axis, that axis's offset moves one
			// tile toward it, at most once per axis each frame.
			if (Mathf.Abs (xDiff) >= jumpX)
			{
				xOffset += jumpX * xSign;
			}
			
			
			if (Mathf.Abs (yDiff) >= jumpY)
			{
				yOffset += jumpY * ySign;
			}
			
			transform.position = new Vector2 (newX + xOffset, newY + yOffset);
				
		}		
	}


}
