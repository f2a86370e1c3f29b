/*
 * Sets this Image to a random headline picture each time the object starts or is enabled, with the
 * ending flags forcing a fixed picture.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeadlinePicController : MonoBehaviour {

	private Image myImage;
	public Sprite[] headlinePics;
	public int picNumber;

	void  Start () {
		myImage = GetComponent<Image>();
		// Max is exclusive, so this gives 0 or 1; headlinePics needs at least four sprites for the
		// forced indices 2 and 3.
		picNumber = Random.Range(0, 2);
        if (GameControllerBehavior.goodEnding)
        {
            picNumber = 2;
        }
        if (GameControllerBehavior.badEnding)
        {
            picNumber = 3;
        }
        myImage.sprite = headlinePics[picNumber];
    }

    private void OnEnable()
    {
        myImage = GetComponent<Image>();
        picNumber = Random.Range(0, 2);
        if (GameControllerBehavior.goodEnding)
        {
            picNumber = 2;
        }
        if (GameControllerBehavior.badEnding)
        {
            picNumber = 3;
        }
        myImage.sprite = headlinePics[picNumber];
    }
}
