using UnityEngine;

namespace Branevia.SuperstarSoccer.Environment
{
    /// <summary>
    /// Class that sets a named materal parameter to the value of unscaled time. Useful to animate custom material parameters regardless of
    /// Time.timeScale.
    /// </summary>
    [RequireComponent(typeof(Renderer))]
    public class UnscaledTimeMaterialParameter : MonoBehaviour
    {
        public string ParameterName = "_UnscaledTime";

        private Material[] m_materials;
        private int m_parameterId;

        /// <summary>
        /// sharedMaterials are edited directly, so every renderer that uses these materials sees
        /// the new value.
        /// </summary>
        private void GetMaterials()
        {
            if (m_materials == null)
            {
                m_materials = GetComponent<Renderer>().sharedMaterials;
                // The parameter ID is resolved only once, so changing ParameterName at runtime has
                // no effect.
                m_parameterId = Shader.PropertyToID(ParameterName);
            }
        }

        private void LateUpdate()
        {
            GetMaterials();
            for (int i = 0; i < m_materials.Length; i++)
            {
                m_materials[i].SetFloat(m_parameterId, Time.unscaledTime);
            }
        }
    }
}
