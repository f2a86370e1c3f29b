/*
 * Collects each active MonoBehaviour in the loaded scenes that implements T, so interface types
 * can be searched for.
 */
using System.Collections.Generic;
using UnityEngine;

public static class InterfaceHelper
{
    public static IList<T> FindObjects<T>()
    {
        List<T> interfaces = new List<T>();
        MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
        foreach (MonoBehaviour behaviour in behaviours)
        {
            if (behaviour is T)
            {
                // The cast goes through object because T has no constraint tying it to
                // MonoBehaviour.
                interfaces.Add((T)(object)behaviour);
            }
        }
        return interfaces;
    }
}
