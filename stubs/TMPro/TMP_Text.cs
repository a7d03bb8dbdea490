// Stand-in for TextMesh Pro's TMP_Text and TextMeshProUGUI (no package here): the text, its alpha and a
// preferred width worked out from the characters and the font size; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_Text : MaskableGraphic
	{
		const float FontSize = 36f;
		[SerializeField] string m_text = "";

		public string text { get => m_text; set => m_text = value; }

		public float alpha
		{
			set
			{
				var c = color;
				c.a = value;
				color = c;
			}
		}

		// About 0.6 of the font size per character, as for a typical proportional font.
		public float preferredWidth => m_text.Length * FontSize * 0.6f;
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}
}
