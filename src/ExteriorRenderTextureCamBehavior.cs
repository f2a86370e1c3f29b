/*
 * Moves this camera onto a follow point each LateUpdate. Until one is set, it looks up the child
 * named obj_RenderTextureFollowPoint on the submarine.
 */
using UnityEngine;

public partial class ExteriorRenderTextureCamBehavior : MonoBehaviour 
{
	public GameObject objectToFollow;

	void Start()
	{
	}

	void LateUpdate()
	{
		if (objectToFollow != null) 
		{
			this.transform.position = objectToFollow.transform.position;
		} 
		else if (GameControllerBehavior.submarine != null) 
		{
			objectToFollow = GameControllerBehavior.submarine.transform.Find ("obj_RenderTextureFollowPoint").gameObject;
		}
    }
}
