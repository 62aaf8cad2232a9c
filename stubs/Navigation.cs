// Stand-in for the game engine: navigation agents, obstacles and paths. Not the engine itself.
namespace UnityEngine.AI
{
    public class NavMeshPath
    {
        public Vector3[] corners = new Vector3[0];
    }

    public class NavMeshObstacle : Behaviour
    {
    }

    // Walks its object straight to the destination at speed each frame, facing its way, and halts
    // within stoppingDistance. Disabling it drops the path and the stop, so it is enabled again afresh.
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, stoppingDistance;
        public bool isStopped;
        public NavMeshPath path = new NavMeshPath();
        public Vector3 velocity { get; private set; }
        public bool hasPath { get; private set; }
        Vector3 target;

        public Vector3 destination
        {
            get => target;
            set { target = value; hasPath = true; }
        }

        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, target) : 0;

        public void Stop() => isStopped = true;
        public void Resume() => isStopped = false;

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            path.corners = new[] { transform.position, targetPosition };
            return true;
        }

        void OnDisable()
        {
            hasPath = isStopped = false;
            velocity = Vector3.zero;
        }

        void Update()
        {
            velocity = Vector3.zero;
            if (!hasPath || isStopped) return;
            Vector3 way = target - transform.position;
            float distance = way.magnitude;
            float step = Mathf.Min(speed * Time.deltaTime, distance);
            if (distance <= stoppingDistance || step <= 0) return;
            Vector3 direction = way / distance;
            transform.position += direction * step;
            velocity = direction * (step / Time.deltaTime);
            var flat = new Vector3(direction.x, 0, direction.z);
            if (flat.sqrMagnitude > 0) transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}
