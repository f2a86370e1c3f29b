using UnityEngine;
using UnityEngine.UI;

public partial class DialogOption2 : StateMachineBehaviour {

	private Text dialogTextComp;
	private GameObject dialogText;
	private string dialog;

	// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		// Needs an active GameObject named NPCText that has a Text component. If none is found,
		// Find returns null and GetComponent throws.
		dialogText = GameObject.Find ("NPCText");
		dialogTextComp = dialogText.GetComponent<Text> ();

		dialog = "Well you're no friend of mine! Be gone with you! And I hope you rot in John Arbuckle hell.";

		dialogTextComp.text = dialog;
	}
}
