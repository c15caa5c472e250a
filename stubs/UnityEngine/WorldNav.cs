// Stand-in for UnityEngine's navigation: one unbounded flat navmesh without edges; an agent walks straight to its
// destination at its speed.
namespace UnityEngine
{
	public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

	public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance }

	public struct NavMeshHit
	{
		public Vector3 position, normal;
		public float distance;
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;

		public static int GetNavMeshLayerFromName(string name) { return name == "Default" ? 0 : -1; }

		// Every point is on the navmesh.
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up };
			return true;
		}

		// The navmesh has no edge.
		public static bool FindClosestEdge(Vector3 sourcePosition, out NavMeshHit hit, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition, distance = Mathf.Infinity };
			return false;
		}
	}

	public class NavMeshObstacle : Behaviour { }

	// The simulated position follows the transform while updatePosition is on; while it is off the agent moves
	// without the transform (nextPosition), as Unity's agent does.
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f, acceleration = 8f, angularSpeed = 120f, radius = 0.5f, height = 2f;
		public int avoidancePriority = 50;
		public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
		public bool updateRotation = true;
		bool followTransform = true, stopped;
		Vector3 sim;

		public Vector3 destination { get; private set; }
		public bool hasPath { get; private set; }
		public bool pathPending { get { return false; } }
		public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }
		public float remainingDistance { get { return hasPath ? Vector3.Distance(nextPosition, destination) : 0f; } }
		public Vector3 nextPosition { get { return followTransform ? transform.position : sim; } }

		public bool updatePosition
		{
			get { return followTransform; }
			set { sim = nextPosition; followTransform = value; }
		}

		// A new destination is a new path: the agent sets off even after Stop.
		public bool SetDestination(Vector3 target)
		{
			destination = target;
			hasPath = true;
			stopped = false;
			return true;
		}

		public void Stop() { stopped = true; }
		public void Resume() { stopped = false; }
		public void ResetPath() { hasPath = false; }

		public void Move(Vector3 offset) { Place(nextPosition + offset); }

		public bool Warp(Vector3 position) { sim = position; transform.position = position; return true; }

		public bool FindClosestEdge(out NavMeshHit hit) { return NavMesh.FindClosestEdge(nextPosition, out hit, NavMesh.AllAreas); }

		void Place(Vector3 p)
		{
			sim = p;
			if (followTransform)
				transform.position = p;
		}

		void Update()
		{
			if (!hasPath || stopped)
				return;
			Vector3 from = nextPosition, to = destination - from;
			float step = speed * Time.deltaTime;
			if (to.magnitude <= step)
			{
				Place(destination);
				hasPath = false;
			}
			else
				Place(from + to.normalized * step);
			if (updateRotation && (to.x != 0f || to.z != 0f))
				transform.rotation = Quaternion.LookRotation(new Vector3(to.x, 0f, to.z));
		}
	}
}
