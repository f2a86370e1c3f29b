/*
 * Empty component whose Start and Update do nothing.
 */
using UnityEngine;

    public class ExteriorEnemyKillSelf : MonoBehaviour
    {
        void Start()
        {

        }

        void Update()
        {

        }
    }
