using UnityEngine;

public partial class SubmarineSafeZoneBehavior : MonoBehaviour
{
    void Start()
    {
        submarineSafeZone = gameObject;
    }
    void OnDisable()
    {
        submarineSafeZone = null;
    }
}
