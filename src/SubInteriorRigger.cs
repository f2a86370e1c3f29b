/*
 * Finds an already spawned object that matches myPrefab at this point and attaches it as a child.
 * FixedUpdate collects colliders within 0.1 units on the prefab's layer. Update filters them by
 * tag and name, and a coroutine rigs the match two frames later. Setting foundMyObject stops both
 * polls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class SubInteriorRigger : MonoBehaviour
{
    [Header("Parent properties to watch for debugging")]
    public LayerMask layerToCheckFor;
    public string tagToCheckFor;
    public bool rigged;
    public Collider2D[] collisions;
    public bool foundMyObject;
    public bool spawnMyPrefab = true;
    public GameObject myPrefab;
    public GameObject myInstantiatedObject;

    public virtual void Awake()
    {
        // Turns the prefab's layer number into a one-bit mask; for example, layer 8 gives 256.
        layerToCheckFor = 1 << myPrefab.layer;
        tagToCheckFor = myPrefab.tag; 
    }

    public virtual void Start()
    {
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if (sr != null)
            Destroy(sr);
    }

    public virtual void Update()
    {
        if (!foundMyObject)
        {
            if (collisions.Length > 0)
            {
                SearchArrayForMyObject();
            }
        }
    }

    public virtual void SearchArrayForMyObject()
    {
        foreach (Collider2D col in collisions)
        {
            if (col.gameObject.tag == tagToCheckFor)
            {
                // The name before the first '(' must equal the prefab name. "Door(Clone)" matches
                // a prefab named "Door", but "Door (1)" splits to "Door " and fails.
                string[] parts = col.gameObject.name.Split('(');
                if (parts[0].Equals(myPrefab.name))
                {
                    foundMyObject = true;
                    StartCoroutine(SetMyInstantiatedObject(col.gameObject));

                    break;
                }
            }
            else
                continue;
        }
    }

    public virtual void FixedUpdate()
    {
        if (!foundMyObject)
            collisions = Physics2D.OverlapCircleAll(transform.position, .1f, layerToCheckFor);
    }

    IEnumerator SetMyInstantiatedObject(GameObject foundObj)
    {
        yield return null;
        yield return null;
        myInstantiatedObject = foundObj;
        RigMyInstantiatedObject();
    }

    public virtual void RigMyInstantiatedObject()
    {
        myInstantiatedObject.transform.position = transform.position;
        myInstantiatedObject.transform.SetParent(transform);
        // Copies this rigger's own localRotation as the child's rotation relative to it, and
        // resets the child's scale to 1 whatever it was before.
        myInstantiatedObject.transform.localRotation = transform.localRotation;
        myInstantiatedObject.transform.localScale = new Vector3(1, 1, 1);
    }
}
