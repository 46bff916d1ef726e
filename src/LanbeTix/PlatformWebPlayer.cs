/*
 * Platform back end with no native side. Initialize and every push, dialog, indicator and
 * notification call are empty. Both version queries return "99.99.99", the device name is
 * "UnityEditor", Play services report false and the push id is an empty string. The locale is
 * fixed to Japanese and Japan, and only the unique id comes from Unity's SystemInfo.
 */
using UnityEngine;

namespace LanbeTix
{
    public class PlatformWebPlayer : PlatformImpl
    {
		public PlatformWebPlayer()
			:base("webplayer")
		{
		}

		public override void Initialize()
		{
		}

		public override string GetApplicationVersion()
		{
			return "99.99.99";
		}

		public override string GetOsVersion()
		{
			return "99.99.99";
		}

		public override string GetDeviceName()
		{
			return "UnityEditor";
		}

        public override void RegisterInBackground(string senderId)
		{
		}

        public override void UnregisterInBackground()
		{
		}

        public override bool CheckPlayServices()
		{
			return false;
        }

        public override string GetGcmRegisterId()
        {
            return string.Empty;
        }

        public override void ShowAlertDialog(string title, string body, string ok)
		{
		}

		public override void ShowIndicator()
		{
		}

		public override void HideIndicator()
		{
		}

		public override void LocalNotify(string status, string main, string sub, int seconds)
		{
		}

		public override void ClearLocalNotification()
		{
		}

        public override SystemConst.Language GetLanguage()
        {
			return SystemConst.Language.Japanese;
        }

        public override SystemConst.Country GetCountry()
        {
			return SystemConst.Country.Japan;
        }

        public override string GetDeviceUniqueId()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }
	}
} // LanbeTix
