/*
 * Moves a console-attacking enemy next to one of three consoles when the server starts it, then
 * walks it to that console and repeatedly knocks it offline. Every instance steers the walker and
 * plays the attack animation once in range, but only the server applies the effect half a second
 * later, cutting main power or shorting out the console. A backoff timer spaces the attacks, and
 * nothing happens while no target or walker is assigned.
 */
using System.Collections;
using System.Collections.Generic;
using Enums;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Script behind the gremlin that attacks consoles.
/// 
/// This guy has lots of variables represented by the HeaderAttribute.
///     There are Must be rigged and Adjustable Settings
/// </summary>
public partial class GhastConsoleGremlinBehavior : NetworkBehaviour
{
    [Header("Must be rigged")]
    public LayerMask wallAndDoorLayers;
    public InteriorEnemyWalkerBehavior walkerBehavior;
    public Animator myAnimator;
    public GameObject overrideTarget;

    [Header("Adjustable Settings")]
    public float requiredDistToPowerSwitch = 0.5f; //How close it has to be to the power switch to attack it
    public float backoffTimeBetweenAttacks = 2f; //How long it waits between trying to disable consoles
    public float consoleDisableTime = 3f;
    public float distToRaycastForWalls = 5f;

    /// <summary>
    /// Seconds until another attack may start; zero at spawn.
    /// </summary>
    float backoffTimer;

    public override void OnStartServer()
    {
        base.OnStartServer();
        RepositionNearConsole();
    }

    // Update is called once per frame
    void Update()
    {
        if (overrideTarget != null && walkerBehavior != null)
        {
            walkerBehavior.myTarget = overrideTarget;
            // Distance is tested squared in x/y only, so 0.5 units becomes 0.25. The frame in
            // which the timer runs out still skips this test, and attacks resume on the next
            // frame.
            if (backoffTimer > 0)
            {
                backoffTimer -= Time.deltaTime;
            }
            else if (((Vector2) (overrideTarget.transform.position - transform.position)).sqrMagnitude <
                     requiredDistToPowerSwitch*requiredDistToPowerSwitch)
            {
                myAnimator.SetTrigger("Attack");
                backoffTimer = backoffTimeBetweenAttacks;
                //Server Updates
                if (isServer)
                {
                    StartCoroutine(DisableTargetConsole());
                }
            }
        }
    }

    IEnumerator DisableTargetConsole()
    {
        // Waits half a second after the trigger before applying the effect; overrideTarget is read
        // after the wait.
        yield return new WaitForSeconds(0.5f);
        MainPowerConsoleBehavior powerConsoleBehavior = overrideTarget.GetComponent<MainPowerConsoleBehavior>();
        // A main power target flips the scene's power switch only when it is on. Any other target
        // must carry a Console, which is shorted for consoleDisableTime unless it cannot be
        // shorted or is already shorting.
        if (powerConsoleBehavior != null)
        {
            MainPowerConsoleSwitchBehavior behavior = FindObjectOfType<MainPowerConsoleSwitchBehavior>();
            if (behavior.switchState == TransitionState.On)
                behavior.RpcDisablePower();
        }
        else
        {
            Console console = overrideTarget.GetComponent<Console>();
            if (console.canBeShortedOut && !console.isShortingOut)
                console.RpcShortOut(consoleDisableTime);
        }
    }
    void RepositionNearConsole()
    {
        // Range(0, 3) yields 0, 1 or 2: 0 keeps the main power console, 1 picks navigation and 2
        // picks weapons.
        int randomConsole = Random.Range(0, 3);

        GameObject consoleObject = FindObjectOfType<MainPowerConsoleBehavior>().gameObject;

        if (randomConsole == 1)
            consoleObject = FindObjectOfType<NavigationConsoleBehavior>().gameObject;
        else if (randomConsole == 2)
            consoleObject = FindObjectOfType<WeaponsConsoleBehavior>().gameObject;

        overrideTarget = consoleObject;

        // Casts left and right from the console up to distToRaycastForWalls against walls and
        // doors, then picks a side at random. With a hit, the enemy is placed half a unit from
        // that object's transform toward the console; otherwise it goes one unit from the console.
        // Either way it sits at the console's height.
        RaycastHit2D hit1 = Physics2D.Linecast(consoleObject.transform.position,
            new Vector2(consoleObject.transform.position.x - distToRaycastForWalls, consoleObject.transform.position.y), wallAndDoorLayers);
        RaycastHit2D hit2 = Physics2D.Linecast(consoleObject.transform.position,
            new Vector2(consoleObject.transform.position.x + distToRaycastForWalls, consoleObject.transform.position.y), wallAndDoorLayers);

        if (Random.Range(0, 2) == 0)
        {
            if (hit1.transform != null)
                transform.position = new Vector2(hit1.transform.position.x + 0.5f, consoleObject.transform.position.y);
            else transform.position = new Vector2(consoleObject.transform.position.x - 1f, consoleObject.transform.position.y);
        }
        else
        {
            if (hit2.transform != null)
                transform.position = new Vector2(hit2.transform.position.x - 0.5f, consoleObject.transform.position.y);
            else transform.position = new Vector2(consoleObject.transform.position.x + 1f, consoleObject.transform.position.y);
        }
    }
}
