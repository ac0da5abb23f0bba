/*
 * Each frame, this writes a canvas group's alpha into the alpha channel of a named color property
 * on this object's material, leaving the RGB channels unchanged.
 */
using UnityEngine;

/// <summary>
/// Replaces the alpha in the color uniform on material attached with the alpha from this gameObject's parent canvas group
/// </summary>
[RequireComponent(typeof(Renderer))]
public class CopyCanvasGroupAlphaToMeshRenderer : MonoBehaviour
{
    public CanvasGroup CopyThisCanvas;
    public string MaterialProperty;

    private Material m_materialToModify;

    private void Awake()
    {
        // Reading Renderer.material gives this renderer its own material instance, so other
        // renderers sharing the asset are not changed.
        m_materialToModify = GetComponent<Renderer>().material;

        if (CopyThisCanvas == null)
        {
            CopyThisCanvas = GetComponentInParent<CanvasGroup>();
        }

        // A missing canvas group or material property disables the component, so Update never runs
        // without a valid canvas and property.
        if (CopyThisCanvas == null)
        {
            Debug.LogWarning($"[CopyCanvasGroupAlphaToMeshRenderer::Awake] Couldn't find a canvas to copy.", gameObject);
            enabled = false;
            return;
        }
      
        if (!m_materialToModify.HasProperty(MaterialProperty))
        {
            Debug.LogWarning($"[CopyCanvasGroupAlphaToMeshRenderer::Awake] Material does not have a property named \"{MaterialProperty}\".", gameObject);
            enabled = false;
            return;
        }

        // Applies the alpha during Awake, before the first Update.
        Update();
    }

    private void Update()
    {
        float alpha = CopyThisCanvas.alpha;
        Color c = m_materialToModify.GetColor(MaterialProperty);
        c.a = alpha;
        m_materialToModify.SetColor(MaterialProperty, c);
    }
}
