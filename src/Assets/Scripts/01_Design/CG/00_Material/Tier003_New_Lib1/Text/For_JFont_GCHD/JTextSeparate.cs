/*
 * Draws JTextParent text as one CreateRect child per character instead of a single mesh.
 * CreateText destroys the previous children. For each character found in templateString, it
 * computes half the glyph's world width from the font's letterStartX and _widthToWorldWidth. It
 * moves a running X forward by that half before and after placing the quad, adding lineSpacing
 * after each one, and can recentre the line at the end. color and enableRenderer act only on
 * letters that already exist.
 */
using UnityEngine;

public class JTextSeparate : JTextParent{
	[HideInInspector]
	public Transform[] letter_T;
	
	[HideInInspector]
	public Renderer[] letter_R;
	
	[HideInInspector]
	public Mesh[] letter_Mesh;
	public float internalScale;
	
	private bool _rendererEnabled;
	private Color _color;

	private float currentLetterWorldStartX;
	
	public Color color{
		get{
			return _color;
		}
		set{
			for(int i=0; i<letter_R.Length; i++)
			{
				if(letter_R[i]!=null)
					letter_R[i].material.color = value;
			}
			
			_color = value;
		}
	}
	
	public bool enableRenderer{
		get{
			return _rendererEnabled;
		}
		set{
			_rendererEnabled = value;
			if(value)
			{
				for(int i=0; i<letter_R.Length; i++)
				{
					if(letter_R[i]!=null)
						letter_R[i].enabled = true;
				}
			}else
			{
				for(int i=0; i<letter_R.Length; i++)
				{
					if(letter_R[i]!=null)
						letter_R[i].enabled = false;
				}					
			}
		}
	}
	
	public override void CreateText(){
		for(int i=0; i<letter_T.Length; i++){
			if(letter_T[i] != null)
				Destroy(letter_T[i].gameObject);
		}
		
		currentLetterWorldStartX = 0;
		
		letter_T = new Transform[_text.Length];
		letter_R = new Renderer[_text.Length];
		letter_Mesh = new Mesh[_text.Length];
		
		for(int i=0; i<_text.Length; i++)
		{
			for(int j=0; j<jFont[currentFont].templateString.Length; j++){
				if (_text[i] == jFont[currentFont].templateString[j])
				{
					// Unlike JText, this width does not use widthScale or _worldWidth.
					float _halfWidth =	(jFont[currentFont].jFontColor[fixedColor].letterStartX[j+1] - jFont[currentFont].jFontColor[fixedColor].letterStartX[j])
											*_widthToWorldWidth/2;
					currentLetterWorldStartX += _halfWidth;

					letter_T[i] = CreateRect.Create(_halfWidth, letterHalfHeight, jFont[currentFont].text_Mat,
						jFont[currentFont].jFontColor[fixedColor].uvArray[j].x, 64)
						.transform;
					
					// Parenting comes before localPosition, so the position is set in myT's space.
					letter_T[i].parent = myT;
					letter_T[i].localPosition = new Vector3(currentLetterWorldStartX, 0, 0);
					currentLetterWorldStartX += _halfWidth+lineSpacing;
					
					// CreateRect exposes the renderer and mesh it just made; they are read right
					// after the Create call.
					letter_R[i] = CreateRect.tmpR;
					letter_Mesh[i] = CreateRect.tmpMesh;
				}
			}
		}
		
		// The running X includes one trailing lineSpacing. Two 1-unit glyphs with spacing 0.2 sit
		// at 0.5 and 1.7 and end at 2.4, so both shift left by 1.2.
		if(textAnchor == TextAnchor.MiddleCenter)
		{
			for(int i=0; i<letter_T.Length; i++)
			{
				if(letter_T[i] != null)
					letter_T[i].localPosition = new Vector3(letter_T[i].localPosition.x-currentLetterWorldStartX/2, 0,0);
			}
		}
	}
	
	public void ChangeAlignmentBeforeCreate(TextAnchor textAnchor){
		
	}
	
	/// <summary>
	/// Must run before fixedColor or letterHalfHeight is set, since both read jFontColor.
	/// </summary>
	public void Init(){
		for(int i=0; i<jFont.Length; i++){
			jFont[i].Init();
		}
	}
}
