/*
 * A melee weapon that swings. FixedUpdate stores the colliders overlapping the box between
 * upperLeft and lowerRight, and ItemUpdate, while swinging, damages each active object whose tag
 * is in cbs and that is not attached to this weapon. It plays a slice sound at a random pitch.
 * NextImage changes the sprite to the first growth sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class PotBehavior : WeaponParent
{
    public Sprite[] growSprites;
    public AudioSource sliceSound;
    public int damage = 1;
    Collider2D[] collisions = new Collider2D[0];

    #region
    /// <summary>
    /// Enemies, interactable walls and interactable ground; player tags are not included, so
    /// players are not hit.
    /// </summary>
    override protected HashSet<string> SetInteractableObjects()
    {
        HashSet<string> mySet = new HashSet<string>();
        mySet.Add("InteriorEnemy");
        mySet.Add("InteractableWall");
        mySet.Add("InteractableGround");

        return mySet;
    }

    override protected void ItemUpdate()
    {
        //handle weapon hitbox
        if (IsSwinging())
        {

            for (int i = 0; i < collisions.Length; i++)
            {
                if (collisions[i] != null && collisions[i].gameObject.activeSelf)
                {
                    if (collisions[i].gameObject.activeSelf && cbs.Contains(collisions[i].gameObject.tag) &&
                        !IsAttachedToSelf(collisions[i].gameObject))
                    {
                        IDamageable myIDamageable = collisions[i].gameObject.GetComponent<IDamageable>();
                        if (myIDamageable == null && collisions[i].gameObject.tag == "InteriorEnemy")
                        {
                            // Enemy colliders can lack the IDamageable component, so the root
                            // object's component is used instead.
                            myIDamageable = collisions[i].transform.root.GetComponent<IDamageable>();
                        }

                        if (myIDamageable != null)
                        {
                            // With a charge multiplier of 2 and damage 1, the target takes 2 plus
                            // damageBooster.
                            myIDamageable.ApplyDamage((int)(GetChargeMultiplier() * damage) + GlobalStats.damageBooster, isMyPlayer, upperLeft.transform.position, this.gameObject, false);

                            if (!sliceSound.isPlaying)
                            {
                                // The pitch is picked from 0.8 to 1.1 only when the sound is idle,
                                // so several hits in one swing do not restart it.
                                sliceSound.pitch = Random.Range(0.8f, 1.1f);
                                sliceSound.Play();
                            }
                        }
                    }
                }
            }
        }
    }

    public void FixedUpdate()
    {
        //get overlayed objects
        collisions = Physics2D.OverlapAreaAll(upperLeft.transform.position, lowerRight.transform.position);
    }

    public override ArmInteraction GetArmInteraction()
    {
        return ArmInteraction.swing;
    }

    public void NextImage()
    {
        // Always sets the first growth sprite, whatever the current sprite is.
        GetComponent<SpriteRenderer>().sprite = growSprites[0];
    }

    public void Grow()
    {

    }

    #endregion
}
