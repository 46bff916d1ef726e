/*
 * Shows the event rule and reward popup, where three toggle buttons each select one of three rule
 * panels. DoUpdate checks the buttons before running the base update. SetDispType opens the chosen
 * panel, closes the other two and resets their buttons. Index 0 is the clear reward, 1 the daily
 * reward and 2 the rank reward, both in m_Buttons and in SetDispType.
 */
using UnityEngine;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiEventRuleRank : clQGuiBase
	{
		public const int PANEL_NUM = 3;

		// ボタン達
		private clQGuiEventPartsToggleButtonRight m_ClearReward;
		private clQGuiEventPartsToggleButtonCenter m_DailyReward;
		private clQGuiEventPartsToggleButtonLeft m_RankReward;
		private clQGuiEventPartsToggleButtonBase[] m_Buttons;

		// パネル
		private clQGuiEventRulePanel[] m_Panel;

		//-------------------------------------------------------------
		public clQGuiEventRuleRank() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP3)
		{
		}

		public clQGuiEventRulePanel[] Panel{ get{ return m_Panel;} }

		protected override void Awake()
		{
			m_DailyReward = new clQGuiEventPartsToggleButtonCenter();
			m_ClearReward = new clQGuiEventPartsToggleButtonRight();
			m_RankReward = new clQGuiEventPartsToggleButtonLeft();

			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_event";
			info.layout = "event_root_evrulerewa_00_layout";
			info.anim_list.Add("event_root_evrulerewa_00_anim");
			info.pack_list.Add("event_pack");
			AddBundleFileInfo(info);

			m_Panel = new clQGuiEventRulePanel[PANEL_NUM];
			for( int i = 0; i < PANEL_NUM; i++)
			{
				m_Panel[i] = new clQGuiEventRulePanel();
				// All three panels go under the same "evrule" child key.
				AddChild("evrule", m_Panel[i]);
			}

			// 子を入れていく
			AddChild( "btn_gl", m_RankReward);
			AddChild( "btn_hc", m_DailyReward);
			AddChild( "btn_g_2", m_ClearReward);

			m_Buttons = new clQGuiEventPartsToggleButtonBase[PANEL_NUM];
			// This order must match the indices that DoUpdate passes to SetDispType.
			m_Buttons[ 0] = m_ClearReward;
			m_Buttons[ 1] = m_DailyReward;
			m_Buttons[ 2] = m_RankReward;


		}

		protected override void Initialize()
		{
			m_RankReward.SetTextType(4);
			m_DailyReward.SetTextType(3);
			m_ClearReward.SetTextType(2);
		}

		public override void In()
		{
			// Starts only from OFF_00, so a second In while the popup is open is ignored.
			if( m_phase != emPhase.OFF_00)
			{
				return;
			}

			// アニメーション再生
			layout.Root.enabled = true;
			layout.Root.StartAllAnimGoStop("in_");

			m_ClearReward.In();
			m_DailyReward.In();
			m_RankReward.In();

			layout.Root.SetActiveGameObject(true);
			// 二重初期化防止のためにtrue
			LayoutDraw = true;

			m_phase = emPhase.ANIM_IN;
		}

		protected override void DoUpdate()
		{
			// If several buttons report in the same frame, the later SetDispType calls decide the
			// final state, and rank is checked last.
			if( IsPushClear())
			{
				SetDispType(0);
			}
			if( IsPushDaily())
			{
				SetDispType(1);
			}
			if( IsPushRank())
			{
				SetDispType(2);
			}
			base.DoUpdate();
		}

		public bool IsPushClear()
		{
			return m_ClearReward.GetOffEdge();
		}
		public bool IsPushDaily()
		{
			return m_DailyReward.GetOffEdge();
		}
		public bool IsPushRank()
		{
			return m_RankReward.GetOffEdge();
		}

		public void SetDispType(int type)
		{
			// Out-of-range types are ignored and nothing changes.
			if( type < 0 || type >= PANEL_NUM)
			{
				return;
			}

			// For type 1, panel 1 gets In while panels 0 and 2 get Out and their buttons go to
			// toggle state 0; the chosen button is left as it is.
			for( int i = 0; i < PANEL_NUM; ++i)
			{
				if( type == i)
				{
					m_Panel[i].In();
				}
				else
				{
					m_Buttons[i].SetToggleState( 0);
					m_Panel[i].Out();
				}
			}
		}
	}
}
