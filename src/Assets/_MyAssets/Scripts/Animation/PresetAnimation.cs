/*
 * Builds one animation hub from a prefab the first time any static member needs it, and drives
 * shared looping effects with iTween. Init resets the text-toggle registry and starts the
 * beat-text tweens on the prefab's TextMeshes. It also starts the loops on this object that feed
 * updateSeed, the true-color materials and the registered text toggles, then builds the card-icon
 * background materials. Most of the nested helpers' Start methods call iTween.Stop first, so a new
 * effect replaces any tween already on that object. The rarity getters hand out the materials
 * built at startup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PresetAnimation : MonoBehaviour {
	private static PresetAnimation __instance;
	static private PresetAnimation _instance{
		get
		{
			// Created on first access, unparented and moved to a fixed distant position before
			// Init runs.
			if(__instance == null)
			{
				__instance = ResourcesManager.PrefabLoader.Load<PresetAnimation>(ResourcesManager.PrefabLoader.ID.PresetAnimation_Prefab, null);
				__instance.transform.parent = null;
				__instance.transform.localPosition = new Vector3(10000, 20000, 30000);
				__instance.name = "[PresetAnimation]";
				__instance.Init();
			}
			return __instance;
		}
	}
	
	bool _enable = false;
	void Init()
	{
		// Replacing the list drops any sample registered through TextToggle.Start before the hub
		// was first created.
		TextToggle.samples = new List<PresetAnimation.TextToggle.Sample>();
		
		new PresetAnimation.HeartBeatText(heartBeatText_TM);
		new PresetAnimation.RedBeatText(redBeatText_TM);
		new PresetAnimation.GreenBeatText(greenBeatText_TM);
		new PresetAnimation.BlueYellowBeatText(blueYellowBeatText_TM);
		
		_LoopAnimation();
		_CardIconBackground_Start();
	}
	
	/// <summary>
	/// Reading _instance here creates the hub if needed. While it is inactive, its Update does not
	/// run.
	/// </summary>
	static public bool enable
	{
		set
		{
			_instance.gameObject.SetActive(value);
		}
	}
	
	/// <summary>
	/// renderer.material gives this renderer its own material instance, so tinting it touches only
	/// this TextMesh.
	/// </summary>
	static public Material heartBeatText_M{
		get{
			return _instance.heartBeatText_TM.renderer.material;
		}
	}
	
	static public Material redBeatText_M{
		get{
			return _instance.redBeatText_TM.renderer.material;
		}
	}
	
	static public Material greenBeatText_M{
		get{
			return _instance.greenBeatText_TM.renderer.material;
		}
	}
	
	static public Material blueYellowBeatText_M{
		get{
			return _instance.blueYellowBeatText_TM.renderer.material;
		}
	}
	
	private int selectedUpdateCursor = 0;
	
	static public float updateSeed = 0;
	static public Vector3 selectedAura_V3 = Vector3.zero;
	/// <summary>
	/// Number of cursor flips per second in Update.
	/// </summary>
	public int updatePerSecond = 20;
	void Update()
	{  
		// The cursor alternates 0 and 1. With 20 updates per second it flips every 0.05 s, and
		// each flip adds 20 to z, so z grows by about 400 per second without bound. Nothing
		// changes while timeScale is 0.
		int cursor = (int)(Time.timeSinceLevelLoad * updatePerSecond) % 2;
		if(Time.timeScale > 0)
		{
			if(selectedUpdateCursor != cursor)
			{
				selectedAura_V3 = new Vector3(0, 0, selectedAura_V3.z + 20);
				selectedUpdateCursor = cursor;
			}
		}
	}
	
	public TextMesh heartBeatText_TM;
	public TextMesh redBeatText_TM;
	public TextMesh greenBeatText_TM;
	public TextMesh blueYellowBeatText_TM;
	
	public tk2dSprite trueColorAdditve_Sprite;
	public tk2dSprite trueColorFade_Sprite;
	/// <summary>
	/// These read sharedMaterial, so a colour set through them reaches every renderer using that
	/// material.
	/// </summary>
	public Material trueColorAdditveMaterial
	{
		get{
			return trueColorAdditve_Sprite.renderer.sharedMaterial;
		}
	}
	public Material trueColorAlphaFadeMaterial
	{
		get{
			return trueColorFade_Sprite.renderer.sharedMaterial;
		}
	}
	void _LoopAnimation()
	{
		// updateSeed runs 0 to 1 and back in 0.35 s each way, and BouncingObject reads it.
		iTween.ValueTo(gameObject, iTween.Hash("from", (float) 0, "to", (float) 1, "time", 0.35f, 
			"looptype", "pingPong", "onupdate", (Action<object>) ((i)=>{
				PresetAnimation.updateSeed = (float) i;
		})));
		
		iTween.ValueTo(gameObject, iTween.Hash("from", (float) 0, "to", (float) 1, "time", 0.7f, 
			"looptype", "pingPong", "onupdate", (Action<object>) ((i)=>{
				float value = (float)i;
				// Additive alpha swings between 0 and 0.2.
				trueColorAdditveMaterial.color = new Color(1, 1, 1, value * 0.2f);
		})));
		
		iTween.ValueTo(gameObject, iTween.Hash("from", (float) 2, "to", 0.3f, "time", 0.6f, 
			"looptype", "pingPong", "onupdate", (Action<object>) ((i)=>{
				// The value runs between 2 and 0.3, but alpha is written only inside [0,1], so it
				// holds at 1 while the value is above 1 and dips to 0.3.
				if((float)i >= 0 && (float)i <= 1)
					trueColorAlphaFadeMaterial.color = new Color(1, 1, 1, (float)i);
		})));
		
		iTween.ValueTo(gameObject, iTween.Hash("from", (float) -3, "to", (float) 3, "time", 2f, 
			"looptype", "pingPong", "onupdate", (Action<object>) ((i)=>{
				// i runs -3 to 3. Negative values show textA, positive show textB, and alpha is
				// |i| capped at 1. For example, i = -0.5 shows textA at alpha 0.5, so the text
				// fades out around each swap.
				float value = Mathf.Abs((float)i);
				
				int index = 0;
				// Iterating a copy keeps Start or Stop calls made during the callback from
				// breaking the enumeration.
				List<TextToggle.Sample> copiedSamples =  new List<TextToggle.Sample>(TextToggle.samples);
				foreach(var sample in copiedSamples)
				{
					if(sample.textContentObject != null)
					{
						if((float)i < 0)
							sample.textContentObject.Text = sample.textA;
						else
							sample.textContentObject.Text = sample.textB;
						
						sample.textContentObject.renderer.material.color = new Color(1, 1, 1, (value > 1 ? 1 : value));
					}

					index++;
				}
		})));
	}
	
	static public void ChangeFont(TextMesh tm)
	{
		// Without the special font, the TextMesh keeps its current font and material.
		if(Boot_Prefab_Library.instance != null && Boot_Prefab_Library.instance.font_Special != null)
		{
			tm.font = Boot_Prefab_Library.instance.font_Special;
			tm.renderer.sharedMaterial = Boot_Prefab_Library.instance.font_Special.material;
		}
	}
	
	public class RedBeatText
	{
		public RedBeatText(TextMesh textMesh)
		{
			PresetAnimation.ChangeFont(textMesh);
			// The value is clamped to [0.3,1] and used for green and blue, so the text pulses
			// between white and (1,0.3,0.3).
			iTween.ValueTo(textMesh.gameObject, iTween.Hash("from", (float) 1, "to", (float) -0, "time", 0.8f, 
				"looptype", iTween.LoopType.pingPong, "onupdate", (Action<object>) ((i)=>{
					float beat = (float)i;
					if(beat < 0.3f) beat = 0.3f; else if(beat > 1) beat = 1;
				    textMesh.renderer.material.color = new Color(1, beat, beat, 1);
			})));
		}
	}
	public class GreenBeatText
	{
		public GreenBeatText(TextMesh textMesh)
		{
			PresetAnimation.ChangeFont(textMesh);
			// Same pulse as RedBeatText but in green, between (0.3,1,0.3) and white.
			iTween.ValueTo(textMesh.gameObject, iTween.Hash("from", (float) -0, "to", (float) 1, "time", 0.8f, 
				"looptype", iTween.LoopType.pingPong, "onupdate", (Action<object>) ((i)=>{
					float beat = (float)i;
					if(beat < 0.3f) beat = 0.3f; else if(beat > 1) beat = 1;
				    textMesh.renderer.material.color = new Color(beat, 1, beat, 1);
			})));
		}
	}
	
	public class BlueYellowBeatText
	{
		public BlueYellowBeatText(TextMesh textMesh)
		{
			PresetAnimation.ChangeFont(textMesh);
			// Colour ping-pongs between pale yellow (1,1,0.4) and white every 0.4 s.
			iTween.ValueTo(textMesh.gameObject, iTween.Hash("from", new Color(1, 1, 0.4f), "to", new Color(1, 1, 1), "time", 0.4f, 
				"looptype", iTween.LoopType.pingPong, "onupdate", (Action<object>) ((i)=>{
				    textMesh.renderer.material.color = (Color)i;
			})));
		}
	}
	
	public class HeartBeatText
	{
		public TextMesh heartBeatText_TM;
		public HeartBeatText(TextMesh heartBeatText_TM)
		{
			PresetAnimation.ChangeFont(heartBeatText_TM);
			// Alpha is |i| clamped to [0,1] as i runs 3 to -3, so the text stays opaque for most
			// of the cycle and fades out only near zero.
			iTween.ValueTo(heartBeatText_TM.gameObject, iTween.Hash("from", (float) 3, "to", (float) -3, "time", 2f,
				"looptype", "pingPong", "onupdate", (Action<object>) ((i)=>{
					float alpha = Mathf.Abs((float)i);
					alpha = alpha <= 0f ? 0f : alpha >= 1f ? 1f : alpha;
				    heartBeatText_TM.renderer.material.color = new Color(1, 1, 1, alpha);
			})));
		}
	}
	
	public class TextColorChange
	{
		public static void Start(TextContent textContentObject, Color colorFrom, Color colorTo)
		{
			// Stops every tween on the GameObject so repeated Start calls do not stack.
			iTween.Stop(textContentObject.gameObject);
			iTween.ValueTo(textContentObject.gameObject, iTween.Hash("from", colorFrom, "to", colorTo, "time", 0.8f, 
				"looptype", "pingPong", "onupdate", (Action<object>) ((color)=>{
					// Keeps the callback from touching a target destroyed while the tween is still
					// running.
					if(textContentObject != null)
				    	textContentObject.textmesh.renderer.material.color = (Color)color;
			})));
		}
		
		public static void Stop(TextContent textContentObject)
		{
			iTween.Stop(textContentObject.gameObject);
		}
		
		public static void Stop(TextContent textContentObject, Color color)
		{
			iTween.Stop(textContentObject.gameObject);
			// Stops first, so no tween can overwrite the final colour.
			textContentObject.textmesh.renderer.material.color = color;
		}
		
	}
	
	public class TextToggle
	{
		/// <summary>
		/// Read by the 2-second loop in _LoopAnimation, which swaps each sample's text and fades
		/// it.
		/// </summary>
		static public List<Sample> samples = new List<Sample>();
		
		public class Sample
		{
			public TextContent textContentObject;
			public string textA;
			public string textB;
			public Sample(TextContent textContentObject, string textA, string textB)
			{
				this.textContentObject = textContentObject;
				this.textA = textA;
				this.textB = textB;
			}
		}
		static public void Start(TextContent textContentObject, string textA, string textB)
		{
			// Overwrites the first entry for the same object, otherwise appends. Entries added
			// only through Start are therefore unique per object.
			bool replaced = false;
			for(int i = 0 ; i < samples.Count ; i++)
			{
				if(replaced == false && samples[i].textContentObject == textContentObject)
				{
					samples[i] = new TextToggle.Sample(textContentObject, textA, textB);
					replaced = true;
				}	
			}
			
			if(replaced == false)
			{
				samples.Add(new Sample(textContentObject, textA, textB));
			}
		}
		
		/// <summary>
		/// Removes the first matching entry and restores opaque white, plus textA when it is given.
		/// Returning right after Remove keeps the foreach from continuing over the changed list.
		/// Nothing happens when there is no match.
		/// </summary>
		static public void Stop(TextContent textContentObject, string textA = null)
		{
			foreach(Sample sample in samples)
			{
				if(sample.textContentObject == textContentObject)
				{
					if(textA != null)
						sample.textContentObject.Text = textA;
					
					sample.textContentObject.renderer.material.color = new Color(1, 1, 1, 1);
					samples.Remove(sample);
					return ;
				}
			}
		}
	}
	
	public class HeartBeat
	{
		static public void Start(tk2dSprite sprite)
		{
			// The sprite check guards against the sprite being destroyed while the tween runs.
			_Start(sprite.gameObject, (Action<float>)((float alpha)=>{
				if(sprite != null)
			    	sprite.color = new Color(1, 1, 1, alpha);
			}));
		}
		
		static public void Stop(tk2dSprite sprite)
		{
			iTween.Stop(sprite.gameObject);
			sprite.color = new Color(1, 1, 1, 1);
		}
		
		static public void Start(GameObject gameobject)
		{
			_Start(gameobject, (Action<float>)((float alpha)=>{
				if(gameobject != null)
			    	gameobject.renderer.material.color = new Color(1, 1, 1, alpha);
			}));
		}
		
		static public void Stop(GameObject gameobject)
		{
			_Stop(gameobject);
			gameobject.renderer.material.color = new Color(1, 1, 1, 1);
		}
		static public void _Stop(GameObject gameobject)
		{
			iTween.Stop(gameobject);
		}
		/// <summary>
		/// Uses the same 2 to 0.3 curve as the true-color fade. onChange sees only values inside
		/// [0,1], so the alpha rests at 1 and dips to 0.3.
		/// </summary>
		static void _Start(GameObject gameobject, Action<float> onChange)
		{
			iTween.Stop(gameobject);
			iTween.ValueTo(gameobject, iTween.Hash( "from", (float) 2, "to", 0.3f, "time", 0.6f, 
				"looptype", "pingPong", "onupdate", (Action<object>) ((i)=>{
					if((float)i >= 0 && (float)i <= 1)
						onChange((float)i);
			})));
		}
	}
	
	
	[System.Serializable]
	public class CardIconBackgroundPreset{
		public string name;
		public float speed;
		public Color overlayColor;
		public Texture2D mainTexture;
		public Texture2D maskTexture;
	}

	[System.Serializable]
	public class CardIconBackgroundStore{
		public Material material;
		public Material material_dim;
		public Material material_transparent;
		public Material material_overlay;
		public float speed;
	}
	
	public Material cardIconBackground_MaterialSample;
	
	public Material cardIconBackground_MaterialNone;
	
	public CardIconBackgroundPreset[] cardIconBackgroundPresets;
	public CardIconBackgroundStore[] cardIconBackgroundStores;
	
	public Material overlayShinningTemplate_M;
	static public Material overlayShinningPlatimun_M;
	
	public Material upgradeBonus_Material;
	
	void _CardIconBackground_Start(){
		// The stores array matches the presets array, but only indices 0 to 2 are built, so at
		// least three presets are needed.
		cardIconBackgroundStores = new CardIconBackgroundStore[cardIconBackgroundPresets.Length];
		
		_CardIconCreateMaterial(0);
		_CardIconCreateMaterial(1);
		_CardIconCreateMaterial(2);
		
		// Values below -1 are clamped, so the mask offset waits at -1, sweeps to 1, then jumps
		// back (loop, not pingPong). Only each store's main material scrolls. The dim, transparent
		// and overlay copies were cloned earlier and keep their own offsets.
		iTween.ValueTo(gameObject, iTween.Hash("from", (float) -3, "to", (float) 1, "looptype", iTween.LoopType.loop, "time", 5f,
			"onupdate", (Action<object>)((newVal)=>{
					foreach(CardIconBackgroundStore store in cardIconBackgroundStores){
						float val = ((float)newVal) < -1 ? -1 : (float)newVal;
					    Vector2 v2 = new Vector2(val, 0);
						store.material.SetTextureOffset("_MaskTex", v2);
					}
			})
		));
	}
	/// <summary>
	/// GOLD maps to store 1 and PLATINUM to store 2. Every other rarity gets the shared None
	/// material, so store 0 is never returned by these getters.
	/// </summary>
	static public Material GetCardIconBackgroundMaterialOverlay(Monster.RareType rare){
		switch(rare){
			case Monster.RareType.GOLD : return _instance.cardIconBackgroundStores[1].material_overlay;
			case Monster.RareType.PLATINUM : return _instance.cardIconBackgroundStores[2].material_overlay;
		}
		return _instance.cardIconBackground_MaterialNone;
	}
	
	static public Material GetCardIconBackgroundMaterial(Monster.RareType rare){
		switch(rare){
			case Monster.RareType.GOLD : return _instance.cardIconBackgroundStores[1].material;
			case Monster.RareType.PLATINUM : return _instance.cardIconBackgroundStores[2].material;
		}
		return _instance.cardIconBackground_MaterialNone;
	}
	
	static public Material GetCardIconBackgroundMaterialDim(Monster.RareType rare){
		switch(rare){
			case Monster.RareType.GOLD : return _instance.cardIconBackgroundStores[1].material_dim;
			case Monster.RareType.PLATINUM : return _instance.cardIconBackgroundStores[2].material_dim;
		}
		return _instance.cardIconBackground_MaterialNone;
	}
	
	static public Material GetCardIconBackgroundMaterialTransparent(Monster.RareType rare){
		switch(rare){
			case Monster.RareType.GOLD : return _instance.cardIconBackgroundStores[1].material_transparent;
			case Monster.RareType.PLATINUM : return _instance.cardIconBackgroundStores[2].material_transparent;
		}
		return _instance.cardIconBackground_MaterialNone;
	}
	
	/// <summary>
	/// Clones the sample material with the preset's textures, then derives a dim copy at alpha 0.15
	/// and a transparent copy tinted grey 0.282. It also adds an overlay cloned from the shining
	/// template and tinted with the preset colour.
	/// </summary>
	void _CardIconCreateMaterial(int index){
		CardIconBackgroundPreset preset = cardIconBackgroundPresets[index];
		Material material = new Material(cardIconBackground_MaterialSample);
		material.name = preset.name;
		material.SetTexture("_MainTex", preset.mainTexture);
		material.SetTexture("_MaskTex", preset.maskTexture);
		cardIconBackgroundStores[index] = new CardIconBackgroundStore();
		cardIconBackgroundStores[index].material = material;
		cardIconBackgroundStores[index].material_dim = new Material(material);
		cardIconBackgroundStores[index].material_dim.color = new Color(1, 1, 1, 0.15f);
		cardIconBackgroundStores[index].material_transparent = new Material(material);
		cardIconBackgroundStores[index].material_transparent.color = new Color(0.282f, 0.282f, 0.282f, 1);
		cardIconBackgroundStores[index].speed = preset.speed;
		cardIconBackgroundStores[index].material_overlay = new Material(overlayShinningTemplate_M);
		cardIconBackgroundStores[index].material_overlay.color = preset.overlayColor;
	}
}
