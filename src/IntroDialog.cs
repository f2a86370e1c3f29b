/*
 * Fills the scene's dialog and speaker-name text boxes with fixed lines whenever the animator
 * enters the state this behaviour is attached to.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public partial class IntroDialog : StateMachineBehaviour
{
    GameObject dialogText;
    GameObject npcName;
    Text dialogTextComp;
    Text npcNameTextComp;
    string dialog;
    string name_t;
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Looks up both text objects by name on every entry, and GameObject.Find only sees active
        // objects.
        dialogText = GameObject.Find("NPCText");
        npcName = GameObject.Find("NPCName");
        dialogTextComp = dialogText.GetComponent<Text>();
        npcNameTextComp = npcName.GetComponent<Text>();
        

        

        // The color tag renders the name orange when rich text is enabled on the Text component.
        name_t = "<color=orange>Garfield</color>";
        dialog = "Boy I do hate Mondays but sure do love Lasagna. Do you also hate mondays and also like Lasagna?";

        dialogTextComp.text = dialog;
        npcNameTextComp.text = name_t;

    }
}
