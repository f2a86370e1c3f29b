/*
 * Counts every left click anywhere on screen into the Animator's "click" integer, and when that
 * value reads 2, clears "switch" 0.1 seconds later. Hovering over the object tints its material
 * red, and leaving restores white.
 */
using UnityEngine;
using UnityEngine.UI;

public class RestartScrapController : MonoBehaviour
{
    Animator myAnimator;
    Renderer rend;

    public int i = 0;
    public int t = 10;

    private void Awake()
    {
        myAnimator = GetComponent<Animator>();
        rend = GetComponent<Renderer>();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            i++;
            myAnimator.SetInteger("click", i);

            if (myAnimator.GetInteger("click") == 2)
            {

                Invoke("Timer", 0.1f);
            }

        }
    }

    void Timer()
    {
        myAnimator.SetBool("switch", false);
    }

    void OnMouseEnter()
    {
        rend.material.color = Color.red;
    }

    void OnMouseOver()
    {

    }

    void OnMouseExit()
    {
        rend.material.color = Color.white;
    }
}
