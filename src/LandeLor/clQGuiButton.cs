/*
 * Turns the first touch of each update into a press state and drives a phase machine from it.
 * DoUpdate calls UpdateTouchStat first, so every phase case reads the state for this update: ON_00
 * calls Go(1) on a press or a Trigger call, ON_01 calls Go(2) on release and drops back to ON_00
 * when the touch is gone, ON_03 waits for the finger to hold again or leave, and ANIM_GO settles
 * on the phase for the last Go target. An accepted touch is marked used, and a touch already
 * marked used sets no state here. Trigger and the InputManager's TouchCutOff flag are set together
 * and cleared together.
 */
using UnityEngine;

namespace LandeLor
{
	public class clQGuiButton : clQGuiBase
	{
		public enum BUTTON_SE
		{
			eNone,
			eEnter,
			eCancel,
		}

		public enum BUTTON_STAT
		{
			eNone,		//touchされていない
			eOnEdge,    //touchされた瞬間
			eHold,      //touch継続中
			eRelease,   //touch継続中だが触っていない場所に指がある
			eOffEdge	//touchを離された
		}

		private BUTTON_SE m_se_type = BUTTON_SE.eNone;

		protected	LanbeTix.Gfx.ScrollView	m_ParentScroller;

		protected BUTTON_STAT m_stat = BUTTON_STAT.eNone;

		private bool m_uncheck_scroll = false;
		private bool m_isForceSet = false;
		private BUTTON_STAT m_force_stat = BUTTON_STAT.eNone;

		public clQGuiButton(LanbeTix.Gfx.PostRenderManager.emGuiLayer layer = LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT) : base(layer)
		{
			
			m_bEnable = true;
			m_bTrigger = false;
		}

		public BUTTON_SE ButtonSE
		{
			get { return m_se_type; }
			set { m_se_type = value; }
		}

		public bool UncheckScroll
		{
			get { return m_uncheck_scroll; }
			set { m_uncheck_scroll = value; }
		}

		/// <summary>
		/// Counts ON_01 to ON_03 as animating on top of whatever the base reports, so a button in a
		/// press cycle reads as busy.
		/// </summary>
		public override bool IsAnim()
		{
			bool ret = base.IsAnim();

			switch (m_phase)
			{
			case emPhase.ON_01:
			case emPhase.ON_02:
			case emPhase.ON_03:
				ret = true;
				break;
			}

			return ret;
		}

		protected bool m_bTrigger;
		/// <summary>
		/// Simulates a press without a touch: it is honoured in ON_00 and ON_01, and input cut-off
		/// stays on until ON_01 or ON_02 clears the flag. Calls while one is already pending do
		/// nothing.
		/// </summary>
		public void Trigger()
		{
			if (false == m_bTrigger)
			{
				m_bTrigger = true;
				LanbeTix.InputManager.Instance.TouchCutOff = true;
			}
		}

		private bool m_bEnable = true;
		public bool Enable
		{
			get { return m_bEnable; }
			set { m_bEnable = value; }
		}

		protected override void DoUpdate()
		{

			UpdateTouchStat();

			switch( m_phase )
			{
			case emPhase.ANIM_IN:
				if( !layout.Root.CheckAnimation() )
				{
					layout.Root.StartAllAnimLoop("lo_");
					EnableTouchCheck( true, true );
					m_phase = emPhase.ON_00;
				}
				break;
			case emPhase.ON_00:
				if( GetOnEdge() || m_bTrigger )
				{
					Go( 1 );
				}
				break;
			case emPhase.ON_01:
				if(GetOffEdge()||m_bTrigger )
				{
					// A triggered press has no real release, so the release state is forced here
					// before moving on.
					if(m_bTrigger)
					{
						m_stat = BUTTON_STAT.eOffEdge;
						m_bTrigger = false;
						LanbeTix.InputManager.Instance.TouchCutOff = false;
					}

					Go( 2 );
				}
				if( IsRelease() )
				{
					m_phase = emPhase.ON_03;
				}
	
				// No touch on the button at all ends the press without firing and returns to the
				// idle loop.
				if(IsNone())
				{
					layout.Root.StartAllAnimLoop("lo_");
					m_phase = emPhase.ON_00;
				}
				break;
			case emPhase.ON_02:
				if(m_bTrigger)
				{
					m_bTrigger = false;
					LanbeTix.InputManager.Instance.TouchCutOff = false;
				}

				layout.Root.StartAllAnimLoop("lo_");
				m_phase = emPhase.ON_00;
				break;
			case emPhase.ON_03:
				if( IsHold() )
				{
					m_phase = emPhase.ON_01;
				}

				if(IsNone())
				{
					layout.Root.StartAllAnimLoop("lo_");
					m_phase = emPhase.ON_00;
				}
				break;
			case emPhase.ANIM_GO:
				if( !layout.Root.CheckAnimation() )
				{
					// The target is padded to two digits by D02, so a target of 1 loops lo_01.
					layout.Root.StartAllAnimLoop("lo_"+m_go_target.ToString("D02"));
					m_phase = (emPhase.ON_TAP+m_go_target);
				}
				break;
			case emPhase.ANIM_EN:
				if( !layout.Root.CheckAnimation() )
				{
					EnableTouchCheck( false, true );
					Off();
				}
				break;
			case emPhase.OFF_00:
				layout.Root.enabled = false;
				break;
			}
		}

