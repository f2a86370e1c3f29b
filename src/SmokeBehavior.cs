/*
 * Puffs out one smoke sprite with a random size, fade rate, shrink rate, spin and push. Each
 * physics step then lightens its grey, lowers its alpha and shrinks it until the scale reaches
 * zero and the object destroys itself.
 */
using UnityEngine;

public partial class SmokeBehavior : MonoBehaviour {
    Vector3 tempScale;
    //Fields
    public Sprite smoke1;
    public Sprite smoke2;
    public Sprite smoke3;
    public Sprite smoke4;
    SpriteRenderer sr;
    Rigidbody2D rb2d;
    float dScale;
    float dAlpha;
    float rgb0 = 0.175f;
    float rgb = 0.175f;
    float dColor = .015f;
    float a = 1;
    //MonoBehaviour Methods
    //AWAKE & START METHODS
    void Start() {
        sr = GetComponent<SpriteRenderer>();
        rb2d = GetComponent<Rigidbody2D>();

        float xScale = Random.Range(0.6f, 0.8f);
        // y starts 0.01 to 0.03 larger and both axes shrink by the same dScale, so x reaches zero
        // first.
        float yScale = xScale + Random.Range(0.01f, 0.03f);
        dScale = Random.Range(0.007f, 0.01f);
        tempScale = new Vector3(xScale, yScale, 1);
        transform.localScale = tempScale;

        dAlpha = Random.Range(0.007f, 0.01f);

        // The int overload excludes 4, so any of the four cases can be picked.
        switch (Random.Range(0, 4)) {
            case 0:
                sr.sprite = smoke1;
                break;
            case 1:
                sr.sprite = smoke2;
                break;
            case 2:
                sr.sprite = smoke3;
                break;
            case 3:
                sr.sprite = smoke4;
                break;
        }


        //This works when smoke sprites are turned to "Sprite 2D, Skinned Mesh ( 2D&UI and Skinning)" instead of "Sprite 2D, Mesh (2D&UI and Mesh)"
        rb2d.AddTorque(Random.value * 100);
        rb2d.AddForce(new Vector2((Random.value - .5f) * 5, Random.Range(2f, 5f)));

        //Random alpha
        a = Random.Range(.6f, 1);
        sr.color = new Color(rgb0, rgb0, rgb0, a);
    }

    //FIXEDUPDATE METHODS
    void FixedUpdate() {
        rgb = rgb + dColor;
        a = a - dAlpha;
        sr.color = new Color(rgb, rgb, rgb, a);

        tempScale.x = tempScale.x - dScale;
        tempScale.y = tempScale.y - dScale;
        transform.localScale = tempScale;
        // Lifetime is xScale/dScale steps: 0.7 with dScale 0.01 lasts 70 steps, while an alpha
        // that starts at 0.6 with dAlpha 0.01 reaches zero after 60.
        if (tempScale.x <= 0 || tempScale.y <= 0){
            Destroy(gameObject);
        }
    }
}
