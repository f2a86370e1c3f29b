/*
 * On objects this peer has no authority over, blends the transform toward the newest received
 * State. addState keeps the incoming state only when it is not older than the current target.
 * restartLerping records the current pose and time as the start of a blend that lasts one network
 * send interval.
 */
using System;
using UnityEngine;

namespace Smooth
{
    public class SmoothSync2D : MonoBehaviour
    {
        [NonSerialized]
        public SmoothNet2D smoothNet;

        private State target;
        private Vector3 fromPosition;
        private Quaternion fromRotation = Quaternion.identity;
        private float lerpStart;

        void Awake()
        {
            smoothNet = GetComponent<SmoothNet2D>();
        }

        public void restartLerping()
        {
            fromPosition = transform.position;
            fromRotation = transform.rotation;
            lerpStart = Time.time;
        }

        public void addState(State state)
        {
            // An equal timestamp replaces the target, while a state that arrives late with an
            // older timestamp is dropped.
            if (state != null && (target == null || state.ownerTimestamp >= target.ownerTimestamp))
            {
                target = state;
            }
        }

        void Update()
        {
            if (target == null || smoothNet == null || smoothNet.hasAuthority)
            {
                return;
            }
            // With a 0.1 s interval, 0.05 s after restartLerping t is 0.5; after the interval t
            // stays at 1 and the object rests on the target.
            float t = Mathf.Clamp01((Time.time - lerpStart) / smoothNet.GetNetworkSendInterval());
            transform.position = Vector3.Lerp(fromPosition, target.position, t);
            transform.rotation = Quaternion.Slerp(fromRotation, target.rotation, t);
        }
    }
}
