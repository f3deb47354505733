/*
 * Draws a string as one child quad per character, made with CreateRect and cut from a glyph atlas.
 * Each glyph's horizontal extent comes from letterStartX, and its row index is taken as its
 * template index divided by templateStringHeight. Create looks every character up in
 * templateString. It moves a running X forward by half the glyph's width before and after placing
 * each quad, so the quads sit edge to edge, and it can recentre the whole line afterwards. The
 * text setter and ChangeText destroy the old children and rebuild them. Characters missing from
 * templateString leave null slots, which every loop skips.
 */
using UnityEngine;

public class DisplayText : MonoBehaviour {
	public Transform myT;
	public GameObject myGO;
	
	public string _text;
	/// <summary>
	/// Glyph order in the atlas: a character's index here selects its letterStartX entries and its
	/// row.
	/// </summary>
	public string templateString = "1234567890-=!@#$%^&*()_+,./;'\\<>?:\"|";
	public int templateStringWidth = 6;
	public int templateStringHeight = 6;
	
	public Texture texture;
	/// <summary>
	/// Normalized U start of each glyph. Entry j+1 is read as the end of glyph j, so this needs one
	/// more entry than templateString.
	/// </summary>
	public float[] letterStartX;
	public float letterSpacing;
	public GameObject letter;
	
	private int eachLetterHeight;
	private float _internalScale;
	
	public Material textMaterial;
	public float letterHalfHeight;
	
	public Transform[] letter_T;
	public Renderer[] letter_R;
	public Mesh[] letter_Mesh;
	
	public TextAnchor textAnchor;
	
	
	
	
	private bool _renderer;
	private Color _color;
	
	/// <summary>
	/// Assigning the text rebuilds all letter objects at once.
	/// </summary>
	public string text{
		get {
			return _text;
		}
		set {
			_text = value;
			ChangeText();
		}
	}
	
	/// <summary>
	/// Uses .material, so each letter gets its own material instance. Letters created later by
	/// Create do not receive this colour.
	/// </summary>
	public Color color{
		get{
			return _color;
		}
		set{
			for(int i=0; i<letter_R.Length; i++)
			{
				if(letter_R[i] != null)
					letter_R[i].material.color = value;
			}
			
			_color = value;
		}
	}	
	
	public bool rendererEnabled{
		get{
			return _renderer;
		}
		set{
			_renderer = value;
			if(value)
			{
				for(int i=0; i<letter_R.Length; i++)
				{
					if(letter_R[i] != null)
						letter_R[i].enabled = true;
				}
			}else
			{
				for(int i=0; i<letter_R.Length; i++)
				{
					if(letter_R[i] != null)
						letter_R[i].enabled = false;
				}					
			}
		}
	}
	
	public void ChangeText(string text){
		_text = text;
		ChangeText();
	}
	/// <summary>
	/// The old children are destroyed and new ones created in the same call; letter_T must be
	/// non-null before the first call.
	/// </summary>
	public void ChangeText(){
		for(int i=0; i<letter_T.Length; i++){
			if(letter_T[i] != null)
				Destroy(letter_T[i].gameObject);
		}
		Create();
	}
	
	// Update the UV of characters
	public void UpdateText(){
		// Rewrites UVs on the existing letter meshes without rebuilding them. letter_Mesh needs a
		// slot for every character of _text, as Create leaves it.
		eachLetterHeight = texture.height/templateStringHeight;
		
		for(int i=0; i<_text.Length; i++)
		{
			for(int j=0; j<templateString.Length; j++){
				if (_text[i] == templateString[j])
				{					
					int currentRowIndex = j/templateStringHeight;
					
					currentLetterWorldStartX += (letterStartX[j+1]-letterStartX[j])*_internalScale*textureWidth/2;
					letter_Mesh[i].uv = new Vector2[]{new Vector2(letterStartX[j], (float)(eachLetterHeight*currentRowIndex)/textureHeight), 
										new Vector2(letterStartX[j], (float)(eachLetterHeight*currentRowIndex)/textureHeight+1),
										new Vector2(letterStartX[j]+letterStartX[j+1]-letterStartX[j], (float)(eachLetterHeight*currentRowIndex)/textureHeight+1),
										new Vector2(letterStartX[j]+letterStartX[j+1]-letterStartX[j], (float)(eachLetterHeight*currentRowIndex)/textureHeight)};
				}
			}
		}
	}
	
	private float currentLetterWorldStartX;
	
	private float textureHeight;
	private float textureWidth;
	
	/// <summary>
	/// myT is used as the parent in Create, so Create must run after Awake.
	/// </summary>
	void Awake(){
		myT = transform;
	}
	
	// Create mesh
	public void Create(){
		// The running X restarts at zero for every rebuild.
		currentLetterWorldStartX = 0;
		
		textureHeight = texture.height;
		textureWidth = texture.width;
		
		letter_T = new Transform[_text.Length];
		letter_R = new Renderer[_text.Length];
		letter_Mesh = new Mesh[_text.Length];
		
		// World units per texel, for example letterHalfHeight 0.5 with a 512-pixel-high texture
		// gives 1/512. A glyph 0.1 of a 512-wide texture is then 0.1 units wide, so the half-width
		// passed to CreateRect is 0.05.
		_internalScale = letterHalfHeight*2/textureHeight;
		eachLetterHeight = texture.height/templateStringHeight;
		for(int i=0; i<_text.Length; i++)
		{
			for(int j=0; j<templateString.Length; j++){
				if (_text[i] == templateString[j])
				{					
					int currentRowIndex = j/templateStringHeight;
					
					currentLetterWorldStartX += (letterStartX[j+1]-letterStartX[j])*_internalScale*textureWidth/2f;
					// CreateRect exposes the renderer and mesh it just made through tmpR and
					// tmpMesh, which are read right after this call.
					letter_T[i] = CreateRect.Create((letterStartX[j+1]-letterStartX[j])*_internalScale*textureWidth/2f, letterHalfHeight,textMaterial, 
						new Float4(letterStartX[j],(float)(eachLetterHeight*currentRowIndex)/textureHeight,letterStartX[j+1]-letterStartX[j], 1f), 64)
						.transform;
					letter_T[i].localPosition = new Vector3(currentLetterWorldStartX, 0, 0);
					currentLetterWorldStartX += (letterStartX[j+1]-letterStartX[j])*_internalScale*textureWidth/2f;
					
					// Parenting happens after localPosition is set, so the position given above is
					// kept as a world position.
					letter_T[i].parent = myT;
					letter_R[i] = CreateRect.tmpR;
					letter_Mesh[i] = CreateRect.tmpMesh;
				}
			}
		}
		
		// The running X now equals the total line width, and half of it is subtracted. For
		// example, two glyphs 1 unit wide placed at 0.5 and 1.5 move to -0.5 and 0.5.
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
}
