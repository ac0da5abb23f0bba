// Stand-in for the Unity engine (UnityEngine): AssetBundle; bundles are never loaded here, so it holds no assets.
namespace UnityEngine
{
	public class AssetBundle : Object
	{
		public Object[] LoadAllAssets() { return new Object[0]; }

		public AssetBundleRequest LoadAllAssetsAsync() { return new AssetBundleRequest { isDone = true, progress = 1f }; }
	}

	public class AssetBundleRequest : AsyncOperation
	{
	}
}
