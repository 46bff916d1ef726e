/*
 * On Start, posts a runnable to the current Android activity's UI thread, where it fetches the
 * activity's window and sets its soft input mode.
 */
using UnityEngine;
using LanbeTix;

public class clRunOnUiThread : MonoBehaviour
{
	// Methods
	public clRunOnUiThread ()
	{
	}
	
	private void Start ()
	{
		AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
		currentActivity.Call ("runOnUiThread", new object[]{
			new AndroidJavaRunnable (this.RunOnUiThread)
		});
	}
	
	private void RunOnUiThread ()
	{
		Debug.Log ("I'm running on the Java UI thread!");
		// These using blocks release each Java reference once the call is done; the player class
		// and activity are fetched again instead of being shared from Start.
		using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity")) {
				using (AndroidJavaObject window = currentActivity.Call<AndroidJavaObject> ("getWindow", new object[0])) {
					window.Call ("setSoftInputMode", new object[]{
						48
					});
				}
			}
		}
	}
}
