/*
 * Drives the tournament result popup from a Lua script: DoAwake loads one result panel on popup
 * layer 1, IsReady enables touch once that panel is loaded, and Release deletes it. Quest state,
 * the result request and touch triggers are read through the QuestScene singleton.
 */
using LuaInterface;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Core;


namespace LandeLor.Game
{
	public class TournamentResultScene : LocalSceneBase
	{
		private clQGuiTourResult	m_qgui_tournament_result;

		public TournamentResultScene( LocalSceneList parent ) : base( parent )
		{
		}

		public override bool IsReady()
		{
			if( base.IsReady() == false ) { return false; }
			if( m_qgui_tournament_result == null || m_qgui_tournament_result.IsReady() == false ) { return false; }

			SetPermitBtnTouch( true );
			return true;
		}

		public override void Release()
		{
			if( m_qgui_tournament_result != null )
			{
				m_qgui_tournament_result.Delete();
				m_qgui_tournament_result	= null;
			}
		}

		/// <summary>
		/// Forwards to QuestScene.Instance, so it depends on that singleton existing rather than on
		/// this scene's owner.
		/// </summary>
		public bool	TouchTrigger	{ get{ return QuestScene.Instance.CheckTouchTrigger(); } }


		public override void DoAwake()
		{
			this.InitializeLua( "Lua/Tournament/TournamentResult.lua" );

			m_qgui_tournament_result	= new clQGuiTourResult( LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP1 );
			m_qgui_tournament_result.Load();
		}

		public string	StepName
		{
			get
			{
				// Reads gStep from the Lua script; null gives null, and a non-string value makes
				// the cast throw.
				object obj = m_lua["gStep"];
				return (string)obj;
			}
		}

		public string	QuestStepName
		{
			get
			{
				return QuestScene.Instance.StepName;
			}
		}

		public QuestData	QuestData
		{
			get
			{
				return QuestScene.Instance.GetQuestDataManager().QuestData;
			}
		}

		public QuestResultRequest	ResultRequest
		{
			get
			{
				return QuestScene.Instance.ResultRequest;
			}
		}

		public int Wave
		{
			get { return QuestScene.Instance.WaveIndex; }
		}

		public int MyRank
		{
			get { return QuestScene.Instance.Rank; }
			set { QuestScene.Instance.Rank = value; }
		}

		public clQGuiTourResult	GetResultGUI() { return m_qgui_tournament_result; }

		/// <summary>
		/// Uses the owner, not the singleton, so it returns false when the owner is not a
		/// QuestScene.
		/// </summary>
		public bool IsSagelympics()
		{
			QuestScene scene = Parent.Owner as LandeLor.Game.QuestScene;
			if( scene != null ) { return scene.IsSagelympics(); }
			return false;
		}
	}
}
