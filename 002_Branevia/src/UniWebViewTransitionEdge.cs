/// <summary>
/// The screen edge a web view transition uses, or None.
/// </summary>
public enum UniWebViewTransitionEdge {
	None,
	Top,
	Left,
	Bottom,
	Right
}
