/// <summary>
/// Shows, hides or flips the active state of this component's own GameObject.
/// </summary>
public class ToggleMe : UnityEngine.MonoBehaviour
{
    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void Toggle()
    {
        this.gameObject.SetActive(!this.gameObject.activeSelf);
    }
}
