/// <summary>
/// Distance to the gazed-at object.
/// </summary>
public struct GazeEventArgs
{
	/* Second Level Properties */
	public float distance;
}
public delegate void GazeEventHandler(object sender, GazeEventArgs e);
