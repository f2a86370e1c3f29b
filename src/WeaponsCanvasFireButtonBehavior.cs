/*
 * Mirrors the held Fire input onto the Animator's firing bool, writing it only when the value
 * differs.
 */
using UnityEngine;

public class WeaponsCanvasFireButtonBehavior : MonoBehaviour 
{
	private Animator anim;
	private int boolHash;
	private bool firing = false;

	private void Start()
	{
		anim = GetComponent<Animator>();
		boolHash = Animator.StringToHash("firing");
	}

	private void Update()
	{
		firing = false;
		if(hardInput.GetKey("Fire"))
		{
			firing = true;
		}
		if(anim.GetBool(boolHash) != firing)
		{
			anim.SetBool(boolHash, firing);
		}
	}
}
