using System.Collections.Generic;
using UnityEngine;

public class BananaBehavior : WeaponParent
{
    //Allows player to adjust throw force through gameObject
    public float throwForce = 10f;

    /// <summary>
    /// Left empty, so this weapon makes no objects triggers for the arm.
    /// </summary>
    private HashSet<string> interactableObjects = new HashSet<string>();

    //Changes player arm to aim
    public override ArmInteraction GetArmInteraction()
    {
        return ArmInteraction.aim;
    }

    //Tells LocalPlayerAim script to set these objects to isTrigger so they can be interacted with by the player arm
    protected override HashSet<string> SetInteractableObjects()
    {
        return interactableObjects;
    }

    //Throws the banana
    public override void Action()
    {
        if (isMyPlayer)
        {
            //Gets player arm's position
            Transform playerArmTransform = ArmScript.transform;

            //Gets the direction from the arm to the mouse in world space
            float mouseWorldX = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
            float mouseWorldY = Camera.main.ScreenToWorldPoint(Input.mousePosition).y;
            float diffX = mouseWorldX - playerArmTransform.position.x;
            float diffY = mouseWorldY - playerArmTransform.position.y;

            // Throw speed is set by throwForce alone, whatever the mouse distance: diff (3,4)
            // becomes (0.6,0.8)*10 = (6,8). With the mouse on the arm this gives a zero vector.
            Vector2 throwDirection = new Vector2(diffX, diffY).normalized * throwForce;

            //Spawns a networked banana using the player arm's position
            NetworkManagerBehavior.myPlayerNetworking.CallCmdSpawnBanana(playerArmTransform.position, throwDirection);

            //If the player is throwing an item that's in their first slot, get rid of it and replace it with None
            HandleWeapons myPlayerScript = myPlayer.GetComponent<HandleWeapons>();
            // If both slots hold bananas, slot 1 is emptied. If neither does, slot 2 is still
            // cleared.
            if(myPlayerScript.GetItem(ItemSlot.item1) == ItemType.banana)
            {
                myPlayerScript.SetItem(ItemType.none, ItemSlot.item1);
            }
            //Otherwise, their second
            else
            {
                myPlayerScript.SetItem(ItemType.none, ItemSlot.item2);
            }
            myPlayerScript.TemporarilyDisarm();
            
        }
    }
}
