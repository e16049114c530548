// Stand-in for NGUI's widgets: UILabel and UITexture hold what the scripts set; nothing is drawn.
using UnityEngine;

public static class NGUIText {
	public enum Alignment {
		Automatic,
		Right
	}
}

public class UILabel : MonoBehaviour {
	public string text;
	public Color color = Color.white;
	public int fontSize;
	public NGUIText.Alignment alignment;
}

public class UITexture : MonoBehaviour {
	public Texture mainTexture;
}
