/*
 * Shows an on-screen key whose label is hardInput's name for hardKeyString and whose image
 * switches to the pressed sprite each frame that key is held.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlButtonDisplayBehavior : MonoBehaviour
{
    private Text myText;
    private Image myImage;
    public string hardKeyString;

    public Sprite keySprite;
    public Sprite keyPressedSprite;

    // Use this for initialization
    void Start()
    {

    }

    void OnEnable()
    {
        myText = GetComponentInChildren<Text>();
        myImage = GetComponent<Image>();
        myImage.sprite = keySprite;

        myText.text = hardInput.GetKeyName(hardKeyString, true);
    }

    // Update is called once per frame
    void Update()
    {
        // The sprite is reassigned only when it differs, so a key that stays held or idle leaves
        // the Image untouched.
        if (hardInput.GetKey(hardKeyString))
        {
            if (myImage.sprite != keyPressedSprite)
            {
                myImage.sprite = keyPressedSprite;
            }
        }
        else
        {
            if (myImage.sprite != keySprite)
            {
                myImage.sprite = keySprite;
            }
        }
    }
}
