/*
 * Shows the build version on this object's Text and logs it. ExecuteInEditMode makes Awake run in
 * the editor too.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class VersionDisplay : MonoBehaviour
{
    // Use this for initialization
    private void Awake()
    {
        Text text = GetComponent<Text>();
        text.text = "Version " + GlobalStats.version;

        Debug.Log("Version reads as: " + GlobalStats.version);
    }
}
