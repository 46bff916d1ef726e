/*
 * Abstract contract that each platform back end fills in: device and version info, push
 * registration, dialogs, a loading indicator, local notifications, locale and a unique device id.
 * Each subclass passes its platform name to the constructor, for example "android" or "webplayer".
 */
using UnityEngine;


namespace LanbeTix
{
	public abstract class PlatformImpl
	{
		/// <summary>
		/// Set once from the constructor argument; only subclasses can change it afterwards.
		/// </summary>
		public string name { protected set; get; }

		protected PlatformImpl(string name_)
		{
			name = name_;
		}

		public abstract void Initialize();

        public abstract string GetApplicationVersion();

        public abstract string GetOsVersion();

        public abstract string GetDeviceName();

        public abstract void RegisterInBackground(string senderId);

        public abstract void UnregisterInBackground();

        public abstract bool CheckPlayServices();

        public abstract string GetGcmRegisterId();

        public abstract void ShowAlertDialog(string title, string body, string ok);

		public abstract void ShowIndicator();

		public abstract void HideIndicator();

		public abstract void LocalNotify(string status, string main, string sub, int seconds);

		public abstract void ClearLocalNotification();

		public abstract SystemConst.Language GetLanguage();

		public abstract SystemConst.Country GetCountry();

        public abstract string GetDeviceUniqueId();
    }
} // LanbeTix
