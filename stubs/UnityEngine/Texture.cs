// Stand-in for the Unity engine (UnityEngine): textures and sprites; image bytes are kept, never decoded or drawn.
namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		private byte[] m_data;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		// Keeps the bytes; a PNG's size is read from its header, as Unity resizes to the image.
		public bool LoadImage(byte[] data)
		{
			m_data = data;
			if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
			{
				width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			}
			return true;
		}
	}

	public class RenderTexture : Texture
	{
	}

	public class Sprite : Object
	{
	}
}
