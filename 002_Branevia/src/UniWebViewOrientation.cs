/// <summary>
/// Portrait or landscape orientation values for the web view.
/// </summary>
public enum UniWebViewOrientation {
	Portrait,
	LandScape
}
