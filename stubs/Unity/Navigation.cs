// Stand-in for UnityEngine.AI NavMeshAgent/NavMeshObstacle: agents walk straight to their destination (no navmesh).
namespace UnityEngine
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float angularSpeed = 120f;
        public float stoppingDistance;
        public float radius = 0.5f;
        public bool isStopped;

        Vector3 m_Destination;
        Vector3 m_Velocity;
        bool m_HasPath;

        public bool hasPath { get { return m_HasPath; } }
        public bool pathPending { get { return false; } }
        public Vector3 velocity { get { return enabled ? m_Velocity : Vector3.zero; } }

        public Vector3 destination
        {
            get { return m_Destination; }
            set { SetDestination(value); }
        }

        public float remainingDistance
        {
            get { return m_HasPath ? Vector3.Distance(transform.position, m_Destination) : 0f; }
        }

        // Only an active, enabled agent takes a destination, as in Unity; it is taken onto the floor the agent walks on.
        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
                return false;
            m_Destination = new Vector3(target.x, transform.position.y, target.z);
            m_HasPath = true;
            return true;
        }

        public void ResetPath()
        {
            m_HasPath = false;
            m_Velocity = Vector3.zero;
        }

        public void Move(Vector3 offset)
        {
            transform.position += offset;
        }

        // A disabled agent leaves the navmesh and loses its path.
        void OnDisable()
        {
            ResetPath();
        }

        // Walks a straight line towards the destination, turning (yaw only) at angularSpeed to face the movement.
        protected internal override void OnEngineTick()
        {
            float dt = Time.deltaTime;
            if (!m_HasPath || isStopped || dt <= 0f)
            {
                m_Velocity = Vector3.zero;
                return;
            }
            Vector3 position = transform.position;
            Vector3 toTarget = m_Destination - position;
            float step = speed * dt;
            if (toTarget.magnitude <= step)
            {
                transform.position = m_Destination;
                ResetPath();
                return;
            }
            Vector3 move = toTarget.normalized * step;
            transform.position = position + move;
            m_Velocity = move / dt;
            Vector3 flat = new Vector3(move.x, 0f, move.z);
            if (flat.sqrMagnitude > 1e-8f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat, Vector3.up), angularSpeed * dt);
        }
    }

    public class NavMeshObstacle : Behaviour
    {
    }
}
