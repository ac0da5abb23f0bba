/*
 * Periodically gathers colliders within a radius of the owner with a physics sphere overlap, and
 * on request picks one through a selector. Init caches the transform and sets default radius,
 * angle and interval. Setup stores the scan settings and layer mask, builds the selector, marks
 * the module initialized and scans at once. Update only warns until Setup has run, then rescans
 * each time its timer runs out. GetTarget passes the latest hits and the angle's cosine to the
 * selector, then returns the IActorView component on the chosen collider.
 */
using UnityEngine;
using Branevia.Engine.Events;
using Branevia.Actors.Presentation;
using Branevia.Module.Utilities;

namespace Branevia.Module.Presentation
{
    /// <summary>
    /// A module used to find entities nearby.
    /// </summary>
    public class TargetScannerModule : BaseModule<IActorView>, IDestructable, IUpdatable, IViewModule
    {
        #region Members
        private Transform                   m_transform;
        private bool                        m_initialized;
        private float                       m_radius;
        /// <summary>
        /// The angle is stored as its cosine, which is the form the selector receives. Angle
        /// converts in both directions through Mathf.Cos and Mathf.Acos, which work in radians.
        /// </summary>
        private float                       m_cosAngle;
        private float                       m_scanInterval;
        private LayerMask                   m_targetMask;
        private ITargetSelector             m_selector;
        /* state variables */
        private float                       m_timer;
        /// <summary>
        /// Hits from the most recent scan. Every scan sets m_dirty, and GetTarget picks again while
        /// it is set.
        /// </summary>
        private Collider[]                  m_targets;
        private Collider                    m_currentTarget;
        private bool                        m_dirty;
        #endregion

        #region Getters/Setters
        /// <summary>
        /// Gets or sets the angle of the scan.
        /// </summary>
        public float Angle
        {
            get { return Mathf.Acos(this.m_cosAngle); }
            set { this.m_cosAngle = Mathf.Cos(value); }
        }

        /// <summary>
        /// Gets or sets the interval of the scans.
        /// </summary>
        public float ScanInterval
        {
            get { return this.m_scanInterval; }
            set { this.m_scanInterval = value; }
        }

        /// <summary>
        /// Gets or sets the radius of the scans.
        /// </summary>
        public float Radius
        {
            get { return this.m_radius; }
            set { this.m_radius = value; }
        }

        IActorView IViewModule.Owner
        {
            get { return base.Owner; }
        }
        #endregion

        #region Constructors
        #endregion

        #region Implementation
        public override void Init(IActorView p_owner)
        {
            base.Init(p_owner);

            MonoBehaviour mono = p_owner as MonoBehaviour;
            if (mono == null)
            {
                Debug.LogWarning("Attached to a non-MonoBehaviour ActorView (" + p_owner + ") NavMeshAgentModule won't work.");
                return;
            }

            this.m_transform = mono.transform;
            this.m_radius = 3.00f;
            this.m_cosAngle = Mathf.Cos(180.00f);
            this.m_scanInterval = 0.25f;
        }

        public override void Destroy()
        {
            base.Destroy();
            this.m_targets = null;
            this.m_currentTarget = null;
        }

        public void Update()
        {
            if (!this.m_initialized)
            {
                Debug.LogWarning("[TargetScannerModule] (" + this.m_owner + ") Trying to update an uninitialized module.");
                return;
            }

            // The timer counts down by frame time. It starts at zero, so the first Update after
            // Setup scans again. Example: an interval of 0.25 at 60 fps rescans about every 15
            // frames.
            if ((this.m_timer -= Time.deltaTime) > 0)
            {
                return;
            }

            this.m_timer = this.m_scanInterval;
            this.SearchForTargets();
        }

        /// <summary>
        /// Sets up the scanner
        /// </summary>
        public void Setup(LayerMask p_targetMask, TargetSelectorType p_type = TargetSelectorType.ClosestWithAngle)
        {
            // Keeps the current radius, angle and interval and changes only the mask and selector
            // type. The angle is recomputed from the stored cosine, so it comes back in the range
            // 0 to π.
            this.Setup(this.m_radius, this.Angle, this.m_scanInterval, p_targetMask, p_type);
        }

        /// <summary>
        /// Sets up the scanner
        /// </summary>
        public void Setup(float p_radius, float p_angle, float p_scanInterval, LayerMask p_targetMask, TargetSelectorType p_type = TargetSelectorType.ClosestWithAngle)
        {
            this.Angle = p_angle;
            this.m_radius = p_radius;
            this.m_scanInterval = p_scanInterval;
            this.m_targetMask = p_targetMask;
            this.m_selector = TargetSelectorFactory.GetSelector(new TargetSelectorParams() {
                OwnTransform = this.m_transform,
                SelectorType = p_type
            });
            this.m_initialized = true;

            // Scanning here gives GetTarget hits to choose from before the first Update.
            this.SearchForTargets();
        }

        /// <summary>
        /// Returns the target.
        /// </summary>
        public IActorView GetTarget()
        {
            if (!this.m_initialized)
            {
                Debug.LogWarning("[TargetScannerModule] (" + this.m_owner + ") Attempting to find a target using an uninitialized module.");
                return null;
            }

            if (this.m_dirty)
            {
                // Between scans, repeated calls choose from the same stored hit array.
                this.m_currentTarget = this.m_selector.PickTarget(this.m_targets, this.m_cosAngle);
            }

            if (this.m_currentTarget == null)
            {
                return null;
            }
            // GetComponent with a Type argument allows lookup by interface. The result is null
            // when the collider's GameObject has no component implementing IActorView.
            return m_currentTarget.GetComponent(typeof(IActorView)) as IActorView;
        }

        private void SearchForTargets()
        {
            // Each call replaces m_targets with a new array of colliders on the masked layers that
            // touch the sphere.
            this.m_targets = Physics.OverlapSphere(this.m_transform.position, this.m_radius, this.m_targetMask);
            this.m_dirty = true;
        }
        #endregion
    }
}
