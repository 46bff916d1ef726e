/*
 * Animated touchable marker used by tutorial steps. DoUpdate enables touch checks while sliding
 * in, switches to looping animations once in, and disables touch and turns off after sliding out.
 * The constructor flag makes IsAnim always report false.
 */
using UnityEngine;
using LandeLor.Game.Common;
using LandeLor.Game.Adx;
using LandeLor.Game.Menu;
using LanbeTix;
using LanbeTix.Gfx;
using Message = LanbeTix.MessageManager;

namespace LandeLor
{
	internal class clQGuiTutorialButton : clQGuiButton
	{
		private bool m_isTouchEnabled;
		private	bool m_IsTutorialButton;

		public clQGuiTutorialButton(bool is_use_button)
			: base(PostRenderManager.emGuiLayer.DEFAULT)
		{
			m_IsTutorialButton = is_use_button;
		}

		/// 更新
		protected override void DoUpdate()
		{
			UpdateTouchStat();	//親のボタンに飛ばす

			switch (m_phase) 	//状態別更新
			{
				case emPhase.ANIM_IN:
					// The flag makes touch checking switch on only once per slide-in instead of on
					// every frame of the animation.
					if (!m_isTouchEnabled)
					{
						EnableTouchCheck(true, true);
						m_isTouchEnabled = true;
					}
					if (!layout.Root.CheckAnimation()) {
						layout.Root.StartAllAnimLoop( "lo_" );
						m_phase = emPhase.ON_00;
					}
					break;
				case emPhase.ON_00:
					break;
				case emPhase.ANIM_EN:
					if (!layout.Root.CheckAnimation()) {
						EnableTouchCheck(false, true);
						m_isTouchEnabled = false;
						Off();
					}
					break;
				case emPhase.OFF_00:
					layout.Root.enabled = false;
					break;
			}
		}

		//アニメチェック
		public bool CheckAnimation() {
			// Phase-based, unlike IsAnim, so it still reports the slides when the constructor flag
			// is true.
			return ( m_phase == emPhase.ANIM_IN ) || ( m_phase == emPhase.ANIM_EN );
		}

		public override bool IsAnim(){
			if (m_IsTutorialButton) {
				return false;
			}
			return base.IsAnim ();
		}
	}
}
