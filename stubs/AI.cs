// Stand-in for the Unity engine: an agent that walks straight to its destination. There is no
// navigation mesh.
namespace UnityEngine.AI
{
    public enum NavMeshPathStatus
    {
        PathComplete, PathPartial, PathInvalid
    }

    public class NavMeshPath
    {
        public NavMeshPathStatus status;
    }

    public class NavMeshAgent : Behaviour
    {
        public Vector3 destination;
        public float speed = 3.5f;
        public bool isStopped;
        public bool autoBraking = true;
        public bool pathPending => false;
        public float remainingDistance => Flat(destination - transform.position).magnitude;

        /// <summary>
        /// With no mesh, a target within 0.5 of the agent's height can be reached; a higher or
        /// lower one only in part.
        /// </summary>
        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            path.status = System.Math.Abs(targetPosition.y - transform.position.y) <= 0.5f ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathPartial;
            return true;
        }

        /// <summary>
        /// Walks toward the destination at speed, on its own height, facing where it walks.
        /// </summary>
        internal void Walk()
        {
            Vector3 way = Flat(destination - transform.position);
            float step = speed * Time.deltaTime;
            if (!isStopped && way.magnitude > 1e-4f)
            {
                transform.rotation = Quaternion.LookRotation(way);
                transform.position += way.magnitude <= step ? way : way.normalized * step;
            }
        }

        static Vector3 Flat(Vector3 vector) => new Vector3(vector.x, 0f, vector.z);
    }
}
