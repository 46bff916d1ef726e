/*
 * A page of five party character slots that slides in or out as one unit. Each Play method starts
 * a named slide animation on the root layout and sets m_phase to ANIM_IN or ANIM_EN. The enter
 * methods work only from the fully off phase and also call In on every child, while the leave
 * methods are ignored once the page is off. Out turns the page off at once, with no animation.
 */
using UnityEngine;
using LandeLor.Game.Common;
using LandeLor.Game;
using LandeLor.Game.Menu;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
    //-------------------------------------------------------------------------
    // メニューから抜けた時の演出に使用する
    //-------------------------------------------------------------------------
    class clQGuiPartySelectPage : clQGuiBase
    {
        private const int	CHARA_NUM	= 5;

        private clQGuiPartySelectChara[]	m_Chara;

        public clQGuiPartySelectPage() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT) {}

        public clQGuiPartySelectChara[]	Chara	{ get { return m_Chara; } }

        protected override void Awake()
        {
			clQGuiBase.AssetBundleFileInfo info = new  clQGuiBase.AssetBundleFileInfo();

			info.bundle		= "Layout_party2";
			info.layout		= "party2_sw_sel_p_party_anim_layout";
			info.anim_list.Add( "party2_sw_sel_p_party_anim_anim" );

			base.bundle_file_info_list.Add( info );

			// キャラの数だけ初期化
			m_Chara		= new clQGuiPartySelectChara[CHARA_NUM];

			for( int i=0; i<CHARA_NUM; i++ )
			{
				m_Chara[i]	= new clQGuiPartySelectChara();
				// Children are named with one-based numbers, ch1 to ch5.
				AddChild( "ch" + ( i + 1 ).ToString(), m_Chara[i] );
			}
		}

		// メニューの座標と同じ位置で動かしたい時、処理のタイミングがおかしくなるのでここで行う
		public void	PlayLeaveLeft()
		{
			if( IsOff() )	return;

			// The left exit plays st_00_01 and the right exit st_00_02. ANIM_EN marks that an out
			// animation is running.
			layout.Root.StartAllAnimGoStop( "st_00_01" );
			m_phase			= emPhase.ANIM_EN;
		}

		public void	PlayEnterLeft()
		{
            if (m_phase != emPhase.OFF_00)
            {
                return;
            }

			layout.Root.enabled		= true;
			layout.Root.StartAllAnimGoStop( "st_01_00" );

			// 子供の演出呼んで回る
			for( int i=0; i<child_list.Count; i++ )
			{
				child_list[i].In();
			}

			// Entering also activates the root game object and turns on layout drawing before
			// setting ANIM_IN.
			layout.Root.SetActiveGameObject( true );
			LayoutDraw	 = true;
			m_phase			= emPhase.ANIM_IN;
		}

		public void	PlayLeaveRight()
		{
			if( IsOff() )	return;

			layout.Root.StartAllAnimGoStop( "st_00_02" );
			m_phase			= emPhase.ANIM_EN;
		}
		public void	PlayEnterRight()
		{
            if (m_phase != emPhase.OFF_00)
            {
                return;
            }

            layout.Root.enabled = true;
            layout.Root.StartAllAnimGoStop("st_02_00");


            // 子供の演出呼んで回る
			for( int i=0; i<child_list.Count; i++ )
			{
				child_list[i].In();
			}

			layout.Root.SetActiveGameObject( true );
			LayoutDraw	 = true;
			m_phase			= emPhase.ANIM_IN;
		}

		public override void	Out()
		{
			// Use PlayLeaveLeft or PlayLeaveRight for an animated exit; Out skips the animation.
			Off();
		}

	}	// class clQGuiPartySelectPage : clQGuiBase
}	//	namespace LandeLor
