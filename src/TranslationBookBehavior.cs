using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class TranslationBookBehavior : WeaponParent
{
    //Private variables ------------------------

    HashSet<string> sparkInteractableObjects;

    Coroutine GrabCivNames;
    CivilizationNameTextBehavior[] civNames;
    GameObject chatStreamLayout;

    public TranslationBookBehavior()
    {
        HashSet<string> objects = new HashSet<string>();

        objects.Add("InteractableWall");
        objects.Add("InteractableGround");
        objects.Add("Ground");
        objects.Add("Wall");
        objects.Add("GroundAngle");

        sparkInteractableObjects = objects;
    }

    //Gets the string array of what this gameObject wants to hit with its weapon arm
    protected override HashSet<string> SetInteractableObjects()
    {
        // Adds InteriorEnemy to the surface tags and builds a fresh set on each call.
        HashSet<string> objects = new HashSet<string>();

        objects.Add("InteriorEnemy");
        objects.Add("InteractableWall");
        objects.Add("InteractableGround");
        objects.Add("Ground");
        objects.Add("Wall");
        objects.Add("GroundAngle");

        return objects;
    }

    private void OnEnable()
    {
        if (GrabCivNames != null)
        {
            // Stops any earlier poll so re-enabling never leaves two running.
            StopCoroutine(GrabCivNames);
        }

        GrabCivNames = StartCoroutine(GetAllCivNames());
    }

    private void OnDisable()
    {
        CancelInvoke();

        if (GrabCivNames != null)
        {
            StopCoroutine(GrabCivNames);
        }
    }

    /// <summary>
    /// The book has no use action; its effect is the passive translation in ItemUpdate.
    /// </summary>
    public override void Action()
    {
    }

    protected override void ItemUpdate()
    {
        base.ItemUpdate();

        //First section: translate Text

        //find the chat log if we haven't; if we do not find it, then the student is in the lobby.
        if (chatStreamLayout == null)
        {
            // Retried every update while missing, which is always the case in the lobby.
            chatStreamLayout = GameObject.Find("ChatStreamLayout");
        }

        //if the chat log is not null
        if (chatStreamLayout != null)
        {
            //go through each child's script that causes a delete and tag along
            ChatMessageDelete[] allChatMessages = chatStreamLayout.GetComponentsInChildren<ChatMessageDelete>();

            if (allChatMessages != null && allChatMessages.Length > 0)
            {
                foreach (ChatMessageDelete chatMessageDelete in allChatMessages)
                {
                    //this will translate the text, if it was originally in english
                    chatMessageDelete.TranslateText();
                }
            }
        }

        //second section: comet ui:
        if (civNames != null && civNames.Length > 0)
        {
            foreach (CivilizationNameTextBehavior behavior in civNames)
            {
                // The cached array can hold destroyed objects until the next refresh.
                if (behavior != null)
                {
                    behavior.TranslateText();
                }
            }
        }
    }

    IEnumerator GetAllCivNames()
    {
        // The loop ends by itself once the book is disabled.
        while (isActiveAndEnabled)
        {
            // Refreshed every 3 s instead of every frame, so new name texts may wait up to 3 s
            // before they are translated.
            civNames = GameObject.FindObjectsOfType<CivilizationNameTextBehavior>();
            yield return new WaitForSeconds(3f);
        }
    }

    public override ArmInteraction GetArmInteraction()
    {
        return ArmInteraction.aim;
    }
}
