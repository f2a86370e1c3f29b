using UnityEngine;

public partial class ChatIconBehavior : MonoBehaviour
{
    //The icon will always try to face away from this transform
    public Transform playerTransform;

    private float xScale = 0;
    private Vector3 myLocalScale;

    void Awake()
    {
        myLocalScale = this.transform.localScale;
        // The absolute value is taken so a mirrored scale set in the scene does not invert the
        // flip logic.
        xScale = Mathf.Abs(myLocalScale.x);
    }

    void Update()
    {
        if(playerTransform != null)
        {
            //Face the speech bubble away from the playerTransform
            myLocalScale.x = playerTransform.localScale.x > 0 ? xScale : -xScale;
        }
        // Applied every frame, so without a playerTransform the scale captured in Awake is kept.
        transform.localScale = myLocalScale;
    }
}
