/*
 * Drives the tournament ranking popup from a Lua script. It holds the ranking panel, the rank-in
 * panel and one array of list slots, which holds either entry frames or ranking frames but never
 * both. Quest state such as step, wave and rank is read from and written to the QuestScene
 * singleton. IsReady waits for both panels and for every slot in whichever array was created, then
 * initializes the rank-in panel and enables touch.
 */
using LuaInterface;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Core;

namespace LandeLor.Game
{
	public class TournamentRankingScene : LocalSceneBase
	{
		private clQGuiTournamentRanking	m_qgui_tournament_ranking;
		private clQGuiTournamentRankingObjectA[] 	m_rankObject;
		private clQGuiTournamentRankingObjectB[] 	m_entryObject;
		private clQGuiTournamentRankIn		m_qgui_tournament_rankin;

		public TournamentRankingScene( LocalSceneList parent ) : base( parent )
		{
		}

		public clQGuiTournamentRanking	GetTournamentRarnkingGUI()		{ return m_qgui_tournament_ranking; }

		/// <summary>
		/// Builds numEntry entry frames, loads each, and drops the ranking array so only one kind
		/// exists; CreateRankObjects does the reverse.
		/// </summary>
		public void	CreateEntryObjects( int numEntry )
		{
			m_rankObject	= null;
			m_entryObject	= new clQGuiTournamentRankingObjectB[numEntry];
			for( int i=0; i<numEntry; i++ )
			{
				m_entryObject[i]	= new clQGuiTournamentRankingObjectB();		// エントリー枠
				m_entryObject[i].Load();
			}
		}

		public void	CreateRankObjects( int numEntry )
		{
			m_entryObject	= null;
			m_rankObject	= new clQGuiTournamentRankingObjectA[numEntry];
			for( int i=0; i<numEntry; i++ )
			{
				m_rankObject[i]	= new clQGuiTournamentRankingObjectA();		// ランキング枠
				m_rankObject[i].Load();
			}
		}

		public clQGuiTournamentRankingObjectB[] GetEntryObjects() { return m_entryObject; }
		public clQGuiTournamentRankingObjectA[] GetRankObjects() { return m_rankObject; }

		public clQGuiTournamentRankIn	GetRankInGUI()			{ return m_qgui_tournament_rankin; }

		public string	StepName
		{
			get
			{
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

		public int Wave
		{
			get { return QuestScene.Instance.WaveIndex; }
		}

		/// <summary>
		/// Writes go straight to the QuestScene singleton's rank, so any code reading the rank
		/// there sees the change.
		/// </summary>
		public int MyRank
		{
			get { return QuestScene.Instance.Rank; }
			set { QuestScene.Instance.Rank = value; }
		}

		/// <summary>
		/// Returns false when this scene's owner is not a QuestScene.
		/// </summary>
		public bool IsSagelympics()
		{
			QuestScene scene = Parent.Owner as LandeLor.Game.QuestScene;
			if( scene != null ) { return scene.IsSagelympics(); }
			return false;
		}

		public int MyPrevRank
		{
			get { return QuestScene.Instance.GetGhostInfoGUI().MyPrevRank; }
			set { QuestScene.Instance.GetGhostInfoGUI().MyPrevRank = value; }
		}

		public override bool IsReady()
		{
			if( base.IsReady() == false		) { return false; }
			if( m_qgui_tournament_ranking == null || m_qgui_tournament_ranking.IsReady() == false ) { return false; }
			if( m_qgui_tournament_rankin == null || m_qgui_tournament_rankin.IsReady() == false ) { return false; }
			// If neither array has been created yet, the scene is not ready; an array of length 0
			// counts as ready.
			if( m_entryObject == null && m_rankObject == null ) { return false; }

			if( m_entryObject != null )
			{
				for( int i=0; i<m_entryObject.Length; i++ )
				{
					if( m_entryObject[i].IsReady() == false ) { return false; }
				}
			}
			
			if( m_rankObject != null )
			{
				for( int i=0; i<m_rankObject.Length; i++ )
				{
					if( m_rankObject[i].IsReady() == false ) { return false; }
				}
			}
		

			// Runs on every call that reaches this point, not just the first.
			m_qgui_tournament_rankin.Initialize();
			
			SetPermitBtnTouch( true );
			return true;
		}

		/// <summary>
		/// Deletes each slot and both panels and nulls all references, so IsReady returns false
		/// until the panels are built again.
		/// </summary>
		public override void Release()
		{
			if( m_entryObject != null )
			{
				for( int i=0; i<m_entryObject.Length; i++ )
				{
					if( m_entryObject[i] != null )
					{
						m_entryObject[i].Delete();
						m_entryObject[i] = null;
					}
				}
				m_entryObject	= null;
			}
			if( m_rankObject != null )
			{
				for( int i=0; i<m_rankObject.Length; i++ )
				{
					if( m_rankObject[i] != null )
					{
						m_rankObject[i].Delete();
						m_rankObject[i] = null;
					}
				}
				m_rankObject	= null;
			}
			if( m_qgui_tournament_ranking != null )
			{
				m_qgui_tournament_ranking.Delete();
				m_qgui_tournament_ranking	= null;
			}
			if( m_qgui_tournament_rankin != null )
			{
				m_qgui_tournament_rankin.Delete();
				m_qgui_tournament_rankin	= null;
			}
		}

		public override void DoAwake()
		{
			this.InitializeLua( "Lua/Tournament/TournamentRanking.lua" );

			m_qgui_tournament_ranking	= new clQGuiTournamentRanking( LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP1 );
			m_qgui_tournament_ranking.Load();

			m_qgui_tournament_rankin	= new clQGuiTournamentRankIn();
			m_qgui_tournament_rankin.Load();

			// Both arrays start null, so IsReady waits until the script calls one of the create
			// methods.
			m_entryObject	= null;
			m_rankObject	= null;
		}
	}
}
