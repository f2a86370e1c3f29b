using UnityEngine;

//use this to reset input behavior if needed
public class ResetBindingsBehavior : MonoBehaviour 
{
	
	public void ResetDefaults()
    {
        // Resets every binding at once, not a single one.
        hardInput.ResetAll();
    }

}
