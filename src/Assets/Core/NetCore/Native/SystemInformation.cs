/*
 * Reports facts about the Android device, OS, locale, display and network, drawn from Unity's
 * SystemInfo, JNI calls and a NativePlugins wrapper. Most getters read their source once and keep
 * the answer in a static field, so later reads return the same value for the life of the process.
 * A few members return fixed constants instead of querying anything. SummaryJSON and Summary
 * gather many of these values into one string each, one as JSON and one pipe-delimited.
 * RunningCheatProcess matches hashed names of running processes against a blacklist held in game
 * runtime data.
 */
using JsonFx.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Native
{
    public class SystemInformation
    {
        /// <summary>
        /// String caches use null to mean "not read yet"; the bool caches below need a separate
        /// Saved flag because false is also a real answer.
        /// </summary>
        private static string _Locale = null;
        private static string _LocalKey = null;
        private static string _DeviceID = null;
        private static string _PlatformVersion = null;
        private static string _DeviceModel = null;
        private static bool _IsLowEndDeviceSaved = false;
        private static bool _IsLowEndDevice = false;
        private static bool _IsRetinaDisplaySaved = false;
        private static bool _IsRetinaDisplay = false;
        private static bool isCurrentIDFASaved = false;
        private static string currentIDFA = null;
        private static bool isCurrentIDFVSaved = false;
        private static string currentIDFV = null;
        private static bool _IsDeviceRootedSaved = false;
        private static bool _IsDeviceRooted = false;

        /// <summary>
        /// -1 marks the offset as not yet computed, so a device at exactly UTC-1 computes it again
        /// on every read.
        /// </summary>
        private static int _TimeZone = -1;
        private static bool _IsGetMacAddress = false;
        private static string _GetMacAddress = null;

        public static void OnApplicationStart()
        { }

        public static string Locale
        {
            get
            {
                if (_Locale != null)
                    return _Locale;
                // Setting empty before the JNI call lets the check below catch an empty result
                // from toString.
                _Locale = string.Empty;
                using (AndroidJavaClass localeClass = new AndroidJavaClass("java.util.Locale"))
                using (AndroidJavaObject defaultLocale = localeClass.CallStatic<AndroidJavaObject>("getDefault"))
                {
                    // Java's Locale.toString gives language and country joined by an underscore,
                    // for example "zh_CN".
                    _Locale = defaultLocale.Call<string>("toString");
                }
                if (_Locale == string.Empty)
                    _Locale = "en_US";
                return _Locale;
            }
        }
        public static string ShortLocale
        {
            get
            {
                return Core.Config.defaultLocale;
            }
        }
        public static int TimeZone
        {
            get
            {
                if (_TimeZone != -1)
                    return _TimeZone;
                // The local offset is rounded to whole hours with banker's rounding: UTC+8 gives
                // 8.0, then 8, while UTC+5:30 gives 5.5, then 6, and UTC+3:30 gives 3.5, then 4.
                _TimeZone = Convert.ToInt32((DateTime.Now - DateTime.UtcNow).TotalHours);
                return _TimeZone;
            }
        }
        public static string Namespace
        {
            get
            {
                return Core.Config.NAME_SPACE;
            }
        }
        public static string ProductName
        {
            get
            {
                return "TOS";
            }
        }
        public static string Version
        {
            get
            {
                // Uses the current culture's separators, so with an invariant-style culture 3.1
                // becomes "3.10" and 1234.5 becomes "1,234.50". SummaryJSON and Summary format the
                // version the same way.
                return Core.Config.VERSION.ToString("#,##0.00");
            }
        }
        public static string LocalKey
        {
            get
            {
                if (_LocalKey != null)
                    return _LocalKey;
                // After the first launch the key comes back from PlayerPrefs, so it stays the same
                // across sessions until the prefs are cleared.
                if (PlayerPrefs.HasKey("MH_DEVICE_UNIQUE_KEY"))
                    _LocalKey = PlayerPrefs.GetString("MH_DEVICE_UNIQUE_KEY");
                else
                {
                    // Takes the major version from SystemVersion, for example "7" from "7.1.2". A
                    // part that does not parse leaves osVersion at 0.
                    string[] osVersionArr = SystemInformation.SystemVersion.Split('.');
                    int osVersion = 0;
                    int.TryParse(osVersionArr[0], out osVersion);
                    // On this Android build the platform test is false, so the Unity device
                    // identifier is the input.
                    string forSourceCode = (Application.platform == RuntimePlatform.IPhonePlayer) && (osVersion >= 7) ? getIDFV : UnityEngine.SystemInfo.deviceUniqueIdentifier;
                    // The timestamp and a random number up to 999999998 are added to the
                    // identifier before hashing, so two devices with the same identifier still get
                    // different keys. That makes the saved PlayerPrefs value the only way to get
                    // the same key back.
                    _LocalKey = Encryption.MD5(forSourceCode + Common.getTimeStamp() + UnityEngine.Random.Range(0, 999999999));
                    PlayerPrefs.SetString("MH_DEVICE_UNIQUE_KEY", _LocalKey);
                }
                return _LocalKey;
            }
        }
        public static string DeviceID
        {
            get
            {
                if (_DeviceID != null)
                    return _DeviceID;
                // Hyphens are removed and letters lowercased, so "AB-12-CD" becomes "ab12cd".
                _DeviceID = UnityEngine.SystemInfo.deviceUniqueIdentifier.Replace("-", string.Empty).ToLower();
                return _DeviceID;
            }
        }
        public static string Platform
        {
            get
            {
                return "Android";
            }
        }
        public static string PlatformVersion
        {
            get
            {
                if (_PlatformVersion != null)
                    return _PlatformVersion;
                return UnityEngine.SystemInfo.operatingSystem;
            }
        }
        public static string DeviceModel
        {
            get
            {
                if (_DeviceModel != null)
                    return _DeviceModel;
                _DeviceModel = UnityEngine.SystemInfo.deviceModel;
                return _DeviceModel;
            }
        }
        public static float BatteryLevel
        {
            get
            {
                return 1;
            }
        }
        public static bool IsLowEndDevice
        {
            get
            {
                if (_IsLowEndDeviceSaved)
                    return _IsLowEndDevice;
                // Low end means a single core or under 400 MB of RAM: 4 cores with 300 MB gives
                // true, and 2 cores with 512 MB gives false.
                _IsLowEndDevice = UnityEngine.SystemInfo.processorCount == 1 || UnityEngine.SystemInfo.systemMemorySize < 400;
                _IsLowEndDeviceSaved = true;
                return _IsLowEndDevice;
            }
        }
        public static bool IsRetinaDisplay
        {
            get
            {
                // Always resolves to false; the flag only keeps later reads from reaching this
                // branch again.
                if (_IsRetinaDisplaySaved)
                    return _IsRetinaDisplay;
                _IsRetinaDisplay = false;
                _IsRetinaDisplaySaved = true;
                return _IsRetinaDisplay;
            }
        }
        public static string AppConfigURL()
        {
            return string.Empty;
        }
        public static string getIDFA
        {
            get
            {
                if (isCurrentIDFASaved)
                    return currentIDFA;
                // Fixed to empty here, and SummaryJSON sends it as is.
                currentIDFA = string.Empty;
                isCurrentIDFASaved = true;
                return currentIDFA;
            }
        }
        public static string getIDFV
        {
            get
            {
                if (isCurrentIDFVSaved)
                    return currentIDFV;
                // Also fixed to empty, which is what LocalKey would hash on the iPhone path.
                currentIDFV = string.Empty;
                isCurrentIDFVSaved = true;
                return currentIDFV;
            }
        }
        public static bool IsDeviceRooted
        {
            get
            {
                if (_IsDeviceRootedSaved)
                    return _IsDeviceRooted;
                _IsDeviceRooted = false;
                // The native check runs once per process; a device rooted later in the session
                // still reports the cached answer.
                _IsDeviceRooted = NativePlugins.IsRooted();
                _IsDeviceRootedSaved = true;
                return _IsDeviceRooted;
            }
        }
        public static List<string> RunningProcess
        {
            get
            {
                string myProcessTaskCollect = string.Empty;
                myProcessTaskCollect = NativePlugins.GetRunningProcess();
                // The plugin returns one comma-separated string. Null or empty gives an empty
                // list, and empty entries between commas stay in, so "a,,b" yields three items.
                if (!string.IsNullOrEmpty(myProcessTaskCollect))
                    return myProcessTaskCollect.Split(',').ToList();
                else
                    return new List<string>();
            }
        }
        public static List<string> RunningCheatProcess
        {
            get
            {
                // The blacklist holds hashes rather than names, so each process name is salted
                // with Encryption.Key and hashed before comparing. The result is the matching
                // hashes, without duplicates and in blacklist order.
                return Game.runtimeData.cheatingBlackList.Intersect(
                    RunningProcess.Select((string processName) =>
                    {
                        return Encryption.MD5(processName + Encryption.Key);
                    })).ToList();
            }
        }
        public static bool IsCheatingServiceRunning
        {
            get
            {
                // The getter always returns false and the setter drops its value.
                return false;
            }
            set { }
        }
        public static double AvailableDiskSpace
        {
            get
            {
                // Measured for the volume that holds the app's persistent data folder.
                return NativePlugins.GetAvailableSpace(Application.persistentDataPath);
            }
        }
        public static bool IsSamsungDevice()
        {
            // Lowercasing the model makes the substring match case-insensitive.
            return UnityEngine.SystemInfo.deviceModel.ToLower().Contains("samsung");
        }
        public static string SystemVersion
        {
            get
            {
                // Takes the third space-separated word of the OS string and throws if that string
                // has fewer than three words.
                return SystemInfo.operatingSystem.Split(' ')[2];
            }
        }
        public static string CarrierName
        {
            get
            {
                return NativePlugins.GetOperatorName();
            }
        }
        public static string SummaryJSON
        {
            get
            {
                // Dictionary.Add throws on a repeated key, so each field name added here must be
                // unique.
                Dictionary<string, string> summary = new Dictionary<string, string>();
                summary.Add("appVersion", Core.Config.VERSION.ToString("#,##0.00"));

                summary.Add("deviceModel", UnityEngine.SystemInfo.deviceModel);
                summary.Add("deviceType", UnityEngine.SystemInfo.deviceType.ToString());
                summary.Add("deviceUniqueIdentifier", UnityEngine.SystemInfo.deviceUniqueIdentifier);
                summary.Add("operatingSystem", UnityEngine.SystemInfo.operatingSystem);
                summary.Add("systemVersion", SystemVersion);
                summary.Add("processorType", UnityEngine.SystemInfo.processorType);
                summary.Add("processorCount", UnityEngine.SystemInfo.processorCount.ToString());
                summary.Add("systemMemorySize", UnityEngine.SystemInfo.systemMemorySize.ToString());
                summary.Add("graphicsMemorySize", UnityEngine.SystemInfo.graphicsMemorySize.ToString());
                summary.Add("graphicsDeviceName", UnityEngine.SystemInfo.graphicsDeviceName);
                summary.Add("graphicsDeviceVendor", UnityEngine.SystemInfo.graphicsDeviceVendor);
                summary.Add("graphicsDeviceVersion", UnityEngine.SystemInfo.graphicsDeviceVersion);
                // emua and emub are set by substring tests on the graphics vendor and the device
                // model, using the same tests as Summary.
                summary.Add("emua", UnityEngine.SystemInfo.graphicsDeviceVendor.ToUpper().Contains("BLUESTACKS") ? "TRUE" : "FALSE");
                summary.Add("emub", UnityEngine.SystemInfo.deviceModel.ToUpper().Contains("GT-N7000") || UnityEngine.SystemInfo.deviceModel.ToUpper().Contains("GT-I9100") ? "TRUE" : "FALSE");
                summary.Add("npotSupport", UnityEngine.SystemInfo.npotSupport.ToString());
                summary.Add("supportsAccelerometer", UnityEngine.SystemInfo.supportsAccelerometer.ToString());
                summary.Add("supportsGyroscope", UnityEngine.SystemInfo.supportsGyroscope.ToString());
                summary.Add("supportsLocationService", UnityEngine.SystemInfo.supportsLocationService.ToString());
                summary.Add("supportsVibration", UnityEngine.SystemInfo.supportsVibration.ToString());
                summary.Add("maxTextureSize", UnityEngine.SystemInfo.maxTextureSize.ToString());
                summary.Add("screenWidth", UnityEngine.Screen.width.ToString());
                summary.Add("screenHeight", UnityEngine.Screen.height.ToString());
                summary.Add("screenDPI", UnityEngine.Screen.dpi.ToString());
                summary.Add("IDFA", getIDFA); //普通广告
                summary.Add("IDFV", getIDFV); //设备唯一标识;
                summary.Add("MAC", GetMacAddress);
                // Any state other than carrier data, including no connection at all, is reported
                // as "WIFI".
                summary.Add("networkType", UnityEngine.Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ? "3G" : "WIFI");
                summary.Add("carrierName", CarrierName);
                summary.Add("channel", "tencent");
                summary.Add("channelId", TencentManager.GetInstance().TC_GetChannelID());
                // Every value is already a string, so the JSON is one flat object of string
                // fields.
                return JsonWriter.Serialize(summary);
            }
        }
        public static string Summary
        {
            get
            {
                // Fields are joined by "|" in a fixed order with no field names, so adding or
                // removing a field shifts the position of every field after it.
                string summary = string.Empty;
                summary += UnityEngine.SystemInfo.operatingSystem + "|";
                summary += UnityEngine.SystemInfo.processorType + "|";
                summary += UnityEngine.SystemInfo.processorCount + "|";

                summary += UnityEngine.SystemInfo.systemMemorySize + "|";
                summary += UnityEngine.SystemInfo.graphicsMemorySize + "|";
                summary += UnityEngine.SystemInfo.graphicsDeviceName + "|";
                summary += (UnityEngine.SystemInfo.graphicsDeviceVendor.ToUpper().Contains("BLUESTACKS") ? "TRUE" : "FALSE") + "|";

                summary += UnityEngine.SystemInfo.graphicsDeviceVersion + "|";

                summary += UnityEngine.SystemInfo.npotSupport + "|";

                //! UnityEngine.SystemInfo.deviceModel 为GT-N7000 或GT-I9100  认为是模拟器
                summary += (UnityEngine.SystemInfo.deviceModel.ToUpper().Contains("GT-N7000") || UnityEngine.SystemInfo.deviceModel.ToUpper().Contains("GT-I9100") ? "TRUE" : "FALSE") + "|";

                summary += UnityEngine.SystemInfo.maxTextureSize + "|";
                summary += Core.Config.VERSION.ToString("#,##0.00") + "|";
                // These two empty fields keep their slots, so the MAC address stays in the last
                // position.
                summary += "" + "|";
                summary += "" + "|";
                summary += GetMacAddress;

                return summary;
            }
        }
        public static string GetMacAddress
        {
            get
            {
                AndroidJavaObject wifiManager;
                // Reaches WifiInfo.getMacAddress through the current activity's wifi system
                // service. Every read makes these JNI calls again, even though the result is
                // stored in the fields.
                using (AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    wifiManager = jo.Call<AndroidJavaObject>("getSystemService", "wifi");
                }
                AndroidJavaObject wifiInfo = wifiManager.Call<AndroidJavaObject>("getConnectionInfo");
                string mac = wifiInfo.Call<string>("getMacAddress");
                _GetMacAddress = mac;
                _IsGetMacAddress = true;
                return _GetMacAddress;
            }
        }
        public static int DPI
        {
            get
            {
                // getMetrics fills the new DisplayMetrics object, and densityDpi is read from it
                // afterwards. The nested using blocks release each JNI reference in reverse order.
                using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                    using (new AndroidJavaClass("android.util.DisplayMetrics"))
                        using (AndroidJavaObject jo = new AndroidJavaObject("android.util.DisplayMetrics"))
                            using (AndroidJavaObject jo2 = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                                using (AndroidJavaObject jo3 = jo2.Call<AndroidJavaObject>("getWindowManager"))
                                    using (AndroidJavaObject jo4 = jo3.Call<AndroidJavaObject>("getDefaultDisplay"))
                                    {
                                        jo4.Call("getMetrics", jo);
                                        return jo.Get<int>("densityDpi");
                                    }
            }
        }
    }
}
