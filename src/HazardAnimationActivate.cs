using UnityEngine;
using UnityEngine.Networking;

public class HazardAnimationActivate : MonoBehaviour
{
    /// <summary>
    /// Public so the trigger checker can be assigned in the Inspector.
    /// </summary>
    public ExteriorEnemyTriggerChecker myTriggerChecker;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
