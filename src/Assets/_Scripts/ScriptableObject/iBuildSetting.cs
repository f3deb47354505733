/*
 * A second build-settings asset keyed by BuildLanguage instead of BuildOption.
 * iBuildImportedLanguage holds a BuildData per language and GetData selects one; top-level
 * AutoBuild entries can stamp a language and development mode onto the asset, and autoBuildList is
 * saved through autoBuildHash.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class iBuildImportedLanguage
{
	public BuildData EN;
	public BuildData ZH; 
	public BuildData CN;
	public BuildData KO;
	public BuildData DE;  
	public BuildData JA;   
	public BuildData TH;  
	public BuildData IN;  
	public BuildData S8;
	public BuildData CN_TC;
}

/// <summary>
/// Top-level AutoBuild, distinct from DradazoBuildSetting.AutoBuild; without [Serializable], Unity
/// stores only the hash form of lists of it.
/// </summary>
public class AutoBuild
{
	public AutoBuild( iBuildSetting.BuildLanguage lang , bool isDevelopment , bool autoBuild)
	{
		this.lang 			= lang;
		this.isDevelopment 	= isDevelopment;
		this.waitForBuild 	= autoBuild;
	}
	
	public iBuildSetting.BuildLanguage 	lang;
	public bool							isDevelopment;
	public bool							waitForUpdate 	= true;
	public bool							waitForBuild 	= true;
	
	/// <summary>
	/// Sets the language, PRODUCTION server, tutorial and restore on, debug console and development
	/// build from isDevelopment, and clears four integration flags; returns the same asset.
	/// </summary>
	public iBuildSetting GetSetting(iBuildSetting setting)
	{
		setting.buildLanguage 	= this.lang;
		setting.buildServer 	= iBuildSetting.BuildServer.PRODUCTION;
		setting.isTutorial		= true;
		setting.isRestore		= true;
		setting.isDebugConsole 	= this.isDevelopment;
		setting.isDevelopmentBuild	= this.isDevelopment;
		setting.isGCM			= false;
		setting.isMyCard		= false;
		setting.isMobage		= false;
		setting.isLine			= false;
		
		return setting;
	}
}

public class iBuildSetting : ScriptableObject
{
	public enum BuildLanguage
	{
		LANG_EN = 1,
		LANG_ZH = 2,
		LANG_CN = 3,
		LANG_KO = 4,
		LANG_DE = 5,
		LANG_JA = 6,
		LANG_TH = 7,
		LANG_IN = 8,
		LANG_S8 = 9,
	}

	public enum BuildServer
	{
		DEVELOPMENT = 1,
		PRODUCTION 	= 2,
	}
	
	public AutoBuild			autoBuild;
    [Space(20)]
	public Boot_Prefab_Library 	bootloader;
    [Space(20)]
	public TextAsset 		androidManifrestMain;
	public TextAsset 		plistTemplate;
	
	public int		applicationRevision;
	public double 	applicationVersion;
	public int		applicationVersionCode;
	public int		applicationHashVersion;
	public int		applicationTutorialVersion;
	public Texture2D 		applicationIcon;

	public iBuildImportedLanguage importedLanguage;
	
	public bool isDevelopmentBuild;
	public bool 		isDebugConsole;
	public bool 		isTutorial;
	public bool 		isRestore;

    [Space(20)]
	public bool 		isGCM;
	public bool 		isMyCard;
	public bool 		isNextPhase;
	public bool 		isMetaps;
	public bool 		isInmobi;
	public bool 		isMobage;
	public bool 		isStorm8;
	public bool 		isLine;
	public bool			isBgPatcher;
	public bool			isBtnHighLight;

    [Space(20)]
	public string 		keyPass;
	public string 		keyAliasPass;
    [Space(50)]
	public Font		THFont;
	public Font		AndroidFont;
	
	public List<AutoBuild> autoBuildList = new List<AutoBuild>();
	public string autoBuildHash = string.Empty;
	/// <summary>
	/// Same format as DradazoBuildSetting with the BuildLanguage number first; e.g. LANG_KO in
	/// development waiting on both gives "4|1|1|1".
	/// </summary>
	public void BuildHash()
	{
		string hash = string.Empty;
		List<string> collection = new List<string>();
		
		foreach(AutoBuild ab in autoBuildList)
		{
			collection.Add(
				(int)ab.lang+"|"+
				( (ab.isDevelopment)			? 	("1") : ("0") )+"|"+
					( (ab.waitForUpdate)		?	("1") : ("0") )+"|"+
					( (ab.waitForBuild)			? 	("1") : ("0") )
				);
		}
		
		if(collection.Count > 0 )
		{
			hash = string.Join(",", collection.ToArray());
		}
		else
		{
			hash = string.Empty;
		}
		
		autoBuildHash = hash;
	}
	
	/// <summary>
	/// Inverse of BuildHash; replaces the list, and throws on a non-numeric language or an entry
	/// with fewer than four fields.
	/// </summary>
	public void HashToList()
	{
		autoBuildList = new List<AutoBuild>();	//Reset
		
		if(autoBuildHash != string.Empty)
		{
			string[] collection = autoBuildHash.Split(',');
			
			for(int i = 0; i < collection.Length; i++)
			{
				string[] element = collection[i].Split('|');
				
				AutoBuild getAutoBuild = new AutoBuild( (iBuildSetting.BuildLanguage)int.Parse(element[0]) , 
					((element[1] == "1") ? (true) : (false)),
						((element[3] == "1") ? (true) : (false)));
				getAutoBuild.waitForUpdate = ((element[2] == "1") ? (true) : (false));
				autoBuildList.Add(getAutoBuild);
			}
		}
	}

    [Space(20)]
	public string translationUrl;
	public TextAsset translationFile;
	public string fileDescription = string.Empty;
	public BuildLanguage buildLanguage = BuildLanguage.LANG_EN;
	public BuildServer buildServer = BuildServer.DEVELOPMENT;
    [Space(50)]
	public string[] openUrlTitle;
	public string[] openUrlLink;
	
	public Texture2D[]		androidIcons;
	public Texture2D[]		iOSIcons;
	
	/// <summary>
	/// Each BuildLanguage member has a case, so the EN fallback serves only values outside the
	/// enum.
	/// </summary>
	public BuildData GetData()
	{
		switch(buildLanguage)
		{
		case BuildLanguage.LANG_EN:
			return importedLanguage.EN;
		case BuildLanguage.LANG_ZH:
			return importedLanguage.ZH;
		case BuildLanguage.LANG_CN:
			return importedLanguage.CN;
		case BuildLanguage.LANG_KO:
			return importedLanguage.KO;
		case BuildLanguage.LANG_DE:
			return importedLanguage.DE;
		case BuildLanguage.LANG_JA:
			return importedLanguage.JA;
		case BuildLanguage.LANG_TH:
			return importedLanguage.TH;
		case BuildLanguage.LANG_IN:
			return importedLanguage.IN;
		case BuildLanguage.LANG_S8:
			return importedLanguage.S8;
		}
		
		return importedLanguage.EN;
	}
}
