/*
 * Shows a short affliction message: Start registers this component with GameControllerBehavior,
 * and RunText sets the label and fires the animator's Enable trigger, logging an error instead if
 * either reference is unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class AfflictionTextBehavior : MonoBehaviour
{
    [Header("Needs to be Rigged")]
    public Text myText;
    public Animator myAnimator;

    private void Start()
    {
        GameControllerBehavior.afflictionText = this;
    }

    public void RunText(string text)
    {
        if(myText != null && myAnimator != null)
        {
            myText.text = text;
            myAnimator.SetTrigger("Enable");
        }
        else
        {
            Debug.LogError("AfflictionTextBehavior myText or myAnimator is null");
        }
    }
}
