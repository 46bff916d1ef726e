using System.Collections;
using LandeLor.Core;
using Message = LanbeTix.MessageManager;

namespace LandeLor.Game
{
	public class AchievementSendScene : LocalSceneBase
	{
		private IEnumerator m_async_func;

		public AchievementSendScene( LocalSceneList parent ) : base( parent )
		{
		}

		public override void DoAwake()
		{
			m_async_func = AsyncLoadFunc();
		}

		public override void DoUpdate()
		{
			switch( SceneState ){
			case STATE.eState_Awake :
				DoAwake();
				SceneState = STATE.eState_Update;
				break;
			case STATE.eState_Update :
				// Each frame advances the coroutine by one step; the scene only leaves after the
				// coroutine has finished.
				if( m_async_func != null ){
					if( !m_async_func.MoveNext() ){
						m_async_func = null;
					}
				}else{
					Leave();
				}
				break;
			}
		}

		public override void Sleep()
		{
		}

		public override void Resume()
		{
		}

		public override void Leave()
		{
			// Touch is turned back on before the scene is popped.
			SetPermitBtnTouch( true );
			Release();
			Parent.PopScene();
		}
		
		public override void Release()
		{
		}

		/// <summary>
		/// Sends every pending achievement one at a time; the loop ends when the save data returns
		/// -1 for "no pending ID", the game service becomes inactive or a send fails.
		/// </summary>
		private IEnumerator AsyncLoadFunc()
		{
			int id = GetSaveDataInstance().GetAchievementID();
			while( GetGameManager().IsGameCenterActive() && id != -1 )
			{
				string bank = "Achieve";
				string label = "Achieve_And_";
				label += id.ToString();
				// A missing message entry is sent as an empty string rather than null.
				string sendid = LanbeTix.Singleton<Message>.Instance.GetMessage( bank,label );
				if( sendid == null ){
					sendid = string.Empty;
				}
				GetGameManager().SendAcheivementId( sendid );
				while( GetGameManager().WaitGameCenterResponse()  )
				{
					yield return null;
				}
				// On failure the ID is not cleared and the loop ends, so the ID stays pending for a
				// later send.
				if( GetGameManager().GameCenterResponseSuccess()  )
				{
					GetSaveDataInstance().ClearAchievementID( id );
					// The save data is exported after each cleared ID, so IDs already accepted are
					// not sent again if the app stops partway.
					GetSaveDataInstance().Export();
					id = GetSaveDataInstance().GetAchievementID();
				}
				else
				{
					yield break;
				}
			}
		}

		
		
	}
}
