// Stand-in for the Unity engine: world-aligned box colliders, bodies that move by their velocity, and
// rays. No gravity and no contact solving.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
    }

    /// <summary>
    /// A box around the object's position, aligned with the world's axes.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        internal Vector3 min => transform.position + center - size / 2f;
        internal Vector3 max => transform.position + center + size / 2f;

        internal bool Overlaps(BoxCollider other)
        {
            Vector3 ownMin = min, ownMax = max, otherMin = other.min, otherMax = other.max;
            return Enumerable.Range(0, 3).All(axis => ownMin[axis] < otherMax[axis] && otherMin[axis] < ownMax[axis]);
        }
    }

    public class Collision
    {
        public Collider collider;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1f;
        public Vector3 velocity;

        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        /// <summary>
        /// A force acting for one fixed step.
        /// </summary>
        public void AddForce(Vector3 force)
        {
            velocity += force / mass * Time.fixedDeltaTime;
        }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Vector3 point;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        static HashSet<(BoxCollider, BoxCollider)> contacts = new HashSet<(BoxCollider, BoxCollider)>();

        /// <summary>
        /// The nearest box that is no trigger, on a layer in the mask; a box that holds the origin is
        /// not hit. The direction is of unit length.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = maxDistance };
            foreach (BoxCollider box in SceneManager.Components<BoxCollider>())
            {
                if (box.isTrigger || (layerMask & 1 << box.gameObject.layer) == 0)
                {
                    continue;
                }
                Vector3 min = box.min, max = box.max;
                float near = 0f, far = hitInfo.distance;
                bool inside = true;
                for (int axis = 0; axis < 3; axis++)
                {
                    float toMin = (min[axis] - origin[axis]) / direction[axis];
                    float toMax = (max[axis] - origin[axis]) / direction[axis];
                    near = System.Math.Max(near, System.Math.Min(toMin, toMax));
                    far = System.Math.Min(far, System.Math.Max(toMin, toMax));
                    inside &= min[axis] < origin[axis] && origin[axis] < max[axis];
                }
                if (!inside && near <= far)
                {
                    hitInfo = new RaycastHit { collider = box, distance = near, point = origin + direction * near };
                }
            }
            return hitInfo.collider;
        }

        /// <summary>
        /// One fixed step: bodies that are not kinematic move by their velocity, then each pair of
        /// overlapping boxes gets its trigger or collision message, on both objects.
        /// </summary>
        internal static void Step()
        {
            foreach (Rigidbody body in SceneManager.Components<Rigidbody>().Where(body => !body.isKinematic))
            {
                body.transform.position += body.velocity * Time.fixedDeltaTime;
            }
            List<BoxCollider> boxes = SceneManager.Components<BoxCollider>();
            var touching = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    if (boxes[i].Overlaps(boxes[j]))
                    {
                        touching.Add((boxes[i], boxes[j]));
                    }
                }
            }
            foreach ((BoxCollider, BoxCollider) pair in touching)
            {
                Touch(pair, contacts.Contains(pair) ? "Stay" : "Enter");
            }
            foreach ((BoxCollider, BoxCollider) pair in contacts.Except(touching))
            {
                Touch(pair, "Exit");
            }
            contacts = touching;
        }

        static void Touch((BoxCollider a, BoxCollider b) pair, string phase)
        {
            bool trigger = pair.a.isTrigger || pair.b.isTrigger;
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            pair.a.gameObject.Send(message, trigger ? (object)pair.b : new Collision { collider = pair.b });
            pair.b.gameObject.Send(message, trigger ? (object)pair.a : new Collision { collider = pair.a });
        }

        internal static void Clear()
        {
            contacts.Clear();
        }
    }
}
