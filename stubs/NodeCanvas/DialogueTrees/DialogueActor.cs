// Stand-in for NodeCanvas.DialogueTrees.IDialogueActor and DialogueActor: who speaks a dialogue line, with the name, portrait and colour the dialogue UI shows.
using UnityEngine;

namespace NodeCanvas.DialogueTrees
{
	public interface IDialogueActor
	{
		string name { get; }
		Sprite portraitSprite { get; }
		Color dialogueColor { get; }
		Transform transform { get; }
	}

	public class DialogueActor : MonoBehaviour, IDialogueActor
	{
		[SerializeField] protected string _name;
		[SerializeField] protected Texture2D _portrait;
		[SerializeField] protected Color _dialogueColor = Color.white;

		Sprite m_Sprite;
		Texture2D m_SpriteTexture;

		// The actor's name; the object's name when none was set.
		string IDialogueActor.name { get { return string.IsNullOrEmpty(_name) ? name : _name; } }

		// A sprite of the whole portrait texture, made again when the portrait changes; null without one.
		public Sprite portraitSprite
		{
			get
			{
				if (_portrait == null)
					return null;
				if (m_Sprite == null || m_SpriteTexture != _portrait)
				{
					m_SpriteTexture = _portrait;
					m_Sprite = Sprite.Create(_portrait, new Rect(0, 0, _portrait.width, _portrait.height), new Vector2(0.5f, 0.5f));
				}
				return m_Sprite;
			}
		}

		public Color dialogueColor { get { return _dialogueColor; } }
	}
}
