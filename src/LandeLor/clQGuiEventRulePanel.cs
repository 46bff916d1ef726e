/*
 * A scrollable panel that receives rule parts through AddList. A phase switch in DoUpdate drives
 * its own opening and closing and replaces the base update.
 */
using UnityEngine;
using LanbeTix;
using LanbeTix.Gfx;
using System.Collections.Generic;

namespace LandeLor
{
	public class clQGuiEventRulePanel : clQGuiBase
	{
		private List<clQGuiEventRulePartsBase> m_List = new List<clQGuiEventRulePartsBase>();

		private List<clQGuiEventRulePartsBase> List {get{ return m_List;}}

		public clQGuiEventRulePanel() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
		{}

		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_event";
			info.layout = "event_sw_rulereward_base_layout";
			info.pack_list.Add("event_pack");
			AddBundleFileInfo(info);

			AssetBundleFileInfo common = new AssetBundleFileInfo();
			common.bundle = "Layout_common";
			common.pack_list.Add("common_00_pack");
			AddBundleFileInfo(common);
		}

		public override void Out()
		{
			layout.Root.StopAllAnim();
			base.Out();
		}

		protected override void DoUpdate()
		{
			// The first touch is passed to the layout every frame, in every phase.
			TouchInfo info = InputManager.Instance.GetTouchInfo(0);
			if( info != null)
			{
				layout.Root.TouchUpdate( info);
			}
			switch( m_phase)
			{
			case emPhase.ANIM_IN:
				if( layout.Root.CheckAnimation() == false)
				{
					// Once the opening clips finish, looping "lo_" clips start and touch checks
					// turn on before the panel counts as open.
					layout.Root.StartAllAnimLoop("lo_");
					EnableTouchCheck(true,true);
					m_phase = emPhase.ON_00;
				}
				break;
			case emPhase.ON_00:
				break;
			case emPhase.ANIM_EN:
				if( layout.Root.CheckAnimation() == false)
				{
					// After the closing clips finish, Off is called; while in OFF_00 the root
					// stays disabled.
					Off();
				}
				break;
			case emPhase.OFF_00:
				layout.Root.enabled = false;
				break;
			}
		}
		public void AddList( clQGuiEventRulePartsBase panel)
		{
			m_List.Add(panel);
			// Each part is kept in m_List and also placed in the "listspace" scroll area.
			AddInScrollViewY("listspace", panel);
		}
	}
}
