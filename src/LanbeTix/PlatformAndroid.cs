/*
 * Android back end of the platform layer. Initialize finds the current Unity activity through the
 * JNI bridge, caches the app version, OS version, device name and unique id, and then starts push
 * registration if Play services report available. Most other methods pass the call on to a Java
 * method of that activity and do nothing when no activity was found. Locale queries split the
 * activity's "lang_country" string and map it onto the SystemConst enums, falling back to Japanese
 * and Japan.
 */
using UnityEngine;

namespace LanbeTix
{
    public class PlatformAndroid : PlatformImpl
    {
		AndroidJavaClass mPlayer;
		AndroidJavaObject mActivity;

		string mApplicationVersion;
		string mOsVersion;
		string mDeviceName;
        string mDeviceUniqueId;

        string mSenderId;
        string mApiKey;

		public PlatformAndroid()
			:base("android")
		{
		}

		public override void Initialize()
		{
			// The activity comes from the static currentActivity field of UnityPlayer; if that is
			// null, the methods below that check mActivity do nothing.
			mPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			mActivity = mPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            mSenderId = AppEnvAlt.AndroidProjectNo;
            mApiKey = AppEnvAlt.AndroidApiKey;

			if(null != mActivity)
			{
				// Version, OS and device name are read with CallStatic on the activity object,
				// while the indicator, notification and registration methods use instance Call.
				mApplicationVersion = mActivity.CallStatic<string>("GetApplicationVersion");
				mOsVersion = mActivity.CallStatic<string>("GetOsVersion");
				mDeviceName	= mActivity.CallStatic<string>("GetDeviceName");
                mDeviceUniqueId = UnityEngine.SystemInfo.deviceUniqueIdentifier;
            }
			else
			{
				// Placeholder strings are cached when there is no activity, so the getters return
				// these values instead of null.
				mApplicationVersion = "0.0";
				mOsVersion = "0.0";
				mDeviceName	= "unknown";
                mDeviceUniqueId = "unknown";
            }

            // An AndroidJavaException thrown by the Play services check or by registration is
            // swallowed, so Initialize still finishes with the device info cached above.
            try
            {
                if(CheckPlayServices())
    			{
                    RegisterInBackground(mSenderId);
    			}
            }
            catch(AndroidJavaException)
            {
            }
		}

		public override string GetApplicationVersion()
		{
			return mApplicationVersion;
		}

		public override string GetOsVersion()
		{
			return mOsVersion;
		}

		public override string GetDeviceName()
		{
			return mDeviceName;
		}

		public override string GetGcmRegisterId()
		{
            string id = mActivity.Call<string>("GetGcmRegisterId");
            return id;
        }

        public override void ShowAlertDialog(string title, string body, string ok)
        {
			if(null != mActivity)
			{
            	mActivity.CallStatic("ShowAlertDialog", title, body, ok);
			}
			else
			{
			}
        }
		public override void ShowIndicator()
		{
			if(null != mActivity)
			{
            	mActivity.Call("ShowIndicator");
			}
			else
			{
			}
		}
		public override void HideIndicator()
		{
			if(null != mActivity)
			{
            	mActivity.Call("HideIndicator");
			}
			else
			{
			}
		}

		public override void LocalNotify(string status, string main, string sub, int seconds)
		{
			if(null != mActivity)
			{
				mActivity.Call("LocalNotify", status, main, sub, seconds);
			}
			else
			{
			}
		}

		public override void ClearLocalNotification()
		{
		}

		public override void RegisterInBackground(string senderId)
		{
			if(null != mActivity)
			{
				mActivity.Call("RegisterInBackground", senderId);
			}
			else
			{
			}	
		}

        public override void UnregisterInBackground()
		{
			if(null != mActivity)
			{
				mActivity.Call("UnregisterInBackground");
			}
			else
			{
			}	
		}

        public override bool CheckPlayServices()
		{
			var result = false;
			if(null != mActivity)
			{
				// Stays false when there is no activity, so Initialize then skips
				// RegisterInBackground.
				result = mActivity.Call<bool>("CheckPlayServices");
			}
			else
			{
			}	

			return result;
        }

		private void GetLocale(out string lang, out string country)
		{
			if(null != mActivity)
			{
	            string locale = mActivity.CallStatic<string>("GetLocale");
	            // For example, "en_US" gives lang "en" and country "US", while "fr" alone gives
	            // lang "fr" and an empty country.
	            string[] splitted = locale.Split ('_');
	            lang = splitted[0];
	            country = splitted.Length > 1 ? splitted[1] : "";
            }
            else
            {
				// Without an activity the pair "jp"/"JP" is used, which GetLanguage and GetCountry
				// map to Japanese and Japan.
				lang = "jp";
				country = "JP";
            }
		}

        public override SystemConst.Country GetCountry()
        {
			string lang ;
			string country;
			GetLocale(out lang, out country);
			// Codes are matched exactly and are case-sensitive; an empty or unlisted country, such
			// as "CA", falls through to Japan at the end.
			if("JP" == country)
			{
				return SystemConst.Country.Japan;
			}
			else if ("US" == country)
			{
				return SystemConst.Country.UnitedStates;
			}
			else if ("GB" == country)
			{
				return SystemConst.Country.UnitedKingdom;
			}
			else if ("FR" == country)
			{
				return SystemConst.Country.France;
			}
			else if ("IT" == country)
			{
				return SystemConst.Country.Italy;
			}
			else if ("DE" == country)
			{
				return SystemConst.Country.Germany;
			}
			else if ("KR" == country)
			{
				return SystemConst.Country.Korea;
			}
			else if ("CN" == country)
			{
				return SystemConst.Country.China;
			}
			else if ("TW" == country)
			{
				return SystemConst.Country.Taiwan;
			}
			return SystemConst.Country.Japan;
        }

        public override SystemConst.Language GetLanguage()
        {
			string lang ;
			string country;
			GetLocale(out lang, out country);
			// The language is compared with "jp"; any code not listed, including "ja", ends up at
			// the Japanese default below.
			if("jp" == lang)
			{
				return SystemConst.Language.Japanese;
			}
			else if ("en" == lang)
			{
				return SystemConst.Language.English;
			}
			else if ("fr" == lang)
			{
				return SystemConst.Language.French;
			}
			else if ("de" == lang)
			{
				return SystemConst.Language.German;
			}
			else if ("it" == lang)
			{
				return SystemConst.Language.Italian;
			}
			else if ("zh" == lang)
			{
				// Chinese is split by country: "zh_CN" gives simplified, while any other country,
				// such as "zh_TW", "zh_HK" or an empty one, gives traditional.
				if("CN" == country)
				{
					return SystemConst.Language.Chinese_zh_Hans;
				}
				return SystemConst.Language.Chinese_zh_Hant;
			}
			else if ("ko" == lang)
			{
				return SystemConst.Language.Korean;
			}
			return SystemConst.Language.Japanese;
        }

        public override string GetDeviceUniqueId()
        {
            return mDeviceUniqueId;
        }
	}
}
