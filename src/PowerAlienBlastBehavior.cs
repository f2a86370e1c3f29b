/*
 * A short-lived damage trigger. A coroutine destroys rootBlastObj 0.26 seconds after Start, and in
 * that window the first Player or NPCPlayer to enter the trigger takes damage scaled by the loop
 * count. A flag then stops any further hits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class PowerAlienBlastBehavior : MonoBehaviour {
    public GameObject rootBlastObj;
    public int damage = 1; //base number of bubbles
    /// <summary>
    /// Set only after a damage call is made, so an object with a player tag but neither health
    /// component does not use up the blast.
    /// </summary>
    bool damagedMyTarget = false;

    // Use this for initialization
    void Start ()
    {
        StartCoroutine(DestroyBlast());
    }

    IEnumerator DestroyBlast()
    {
        //waits
        yield return new WaitForSeconds(0.26f);
        Destroy(rootBlastObj);
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if ((col.gameObject.tag == "Player" || col.gameObject.tag == "NPCPlayer") && !damagedMyTarget)
        {
            GameObject victimObject = col.gameObject;
            PlayerNetworking myPlayerNetworking = victimObject.GetComponent<PlayerNetworking>();
            NPC_Module_Health myNpcModuleHealth = victimObject.GetComponent<NPC_Module_Health>();
            int newDamage = damage; //base number of bubbles
            if (GameControllerBehavior.xpHandler != null)
            {
                // Adds the base damage once per loop: damage 1 with numLoops 2 gives 1 + 1 × 2 =
                // 3.
                newDamage += damage*GameControllerBehavior.xpHandler.numLoops; //increment by 1 for each loop
            }

            if (myPlayerNetworking != null)
            {
                // For players, isLocalPlayer is passed as the ownership flag; NPCs pass isServer
                // instead.
                col.gameObject.GetComponent<IDamageable>().ApplyDamage(newDamage, myPlayerNetworking.isLocalPlayer, col.transform.position, this.gameObject, false);
                damagedMyTarget = true;
            }
            else if (myNpcModuleHealth != null)
            {
                col.gameObject.GetComponent<IDamageable>().ApplyDamage(newDamage, myNpcModuleHealth.isServer, col.transform.position, this.gameObject, false);
                damagedMyTarget = true;
            }
        }
    }
}
