using UnityEngine;

public class PortholeLightExtraColorBehavior : MonoBehaviour
{
    PortholeLightBehavior myPorthole;
    SpriteRenderer myRenderer;

    // Use this for initialization
    void Start()
    {
        // Requires a parent that has a PortholeLightBehavior.
        myPorthole = transform.parent.GetComponent<PortholeLightBehavior>();
        myRenderer = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        Color tempColor = myPorthole.myRenderer.color;
        // Half the porthole's alpha, e.g. 1.0 becomes 0.5. Update order between scripts is not
        // fixed, so this may lag one frame.
        tempColor.a = tempColor.a/2;
        myRenderer.color = tempColor;
    }
}