		/// <summary>
		/// Only eEnter and eCancel play a sound; eNone stays silent. It runs from UpdateTouchStat
		/// on a release inside the button.
		/// </summary>
		protected virtual void PlayButtonSE()
		{
			switch (m_se_type)
			{
				case BUTTON_SE.eEnter:
					LandeLor.Game.GameManager.Instance.SoundManager.PlaySE(LandeLor.Game.SoundManager.eSoundID.SE_ENTER, false);
					break;
				case BUTTON_SE.eCancel:
					LandeLor.Game.GameManager.Instance.SoundManager.PlaySE(LandeLor.Game.SoundManager.eSoundID.SE_CANCEL, false);
					break;
			}
		}

		/**
		 *	ボタンが押下されたか判定.
		 */
		public override bool GetOnEdge()
		{
			return m_stat == BUTTON_STAT.eOnEdge;
		}

		/**
		 *	ボタンが押されたまま = スクロールなどへの移行の判定.
		 */
		public override bool IsHold()
		{
			return m_stat == BUTTON_STAT.eHold;
		}

		/**
		 *	ボタンから指が離れたので + この処理の後にOffEdgeが来る.
		 */
		public override bool IsRelease()
		{
			return m_stat == BUTTON_STAT.eRelease;
		}

		/**
		 *	ボタンが押下後離されたか判定.
		 */
		public override bool GetOffEdge()
		{
			return m_stat == BUTTON_STAT.eOffEdge;
		}

		public override bool IsNone()
		{
			return m_stat == BUTTON_STAT.eNone;
		}

		public virtual bool IsWaiting()
		{
			return m_phase == emPhase.ON_00;
		}

		/// <summary>
		/// The stored state replaces the computed one at the end of the next UpdateTouchStat that
		/// gets that far; the early returns there leave it pending.
		/// </summary>
		public void ForceSetButtonStat(BUTTON_STAT stat)
		{
			m_isForceSet = true;
			m_force_stat = stat;
		}

		protected void UpdateTouchStat()
		{
			BUTTON_STAT last_stat = m_stat;
			// Resetting first means edge states such as eOnEdge last for a single update unless a
			// new touch sets them again.
			m_stat = BUTTON_STAT.eNone;
			//親にスクロールビューがあった場合の処理.
			if (m_ParentScroller != null)
			{
				// While the parent scroll view moves, the button reads eNone, so drags over it
				// don't count as presses.
				if (m_ParentScroller.Movement)
				{
					return;
				}
			}

			//layerによるタップ判定
			bool tap_use = true;
			// SYSTEM-layer buttons skip the loading and scene checks and stay touchable.
			if (this.Layer != LanbeTix.Gfx.PostRenderManager.emGuiLayer.SYSTEM)
			{
				if (Game.GameManager.Instance.LoadingInfo)
				{
					return;	//スクリプトロード中は触れない
				}

				// シーンの状態でタップさせるか判定
				if( (LanbeTix.Singleton<LandeLor.Game.BelratorGlobal>.Instance.CurrentScene != null) &&
				    ( LanbeTix.Singleton<LandeLor.Game.BelratorGlobal>.Instance.CurrentScene.PermitBtnTouch() == false ) )
				{
					tap_use = false;
				}
				else
				{
					tap_use = true;
				}
			}

			if (tap_use && m_bEnable)
			{
				if (Game.GameManager.Instance.QguiManager.LayerTouchEnable((int)Layer) == true)
				{
					LanbeTix.TouchInfo t_info = LanbeTix.InputManager.Instance.GetTouchInfo(0);

					if (t_info == null)
					{
						return;
					}

					// A non-empty id is the case where the touch can set press states; an empty
					// one can at most turn a hold into eRelease.
					string touch_id = layout.TouchUpdate(t_info);
					if (touch_id != string.Empty)
					{
						if (layout.Root.IsTouchCheck == true && t_info.used == false)	//触っているタッチがあったら
						{

							if (t_info.state == LanbeTix.TouchState.BEGAN && t_info.used == false)
							{
								t_info.used = true;
								m_stat = BUTTON_STAT.eOnEdge;
							}
							else if (t_info.state == LanbeTix.TouchState.MOVED && t_info.used == false)
							{
								// MOVED and ENDED count only if the previous update already had a
								// state, so a finger dragged onto the button from elsewhere never
								// becomes a hold or a release.
								if (last_stat != BUTTON_STAT.eNone)
								{
									t_info.used = true;
									m_stat = BUTTON_STAT.eHold;
								}
							}
							else if (t_info.state == LanbeTix.TouchState.ENDED && t_info.used == false)
							{
								if (last_stat != BUTTON_STAT.eNone)
								{
									t_info.used = true;
									m_stat = BUTTON_STAT.eOffEdge;
									PlayButtonSE();
								}
							}
						}
					}
					else
					{
						//虫眼鏡の背景ボタン用の処理.
						//MOVEDのボタンは、移動させた指に反応とかだと思います

						if (t_info.state == LanbeTix.TouchState.MOVED)
						{
							// A held finger that moves while the id is empty becomes eRelease,
							// which lets ON_01 move to ON_03.
							if (last_stat == BUTTON_STAT.eHold || last_stat == BUTTON_STAT.eRelease)
							{
								m_stat = BUTTON_STAT.eRelease;
							}
						}
					}
				}
			}

			if(m_isForceSet)
			{
				m_stat = m_force_stat;
				m_isForceSet = false;
			}
		}

		public void SetParentScrollView(LanbeTix.Gfx.ScrollView scroll)
		{
			m_ParentScroller = scroll;
		}
	}
}
