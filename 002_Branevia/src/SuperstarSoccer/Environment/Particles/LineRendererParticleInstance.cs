/*
 * Draws a particle effect as a two-point line between two transforms, on top of the
 * animator-driven play and despawn flow of ParticleInstance. SetupLineRenderer stores the
 * endpoints and must run before Play, because Play turns on LateUpdate, which reads both
 * transforms each frame and copies their world positions into the line and into the optional
 * internal transforms. Despawn stops that tracking and drops the endpoint references, so a pooled
 * instance holds none. Test play uses this object and a temporary child as the endpoints.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.Environment.Particles
{
    [RequireComponent(typeof(LineRenderer))]
    public class LineRendererParticleInstance : ParticleInstance
    {
        public ESpawnLocation TargetLocation;
        public Transform InternalLineStartPosition;
        public Transform InternalLineEndPosition;

        [Header("Test Parameters")]
        [SerializeField]
        private Vector3 m_testLineEndRelativePosition = new Vector3(5, 0 ,0);

        /// <summary>
        /// Filled lazily by m_lineRenderer; RequireComponent guarantees there is a LineRenderer to
        /// fetch.
        /// </summary>
        private LineRenderer m_lineRendererCache;
        private Transform m_lineStart;
        private Transform m_lineEnd;
        private bool m_updatePositions;

        private LineRenderer m_lineRenderer
        {
            get { return m_lineRendererCache ?? (m_lineRendererCache = GetComponent<LineRenderer>()); }
        }

        public void SetupLineRenderer(Transform p_start, Transform p_end)
        {
            m_lineStart = p_start;
            m_lineEnd = p_end;

            // Index 0 is the start and index 1 is the end. The immediate update draws the line now
            // instead of waiting for the next LateUpdate.
            m_lineRenderer.SetVertexCount(2);
            UpdateLineRendererPositions();
        }

        public override void Play()
        {
            m_updatePositions = true;
            base.Play();
        }

        public override void Despawn()
        {
            if (_testing)
            {
                DisableTesting();
            }

            m_updatePositions = false;
            m_lineStart = null;
            m_lineEnd = null;
            base.Despawn();
        }

        protected override void TestPlay()
        {
            if (!_testing)
            {
                _testing = true;
                SetupTesting();
                Play();
            }
        }

        private void SetupTesting()
        {
            m_lineStart = transform;
            m_lineEnd = new GameObject("LineRendererParticleTestTransform").transform;
            m_lineEnd.transform.SetParent(transform, false);
            // With the default offset of (5, 0, 0), the test end sits five units along world X
            // from this object.
            m_lineEnd.transform.position = m_lineStart.transform.position + m_testLineEndRelativePosition;
            m_lineRenderer.SetVertexCount(2);
        }

        private void DisableTesting()
        {
            // The child created in SetupTesting is destroyed here, so test mode leaves no extra
            // object behind.
            Destroy(m_lineEnd.gameObject);
            m_lineRenderer.SetPosition(1, m_testLineEndRelativePosition.normalized);
        }

        private void UpdateLineRendererPositions()
        {
            m_lineRenderer.SetPosition(0, m_lineStart.transform.position);
            m_lineRenderer.SetPosition(1, m_lineEnd.transform.position);

            if (InternalLineStartPosition != null)
            {
                InternalLineStartPosition.position = m_lineStart.transform.position;
            }

            if (InternalLineEndPosition != null)
            {
                InternalLineEndPosition.position = m_lineEnd.transform.position;
            }
        }

        private void LateUpdate()
        {
            if (m_updatePositions)
            {
                UpdateLineRendererPositions();
            }
        }
    }
}
