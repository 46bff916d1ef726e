/*
 * Hosts one rule panel on the POPUP3 layer and exposes it through Panel so callers can fill it.
 */
using UnityEngine;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiEventRule : clQGuiBase
	{
		private clQGuiEventRulePanel m_Panel;
		public clQGuiEventRule() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP3)
		{}

		public clQGuiEventRulePanel Panel{ get{ return m_Panel;}}

		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_event";
			info.layout = "event_root_evrulerewa_01_layout";
			info.anim_list.Add("event_root_evrulerewa_01_anim");
			info.pack_list.Add("event_pack");
			AddBundleFileInfo(info);

			m_Panel = new clQGuiEventRulePanel();
			AddChild("evrule", m_Panel);
		}

		public override void Out()
		{
			if (IsOff())
			{
				return;
			}
			// Closing plays the "en_" clips and sets ANIM_EN without calling base.Out; an
			// already-off popup is left alone.
			layout.Root.StartAllAnimGoStop("en_");
			m_phase = emPhase.ANIM_EN;
		}
	}
}
