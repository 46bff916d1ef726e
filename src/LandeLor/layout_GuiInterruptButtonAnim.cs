/*
 * Interrupt popup with an interrupt button and a retire button. Awake adds the popup bundle, loads
 * each button and attaches them as "btn_00" and "btn_01". DoUpdate turns touch on right after
 * ANIM_IN and, in ON_00, records which button was released. Callers poll GetTouchButton and can
 * reset the result with ClearTouchButton.
 */
using UnityEngine;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game.Common;
using LandeLor.Game.Menu;

namespace LandeLor
{
	public class clQGuiInterruptAnim : clQGuiBase
	{
		public clQGuiInterruptAnim() : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}

		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle="Layout_pop_w";
			info.layout="pop_w_sw_interrupt_anim_layout";
			info.anim_list.Add("pop_w_sw_interrupt_anim_anim");
			info.pack_list.Add("pop_w_pack");
			bundle_file_info_list.Add( info );
			m_btn_in = new clQGuiInterruptBtn_interrupt();
			m_btn_in.Load();
			AddChild( "btn_00", m_btn_in );
			m_btn_re = new clQGuiInterruptBtn_retire();
			m_btn_re.Load();
			AddChild( "btn_01", m_btn_re );
		}	

		protected override void DoUpdate()
		{
			switch( m_phase )
			{
				case emPhase.ANIM_IN:
					// There is no wait for the intro animation: touch is enabled and the phase is
					// set on the first update.
					layout.Root.EnableTouchCheck( true );
					m_phase = emPhase.ON_00;
					m_iTouchButton = -1;
					break;
				case emPhase.ON_00:
					// Recomputed on every update: 0 for interrupt, 1 for retire and -1 otherwise.
					// A release is therefore seen only until the next update, and interrupt wins
					// if both are released together.
					if( m_btn_in.GetOffEdge() ) m_iTouchButton = 0;
					else if( m_btn_re.GetOffEdge() ) m_iTouchButton = 1;
					else m_iTouchButton = -1;
					break;
				case emPhase.OFF_00:
					m_iTouchButton = -1;
					layout.Root.enabled = false;
					break;
			}
		}	

		public void SetPopText( string str ) 
		{
			SetText( "sw_interrupt_poptxt_00", str );
		}

		public int GetTouchButton()
		{
			return m_iTouchButton;
		}

		public void ClearTouchButton()
		{
			m_iTouchButton = -1;
		}

		private clQGuiInterruptBtn_interrupt m_btn_in;
		private clQGuiInterruptBtn_retire m_btn_re;

		/// <summary>
		/// Index of the released button; -1 when none.
		/// </summary>
		private int m_iTouchButton = -1;
	}

	/// <summary>
	/// Interrupt button that loads the first interrupt layout and animation from the popup bundle.
	/// </summary>
	public class clQGuiInterruptBtn_interrupt : clQGuiButton
	{
		public clQGuiInterruptBtn_interrupt() : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}
		
		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle="Layout_pop_w";
			info.layout="pop_w_sw_btn_interrupt1_anim_layout";
			info.anim_list.Add("pop_w_sw_btn_interrupt1_anim_anim");
			info.pack_list.Add("pop_w_pack");
			bundle_file_info_list.Add( info );
		}	
	}

	/// <summary>
	/// Retire button that loads the second interrupt layout and animation from the popup bundle.
	/// </summary>
	public class clQGuiInterruptBtn_retire : clQGuiButton
	{
		public clQGuiInterruptBtn_retire() : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}
		
		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle="Layout_pop_w";
			info.layout="pop_w_sw_btn_interrupt2_anim_layout";
			info.anim_list.Add("pop_w_sw_btn_interrupt2_anim_anim");
			info.pack_list.Add("pop_w_pack");
			bundle_file_info_list.Add( info );
		}	
	}
}
