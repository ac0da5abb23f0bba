// Stand-in for the Unity engine (UnityEngine): Handheld; there is no movie player, so a movie returns at once unplayed.
namespace UnityEngine
{
	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput }

	public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill }

	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			return false;
		}
	}
}
