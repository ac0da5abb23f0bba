/*
 * Turns this object every frame to face the same way as a camera. When no camera is assigned and
 * UseGameplayCamera is set, it takes the gameplay camera.
 */
using Branevia.SuperstarSoccer.Gameplay.Camera;

public class CameraFacingBillboard : UnityEngine.MonoBehaviour
{
	public UnityEngine.Camera Camera;
    public bool UseGameplayCamera;

	void Update()
	{
        if(this.Camera == null && UseGameplayCamera == true)
        {
            this.Camera = GameplayCamera.Camera;
        }

	    if(this.Camera != null)
	    {
            this.transform.LookAt(this.transform.position + this.Camera.transform.forward,
					      this.Camera.transform.up);
	    }
	}
}
