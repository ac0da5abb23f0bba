using UnityEngine;

namespace Branevia.Input.Mapping.Axis
{
    /// <summary>
    /// Binds a axis to existing unity inputs (i.e. defined in input settings)
    /// </summary>
    public class UnityAxis : IAxis1D
    {
        private string m_axisName;

        public UnityAxis(string p_axisName)
        {
            m_axisName = p_axisName;
        }


        public float Value { get; private set; }

        public void Update()
        {
            // The name must match an axis defined in Unity's input settings, or GetAxis throws.
            Value = UnityEngine.Input.GetAxis(m_axisName);
        }
    }
}
