/*
 * Selects this object's Button once waitTime has passed after it is enabled. The call to
 * OnSelect(null) also runs the button's own selection handler.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DefaultUISelect : MonoBehaviour {
  public float waitTime = .1f;
	// Use this for initialization
	void OnEnable () {
    Invoke("ActivateButton", waitTime);
	}

  void ActivateButton() {
    // Nothing is selected if the object was deactivated during the delay.
    if(this.gameObject.activeSelf) {
      Button b = this.GetComponent<Button>();
      if(b != null) {
        b.Select();
        b.OnSelect(null);
      }
      else {
        Debug.LogError("Expected DefaultUISelect to be applied to a button, but button was null");
      }
    }
  }
}
