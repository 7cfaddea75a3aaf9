// Stand-in for Unity's physics components. Bodies are integrated each fixed step (forces, drag,
// velocity); collision detection is the physics engine's and is not rebuilt: the host delivers
// the collision and trigger messages itself, with SendMessage.
using System;

namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        private Vector2 velocityValue;
        private Vector2 pendingForce;
        private bool sleeping;

        public float mass { get; set; } = 1f;

        public float drag { get; set; }

        public Vector2 velocity
        {
            get { return velocityValue; }
            set
            {
                velocityValue = value;
                if (value.sqrMagnitude > 0f)
                {
                    sleeping = false;
                }
            }
        }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public void AddForce(Vector2 force)
        {
            pendingForce += force;
            if (force.sqrMagnitude > 0f)
            {
                sleeping = false;
            }
        }

        public void Sleep()
        {
            sleeping = true;
            velocityValue = Vector2.zero;
        }

        public void WakeUp()
        {
            sleeping = false;
        }

        public bool IsSleeping()
        {
            return sleeping;
        }

        internal void Step(float dt)
        {
            if (sleeping)
            {
                pendingForce = Vector2.zero;
                return;
            }
            velocityValue = (velocityValue + pendingForce * (dt / mass)) * (1f / (1f + drag * dt));
            pendingForce = Vector2.zero;
            transform.position += (Vector3)(velocityValue * dt);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
    }

    public sealed class CircleCollider2D : Collider2D
    {
    }

    // Made by the host when it delivers a collision; the scripts read nothing from it.
    public class Collision2D
    {
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }
    }

    public class Collision
    {
        public Collision(Collider collider)
        {
            this.collider = collider;
        }

        public Collider collider { get; }
    }
}
