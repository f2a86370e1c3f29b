// Stand-in for UnityEngine.Rigidbody2D and its enums (Unity engine): holds the body's values; forces change its velocity; no physics engine moves it.
using System;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezePosition = 3,
        FreezeRotation = 4,
        FreezeAll = 7
    }

    public sealed class Rigidbody2D : Component
    {
        private Vector2 linearVelocity;
        private float spin;
        private float bodyMass = 1f;

        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float gravityScale { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints2D constraints { get; set; }

        public float mass
        {
            get { return bodyMass; }
            set { bodyMass = Math.Max(value, 0.0001f); }
        }

        public Vector2 velocity
        {
            get { return linearVelocity; }
            set
            {
                linearVelocity = value;
            }
        }

        public float angularVelocity
        {
            get { return spin; }
            set
            {
                spin = value;
            }
        }

        // The body's pose is its transform's.
        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { transform.rotation = Quaternion.Euler(0f, 0f, value); }
        }

        // Force adds force / mass over one fixed step; Impulse adds impulse / mass at once. A kinematic body is not pushed.
        public void AddForce(Vector2 force)
        {
            AddForce(force, ForceMode2D.Force);
        }

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (isKinematic)
            {
                return;
            }
            velocity = linearVelocity + force * (Step(mode) / bodyMass);
        }

        // The off-centre part of the force also acts as a torque about the body's position.
        public void AddForceAtPosition(Vector2 force, Vector2 point, ForceMode2D mode = ForceMode2D.Force)
        {
            AddForce(force, mode);
            Vector2 arm = point - position;
            AddTorque(arm.x * force.y - arm.y * force.x, mode);
        }

        // Torque / mass changes the angular velocity (degrees per second): with no shape, the inertia is taken as the mass.
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (isKinematic)
            {
                return;
            }
            angularVelocity = spin + torque * (Step(mode) / bodyMass);
        }

        public void Sleep()
        {
        }

        public void WakeUp()
        {
        }

        private static float Step(ForceMode2D mode)
        {
            return mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime;
        }
    }
}
