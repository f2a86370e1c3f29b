/*
 * Plays the Animator's mouseOver and mouseExit triggers as the pointer enters and leaves this
 * object's collider.
 */
using UnityEngine;

public class OptionBoxController : MonoBehaviour
{

    Animator myAnimator;

    void Awake()
    {
        myAnimator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnMouseEnter()
    {
        myAnimator.SetTrigger("mouseOver");
    }

    public void OnMouseExit()
    {
        myAnimator.SetTrigger("mouseExit");
    }
}
