/*
 * Lets any code fire the Up or Down trigger on the Animator of the most recently awakened
 * instance, through static calls that do nothing when no instance or Animator exists.
 */
using UnityEngine;

public class ArrowsBehavior : MonoBehaviour
{
    static ArrowsBehavior instance;
    Animator anim;

    void Awake()
    {
        instance = this;
        anim = GetComponent<Animator>();
    }

    void OnDestroy()
    {
        // Clears the static only when this object is still the registered one, so a newer instance
        // keeps its place.
        if(instance == this)
        {
            instance = null;
        }
    }

    public static void AnimateUp()
    {
        if(instance != null && instance.anim != null)
        {
            instance.anim.SetTrigger("Up");
        }
    }

    public static void AnimateDown()
    {
        if(instance != null && instance.anim != null)
        {
            instance.anim.SetTrigger("Down");
        }
    }
}
