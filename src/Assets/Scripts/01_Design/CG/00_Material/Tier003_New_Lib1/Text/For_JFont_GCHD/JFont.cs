/*
 * A ScriptableObject describing a font atlas: one horizontal strip of glyphs, repeated on one row
 * per centerY entry. Init must run before any text reads jFontColor. For each row it builds
 * normalized glyph start positions and one UV quad per glyph. Glyph j spans pixels widthInPixel[j]
 * to widthInPixel[j+1], and the row spans stringHeight centred on centerY.
 */
using UnityEngine;

public class JFont : ScriptableObject{
	public Material text_Mat;
	public float[] widthInPixel;
	
	public float stringWidth;
	public float stringHeight;
	public float centerX;
	public float[] centerY;

	[HideInInspector]
	public JFontColor[] jFontColor;
	
	public float textureHeight;
	public float textureWidth;
	
	public string templateString = "0123456789";
	public void Init(){
		jFontColor = new JFontColor[centerY.Length];
		for(int i=0; i<jFontColor.Length; i++){
			jFontColor[i] = new JFontColor();
			jFontColor[i].letterStartX = new float[widthInPixel.Length];
			// A template of n boundaries yields n-1 glyphs.
			jFontColor[i].uvArray = new V2Array[widthInPixel.Length-1];
			
			// Starts from the strip's left edge derived from centerX. For example, widthInPixel
			// {0,20,50}, textureWidth 100, centerX 50 and stringWidth 50 give letterStartX {0.25,
			// 0.45, 0.75}.
			float _startX = (centerX - stringWidth/2)/textureWidth;
			for(int j=0; j<widthInPixel.Length-1; j++)
			{
				jFontColor[i].letterStartX[j] = _startX;			
				jFontColor[i].uvArray[j] = new V2Array();
				// The 1 - flip treats centerY as measured from the top of the texture, while V is
				// measured from the bottom.
				jFontColor[i].uvArray[j].x = new Vector2[]{
					new Vector2(widthInPixel[j]/textureWidth, 1-(centerY[i]+stringHeight/2)/textureHeight),
					new Vector2(widthInPixel[j]/textureWidth, 1-(centerY[i]-stringHeight/2)/textureHeight),
					new Vector2(widthInPixel[j+1]/textureWidth, 1-(centerY[i]-stringHeight/2)/textureHeight),
					new Vector2(widthInPixel[j+1]/textureWidth, 1-(centerY[i]+stringHeight/2)/textureHeight)};
	
				_startX += (widthInPixel[j+1]-widthInPixel[j])/textureWidth;
			}
			jFontColor[i].letterStartX[widthInPixel.Length-1] = _startX;
		}
	}
}

public class JFontColor{
	public float[] letterStartX;
	public V2Array[] uvArray;
}
