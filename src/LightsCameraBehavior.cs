using UnityEngine;

public class LightsCameraBehavior : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // set width and heigh limits
        float desiredRatio = (float)1920 / (float)1080;
        float screenRatio = (float)Screen.width / (float)Screen.height;
        float ratio = screenRatio / desiredRatio;

        Camera cam = GetComponent <Camera>();
    

        // if the sim space is too tall for the screen, change y
        if (ratio < 1)
        {
            Rect myRect = cam.rect;
            myRect.width = 1;
            myRect.height = ratio;
            myRect.x = 0;
            myRect.y = (1 - ratio) / 2;

            cam.rect = myRect;
        }
        else // else change x
        {
            float scaleWidth = 1 / ratio;

            Rect myRect = cam.rect;
            myRect.width = scaleWidth;
            myRect.height = 1;
            myRect.x = (1 - scaleWidth) / 2;
            myRect.y = 0;

            cam.rect = myRect;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
