using UnityEngine;

namespace SNS.Twitter
{
	/// <summary>
	/// Twitter access of a scene. Posting opens the service's post screen with the text filled in,
	/// so no sign-in is needed; the token types below belong to the sign-in callbacks.
	/// </summary>
	public class clTwitterClient
	{
		private MonoBehaviour m_owner;

		public clTwitterClient(MonoBehaviour owner)
		{
			m_owner = owner;
		}

		/// <summary>Opens the post screen with the text.</summary>
		public static void OpenTwitterPost(string text)
		{
			SnsService.Post("twitter", text, false);
		}

		/// <summary>Per-frame step; the post screen needs none, as nothing runs in the background.</summary>
		public void Update()
		{
		}
	}

	/// <summary>Answer of the sign-in's access-token step (see AccessTokenCallback).</summary>
	public class AccessTokenResponse
	{
	}

	/// <summary>Answer of the sign-in's request-token step (see RequestTokenCallback).</summary>
	public class RequestTokenResponse
	{
	}
}
