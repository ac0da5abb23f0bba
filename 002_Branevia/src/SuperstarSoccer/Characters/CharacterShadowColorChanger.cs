/*
 * Fades a character's shadow color according to the tagged trigger areas it stands in. Start
 * clones each material that has the color property, on TargetRenderer and on the actor's active
 * renderers whose name contains the prefix, and disables the component if none is found. Trigger
 * callbacks keep a list of overlapping colliders carrying CharacterShadowColorArea. Each Update
 * picks a color from them and fades toward it, and LateUpdate resets the priority so the choice is
 * made afresh every frame.
 */
using Branevia.SuperstarSoccer.Actor;
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Characters {
    public class CharacterShadowColorChanger : ActorComponent<CharacterActor> {
        [System.Serializable]
        public class ShadowEntry {
            public string TagName;
            public Color ColorToSet;
        }

        public Renderer TargetRenderer;

        public string ShadowObjectNamePrefix = "shadow";
        public string ShadowColorParameterName = "_Color";

        public float ColorChangeDuration = 0.3f;

        public List<ShadowEntry> ShadowTriggerEntries = new List<ShadowEntry>();

        private List<Material> m_targetMaterials = new List<Material>();
        private Color m_previousColor;
        private Color m_targetColor;
        private float m_currentColorFactor;
        private float m_colorChangeSpeed;
        /// <summary>
        /// Highest area priority seen this frame; -999 means none yet, so an area with a priority
        /// below -999 is never used.
        /// </summary>
        private int m_currentPriority = -999;

        /// <summary>
        /// Color waiting for the current fade to finish before it becomes the target.
        /// </summary>
        private Color m_nextColor;
        private bool m_hasNextColor;

        private List<Collider> m_stayList = new List<Collider>();

        /// <summary>
        /// Only renderers active in the hierarchy are changed. Each material with the color
        /// property is replaced by a clone that is collected for SetColor, leaving the shared asset
        /// unchanged.
        /// </summary>
        private void CheckRenderer(Renderer p_renderer) {
            if (p_renderer.gameObject.activeInHierarchy) {
                Material[] materials = p_renderer.sharedMaterials;
                for (int i = 0; i < materials.Length; ++i) {
                    Material mat = materials[i];
                    if (mat.HasProperty(ShadowColorParameterName)) {
                        mat = Instantiate(mat);
                        m_targetMaterials.Add(mat);
                        materials[i] = mat;
                    }
                }

                p_renderer.sharedMaterials = materials;
            }
        }

        void Start() {
            string objectNameInLower = ShadowObjectNamePrefix.ToLowerInvariant();
            if (TargetRenderer != null) {
                CheckRenderer(TargetRenderer);
            }
            if (Actor != null) {
                Renderer[] availableRenderers = Actor.GetComponentsInChildren<Renderer>();
                for (int i = 0; i < availableRenderers.Length; ++i) {
                    Renderer renderer = availableRenderers[i];
                    if (renderer.name.ToLowerInvariant().Contains(objectNameInLower)) {
                        CheckRenderer(renderer);
                    }
                }
            }

            if (m_targetMaterials.Count == 0) {
                enabled = false;
                return;
            }

            // Example: a 0.3 s duration gives a speed of about 3.33 per second, or about 18 frames
            // at 60 fps. The factor starts at 1, so nothing fades until an area supplies a color.
            m_colorChangeSpeed = 1f / ColorChangeDuration;
            m_currentColorFactor = 1f;
            m_targetColor = m_targetMaterials[0].GetColor(ShadowColorParameterName);
        }

        /// <summary>
        /// Only colliders with a CharacterShadowColorArea are tracked, each at most once.
        /// </summary>
        void OnTriggerEnter(Collider p_other) {
            CharacterShadowColorArea colorArea = p_other.GetComponent<CharacterShadowColorArea>();
            if (colorArea != null && !m_stayList.Contains(p_other)) {
                m_stayList.Add(p_other);
            }
        }

        void OnTriggerExit(Collider p_other) {
            if (m_stayList.Contains(p_other)) {
                m_stayList.Remove(p_other);
            }
        }

        private void LateUpdate() {
            m_currentPriority = -999;
        }

        /// <summary>
        /// An area below the priority already reached this frame is ignored. An area with equal or
        /// higher priority raises it and, if its tag matches an entry, overwrites the pending color
        /// with the first matching entry's color. Areas are processed in list order.
        /// </summary>
        void UpdateTrigger(Collider p_other) {
            CharacterShadowColorArea colorArea = p_other.GetComponent<CharacterShadowColorArea>();

            if (colorArea != null) {
                if (colorArea.Priority < m_currentPriority) {
                    return;
                }

                m_currentPriority = colorArea.Priority;
            }

            for (int i = 0; i < ShadowTriggerEntries.Count; ++i) {
                var entry = ShadowTriggerEntries[i];
                if (p_other.CompareTag(entry.TagName)) {
                    m_nextColor = entry.ColorToSet;
                    m_hasNextColor = true;
                    break;
                }
            }
        }

        private void SetColor(Color p_color) {
            for (int i = 0; i < m_targetMaterials.Count; ++i) {
                m_targetMaterials[i].SetColor(ShadowColorParameterName, p_color);
            }
        }

        void Update() {
            for (int i = 0; i < m_stayList.Count; ++i) {
                UpdateTrigger(m_stayList[i]);
            }

            // Color.Lerp clamps the factor, so the frame on which it passes 1 sets exactly the
            // target color.
            if (m_currentColorFactor < 1f) {
                m_currentColorFactor += m_colorChangeSpeed * Time.deltaTime;

                Color lerpedColor = Color.Lerp(m_previousColor, m_targetColor, m_currentColorFactor);
                SetColor(lerpedColor);
            }
            else if (m_hasNextColor) {
                m_previousColor = m_targetColor;
                m_targetColor = m_nextColor;
                m_currentColorFactor = 0f;
                m_hasNextColor = false;
            }
        }
    }
}
