/*
 * Draws JTextParent text as one mesh holding a fixed pool of maxLength quads. The maxLength setter
 * allocates the vertex and UV buffers and the index list. CreateText maps each character to its UV
 * quad and precomputed world width, and sums the total width. CreateRects then writes quad
 * positions centred on the origin and zeroes any unused quads. Characters beyond maxLength are not
 * drawn, and characters not in templateString get zero width and all-zero UVs.
 */
using UnityEngine;

public class JText : JTextParent{
	public Renderer myR;
	public Mesh mesh;
	
	private Vector3[] newVertices;
	private Vector2[] newUV;
	
	private int _maxLength = 9;
	public int maxLength{
		get{
			return _maxLength;
		}
		set{
			_maxLength = value;
			int max = 0;
			int[] squareIndices = new int[_maxLength*6];
			this.newVertices = new Vector3[_maxLength*4];
			this.newUV = new Vector2[_maxLength*4];
			
			int v=0;
			int u=0;
			for(int i=0; i<_maxLength; i++)
			{
				// Two triangles per quad, over vertices ordered bottom-left, top-left, top-right,
				// bottom-right, as CreateRects writes them.
				squareIndices[max++] = ((i*4)+0);
				squareIndices[max++] = ((i*4)+1);
				squareIndices[max++] = ((i*4)+2);

				squareIndices[max++] = ((i*4)+0);
				squareIndices[max++] = ((i*4)+2);
				squareIndices[max++] = ((i*4)+3);
				
				for(int j=0; j<4; j++)
				{
					this.newVertices[v++] = Vector3.zero;
					this.newUV[u++] = Vector2.zero;
				}
			}
			
			mesh.vertices = this.newVertices;
			mesh.uv = this.newUV;
			mesh.triangles = squareIndices;
		}
	}
	
	void Awake(){
		mesh = new Mesh();
		GetComponent<MeshFilter>().mesh = mesh;
		myR.sharedMaterial = jFont[_currentFont].text_Mat;
		myT = transform;
		
		// Reassigning runs the setter, which builds the buffers for the default 9 quads.
		maxLength = _maxLength;
	}
	
	public override void CreateText(){
		_tmpUVArray = new V2Array[_text.Length];
		_tmpWidthArray = new float[_text.Length];
		wWidth = 0;
		
		for(int i=0; i<_text.Length; i++){
			for(int j=0; j<jFont[currentFont].templateString.Length; j++){
				if (_text[i] == jFont[currentFont].templateString[j])
				{
					
					// _worldWidth is indexed by glyph and filled by the fixedColor or
					// letterHalfHeight setter.
					_tmpWidthArray[i] = _worldWidth[j];
					_tmpUVArray[i] = jFont[currentFont].jFontColor[fixedColor].uvArray[j];
					wWidth += _tmpWidthArray[i];
					break;
				}
				else if (j==jFont[currentFont].templateString.Length-1)
				{
					_tmpWidthArray[i] = 0;
					_tmpUVArray[i] = _defaultUVArray;
				}
			}
		}
		
		// Adds one lineSpacing per gap: widths 0.3 and 0.4 with spacing 0.1 give wWidth 0.8.
		wWidth += (_text.Length-1)*lineSpacing;
		
		CreateRects();
	}

	private void CreateRects() {
		
		int v=0;
		int u=0;
		_currentLetterStartWorldX = 0;
		
		for(int i=0; i<Mathf.Min(_text.Length, _maxLength); i++)
		{
			for(int j=0; j<4; j++)
			{
				newUV[u++] = _tmpUVArray[i][j];
			}
			// Continuing that example, the quads span -0.4 to -0.1 and 0.0 to 0.4, which centres
			// the line on the origin.
			newVertices[v++] = new Vector3(_currentLetterStartWorldX-wWidth/2+lineSpacing*i, -letterHalfHeight,0);
			newVertices[v++] = new Vector3(_currentLetterStartWorldX-wWidth/2+lineSpacing*i, letterHalfHeight,0);
			
			_currentLetterStartWorldX += _tmpWidthArray[i];
			newVertices[v++] = new Vector3(_currentLetterStartWorldX-wWidth/2+lineSpacing*i, letterHalfHeight,0);
			newVertices[v++] = new Vector3(_currentLetterStartWorldX-wWidth/2+lineSpacing*i, -letterHalfHeight,0);
		}
		
		// Clears quads left over from a longer previous text. If the text exceeds maxLength, this
		// loop does not run.
		for(int i=_text.Length; i<_maxLength; i++){
			for(int j=0; j<4; j++){
				newVertices[v++] = Vector3.zero;
				newUV[u++] = Vector2.zero;
			}
		}
		
		mesh.vertices = this.newVertices;
		mesh.uv = this.newUV;
		
		// The layout above is already centred, so only other anchors go through ModifyMesh.
		if(textAnchor != TextAnchor.MiddleCenter)
		{
			ModifyMesh.ChangePivotPoint(mesh, textAnchor, false);
		}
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
