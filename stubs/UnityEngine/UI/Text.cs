// Stand-in for UnityEngine.UI.Text: a label that keeps its text, color and font style.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		private string m_Text = string.Empty;
		private FontStyle m_FontStyle = FontStyle.Normal;
		private int m_FontSize = 14;

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}

		public FontStyle fontStyle
		{
			get { return m_FontStyle; }
			set { m_FontStyle = value; }
		}

		// An estimate: the longest line's characters at about half the font size each.
		public virtual float preferredWidth
		{
			get
			{
				int longest = 0;
				foreach (string line in m_Text.Split('\n'))
				{
					if (line.Length > longest) longest = line.Length;
				}
				return longest * m_FontSize * 0.5f;
			}
		}
	}
}
