// Stands in for NGUI 2.x widgets (UIWidget, UILabel, UISprite, UITexture, UIFont, UIPanel, UIRoot): plain holders of
// what a widget shows, with no drawing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Center,
	}

	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	public Texture mainTexture;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	// Sizes the widget to its image's own size: nothing is drawn here, so there is nothing to size.
	public void MakePixelPerfect()
	{
	}
}

public class UILabel : UIWidget
{
	public string text = "";
	public UIFont font;
	public bool supportEncoding = true;
	public UIFont.SymbolStyle symbolStyle = UIFont.SymbolStyle.None;
}

public class UISprite : UIWidget
{
	public string spriteName = "";
}

public class UITexture : UIWidget
{
	public Rect uvRect = new Rect { width = 1f, height = 1f };
}

public class UIFont : MonoBehaviour
{
	public enum SymbolStyle
	{
		None,
	}

	// Width of one character and height of one line, in the font's units (the label's scale turns them into pixels).
	const float charWidth = 0.5f;
	const float lineHeight = 1f;

	// Printed size of a text: its longest line's characters x a fixed width, its lines x a fixed height. With
	// encoding, colour codes ([rrggbb], [-]) are not printed.
	public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle)
	{
		if (encoding)
			text = NGUITools.StripSymbols(text);
		string[] lines = text.Split('\n');
		int longest = 0;
		foreach (string line in lines)
		{
			if (line.Length > longest)
				longest = line.Length;
		}
		return new Vector2(longest * charWidth, lines.Length * lineHeight);
	}
}

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange;
}

public class UIRoot : MonoBehaviour
{
	public int activeHeight = 640;
}
