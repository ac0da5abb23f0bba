// Stand-in for the Unity engine (UnityEngine): ParticleSystem holding a play flag and the particles set on it; it emits nothing.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
			public float lifetime { get; set; }
		}

		private Particle[] m_particles = new Particle[0];

		public int maxParticles = 1000;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public int GetParticles(Particle[] particles)
		{
			int count = System.Math.Min(particles.Length, m_particles.Length);
			System.Array.Copy(m_particles, particles, count);
			return count;
		}

		public void SetParticles(Particle[] particles, int size)
		{
			m_particles = new Particle[System.Math.Min(size, maxParticles)];
			System.Array.Copy(particles, m_particles, m_particles.Length);
		}
	}
}
