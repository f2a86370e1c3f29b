/*
 * Marker component; spawners find its object to aim mines at.
 */
using UnityEngine;

public class BarnacleBossAttackTargetBehavior : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
