/*
 * Scrolls a texture on this object's renderer. Each frame while the game plays, it adds
 * uvAnimationRate times the frame time to a running offset, using scaled or unscaled time.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UVScroll : MonoBehaviour {
    public bool useSharedMaterial;
    public bool unscaledTime;

    [Header("WARNING: This will change the material asset when on")]
    public bool simulateInEditMode;

    public string textureName = "_MainTex";
    public Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f );

    Vector2 uvOffset = Vector2.zero;

    void Update() {
        if (Application.isPlaying)
            UpdateOffsets(unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
    }

    void UpdateOffsets(float p_deltaTime) {
        uvOffset += ( uvAnimationRate * p_deltaTime );

        // The offset keeps building up while the renderer is disabled and is applied only once it
        // is enabled again.
        if( GetComponent<Renderer>().enabled )
        {
            bool shared = useSharedMaterial;
            // Outside play mode, the shared material asset is always the one written.
            if( !Application.isPlaying ) {
                shared = true;
            }

            if( shared ) {
                GetComponent<Renderer>().sharedMaterial.SetTextureOffset( textureName, uvOffset );
            }
            else {
                GetComponent<Renderer>().material.SetTextureOffset( textureName, uvOffset );
            }
        }
    }
}
