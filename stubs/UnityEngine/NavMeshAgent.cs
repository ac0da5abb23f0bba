// Stand-in for the Unity engine (UnityEngine): NavMeshAgent, holds its destination and settings; it does not move.
namespace UnityEngine
{
	public class NavMeshAgent : Behaviour
	{
		Vector3 m_Destination;

		public float speed { get; set; } = 3.5f;
		public float acceleration { get; set; } = 8f;
		public float angularSpeed { get; set; } = 120f;
		public float radius { get; set; } = 0.5f;
		public float stoppingDistance { get; set; }
		public int avoidancePriority { get; set; } = 50;
		public int areaMask { get; set; } = NavMesh.AllAreas;
		public Vector3 velocity { get; set; }
		public bool hasPath { get; private set; }
		/// <summary>
		/// Always false here; Unity reports true while a requested path is still being computed.
		/// </summary>
		public bool pathPending { get { return false; } }

		public Vector3 destination { get { return m_Destination; } set { SetDestination(value); } }

		public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, m_Destination) : 0f; } }

		public bool SetDestination(Vector3 target)
		{
			m_Destination = target;
			hasPath = true;
			return true;
		}

		public bool Warp(Vector3 newPosition)
		{
			transform.position = newPosition;
			return true;
		}

		public void Stop() { }
		public void Resume() { }
	}
}
