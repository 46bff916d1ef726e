/*
 * A MonoBehaviour starts the SmartBeat service in Awake with the configured API key, passing true
 * as its enabled flag, and forwards each application pause change to it.
 */
using UnityEngine;
using LanbeTix;

namespace SmartBeat
{
	public class SmartBeatBehaviour : MonoBehaviour
	{
		// Fields
		private string APP_KEY = AppEnvAlt.SmartBeat_ApiKey;
		
		// Methods
		public SmartBeatBehaviour ()
		{
		}
		
		private void Awake ()
		{
			SmartBeat.init (this.APP_KEY, this.enabled ());
			this.init ();
		}
		
		private void init ()
		{
		}
		
		private bool enabled ()
		{
			return true;
		}
		
		private void OnApplicationPause (bool pauseStatus)
		{
			SmartBeat.onPause (pauseStatus);
		}
	}
	public class SmartBeatIOSBinding
	{
		// Methods
		public SmartBeatIOSBinding ()
		{
		}
	}
}
