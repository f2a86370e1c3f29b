/*
 * Shows one of five sprites chosen at random, sets the Animator's Fade flag after five seconds,
 * and destroys the object two seconds later, seven seconds after start.
 */
using UnityEngine;

public class RockParticleBehavior : MonoBehaviour
{
    public Sprite s1;
    public Sprite s2;
    public Sprite s3;
    public Sprite s4;
    public Sprite s5;

    private Animator myAnimator;
    private SpriteRenderer sr;
    // Start is called before the first frame update
    void Start()
    {
        myAnimator = GetComponent<Animator>();
        sr = GetComponent<SpriteRenderer>();
        Invoke("FadeSelf", 5f);

        // The integer Random.Range excludes its maximum, so each value from 0 to 4 selects one
        // sprite.
        switch (Random.Range(0, 5))
        {
            case 0:
                sr.sprite = s1;
                break;
            case 1:
                sr.sprite = s2;
                break;
            case 2:
                sr.sprite = s3;
                break;
            case 3:
                sr.sprite = s4;
                break;
            case 4:
                sr.sprite = s5;
                break;
        }
    }

    void FadeSelf()
    {
        myAnimator.SetBool("Fade", true);
        Invoke("DeleteSelf", 2f);
    }

    void DeleteSelf()
    {
        Destroy(gameObject);
    }
}
