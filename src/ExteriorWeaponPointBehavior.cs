/*
 * Puts this GameObject at slot pointIndex of GameControllerBehavior.ExteriorWeaponPoints, padding
 * with nulls so the slot exists, and takes it out when disabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ExteriorWeaponPointBehavior : MonoBehaviour
{
    public bool inUse;
    public int pointIndex;
    // Use this for initialization
    void Start()
    {
        while (GameControllerBehavior.ExteriorWeaponPoints.Count <= pointIndex)
        {
            GameControllerBehavior.ExteriorWeaponPoints.Add(null);
        }
        GameControllerBehavior.ExteriorWeaponPoints[pointIndex] = this.gameObject;
       
    }

    void OnDisable()
    {
        try
        {
            // Remove deletes the entry instead of nulling it, so any later entries shift down one
            // index.
            GameControllerBehavior.ExteriorWeaponPoints.Remove(this.gameObject);
        }
        catch (Exception)
        {
            Debug.LogError("Failed to remove Exterior weapon point from game controller ArrayList");
        }
        
    }
}
