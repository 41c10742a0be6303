// Stand-in for TextMesh Pro: the default font's line height and a text component.
namespace TMPro {
	public class FontInfo { public float LineHeight; }
	public class TMP_FontAsset { public FontInfo fontInfo = new FontInfo(); }
	public static class TMP_Settings { public static TMP_FontAsset defaultFontAsset = new TMP_FontAsset(); }
	public class TMP_Text : UnityEngine.Component {
		public string text;
		public UnityEngine.Color color;
	}
}
