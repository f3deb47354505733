/*
 * Static helpers shared by the game's UI and media code: text trimming and label creation, lookups
 * of stage, floor and zone data in Game.database, countdown and clock values adjusted by the
 * user's time zone and the server time offset in Game.runtimeData, and image download and disk
 * caching. DownloadImageByWWW hands a texture to its callback, CacheAsPNG writes a texture to
 * disk, IsCachedImageValidAndExist checks a file's age against cacheExpiry, and GetCachedImage
 * reads a file back into a texture. None of these calls another, so callers decide the order. The
 * rest covers iTween wrappers that drive a 0 to 1 value, race sprite keys, sort labels, rich-text
 * colouring, email checking, UV setup and a tutorial mask that is tracked in MenuLayer.TutorMask.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using System.IO;


//share static functions
public static class Common
{
	/// <summary>
	/// Cuts the text to at most numOfCharacterToShow characters and always appends "...", even when
	/// nothing was cut.
	/// </summary>
	public static string FitTextToLength(string originText, int numOfCharacterToShow)
    {
        // Clamping the count stops Substring from throwing when the text is shorter than the
        // limit, so "abc" with a limit of 10 becomes "abc...".
        if (originText.Length < numOfCharacterToShow)
            numOfCharacterToShow = originText.Length;
        return originText.Substring(0, numOfCharacterToShow)  + "...";
    }
    
    //General method for adding texts to different layers.
    public static UnityEngine.TextMesh AddLabel(string text, int fontSize = 28, float lineSpacing = 1.0f, float lineLength = 400)
    {
        // Instantiates a new DialogTextMesh prefab at the origin on every call, so the caller owns
        // the returned object and must parent or destroy it.
        TextMesh TM = (GameObject.Instantiate(Boot_Prefab_Library.instance.DialogTextMesh, new Vector3(0, 0, 0), Quaternion.identity) as GameObject).GetComponent<TextMesh>() as TextMesh;
        TextContent TC = TM.GetComponent<TextContent>();
        TC.lineLength = lineLength;
        TM.lineSpacing = lineSpacing;
        TM.fontSize = fontSize;
        // Text is assigned after the line length, spacing and size are set, and Commit runs last,
        // so the layout uses these settings.
        TC.Text = text;
        TC.Commit();
        return TM;
    }
    
    public static string GetStageNameByStageId(int stageId, bool isFullName = false)
    {
        if (!Game.database.stages.ContainsKey(stageId)) return "Stage[" + stageId + "] not found!";
        // The short name is everything from two characters after the first dash, so "3 - Forest"
        // gives "Forest". If there is no dash, IndexOf returns -1 and only the first character is
        // dropped.
        return isFullName? Game.database.stages[stageId].name : Game.database.stages[stageId].name.Substring((Game.database.stages[stageId].name.IndexOf("-") + 2));
    }
    
    /// <summary>
    /// Works like GetStageNameByStageId, but on floors. A missing id returns an error string, not
    /// an exception.
    /// </summary>
    public static string GetFloorNameByFloorId(int floorId, bool isFullName = false)
    {
        if (!Game.database.floors.ContainsKey(floorId)) return "Floor[" + floorId + "] not found!"; ;
        return isFullName? Game.database.floors[floorId].name : Game.database.floors[floorId].name.Substring((Game.database.floors[floorId].name.IndexOf("-") + 2));
    }

    public static string GetZoneNameByZoneId(int zoneId)
    {
        if (!Game.database.zones.ContainsKey(zoneId)) return "Zones[" + zoneId + "] not found!"; ;
        return Game.database.zones[zoneId].name;
    }

    /// <summary>
    /// Returns -1 when the floor is unknown, so callers must check before using the value as an
    /// index.
    /// </summary>
    public static int GetFloorIndexByFloorId(int floorId)
    {
        if (!Game.database.floors.ContainsKey(floorId)) return -1;
        return Game.database.floors[floorId].floorInfoIndex;
    }

    /// <summary>
    /// An unknown floor gives an empty string here and in the description lookup below.
    /// </summary>
    public static string GetFloorInfoNameByFloorId(int floorId)
    {
        if (!Game.database.floors.ContainsKey(floorId)) return string.Empty;
        return Game.database.floors[floorId].floorInfoSplitA;
    }

    public static string GetFloorInfoDescriptionByFloorId(int floorId)
    {
        if (!Game.database.floors.ContainsKey(floorId)) return string.Empty;
        return Game.database.floors[floorId].floorInfoSplitB;
    }
    
    public static string GetTimeLeftMessageByTimestampUTC(int timestamp)
    {
        // A positive difference means the timestamp is still ahead of the Watchdog clock.
        int timeLeft = timestamp - Watchdog.GetTimeStamp();
        return GetTimeLeftMessage(timeLeft);
    }

    public static bool GetTimeLeftExpiredByTimestampUTC(int timestamp)
    {
        int timeLeft = timestamp - Watchdog.GetTimeStamp();
        // Counts as expired at zero left, so a timestamp equal to the current one is already
        // expired.
        return timeLeft <= 0f? true : false;
    }

    public static string GetTimeLeftMessage(int timeInSecond)
    {
        string message = string.Empty;
        //sec
        if (timeInSecond <= 0f)
            message = Locale.t("LABEL_TC_91");
        //min
        else if (timeInSecond < (60f * 60f))
            message = Locale.t("LABEL_TC_90", "@num", Mathf.FloorToInt(timeInSecond / 60f));
        //hr
        else if (timeInSecond < (24f * 60f * 60f))
            message = Locale.t("LABEL_TC_89", "@num", Mathf.FloorToInt(timeInSecond / 3600f));
        //day
        else
            message = Locale.t("LABEL_TC_83", "@num",  Mathf.FloorToInt(timeInSecond / 86400f));
        return message;
    }

    /// <summary>
    /// Compared against a file age measured in seconds in IsCachedImageValidAndExist, so the config
    /// value is read as seconds.
    /// </summary>
    public static float cacheExpiry { get { return Core.Config.imIconCacheExpiry; } }

    public static bool IsCachedImageExist(string filePath)
    {
        if (File.Exists(filePath))
            return true;

        return false;
    }

    public static bool IsCachedImageValidAndExist(string filePath)
    {
        if (File.Exists(filePath))
        {
            //date difference
            int time = (int)(DateTime.UtcNow.ToFileTimeUtc() / 10000000 - File.GetLastWriteTimeUtc(filePath).ToFileTimeUtc() / 10000000);
            // ToFileTimeUtc counts 100-nanosecond ticks, so dividing by ten million gives seconds.
            // A file written 3600 seconds ago passes when the expiry is at least 3600.
            if (time <= cacheExpiry)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Returns null when the file is missing, so callers can fall back to a download.
    /// </summary>
    public static Texture2D GetCachedImage(string filePath, Vector2 textureSize)
    {
        if (File.Exists(filePath))
        {
            Texture2D Tex2D;
            var imageBytes = File.ReadAllBytes(filePath);
            Tex2D = new Texture2D((int)textureSize.x, (int)textureSize.y, TextureFormat.RGB24, false);
            // Unity's LoadImage replaces the texture's size with that of the decoded image, so
            // textureSize only sets the starting size.
            Tex2D.LoadImage(imageBytes);
            return Tex2D;
        }

        return null;
    }

    /// <summary>
    /// This is a coroutine, so it does nothing unless it is run with StartCoroutine. The callback
    /// fires only on success, and an empty url finishes without calling it.
    /// </summary>
    public static IEnumerator DownloadImageByWWW(string url, Vector2 textureSize, string cachePath, string fileName, System.Action<Texture2D> onComplete = null)
    {
        if (!string.IsNullOrEmpty(url))
        {
            Debug.Log("URL FOUND!!!! URL is " + url);
            WWW www = new WWW(url);
            // Suspends the coroutine until the WWW request has finished.
            yield return www;
            if (www.error == null)
            {
                // The downloaded texture is encoded to PNG and loaded into a new RGB24 texture, so
                // the callback receives a separate texture object.
                var bytes = www.texture.EncodeToPNG();
                var texture = new Texture2D((int)textureSize.x, (int)textureSize.y, TextureFormat.RGB24, false);
                texture.LoadImage(bytes);
                if (onComplete != null)
                    onComplete.Invoke(texture);
            }
            else
            {
                // On failure only an error is logged, and onComplete is never invoked.
                Debug.LogError("Failed to download file!");
            }
            
            www.Dispose();
            www = null;
        }
    }

    /// <summary>
    /// The path is built by plain concatenation, so cachePath must end with a separator: "cache/"
    /// plus "icon" gives "cache/icon.png".
    /// </summary>
    public static void CacheAsPNG(Texture2D texture, string cachePath, string fileName)
    {
        var bytes = texture.EncodeToPNG();
        // CreateDirectory also creates any missing parent folders, so WriteAllBytes has a folder
        // to write into.
        if (!Directory.Exists(cachePath)) Directory.CreateDirectory(cachePath);
        File.WriteAllBytes(cachePath + fileName + ".png", bytes);
    }

    public static void CacheGifAndLoadToPngToCache(string cachePath, string fileName)
    {
    }

    public static tk2dSpriteCollectionData SetSpriteCollectionData(tk2dSpriteCollectionData cData, Texture2D texture, Transform parentTransform = null)
    {
        if (cData == null) // so that we don't apply procedural settings to a prefabbed cData
        {
            // Builds a sprite collection from the whole texture with its origin at (0, 0), sized
            // for the main camera's orthographic size.
            cData = tk2dRuntime.SpriteCollectionGenerator.CreateFromTexture(texture,
                    tk2dSpriteCollectionSize.ForResolution(Camera.mainCamera.orthographicSize, texture.width, texture.height),
                    new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));

            if (parentTransform != null)
                cData.transform.parent = parentTransform;

            return cData;
        }
        // When a collection is passed in, it is left unchanged and null is returned, so callers
        // must keep their own reference.
        return null;
    }
    
	/// <summary>
	/// Tweens a value from 0 to 1 linearly over duration. iTween passes the value boxed as an
	/// object, so it is cast back to float for onUpdate.
	/// </summary>
	public static void iTweenChange(GameObject go, float duration, System.Action<float> onUpdate)
	{
		iTween.ValueTo(go, iTween.Hash("from", 0.0f, "to", 1f, "time", duration

            , "easetype", iTween.EaseType.linear

            , "onupdate", (System.Action<object>)((newVal) => { onUpdate ((float)newVal);}))
        );
	}

    /// <summary>
    /// The raw device clock, with no server offset or user time zone applied, unlike Now.
    /// </summary>
    public static DateTime LocalNow
    {
        get
        {
            return DateTime.Now;
        }
    }
    
    /// <summary>
    /// Server-adjusted time shifted into the user's time zone. For example, timeZone 8 and
    /// serverTimeOffset -30 give UTC plus 8 hours minus 30 seconds. Without runtime data it falls
    /// back to plain UTC.
    /// </summary>
    public static DateTime Now
    {
        get 
        {
            DateTime now = DateTime.UtcNow;
            if (Game.runtimeData != null)
            {
                now = now.AddHours(Game.runtimeData.user.timeZone);
                if (Game.runtimeData.serverTimeOffset != 0)
                {
                    now = now.AddSeconds(Game.runtimeData.serverTimeOffset);
                }
            }
            return now;
        }
    }

    /// <summary>
    /// Applies only the server offset, so it stays in UTC.
    /// </summary>
    public static DateTime UtcNow
    {
        get
        {
            DateTime now = DateTime.UtcNow;
            if (Game.runtimeData != null)
            {
                if (Game.runtimeData.serverTimeOffset != 0)
                {
                    now = now.AddSeconds(Game.runtimeData.serverTimeOffset);
                }
            }
            return now;
        }
    }

	/// <summary>
	/// Unlike Now and UtcNow, this reads Game.runtimeData without a null check, so runtime data
	/// must already be loaded.
	/// </summary>
	public static int getTimeStamp()
	{
        return Watchdog.GetTimeStamp()  + Game.runtimeData.serverTimeOffset;
	}

    public static DateTime getDateTime(int unixTimeStamp)
    {
		return Watchdog.GetDateTime(unixTimeStamp);
    }
    /// <summary>
    /// Uses the device's time zone from Native.SystemInformation, not the user's timeZone that Now
    /// uses.
    /// </summary>
    public static DateTime getLocalDateTime(int unixTimeStamp)
    {
        return Watchdog.GetDateTime(unixTimeStamp).AddHours(Native.SystemInformation.TimeZone);
    }
	
	/// <summary>
	/// Positive when time1 is later than time2.
	/// </summary>
	public static TimeSpan timeDifference (DateTime time1, DateTime time2)
	{
		return time1 - time2;
	}
	
	/// <summary>
	/// Both bounds are exclusive, so a checkTime equal to startTime or endTime counts as outside.
	/// </summary>
	public static bool timeWithinPeriod(DateTime startTime, DateTime endTime, DateTime checkTime = new DateTime())
	{
        // A default DateTime stands for "no time given" and is replaced by the local device clock,
        // not by the server-adjusted Now.
        if (checkTime == new DateTime())
        {
            checkTime = DateTime.Now;
        }
		
		return (checkTime > startTime && checkTime < endTime ? true : false);
	}
	
	/// <summary>
	/// Strictly after: equal times return false. An omitted checkTime is handled the same way as in
	/// timeWithinPeriod.
	/// </summary>
	public static bool timeAfterDateTime(DateTime startTime, DateTime checkTime = new DateTime()){
		
        if (checkTime == new DateTime())
        {
            checkTime = DateTime.Now;
        }
		
		return (checkTime > startTime ? true : false);
	}

	
	//Here for class referencing.
	public static string Race2SmallSprite (Monster.RacialType race)
	{
		return Race2Sprite (race, true);
	}
	
	/// <summary>
	/// Maps each race to an asset key. Some keys differ from the enum names: MONSTER becomes
	/// "RACE_ANIMAL" and EVOLVE becomes "RACE_EVO".
	/// </summary>
	public static string Race2Sprite (Monster.RacialType race, bool isSmallIcon = false)
	{
		string assetKey = string.Empty;
		
	    switch (race)
	    {
	        case Monster.RacialType.GOD:
	           assetKey = "RACE_GOD";
	        break;
	
	        case Monster.RacialType.DEVIL:
	            assetKey = "RACE_DEVIL";
	        break;
	
	        case Monster.RacialType.HUMAN:
	            assetKey = "RACE_HUMAN";
	        break;
	
	        case Monster.RacialType.MONSTER:
	            assetKey = "RACE_ANIMAL";
	        break;
	
	        case Monster.RacialType.DRAGON:
	            assetKey = "RACE_DRAGON";
	        break;
	
	        case Monster.RacialType.FAIRY:
	             assetKey = "RACE_FAIRY";
	        break;
		
	        case Monster.RacialType.UPGRADE:
	             assetKey = "RACE_UPGRADE";
	        break;
		
	        case Monster.RacialType.EVOLVE:
	             assetKey = "RACE_EVO";
	        break;
		
	        case Monster.RacialType.BONUS:
	             assetKey = "RACE_BONUS";
	        break;
		
	        // Any race not listed, including values added to the enum later, falls back to
	        // "RACE_NONE".
	        default:
	            assetKey = "RACE_NONE";
	        break;
		}
		
		// DRAGON with isSmallIcon gives "RACE_DRAGON_SMALL".
		return assetKey +  (isSmallIcon ? "_SMALL" : string.Empty);
	}

    //Number aggregation.
    public static string number(int num)
    {
        // Adds group separators from the current culture, so 1234567 gives "1,234,567" and 0 still
        // gives "0".
        return string.Format("{0:#,###0}", num);
    }

    //List Compare
    public static bool ListCompare<T>(List<T> list1, List<T> list2)
    {
        // Compares as sets, ignoring order and duplicates, so [1, 1, 2] and [2, 1] are equal. A
        // null list makes Except throw.
        var except = list1.Except(list2);
        var except2 = list2.Except(list1);
        var union = except.Union(except2);
        return !union.Any();
    }

    //Change Color
    public static string ColorToHex(Color32 color)
    {
        // Each channel becomes two hex digits in RGBA order, so (255, 0, 128, 255) gives
        // "#ff0080ff" after lowercasing.
        string hex = "#" + color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2") + color.a.ToString("X2");
        return hex.ToLower();
    }

    public static string ColorText(string text, int r, int g, int b, int a = 255)
    {
        // Integer channels are scaled into Unity's 0 to 1 range, so 255 becomes 1.0.
        return ColorText(text, new Color((float)r / 255, (float)g / 255, (float)b / 255, 1));
           
    }
    /// <summary>
    /// Wraps the text in a rich-text color tag. The Color is converted implicitly to Color32 for
    /// ColorToHex.
    /// </summary>
    public static string ColorText(string text, Color color)
    {
        return "<color=" + ColorToHex(color) + ">" + text + "</color>";
    }

    public static float GetAccurateBoundHeight(TextMesh tm)
    {
        // Removes the extra line space from the renderer height. With fontSize 28, characterSize 1
        // and lineSpacing 1, it subtracts 2.8 × 0.5 = 1.4.
        return tm.renderer.bounds.size.y - ((tm.fontSize * tm.characterSize) / 10 * (tm.lineSpacing - 0.5f));
    }

    public static string GetSortingTypeName(SortType sortType)
    {
        switch (sortType)
        {
            case SortType.NEW_GET:
                return Locale.t("LABEL_61");

            case SortType.ATTRIBUTE:
                return Locale.t("LABEL_60");

            case SortType.FAVOUR:
                return Locale.t("LABEL_103");

            case SortType.HP:
                return Locale.t("LABEL_14");

            case SortType.ATTACK:
                return Locale.t("LABEL_13");

            case SortType.RECOVER:
                return Locale.t("LABEL_12");

            case SortType.CANEVOLVE:
                return Locale.t("LABEL_125");

            case SortType.CANUPGRADE:
                return Locale.t("LABEL_124");

            case SortType.LAST_ONLINE:
                return Locale.t("LABEL_62");

            case SortType.SELL_COIN:
                return Locale.t("LABEL_145");

            case SortType.MERGE_EXP:
                return Locale.t("LABEL_144");

            case SortType.USED_TIME:
                return Locale.t("MENU_95");

            case SortType.RACE:
                return Locale.t("MENU_64");

            case SortType.RECOMMAND_MERGE:
                return Locale.t("MENU_116");

            case SortType.RARITY:
                return Locale.t("LABEL_TC_25");

            // Sort types without a case show the literal "Undefine" instead of a localized label.
            default:
                return "Undefine";
        }
    }

    /// <summary>
    /// Linear search that returns the first matching position, or -1 when there is no match or the
    /// array is empty.
    /// </summary>
    public static int GetIndexOf(int[] array, int searchVal)
    {
        if (array.Length <= 0) return -1;

        for (int i = 0; i < array.Length; i++)
        {
            if (array[i] == searchVal)
                return i;
        }

        return -1;
    }

    /// <summary>
    /// Counts only positive entries before the match. In [5, 0, 7, 9], searching 9 gives 2 because
    /// the 0 is skipped, and searching 0 gives 1.
    /// </summary>
    public static int GetRelativeIndexOf(int[] array, int searchVal)
    {
        if (array.Length <= 0) return -1;

        int relIndex = 0;
        for (int i = 0; i < array.Length; i++)
        {
            if (array[i] == searchVal)
                return relIndex;
            if (array[i] > 0)
                relIndex++;
        }

        return -1;
    }

    /* Related to Login Special ********/
    public static string ReplaceMessage (string message)
    {
        // Placeholder-to-value table. Each key is replaced everywhere it occurs in the message.
        Dictionary<string, string> F = new Dictionary<string, string>();

        // The date and time come from the device clock, while the zone suffix comes from the
        // user's timeZone. timeZone 8 gives "+0800".
        F.Add("@timestamp", LocalNow.ToShortDateString() + " " + LocalNow.ToShortTimeString() + " " + ((Game.runtimeData.user.timeZone < 0? "-" : "+") + string.Format("{0:00}00", Game.runtimeData.user.timeZone)));
        
        foreach (KeyValuePair<string, string> item in F)
        {
            message = message.Replace(item.Key, item.Value);
        }

        return message;
    }

    /* Related to Email. ****************/
    
    //Here the method is tedious for future update in some special characters feature.
    public static bool ValidateEmailAddress(string email)
    {
        
        string strRegex = @"^(?!\.)(""([^""\r\\]|\\[""\r\\])*""|"
            + @"([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\.)\.)*)(?<!\.)"
            + @"@[a-z0-9][\w\.-]*[a-z0-9]\.[a-z][a-z\.]*[a-z]$";

        // IgnoreCase lets the lowercase ranges also accept uppercase letters.
        var Regexer = new System.Text.RegularExpressions.Regex(strRegex, System.Text.RegularExpressions.RegexOptions.IgnoreCase);

        return Regexer.IsMatch(email);
    }
    /// <summary>
    /// Same as the overload below with no delay.
    /// </summary>
    public static void iTweenTo(GameObject gameObject, float duration, System.Action<float> onUpdate,
            Action onComplete = null, iTween.EaseType easeType = iTween.EaseType.linear)
    {
        iTweenTo(gameObject, 0, duration, onUpdate, onComplete, easeType);
    }

    public static void iTweenTo(GameObject gameObject, float delay, float duration, System.Action<float> onUpdate,
            Action onComplete = null, iTween.EaseType easeType = iTween.EaseType.linear)
    {
        // Drives a value from 0 to 1 after the delay. onComplete is null-checked inside the
        // callback, so omitting it is allowed.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", 1f, "delay", delay, "time", duration

        , "easetype", easeType

        , "onupdate", (System.Action<object>)((newVal) => { onUpdate((float)newVal); })

        , "oncomplete", (System.Action<object>)((newVal) => { if (onComplete != null) onComplete(); }))
        );
    }

    /// <summary>
    /// Only one mask exists at a time: the previous mask is destroyed and the new one is stored in
    /// MenuLayer.TutorMask.
    /// </summary>
    public static Transform CreateGameMenuMask(Rect rect, bool isTransparent = false, float setAlpha = 0.8f)
    {
        if (MenuLayer.TutorMask != null)
            GameObject.Destroy(MenuLayer.TutorMask);

        // The full area spans 640 by -960 with a hole cut at rect. The rect's y values are negated
        // to match that negative y extent.
        Transform maskTrans = CreateMesh.CreateMask(new Float4(0, 0, 640, -960), new Float4(rect.x, -rect.y, rect.x + rect.width, -rect.y - rect.height), 40, setAlpha).transform;
        // Unity requires the colors array to match the mesh's vertex count, so this relies on
        // CreateMesh.tmpMesh being the mask just built, with twelve vertices.
        if (isTransparent)
            CreateMesh.tmpMesh.colors = new Color[]{ new Color(0, 0, 0, 0), 
                                                    new Color(0, 0, 0, 0), 
                                                    new Color(0, 0, 0, 0),
                                                    new Color(0, 0, 0, 0), 
                                                    new Color(0, 0, 0, 0), 
                                                    new Color(0, 0, 0, 0), 
                                                    new Color(0, 0, 0, 0), 
                                                    new Color(0, 0, 0, 0), 
                                                    new Color(0, 0, 0, 0), 
                                                    new Color(0, 0, 0, 0), 
                                                    new Color(0, 0, 0, 0), 
                                                    new Color(0, 0, 0, 0), 
            };

        // Placed 200 units further along z than the dialog layer.
        maskTrans.position = MenuLayer.dialogLayer_T.position + new Vector3(0, 0, 200);
        // The collider and Button let the mask receive clicks, and DestroyMeshOnDisable is
        // attached to its GameObject.
        maskTrans.gameObject.AddComponent<MeshCollider>();
        maskTrans.gameObject.AddComponent<Button>();
        maskTrans.gameObject.AddComponent<DestroyMeshOnDisable>();

        MenuLayer.TutorMask = maskTrans.gameObject;
        return maskTrans;
    }
    
    /// <summary>
    /// Converts a pixel rectangle into normalized UVs. On a 256×256 texture, x = 64, y = 0 and
    /// 64×64 give (0.25, 0) to (0.5, 0.25).
    /// </summary>
    public  static void UVmapping (GameObject go, float x, float y, float width, float height)
    {
        //put the mesh filter into a variable
        MeshFilter mf = go.GetComponent("MeshFilter") as MeshFilter;
        // Without a main texture there are no pixel dimensions to divide by, so the mesh is left
        // untouched.
        if (go.renderer.sharedMaterial.mainTexture == null)
            return;

        // get the textures width and height
        float texWidth = go.renderer.sharedMaterial.mainTexture.width;
        float texHeight = go.renderer.sharedMaterial.mainTexture.height;
        //calculate the starting vector for our rect
        Vector2 topLeft = new Vector2(x / texWidth, y / texHeight);
        //calculate the ending vector for our rect
        Vector2 bottomRight = new Vector2((x + width) / texWidth, (y + height) / texHeight);
        //set up our new uv's with the correct rect
        try
        {
            // The four UVs are written in the order top-left, top-right, bottom-left,
            // bottom-right. Reading mf.mesh gives this object its own mesh instance, so the shared
            // mesh is not changed.
            mf.mesh.uv = new Vector2[]{topLeft,
                                        new Vector2(bottomRight.x, topLeft.y),
                                        new Vector2(topLeft.x, bottomRight.y),
                                        bottomRight};
            
        } catch (System.Exception e)
        {
            // A failure is only logged, so the mesh keeps its previous UVs.
            Watchdog.LogError("*** UVmapping Exception ***\n" + e.ToString() + "\n" + e.StackTrace);
        }
    }
}
