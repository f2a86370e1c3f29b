/*
 * Purchase confirmation popup. Confirm calls Purchase on the button set through UpdateItemType and
 * then hides the window; Cancel only hides it.
 */
using UnityEngine;

public class CatalogConfirmationWindowBehavior : MonoBehaviour {
	public CatalogItemButtonBehavior myButtonBehavior;
	void Start () {
		// Hides the window right after its first Start.
		Invoke ("Cancel", 0.0001f);
	}

	void OnDisable(){
		CancelInvoke ();
	}

	public void Confirm(){
		myButtonBehavior.Purchase ();
		gameObject.SetActive (false);
	}

	public void Cancel(){
		gameObject.SetActive (false);
	}

	public void UpdateItemType(CatalogItemButtonBehavior buttonBehavior){
		myButtonBehavior = buttonBehavior;
	}

}
