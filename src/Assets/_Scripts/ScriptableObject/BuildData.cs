/*
 * Describes per-language build data and a ScriptableObject of build options. BuildData components
 * carry per-language names, paths and a font, DradazoBuildImportedLanguage holds one per slot, and
 * DradazoBuildSetting.GetData picks the slot for the current buildOption. UpdateBuildSetting
 * presets feature flags for an option, and each nested AutoBuild entry can copy its option and
 * development mode onto a setting asset. The entry list is persisted through autoBuildHash, which
 * BuildHash and HashToList convert to and from.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Serializable holder with one BuildData slot per language or distribution; GetData chooses among
/// them.
/// </summary>
[System.Serializable]
public class DradazoBuildImportedLanguage
{
	public BuildData EN;
	public BuildData ZH; 
	public BuildData CN;
	public BuildData KO;
	public BuildData TH;  
	public BuildData S8;
	public BuildData CN_TC;
	public BuildData ZH_EXTERNAL;
} 

/// <summary>
/// Plain per-language data read through GetData; it has no behavior of its own.
/// </summary>
public class BuildData : MonoBehaviour
{
	public string 	simpleLocale;
	public string	languageSymbol;
	public string	unitypackagePath;
	public string	builtFileName;
	public string	applicationNameSpace;
	public string	applicationName;
	public Font	font; 
	
	//Below are for TC
	public string TC_Mobile_Manager_Name;
	public string TC_Mobile_QQ_HALL_Name;
	public string TC_Mobile_Downloader_Name;
	public string TC_Mobile_Promotion_Name;
	public string TC_Mobile_Other_Channel_Name;
	public string TC_Mobile_WeChat_Name;
	public string TC_Mobile_Official_Channel;
	public string TC_Mobile_QQ_Game_Touch;
	public string TC_Mobile_QQ_QRCode;
}

public class DradazoBuildSetting : ScriptableObject
{
	public enum BuildMode 
	{
		DEVELOPMENT_BUILD 	= 0,
		PRODUCTION_BUILD 	= 1,
	}
	
	public enum BuildServer
	{
		DEVELOPMENT_SERVER	= 0,
		PRODUCTION_SERVER	= 1,
	}

	public int editorTutorialVersion = 2;
	public int applicationTutorialVersion = 2;
	
	public enum TutorialVersion
	{
		TUT_VER_1	= 1,
		TUT_VER_2	= 2,
	}

	public enum BuildOption
	{
		ZH_OFFICIAL 		= 0,
		EN_OFFICIAL			= 1,
		KO_OFFICIAL 		= 2,
		ZH_EXTERNAL 		= 3,
		TH_SNSPLUS			= 4,
		EN_EXTERNAL	 		= 5,
		CN_OFFICIAL			= 6,
		CN_TENCENT			= 7,
	}

	public enum TCBuildServer
	{
		S1_S2_Server = 0,
		P1_P2_Server = 1,
		P3_P4_Server = 2,
		R1_R2_Server = 3,
	}

	public enum TCPlatform
	{
		TC_PLATFORM_NULL = 0,
		TC_PLATFORM_QQ_MOBILE_MANAGER = 1,
		TC_PLATFORM_QQ_MOBILE_DOWNLOADER = 2,
		TC_PLATFORM_QQ_HALL = 3,
		TC_PLATFORM_PROMOTION = 4,
		TC_PLATFORM_OTHER_CHANNEL = 5,
		TC_PLATFORM_WECHAT = 6,
		TC_PLATFORM_QQ_OFFICIAL_CHANNEL = 7,
		TC_PLATFORM_QQ_TOUCH = 8,
		TC_PLATFORM_QRCODE = 9,
	}

	public bool isGCM;
	public bool isMyCard;
	public bool isLine;
	public bool isInmobi;
	public bool isMetaps;
	public bool isStorm8;
	
	public bool NoBtnHighLight;
	public bool isBgPatcher;
	public bool enableDebugConsole;
	public bool NameSpaceDevMode;
	public bool isGoogleAnalyticsServices;
	public bool isPlayerDebug;
	
	//Tencent Connect Special
	public bool isTencentSpecialBtn;
	
	public string	fileDescription	= string.Empty;
	public BuildOption	buildOption;
	public BuildMode	buildMode;
	public TCBuildServer buildServer;
	public TCPlatform tcPlatform;
	
	public string	keyPass;
	public string	keyAliasPass;
	
	public string strAppName;
	public string strNameSpace;
	
	public double	dBundleVersion;
	public int iGoogleBundleVersion;
	public int iHashVersion;
	public int	iAppRevision;
	public int	iAppVersionCode;
	public int	iWidgetMinVer;
	
	public string	sDisplayBundleVersion;
	
	//Assets 層
	public Font				THFont;
	public Font				AndroidFont;
	public Texture2D 		applicationIcon;
	public Texture2D[]		androidIcons;
	public Texture2D[]		iOSIcons;
	
	public DradazoBuildImportedLanguage importedlanguage;
	
    [Space(20)]
	public Boot_Prefab_Library 	bootloader;
    [Space(20)]
	public TextAsset 		androidManifrestMain;
	public TextAsset 		plistTemplate;
	
	
	/// <summary>
	/// AutoBuild here is the nested DradazoBuildSetting.AutoBuild, which shadows the top-level
	/// class of that name. It has no [Serializable] attribute, so Unity does not store this list
	/// with the asset; autoBuildHash is the stored form.
	/// </summary>
	public List<AutoBuild> autoBuildList = new List<AutoBuild>();
	public string autoBuildHash = string.Empty;
	/// <summary>
	/// Writes each entry as option|dev|waitForUpdate|waitForBuild with flags as 1 or 0, joined by
	/// commas; e.g. CN_OFFICIAL in development, waiting for update but not build, gives "6|1|1|0".
	/// An empty list yields an empty string.
	/// </summary>
	public void BuildHash()
	{
		string hash = string.Empty;
		List<string> collection = new List<string>();
		
		foreach(AutoBuild ab in autoBuildList)
		{
			collection.Add(
				(int)ab.buildOption+"|"+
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
	/// Replaces autoBuildList from autoBuildHash; an empty hash leaves it empty. Field 3 goes to
	/// the constructor as waitForBuild and field 2 is then assigned to waitForUpdate, matching
	/// BuildHash's order. A non-numeric option makes int.Parse throw, an entry with fewer than four
	/// fields throws IndexOutOfRangeException, and an out-of-range number is cast to BuildOption
	/// without error.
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
				
				AutoBuild getAutoBuild = new AutoBuild( (DradazoBuildSetting.BuildOption)int.Parse(element[0]) , 
					((element[1] == "1") ? (true) : (false)),
						((element[3] == "1") ? (true) : (false)));
				getAutoBuild.waitForUpdate = ((element[2] == "1") ? (true) : (false));
				autoBuildList.Add(getAutoBuild);
			}
		}
	}

	/// <summary>
	/// EN_EXTERNAL reads the S8 slot. Every BuildOption member has a case, so the ZH fallback is
	/// reached only by values outside the enum.
	/// </summary>
	public BuildData GetData()
	{
		switch(buildOption)
		{
		case BuildOption.ZH_OFFICIAL:
			return importedlanguage.ZH;
		case BuildOption.CN_OFFICIAL:
			return importedlanguage.CN;
		case BuildOption.EN_EXTERNAL:
			return importedlanguage.S8;
		case BuildOption.EN_OFFICIAL:
			return importedlanguage.EN;
		case BuildOption.KO_OFFICIAL:
			return importedlanguage.KO;
		case BuildOption.TH_SNSPLUS:
			return importedlanguage.TH;
		case BuildOption.CN_TENCENT:
			return importedlanguage.CN_TC;

		case BuildOption.ZH_EXTERNAL:
				return importedlanguage.ZH_EXTERNAL;
		}
		
		return importedlanguage.ZH;
	}

	bool _isDevBuild;
	/// <summary>
	/// Recomputed from buildMode on every read; _isDevBuild only holds the last answer.
	/// </summary>
	public bool isDevBuild
	{
		get
		{
			if(buildMode == BuildMode.DEVELOPMENT_BUILD)
			{
				_isDevBuild = true;
			}
			else
			{
				_isDevBuild = false;
			}
			return _isDevBuild;
		}
	}

	/// <summary>
	/// Queue entry for an automatic build; the constructor's autoBuild argument sets waitForBuild,
	/// while waitForUpdate starts true.
	/// </summary>
	public class AutoBuild
	{
		public AutoBuild( BuildOption buildOption , bool isDevelopment , bool autoBuild)
		{
			this.buildOption 	= buildOption;
			this.isDevelopment 	= isDevelopment;
			this.waitForBuild 	= autoBuild;
		}
		
		public BuildOption 	buildOption;
		public bool			isDevelopment;
		public bool			waitForUpdate 	= true;
		public bool			waitForBuild 	= true;
		
		/// <summary>
		/// Writes this entry onto the given asset and returns that same instance: option,
		/// S1_S2_Server, debug console and build mode from isDevelopment, and three feature flags
		/// cleared. All other fields keep their values.
		/// </summary>
		public DradazoBuildSetting GetSetting(DradazoBuildSetting setting)
		{
			setting.buildOption = this.buildOption;
			setting.buildServer = TCBuildServer.S1_S2_Server;
			setting.enableDebugConsole = this.isDevelopment;
			setting.buildMode = (this.isDevelopment) ? (BuildMode.DEVELOPMENT_BUILD) : (BuildMode.PRODUCTION_BUILD);
			setting.isGCM = false;
			setting.isMyCard = false;
			setting.isLine = false;
			
			return setting;
		}
	}

	public AutoBuild autoBuild;
	
	
	public DradazoBuildSetting GetSetting(DradazoBuildSetting buildSetting)
	{
		return null;
	}
	
	/// <summary>
	/// Presets ten flags for the asset's buildOption. Every case clears isBgPatcher, isGCM,
	/// isGoogleAnalyticsServices and isPlayerDebug, and the options differ only in the other six:
	/// ZH_OFFICIAL turns two on, while EN_OFFICIAL, CN_OFFICIAL and TH_SNSPLUS leave all six off.
	/// Debug and namespace flags are not touched, and a value outside the enum changes nothing.
	/// </summary>
	public static void UpdateBuildSetting(DradazoBuildSetting getSetting )
	{
		switch(getSetting.buildOption)
		{
		case BuildOption.ZH_OFFICIAL:
			getSetting.isBgPatcher 		= false;
			getSetting.isGCM 			= false;
			getSetting.isInmobi 		= false;
			getSetting.isLine 			= true;
			getSetting.isMetaps 		= true;
			getSetting.isMyCard 		= false;
			getSetting.isStorm8 		= false;
			getSetting.NoBtnHighLight 	= false;
			getSetting.isGoogleAnalyticsServices = false;
			getSetting.isPlayerDebug	= false;
		break;
		case BuildOption.EN_OFFICIAL:
			getSetting.isBgPatcher 		= false;
			getSetting.isGCM 			= false;
			getSetting.isInmobi 		= false;
			getSetting.isLine 			= false;
			getSetting.isMetaps 		= false;
			getSetting.isMyCard 		= false;
			getSetting.isStorm8 		= false;
			getSetting.NoBtnHighLight 	= false;
			getSetting.isGoogleAnalyticsServices = false;
			getSetting.isPlayerDebug	= false;
		break;
		case BuildOption.CN_OFFICIAL:
			getSetting.isBgPatcher 		= false;
			getSetting.isGCM 			= false;
			getSetting.isInmobi 		= false;
			getSetting.isLine 			= false;
			getSetting.isMetaps 		= false;
			getSetting.isMyCard 		= false;
			getSetting.isStorm8 		= false;
			getSetting.NoBtnHighLight 	= false;
			getSetting.isGoogleAnalyticsServices = false;
			getSetting.isPlayerDebug	= false;
		break;		
		case BuildOption.KO_OFFICIAL:
			getSetting.isBgPatcher 		= false;
			getSetting.isGCM 			= false;
			getSetting.isInmobi 		= true;
			getSetting.isLine 			= false;
			getSetting.isMetaps 		= true;
			getSetting.isMyCard 		= false;
			getSetting.isStorm8 		= false;
			getSetting.NoBtnHighLight 	= false;
			getSetting.isGoogleAnalyticsServices = false;
			getSetting.isPlayerDebug	= false;
		break;
		case BuildOption.TH_SNSPLUS:
			getSetting.isBgPatcher 		= false;
			getSetting.isGCM 			= false;
			getSetting.isInmobi 		= false;
			getSetting.isLine 			= false;
			getSetting.isMetaps 		= false;
			getSetting.isMyCard 		= false;
			getSetting.isStorm8 		= false;
			getSetting.NoBtnHighLight 	= false;
			getSetting.isGoogleAnalyticsServices = false;
			getSetting.isPlayerDebug	= false;
		break;
		case BuildOption.ZH_EXTERNAL:
			getSetting.isBgPatcher 		= false;
			getSetting.isGCM 			= false;
			getSetting.isInmobi 		= false;
			getSetting.isLine 			= false;
			getSetting.isMetaps 		= false;
			getSetting.isMyCard 		= true;
			getSetting.isStorm8 		= false;
			getSetting.NoBtnHighLight 	= false;
			getSetting.isGoogleAnalyticsServices = false;
			getSetting.isPlayerDebug	= false;
		break;
		case BuildOption.EN_EXTERNAL:
			getSetting.isBgPatcher 		= false;
			getSetting.isGCM 			= false;
			getSetting.isInmobi 		= false;
			getSetting.isLine 			= false;
			getSetting.isMetaps 		= false;
			getSetting.isMyCard 		= false;
			getSetting.isStorm8 		= true;
			getSetting.NoBtnHighLight 	= true;
			getSetting.isGoogleAnalyticsServices = false;
			getSetting.isPlayerDebug	= false;
		break;
		case BuildOption.CN_TENCENT:
			getSetting.isBgPatcher 		= false;
			getSetting.isGCM 			= false;
			getSetting.isInmobi 		= false;
			getSetting.isLine 			= false;
			getSetting.isMetaps 		= false;
			getSetting.isMyCard 		= false;
			getSetting.isStorm8 		= false;
			getSetting.NoBtnHighLight 	= true;
			getSetting.isGoogleAnalyticsServices = false;
			getSetting.isPlayerDebug	= false;
		break;
		}
	}
}
