using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

// The text of a TextMesh or tk2dTextMesh on the same object: sets it, colours it, swaps its material,
// and breaks it into lines no wider than lineLength (in the text's own units).
public class TextContent : iMonoBehaviour
{
	public float lineLength;
	// Also break inside a word that is longer than a line (otherwise only at spaces and between wide characters).
	public bool autoLineBreak;

	private string _text;
	private string _shownText;
	private Material _originalMaterial;
	private bool _materialReplaced;

	public TextMesh textmesh
	{
		get { return GetComponent<TextMesh>(); }
	}

	private tk2dTextMesh _tk2dText
	{
		get { return GetComponent<tk2dTextMesh>(); }
	}

	private string _meshText
	{
		get { return textmesh != null ? textmesh.text : _tk2dText != null ? _tk2dText.text : _shownText; }
		set
		{
			if (textmesh != null)
			{
				textmesh.text = value;
			}
			else if (_tk2dText != null)
			{
				_tk2dText.text = value;
			}
		}
	}

	public string Text
	{
		get
		{
			string shown = _meshText;
			return shown == _shownText && _text != null ? _text : shown;
		}
		set
		{
			_text = value ?? string.Empty;
			_shownText = lineLength > 0f ? _BreakLines(_text) : _text;
			_meshText = _shownText;
		}
	}

	public Color color
	{
		get { return textmesh != null ? textmesh.color : _tk2dText != null ? _tk2dText.color : Color.white; }
		set
		{
			if (textmesh != null)
			{
				textmesh.color = value;
			}
			if (_tk2dText != null)
			{
				_tk2dText.color = value;
			}
		}
	}

	public void Commit()
	{
		if (_text != null && _meshText == _shownText)
		{
			Text = _text;
		}
		if (_tk2dText != null)
		{
			_tk2dText.Commit();
		}
	}

	public void SetColorText(Color newColor)
	{
		color = newColor;
	}

	public void SetColorText(string text, Color newColor)
	{
		Text = text;
		color = newColor;
	}

	public void SetColorText(string text, int r, int g, int b)
	{
		SetColorText(text, new Color(r / 255f, g / 255f, b / 255f, 1f));
	}

	public void SetSharedMaterial(Material material)
	{
		if (!_materialReplaced)
		{
			_originalMaterial = renderer.sharedMaterial;
			_materialReplaced = true;
		}
		renderer.sharedMaterial = material;
	}

	public void removeSharedMaterial()
	{
		if (_materialReplaced)
		{
			renderer.sharedMaterial = _originalMaterial;
			_materialReplaced = false;
		}
	}

	// The longest start of str that is at most `length` wide, a wide (CJK) character counting as two.
	public string GetStringWithinLength(string str, float length)
	{
		float width = 0f;
		for (int i = 0; i < str.Length; i++)
		{
			width += _IsWide(str[i]) ? 2 : 1;
			if (width > length)
			{
				return str.Substring(0, i);
			}
		}
		return str;
	}

	#region Line breaking
	private static bool _IsWide(char c)
	{
		return c >= '\u2E80';
	}

	// A glyph's width as the TextMesh draws it: an em is characterSize x fontSize / 10 (font size 0 = 13), a narrow glyph half of it.
	private float _Em()
	{
		TextMesh tm = textmesh;
		return tm == null ? 1.3f : tm.characterSize * (tm.fontSize > 0 ? tm.fontSize : 13) * 0.1f;
	}

	private static float _GlyphWidth(char c, float em)
	{
		return _IsWide(c) ? em : em * 0.5f;
	}

	private static float _Width(string s, float em)
	{
		float width = 0f;
		foreach (char c in s)
		{
			width += _GlyphWidth(c, em);
		}
		return width;
	}

	private string _BreakLines(string text)
	{
		StringBuilder result = new StringBuilder();
		float em = _Em();
		string[] paragraphs = text.Split('\n');
		for (int p = 0; p < paragraphs.Length; p++)
		{
			if (p > 0)
			{
				result.Append('\n');
			}
			_BreakParagraph(paragraphs[p], result, em);
		}
		return result.ToString();
	}

	private static void _NewLine(StringBuilder result)
	{
		while (result.Length > 0 && result[result.Length - 1] == ' ')
		{
			result.Length--;
		}
		result.Append('\n');
	}

	// Tokens: rich-text tags such as <color=#ff0000> (no width), runs of spaces, single wide characters, words.
	private void _BreakParagraph(string line, StringBuilder result, float em)
	{
		float width = 0f;
		foreach (Match token in Regex.Matches(line, "<[^<>]*>|[\u2E80-\uFFFF]| +|[^ <\u2E80-\uFFFF]+|<"))
		{
			string s = token.Value;
			if (s.Length > 1 && s[0] == '<')
			{
				result.Append(s);
				continue;
			}
			float w = _Width(s, em);
			if (s[0] == ' ')
			{
				if (width + w > lineLength)
				{
					_NewLine(result);
					width = 0f;
				}
				else if (width > 0f)
				{
					result.Append(s);
					width += w;
				}
				continue;
			}
			if (width > 0f && width + w > lineLength)
			{
				_NewLine(result);
				width = 0f;
			}
			if (!autoLineBreak || w <= lineLength)
			{
				result.Append(s);
				width += w;
				continue;
			}
			foreach (char c in s)
			{
				float cw = _GlyphWidth(c, em);
				if (width > 0f && width + cw > lineLength)
				{
					result.Append('\n');
					width = 0f;
				}
				result.Append(c);
				width += cw;
			}
		}
	}
	#endregion
}
