/*
 * Defines the event top screen on the POPUP3 layer in two forms, one holding the normal info popup
 * and one holding the ranking popup. Both use the same layout and close with "en_" clips. The file
 * also defines two rows of difficulty icons: the five-icon row accepts values 0 to 5 and the
 * seven-icon row accepts 6 to 7. The info popup passes one value to both rows, so a value from 0
 * to 7 shows exactly one row and any other value hides both. In enables the root from the flag
 * SetDifficult last set, so a row that never received a valid value stays hidden.
 */
using UnityEngine;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiEventTop : clQGuiBase
	{
		private clQGuiEventTopPopup m_Info;

		public clQGuiEventTop() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP3)
		{
		}
		public clQGuiEventTopPopup Info{ get{ return m_Info;}}

		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_event";
			info.layout = "event_root_evtop_layout";
			info.anim_list.Add("event_root_evtop_anim");
			info.pack_list.Add("event_pack");
			AddBundleFileInfo(info);

			m_Info = new clQGuiEventTopPopup();
			AddChild("ev_evtop", m_Info);
		}

		public override void Out()
		{
			if (IsOff())
			{
				return;
			}
			// An already-off screen is left alone; base.Out is not called here.
			layout.Root.StartAllAnimGoStop("en_");
			m_phase = emPhase.ANIM_EN;
		}
	}

	public class clQGuiEventTopRank : clQGuiBase
	{
		private clQGuiEventTopPopupRank m_Info;

		public clQGuiEventTopRank() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP3)
		{
		}
		public clQGuiEventTopPopupRank Info{ get{ return m_Info;}}

		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_event";
			info.layout = "event_root_evtop_layout";
			info.anim_list.Add("event_root_evtop_anim");
			info.pack_list.Add("event_pack");
			AddBundleFileInfo(info);

			m_Info = new clQGuiEventTopPopupRank();
			AddChild("ev_evtop", m_Info);
		}

		public override void Out()
		{
			if (IsOff())
			{
				return;
			}
			layout.Root.StartAllAnimGoStop("en_");
			m_phase = emPhase.ANIM_EN;
		}
	}

	public	class clQGuiEventTopDifficult5 : clQGuiBase
	{
		public clQGuiEventTopDifficult5() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
		{}

		private const int DIFFICULT_MIN = 0;
		private const int DIFFICULT_MAX = 5;

		ImageView[] m_Icon;
		/// <summary>
		/// Set by SetDifficult and read by In; it is false until SetDifficult accepts a value.
		/// </summary>
		private bool m_IsDisp;
		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_event";
			info.layout = "event_swtex_evtop_enemy_st0_layout";
			info.pack_list.Add("event_pack");
			AddBundleFileInfo(info);

			m_Icon = new ImageView[5];
		}
		protected override void Initialize()
		{
			for( int i = 0; i < 5; ++i)
			{
				m_Icon[i] = (ImageView)layout.Root.FindViewById("ene_st"+i.ToString("D2"));
			}
		}
		public override void In()
		{
			if( m_phase != emPhase.OFF_00)
			{
				return;
			}

			layout.Root.enabled = m_IsDisp;
			layout.Root.StartAllAnimGoStop("in_");

			foreach( clQGuiBase g in child_list)
			{
				g.In();
			}
			layout.Root.SetActiveGameObject(true);
			LayoutDraw = true;
			m_phase = emPhase.ANIM_IN;
		}
		public void SetDifficult( int difficult)
		{
			// Values outside 0 to 5 hide the row and leave the icons unchanged.
			if( difficult < DIFFICULT_MIN || difficult > DIFFICULT_MAX)
			{
				layout.Root.enabled = false;
				m_IsDisp = false;
			}
			else
			{
				layout.Root.enabled = true;
				m_IsDisp = true;

				TexUVList list = uvMan.GetTexUVList("event_pack");
				for( int i = 0; i < 5; ++i)
				{
					// Icons below the value get the lit sprite, so difficulty 3 lights icons 0 to
					// 2 and darkens 3 and 4. Difficulty 0 darkens all five and difficulty 5 lights
					// all five.
					if( i < difficult)
					{
						m_Icon[i].SetTexture( list, uvMan.GetUVData("ev_enemy_st_01"));
					}
					else
					{
						m_Icon[i].SetTexture( list, uvMan.GetUVData("ev_enemy_st_00"));
					}
				}
			}
		}
	}
	public class clQGuiEventTopDifficult7 : clQGuiBase
	{
		public clQGuiEventTopDifficult7() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
		{}

		private const int DIFFICULT_MIN = 6;
		private const int DIFFICULT_MAX = 7;

		ImageView[] m_Icon;
		private bool m_IsDisp;
		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_event";
			info.layout = "event_swtex_evtop_enemy_st1_layout";
			info.pack_list.Add("event_pack");
			AddBundleFileInfo(info);

			m_Icon = new ImageView[7];
		}
		protected override void Initialize()
		{
			// Slots 5 and 6 take ene_st06 and ene_st05 in that order. So for difficulty 6 the lit
			// views are ene_st00 to ene_st04 and ene_st06, while ene_st05 stays dark.
			string[] name = new string[]
			{
				"ene_st00", 
				"ene_st01", 
				"ene_st02", 
				"ene_st03", 
				"ene_st04", 
				"ene_st06", 
				"ene_st05", 
			};

			for( int i = 0; i < 7; ++i)
			{
				m_Icon[i] = (ImageView)layout.Root.FindViewById( name[i]);
			}
		}
		public override void In()
		{
			if( m_phase != emPhase.OFF_00)
			{
				return;
			}

			layout.Root.enabled = m_IsDisp;
			layout.Root.StartAllAnimGoStop("in_");

			foreach( clQGuiBase g in child_list)
			{
				g.In();
			}
			layout.Root.SetActiveGameObject(true);
			LayoutDraw = true;
			m_phase = emPhase.ANIM_IN;
		}
		public void SetDifficult( int difficult)
		{
			if( difficult < DIFFICULT_MIN || difficult > DIFFICULT_MAX)
			{
				layout.Root.enabled = false;
				m_IsDisp = false;
				return;
			}
			else
			{
				layout.Root.enabled = true;
				m_IsDisp = true;

				TexUVList list = uvMan.GetTexUVList("event_pack");
				for( int i = 0; i < 7; ++i)
				{
					// Difficulty 7 lights all seven slots.
					if( i < difficult)
					{
						m_Icon[i].SetTexture( list, uvMan.GetUVData("ev_enemy_st_01"));
					}
					else
					{
						m_Icon[i].SetTexture( list, uvMan.GetUVData("ev_enemy_st_00"));
					}
				}

			}
		}
	}
}
