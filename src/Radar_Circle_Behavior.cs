/*
 * Draws an expanding, fading radar ring. On each physics step it grows by rateOfScaleIncrease on x
 * and y and lowers alpha by rateOfDecreaseAlpha, and it destroys its object once alpha reaches 0.
 * Starting at alpha 1 with a rate of 0.1, that takes about ten steps.
 */
using UnityEngine;
using UnityEngine.UI;

public class RadarCircleBehavior : MonoBehaviour {

    public Image myImage;
    public Color myImageColor;

    [Range(0.0f,1.0f)]     public float rateOfScaleIncrease = 0.1f;
    [Range(0.0f,1.0f)]     public float rateOfDecreaseAlpha = 0.1f;

	// Use this for initialization
	void Start () {
        myImage.color = myImageColor;
	}
	
	void FixedUpdate () {
        Vector3 temp = transform.localScale;
        Vector2 newScale = new Vector2((temp.x + rateOfScaleIncrease), (temp.y + rateOfScaleIncrease));
        // The Vector2 converts to a Vector3 with z set to 0.
        transform.localScale = newScale;
        myImage.color = new Color(myImage.color.r, myImage.color.g, myImage.color.b, (myImage.color.a - rateOfDecreaseAlpha));
        if (myImage.color.a <= 0)
        {
            Destroy( gameObject );
        }
    }
}
