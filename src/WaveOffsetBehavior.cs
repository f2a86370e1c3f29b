using UnityEngine;
using UnityEngine.Networking;

public class WaveOffsetBehavior : MonoBehaviour
{
    public float animationDelay;

    Animator myAnim;

    void Start()
    {
        myAnim = GetComponent<Animator>();
        // Sets canAnimate after animationDelay seconds. Invoke finds the method by name, so
        // renaming it breaks this.
        Invoke("PlayDelayedAnimation", animationDelay);
    }

    void Update()
    {

    }

    void PlayDelayedAnimation()
    {
        myAnim.SetBool("canAnimate", true); //I didn't feel like making animator parameter settings so this can be used publicly
    }
}
