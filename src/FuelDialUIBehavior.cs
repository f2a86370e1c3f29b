/*
 * Copies the submarine's boosting flag into the Animator's "usingFuel" bool each frame, so the
 * fuel dial animates while boost is in use.
 */
using UnityEngine;

public class FuelDialUIBehavior : MonoBehaviour
{
    Animator anim;
    bool boosting;
    int boostingAnimHash;

    // Use this for initialization
    void Start()
    {
        anim = GetComponent<Animator>();
        boostingAnimHash = Animator.StringToHash("usingFuel");
    }

    // Update is called once per frame
    void Update()
    {
        if (GameControllerBehavior.submarine != null)
        {
            boosting = GameControllerBehavior.submarine.GetComponent<MoveSubmarine>().boosting;
            // Writes the parameter only when it has changed, and does nothing while no submarine
            // exists.
            if (anim.GetBool(boostingAnimHash) != boosting)
            {
                anim.SetBool(boostingAnimHash, boosting);
            }
        }
    }
}
