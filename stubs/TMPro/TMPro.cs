// Stands in for TextMeshPro (TMPro): text components holding their text and colour; nothing is rendered.
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_Text : Graphic
	{
		public string text { get; set; } = "";

		// Nothing is rendered and the width is worked out when asked, so no change ever waits to be applied.
		public bool havePropertiesChanged { get { return false; } }

		// A plain estimate: 20 units per character, rich-text tags included.
		public float preferredWidth { get { return (text ?? "").Length * 20f; } }
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}

	public class TextMeshPro : TMP_Text
	{
	}
}
