// Stand-in for the Unity engine's navigation module: no NavMesh exists, so an agent walks its transform straight to its destination.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        Vector3 m_Destination;
        bool m_HasPath;
        public float speed { get; set; } = 3.5f;
        /// <summary>
        /// angularSpeed and acceleration are stored but unused in this stub. Unity's agent turns
        /// and speeds up by them.
        /// </summary>
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public bool isStopped { get; set; }
        public bool updateRotation { get; set; } = true;
        /// <summary>
        /// A value set here moves nothing and is cleared on the next Update. Setting velocity
        /// drives Unity's agent.
        /// </summary>
        public Vector3 velocity { get; set; }
        public bool hasPath => m_HasPath;
        public Vector3 destination { get => m_Destination; set => SetDestination(value); }
        public float remainingDistance => m_HasPath ? Vector3.Distance(transform.position, m_Destination) : 0f;

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            m_Destination = target;
            m_HasPath = true;
            return true;
        }

        public void ResetPath()
        {
            m_HasPath = false;
            velocity = Vector3.zero;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            ResetPath();
            return true;
        }

        void OnDisable() => ResetPath();

        // At speed in scaled time, stopping stoppingDistance short; it turns to face its motion.
        void Update()
        {
            velocity = Vector3.zero;
            Vector3 to = m_Destination - transform.position;
            float step = Mathf.Min(speed * Time.deltaTime, to.magnitude - stoppingDistance);
            if (!m_HasPath || isStopped || step <= 0) return;
            Vector3 dir = to.normalized, flat = new Vector3(dir.x, 0, dir.z);
            transform.position += dir * step;
            velocity = dir * (step / Time.deltaTime);
            if (updateRotation && flat.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}
