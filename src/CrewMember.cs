/*
 * Keeps NetworkManagerBehavior.crewMembers in step with this object: it joins on start when
 * autoAddToCrew is set, or whenever AddToCrew is called, and leaves when disabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class CrewMember : NetworkBehaviour
{
    
    public bool isBot;

    public bool autoAddToCrew = true;
    public bool canRemove = true;

    // Use this for initialization
    void Start()
    {
        if (autoAddToCrew)
        {
            AddToCrew();
        }
    }

    public void AddToCrew()
    {
        // The Contains check keeps repeated AddToCrew calls from adding duplicates.
        if (!NetworkManagerBehavior.crewMembers.Contains(this.gameObject))
        {
            NetworkManagerBehavior.crewMembers.Add(this.gameObject);
        }
    }

    void OnDisable()
    {
        if (NetworkManagerBehavior.crewMembers.Contains(this.gameObject))
        {
            NetworkManagerBehavior.crewMembers.Remove(this.gameObject);
        }
    }
}
