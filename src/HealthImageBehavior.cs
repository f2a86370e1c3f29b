using UnityEngine;
using UnityEngine.UI;

public class HealthImageBehavior : MonoBehaviour
{

    public Image myRenderer;

    public Sprite[] mySprites;

    // Start is called before the first frame update
    void Start()
    {
        // Replaces any Inspector-assigned Image with this GameObject's own, or null if none.
        myRenderer = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
