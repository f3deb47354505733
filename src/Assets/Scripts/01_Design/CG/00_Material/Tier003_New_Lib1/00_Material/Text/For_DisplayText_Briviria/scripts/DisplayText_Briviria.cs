/*
 * Draws a string as one Letter object per character, instantiated from the letter prefab. UVs come
 * from a uniform atlas grid of templateStringWidth columns by templateStringHeight rows.
 * createLetter detaches the object and resets its scale to 1, lays the letters out in unscaled
 * world units, then restores the parent and the scale. Awake builds the letters first and only
 * then applies its fixed scale. changeText destroys the current letters and rebuilds them. A
 * character missing from templateString still gets an instantiated Letter, but that Letter is
 * never initialised or parented.
 */
using UnityEngine;

public class DisplayText_Briviria : MonoBehaviour {
	public string text;
	public string templateString = "1234567890-=!@#$%^&*()_+,./;'\\<>?:\"|";

	public int templateStringWidth = 6;
	public int templateStringHeight = 6;
	
	public Texture texture;
	public Material text_Mat;
	
	public float letterSpacing;
	
	public bool continuousUpdate;
	
	public GameObject letter;
	
	private int eachLetterWidth;
	private int eachLetterHeight;
	
	private Letter[] letters;
	private Transform myT;

	private float scaleX;
	private float scaleY;
	
	private bool _enableRenderer;
	/// <summary>
	/// Applies only to letters that already exist; letters built later are not affected.
	/// </summary>
	public bool enableRenderer{
		get{
			return _enableRenderer;
		}
		set{
			_enableRenderer = value;
			for(int i=0; i<letters.Length; i++)
			{
				letters[i].renderer.enabled = value;
			}
		}
	}
	
	public void changeText(string text){
		this.text = text;
		for(int i=0; i<letters.Length; i++){
			Destroy (letters[i].gameObject);
		}
		
		createLetter();
	}
	public void changeText(){
		for(int i=0; i<letters.Length; i++){
			Destroy (letters[i].gameObject);
		}
		createLetter();
	}
	
	void Awake(){
		myT = transform;
		
		createLetter();
		
		// Applied after createLetter, so the letters built in Awake inherit this scale through
		// parenting.
		transform.localScale = new Vector3(0.45f, 0.5f, 0.5f);
	}
	
	private void createLetter(){
		//save the parent
		Transform tmpT = myT.parent;
		
		//change parent to null in order to get world scale
		myT.parent = null;
		// Setting .parent keeps the world transform, so after detaching, localScale holds the
		// world scale. Restoring it and then reattaching gives back the original local scale.
		Vector3 tmpV = myT.localScale;
		
		//change scale to default incorder to clacluate letter position
		myT.localScale = new Vector3(1, 1, 1);
		letters = new Letter[text.Length];
		for(int i=0; i<text.Length; i++){
			GameObject part = Instantiate(letter) as GameObject;
			letters[i] = part.GetComponent<Letter>();
		}
		
		// Integer division gives the cell size in whole pixels: 512 / 6 = 85.
		eachLetterHeight = texture.height/templateStringHeight;
        eachLetterWidth = texture.width/templateStringWidth;
		
		for(int i=0; i<text.Length; i++)
		{
			for(int j=0; j<templateString.Length; j++){
				if (text[i] == templateString[j])
				{
					// Letter quads are 1 unit wide, so letterSpacing is the gap between them. With
					// spacing 0.2, letter i = 2 starts 2.4 units right of the parent.
					Vector3 letterPos = new Vector3(myT.position.x + i*(1+letterSpacing), myT.position.y, myT.position.z);
					
					// With 6 columns, template index 8 maps to column 2, row 1.
					int currentColumnIndex = j%templateStringWidth;	
					int currentRowIndex = j/templateStringWidth;
					
					Vector2[] uv = new Vector2[4];
					// UVs follow Letter's vertex order of bottom-left, top-left, top-right,
					// bottom-right, with rows counted from V = 0.
					uv[0] = new Vector2((float)(eachLetterWidth*currentColumnIndex)/texture.width, (float)(eachLetterHeight*currentRowIndex)/texture.height);
					uv[1] = new Vector2((float)(eachLetterWidth*currentColumnIndex)/(float)texture.width, eachLetterHeight*(currentRowIndex+1f)/texture.height);
					uv[2] = new Vector2(eachLetterWidth*(currentColumnIndex+1f) /texture.width, eachLetterHeight*(currentRowIndex+1f)/texture.height);
					uv[3] = new Vector2(eachLetterWidth*(currentColumnIndex+1f)/texture.width, (float)(eachLetterHeight*currentRowIndex)/texture.height);

					letters[i].init(uv, letterPos, texture);
					letters[i].renderer.material = text_Mat;
					letters[i].transform.parent = transform;
					// The parent's scale was reset to 1 above, so each letter gets unit local
					// scale and takes the restored scale through its parent.
					letters[i].transform.localScale = transform.localScale;
				}
			}
		}
		myT.localScale = tmpV;
		myT.parent = tmpT;
	}
}
