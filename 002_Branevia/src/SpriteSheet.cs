using UnityEngine;

/// <summary>
/// Manage animations, setup correctly please<br />
/// Use together with 3D quad mesh and UV scroll
/// </summary>
public class SpriteSheet : MonoBehaviour
{
	/// <summary>
	/// Each entry is a V texture offset; U is always fixed at 1.
	/// </summary>
	public float[] OffsetList;
    public MeshRenderer MyRenderer;
    public float Interval;
    public bool IsSharedMaterial;

    private float m_timer = 0;
    private int m_id = 0;

	// Update is called once per frame
	void Update () 
    {
        m_timer += Time.deltaTime;

        // Advances at most one frame per Update, and subtracting Interval carries any overshoot
        // forward into the next frame's timing.
        if ( m_timer >= Interval )
        {
            // Wraps back to index 0 after the last entry; an empty OffsetList throws at the read
            // below.
            if ( m_id < OffsetList.Length - 1 )
            {
                m_id += 1;
            }
            else
            {
                m_id = 0;
            }

            m_timer -= Interval;
        }

        Vector2 v2 = new Vector2( 1, OffsetList[m_id] );

        if ( IsSharedMaterial )
        {
            MyRenderer.sharedMaterial.SetTextureOffset( "_MainTex", v2 );
        }
        else
        {
            MyRenderer.material.SetTextureOffset( "_MainTex", v2 );
        }
	}
}
