// Stand-in for Unity's UI graphics (UnityEngine.EventSystems.UIBehaviour; UnityEngine.UI Graphic, MaskableGraphic,
// Image, RawImage, Text; UnityEngine.CanvasGroup): nothing is drawn; each keeps its colour, sprite, texture, fill,
// alpha and text.
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		public bool IsActive() => isActiveAndEnabled;
	}
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : EventSystems.UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;

		public Color color { get => m_Color; set => m_Color = value; }
		public RectTransform rectTransform => transform as RectTransform;
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		[SerializeField] float m_FillAmount = 1f;
		[SerializeField] Sprite m_Sprite;

		/// <summary>
		/// Write-only here; Unity's Image.sprite and RawImage.texture can also be read.
		/// </summary>
		public Sprite sprite { set => m_Sprite = value; }
		public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture;

		public Texture texture { set => m_Texture = value; }
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";

		public string text { get => m_Text; set => m_Text = value ?? ""; }
	}
}

namespace UnityEngine
{
	public sealed class CanvasGroup : Behaviour
	{
		[SerializeField] float m_Alpha = 1f;

		public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
	}
}
