// Stand-in for UnityEngine.UI.Image: keeps its sprite, fill amount (and whether a script set it, for the UI listing) and aspect flag.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		private Sprite m_Sprite;
		private float m_FillAmount = 1f;
		private bool m_PreserveAspect;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp01(value); fillSet = true; }
		}

		// The stand-in's own: a script set the fill (a bar or timer a player reads).
		internal bool fillSet { get; private set; }

		public bool preserveAspect
		{
			get { return m_PreserveAspect; }
			set { m_PreserveAspect = value; }
		}

		// Sprites here have no pixel size, so the rect keeps its size.
		public virtual void SetNativeSize()
		{
		}
	}
}
