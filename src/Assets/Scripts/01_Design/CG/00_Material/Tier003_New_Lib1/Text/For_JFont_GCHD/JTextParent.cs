/*
 * Holds the shared state for JFont-based text, and its setters feed each other. letterHalfHeight
 * derives _widthToWorldWidth from the font's width-to-height ratio, then rebuilds _worldWidth, the
 * world width of each glyph. currentFont reapplies letterHalfHeight for the new font without
 * rebuilding text. fixedColor rebuilds _worldWidth for its row and calls CreateText. text stores
 * the string and calls CreateText. Subclasses decide how CreateText draws.
 */
using UnityEngine;



public abstract class JTextParent : MonoBehaviour
{
	public TextAnchor textAnchor;
	public JFont[] jFont;
	
	public Transform myT;
	public GameObject myGO;
	
	public float lineSpacing;
	public string _text;
	
	protected float _letterHalfHeight;
	protected float _widthToWorldWidth;
	
	protected int _currentFont;
	protected int _fixedColor;
	
	public float widthScale = 1.1f;
	
	public float usedWidth;
	protected float[] _worldWidth;
	
	protected V2Array[] _tmpUVArray;
	protected float[] _tmpWidthArray;

	public float wWidth;
	protected float _currentLetterStartWorldX;
	
	public int currentFont{
		get{
			return _currentFont;
		}
		set{
			_currentFont = value;
			letterHalfHeight = _letterHalfHeight;
		}
	}
	
	public int fixedColor{
		get{
			return _fixedColor;
		}
		set{
			_fixedColor = value;
			_worldWidth = new float[jFont[currentFont].templateString.Length];
			for(int i=0; i<jFont[currentFont].jFontColor[fixedColor].uvArray.Length; i++){
				// For example, letterHalfHeight 0.5, stringWidth 200 and stringHeight 40 give
				// _widthToWorldWidth 5. A glyph spanning 0.1 then becomes 0.1 × 5 × 1.1 = 0.55
				// world units.
				_worldWidth[i] = (jFont[currentFont].jFontColor[fixedColor].letterStartX[i+1] - jFont[currentFont].jFontColor[fixedColor].letterStartX[i])*_widthToWorldWidth*widthScale;
			}
			CreateText();
		}
	}
	

	
	public float letterHalfHeight{
		get{
			return _letterHalfHeight;
		}
		set{
			_letterHalfHeight = value;
			// World width of the whole font strip at this letter height.
			_widthToWorldWidth = letterHalfHeight*2*(jFont[_currentFont].stringWidth/jFont[_currentFont].stringHeight);
			_worldWidth = new float[jFont[currentFont].templateString.Length];
			for(int i=0; i<jFont[currentFont].jFontColor[fixedColor].uvArray.Length; i++){
				_worldWidth[i] = (jFont[currentFont].jFontColor[fixedColor].letterStartX[i+1] - jFont[currentFont].jFontColor[fixedColor].letterStartX[i])*_widthToWorldWidth*widthScale;
			}
		}
	}
	
	public string text{
		get {
			return _text;
		}
		set {
			_text = value;
			CreateText();
		}
	}
	
	
	
	/// <summary>
	/// An all-zero UV quad used for characters missing from templateString.
	/// </summary>
	protected  static V2Array _defaultUVArray = new V2Array(new Vector2[]{Vector2.zero, Vector2.zero,Vector2.zero,Vector2.zero});
	public abstract void CreateText();
}
