/*
 * Plays the up or down press animation and its sound when AnimateUp or AnimateDown is called; the
 * trigger names are hashed in Start, so calls must come after it.
 */
using UnityEngine;

public class UIArrowsBehavior : MonoBehaviour 
{
	
	int upPressHash;
	
	int downPressHash;

	Animator anim;
	
	public AudioSource upSound;
	
	public AudioSource downSound;
	
	// Use this for initialization
	void Start () 
	{
		anim = GetComponent<Animator>();
		
		upPressHash = Animator.StringToHash ("arrowsUpPress");
		
		downPressHash = Animator.StringToHash ("arrowsDownPress");

	} // end Start()
	
	public void AnimateUp()
	{
		anim.SetTrigger(upPressHash);
		
		upSound.Play();
		
	} // end AnimateUp()
	
	public void AnimateDown()
	{
		anim.SetTrigger(downPressHash);
		
		downSound.Play();

	} // end AnimateDown()



}
