/*
 * A popup that shows a relic's sprite, name and description through SetInfo, and hides itself by
 * deactivating its object.
 */
using UnityEngine;
using UnityEngine.UI;

public class RelicInfoPopupController : MonoBehaviour {
    public Image relicImage;
    public Text relicName;
    public Text description;

    public void SetInfo(Sprite im, string name, string description)
    {
        relicImage.sprite = im;
        relicName.text = name;
        // The this qualifier separates the Text field from the string parameter of the same name.
        this.description.text = description;
    }

    public void CloseWindow()
    {
        gameObject.SetActive(false);
    }

}
