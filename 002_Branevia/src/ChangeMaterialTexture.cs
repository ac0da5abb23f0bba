/// <summary>
/// Swaps the main texture on a set of renderers when one of three inspector flags is ticked, then
/// clears that flag so each swap runs only once.
/// </summary>
public class ChangeMaterialTexture : UnityEngine.MonoBehaviour
{
    public UnityEngine.Texture2D ChangeToFirst;
    public UnityEngine.Texture2D ChangeToSecond;
    public UnityEngine.Texture2D ChangeToThird;
    public UnityEngine.MeshRenderer[] ChangeThis;
    public bool DoFirst;
    public bool DoSecond;
    public bool DoThird;

    private void Update()
    {
        // If several flags are set in the same frame, all of them run in order, so the third
        // texture is the one left on the renderers.
        if(this.DoFirst)
        {
            foreach(UnityEngine.MeshRenderer renderer in this.ChangeThis)
            {
                // Going through material rather than sharedMaterial gives each renderer its own
                // material instance, so the shared asset is left unchanged.
                renderer.material.SetTexture("_MainTex", this.ChangeToFirst);
            }

            this.DoFirst = false;
        }

        if(this.DoSecond)
        {
            foreach(UnityEngine.MeshRenderer renderer in this.ChangeThis)
            {
                renderer.material.SetTexture("_MainTex", this.ChangeToSecond);
            }

            this.DoSecond = false;
        }

        if (this.DoThird)
        {
            foreach(UnityEngine.MeshRenderer renderer in this.ChangeThis)
            {
                renderer.material.SetTexture("_MainTex", this.ChangeToThird);
            }

            this.DoThird = false;
        }
    }
}
