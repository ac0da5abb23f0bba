// Stand-in for the Unity engine (UnityEngine): Text, a UI label holding its string and font settings.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		[SerializeField]
		private string m_Text = "";

		[SerializeField]
		private Font m_Font;

		[SerializeField]
		private int m_FontSize = 14;

		[SerializeField]
		private int m_ResizeTextMaxSize = 40;

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}

		public Font font
		{
			get { return m_Font; }
			set { m_Font = value; }
		}

		public int fontSize
		{
			get { return m_FontSize; }
			set { m_FontSize = value; }
		}

		public int resizeTextMaxSize
		{
			get { return m_ResizeTextMaxSize; }
			set { m_ResizeTextMaxSize = value; }
		}
	}
}
