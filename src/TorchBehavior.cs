/*
 * A torch weapon that, while swinging, damages everything in the rectangle between upperLeft and
 * lowerRight, choosing the target component by tag. Its fire sound plays at full volume during a
 * swing and at 0.28 otherwise. FixedUpdate refreshes the overlap list and ItemUpdate consumes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TorchBehavior :  WeaponParent
{
    PointArm ArmScript_t; // Reference to the ArmScript component
    public AudioSource fireSound;
    public int damage = 1;

    private Collider2D[] collisions = new Collider2D[0];

    protected override HashSet<string> SetInteractableObjects() {
        // Returns no set; targets are chosen by tag in ItemUpdate instead.
        return null;
    }

    protected override void ItemUpdate()
    {
        if (IsSwinging())
        {
            fireSound.volume = 1f;
            foreach (Collider2D c in collisions)
            {
                // An exception from one collider, such as a missing damage component, is
                // swallowed, so the remaining colliders are still processed.
                try
                {
                    if (c.gameObject.activeSelf)
                    {
                        if (c.gameObject.tag == "InteriorEnemy")
                        {
                            // Each tag looks up its own component type and sends it ApplyDamage
                            // with the damage value; walls and ground share
                            // InteractableWallDamageController.
                            c.gameObject.GetComponent<MorlockDamageController>().SendMessage("ApplyDamage", damage);
                        }
                        else if (c.gameObject.tag == "InteractableWall")
                        {
                            c.gameObject.GetComponent<InteractableWallDamageController>().SendMessage("ApplyDamage", damage);
                        }
                        else if (c.gameObject.tag == "InteractableGround")
                        {
                            c.gameObject.GetComponent<InteractableWallDamageController>().SendMessage("ApplyDamage", damage);
                        }
                        else if (c.gameObject.tag == "InteractableCage")
                        {
                            c.gameObject.GetComponent<InteractableCaveDamageController>().SendMessage("ApplyDamage", damage);
                        }
                    }
                }
                catch (Exception e) { }
            }
        }
        else
        {
            fireSound.volume = .28f;
        }
    }

    void FixedUpdate()
    {
        Debug.DrawLine(upperLeft.transform.position, lowerRight.transform.position);
        collisions = Physics2D.OverlapAreaAll(upperLeft.transform.position, lowerRight.transform.position);
    }

    /// <summary>
    /// Action and Unequip are overridden with empty bodies, so they do nothing for the torch.
    /// </summary>
    public override void Action() { }

    public override ArmInteraction GetArmInteraction()
    {
        return ArmInteraction.swing;
    }

    public override void Unequip() { }
}
