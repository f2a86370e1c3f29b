/*
 * Each frame, sets the EngineRunning animator flag from the submarine's engine power: true when
 * the power is above zero, false otherwise.
 */
using UnityEngine;

public class PropellerBehavior : MonoBehaviour
{

    Animator myAnim;

    // Use this for initialization
    void Start()
    {
        myAnim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        if (GameControllerBehavior.subStats.subEnginePower > 0)
        {
            myAnim.SetBool("EngineRunning", true);
        }
        else
        {
            // Writes false only when the flag is currently true.
            if (myAnim.GetBool("EngineRunning"))
            {
                myAnim.SetBool("EngineRunning", false);
            }
        }
    }
}
