/*
 * Turns two image buttons of one layout into an on/off switch, driven by updateTouchInfo each
 * frame. Touch entry 0 acts as the OFF button and entry 1 as the ON button. A press shows its side
 * at once. The value is_state changes, and its callback fires, only when the press is released on
 * the same button it began on. Any other outcome redraws the buttons from is_state.
 */
using System;
using UnityEngine;
using LanbeTix;
using Gfx = LanbeTix.Gfx;

namespace LanbeTix
{
	public class SwitchBaseUIC : BaseUIC
	{
		/// <summary>
		/// Indexes m_event_switch_call, and Num sizes that array to two slots.
		/// </summary>
		public enum eSwitchEventType : int
		{
			OFF_ReleaseIn = 0,
			ON_ReleaseIn,

			Num,
		}

		public const byte SWITCH_OFF = 0;
		public const byte SWITCH_ON = 1;

		private bool is_state = false;
		private Gfx.ImageButton button_Off;
		private Gfx.ImageButton button_On;
		protected UICEventerCall[] m_event_switch_call = new UICEventerCall[(int)eSwitchEventType.Num];

		/// <summary>
		/// Draws OFF as pressed and ON as released, which matches is_state starting as false.
		/// </summary>
		public SwitchBaseUIC(Gfx.Layout layout, string id_off, string id_on)
		{
			Layout = layout;
			SetTouchedInfo(id_off);
			SetTouchedInfo(id_on);
			button_Off = m_layout.FindViewById(id_off) as Gfx.ImageButton;
			if (button_Off != null) {
				button_Off.SetState(Gfx.ImageButton.State.touch);
			}
			button_On = m_layout.FindViewById(id_on) as Gfx.ImageButton;
			if (button_On != null) {
				button_On.SetState(Gfx.ImageButton.State.untouch);
			}
		}
		
		/// <summary>
		/// Both setters change only is_state, and the buttons show the new value at the next
		/// setSwitchView call made from updateTouchInfo.
		/// </summary>
		public bool IsOFF {
			get{ bool _is_off = false;return is_state == _is_off;}
			set{is_state = !value;}
		}
		public bool IsON {
			get{ bool _is_on = true;return is_state == _is_on;}
			set{is_state = value;}
		}

		public void SetSwitchEventCallObjecet(eSwitchEventType event_type, UICEventerCall eventcall)
		{
			m_event_switch_call[(int)event_type] = eventcall;
		}

		/// <summary>
		/// False draws OFF as pressed and ON as released, true does the reverse, and a button that
		/// was not found is skipped.
		/// </summary>
		private void setSwitchView (bool state)
		{
			if (!state) {
				if (button_Off != null) {
					button_Off.SetState(Gfx.ImageButton.State.touch);
				}
				if (button_On != null) {
					button_On.SetState(Gfx.ImageButton.State.untouch);
				}
			} else {
				if (button_Off != null) {
					button_Off.SetState(Gfx.ImageButton.State.untouch);
				}
				if (button_On != null) {
					button_On.SetState(Gfx.ImageButton.State.touch);
				}
			}
		}

		/// <summary>
		/// Runs the registered OFF callback if one is set; because the method is virtual,
		/// subclasses can override it to react directly.
		/// </summary>
		public virtual void eventOffTouchReleaseIn(string id, TouchInfo info)
		{
			if (m_event_switch_call[(int)eSwitchEventType.OFF_ReleaseIn] != null)
			{
				m_event_switch_call[(int)eSwitchEventType.OFF_ReleaseIn]();
			}
		}
		public virtual void eventOnTouchReleaseIn(string id, TouchInfo info)
		{
			if (m_event_switch_call[(int)eSwitchEventType.ON_ReleaseIn] != null)
			{
				m_event_switch_call[(int)eSwitchEventType.ON_ReleaseIn]();
			}
		}
		
		public override void eventBaseUpdate ()
		{
		}
		
		public override void updateTouchInfo (bool touch, TouchInfo info, Gfx.Layout root_lay, string id)
		{
			// Does nothing unless exactly two touched entries exist, because the indexing below
			// assumes entries 0 and 1.
			if (mTouchedInfoList.Count != 2) {return;}

			// While the switch is disabled, each entry copies its state to last_state and is
			// reset, so no value change or callback can happen.
			if (!m_is_enable) {
				for (int i=0;i<mTouchedInfoList.Count;i++) {
					mTouchedInfoList[i].last_state = mTouchedInfoList[i].state;
					mTouchedInfoList[i].ResetState();
				}
			} else {
				mTouchedInfoList[0].last_state = mTouchedInfoList[0].state;
				mTouchedInfoList[1].last_state = mTouchedInfoList[1].state;
				if (touch) {
					// A hit counts for a button only when the id matches and the touched root
					// layout is this switch's own layout.
					bool register_lay = (id.CompareTo(mTouchedInfoList[0].id) == 0) && (root_lay == m_layout);
					bool close_lay = (id.CompareTo(mTouchedInfoList[1].id) == 0) && (root_lay == m_layout);
					// A new touch on either button previews that side, and a touch anywhere else
					// marks both entries TouchOut and redraws from is_state.
					if (info.state == TouchState.BEGAN) {
						if (register_lay) {
							mTouchedInfoList[0].state = eTouchState.TouchIn;
							mTouchedInfoList[0].is_touch = true;
							mTouchedInfoList[1].state = eTouchState.None;
							mTouchedInfoList[1].is_touch = false;
							setSwitchView(false);
							eventTouchIn(id, info);
							return;
						} else if (close_lay) {
							mTouchedInfoList[0].state = eTouchState.None;
							mTouchedInfoList[0].is_touch = false;
							mTouchedInfoList[1].state = eTouchState.TouchIn;
							mTouchedInfoList[1].is_touch = true;
							setSwitchView(true);
							eventTouchIn(id, info);
							return;
						}
						mTouchedInfoList[0].state = eTouchState.TouchOut;
						mTouchedInfoList[0].is_touch = false;
						mTouchedInfoList[1].state = eTouchState.TouchOut;
						mTouchedInfoList[1].is_touch = false;
						setSwitchView(is_state);
						eventTouchOut(id, info);
						return;
					} else if ((info.state == TouchState.ENDED) && (register_lay || close_lay)) {
						if (mTouchedInfoList[0].is_touch && register_lay) {
							mTouchedInfoList[0].state = eTouchState.ReleaseIn;
							mTouchedInfoList[1].state = eTouchState.None;
							setSwitchView(false);
							if (is_state) {
								is_state = false;
								eventOffTouchReleaseIn(id, info);
							}
							return;
						} else if (mTouchedInfoList[1].is_touch && close_lay) {
							mTouchedInfoList[0].state = eTouchState.None;
							mTouchedInfoList[1].state = eTouchState.ReleaseIn;
							setSwitchView(true);
							if (!is_state) {
								is_state = true;
								eventOnTouchReleaseIn(id, info);
							}
							return;
						}
						// The finger was lifted on the other button than the one pressed, so the
						// old value is kept and both entries are cleared.
						setSwitchView(is_state);
						mTouchedInfoList[0].ResetState();
						mTouchedInfoList[1].ResetState();
						return;
					} else if (info.state == TouchState.ENDED) {
						if (mTouchedInfoList[0].is_touch) {
							mTouchedInfoList[0].state = eTouchState.ReleaseOut;
							mTouchedInfoList[1].state = eTouchState.None;
							eventTouchReleaseOut(id, info);
						} else if (mTouchedInfoList[1].is_touch) {
							mTouchedInfoList[0].state = eTouchState.None;
							mTouchedInfoList[1].state = eTouchState.ReleaseOut;
							eventTouchReleaseOut(id, info);
						} else {
							mTouchedInfoList[0].ResetState();
							mTouchedInfoList[1].ResetState();
						}
						setSwitchView(is_state);
						return;
					} else if ((info.state == TouchState.MOVED) && (register_lay || close_lay)) {
						if (mTouchedInfoList[0].is_touch && register_lay) {
							mTouchedInfoList[0].state = eTouchState.PressIn;
							mTouchedInfoList[1].state = eTouchState.None;
							setSwitchView(false);
							eventPressMove(id, info);
							return;
						} else if (mTouchedInfoList[1].is_touch && close_lay) {
							mTouchedInfoList[0].state = eTouchState.None;
							mTouchedInfoList[1].state = eTouchState.PressIn;
							setSwitchView(true);
							eventPressMove(id, info);
							return;
						} else if (mTouchedInfoList[0].is_touch) {
							mTouchedInfoList[0].state = eTouchState.PressOut;
							mTouchedInfoList[1].state = eTouchState.None;
							setSwitchView(is_state);
							eventPressMoveOut(id, info);
							return;
						} else if (mTouchedInfoList[1].is_touch) {
							mTouchedInfoList[0].state = eTouchState.None;
							mTouchedInfoList[1].state = eTouchState.PressOut;
							setSwitchView(is_state);
							eventPressMoveOut(id, info);
							return;
						}
						setSwitchView(is_state);
						return;
					} else if (info.state == TouchState.MOVED) {
						if (mTouchedInfoList[0].is_touch) {
							mTouchedInfoList[0].state = eTouchState.PressOut;
							mTouchedInfoList[1].state = eTouchState.None;
							eventPressMoveOut(id, info);
						} else if (mTouchedInfoList[1].is_touch) {
							mTouchedInfoList[0].state = eTouchState.None;
							mTouchedInfoList[1].state = eTouchState.PressOut;
							eventPressMoveOut(id, info);
						} else {
							mTouchedInfoList[0].ResetState();
							mTouchedInfoList[1].ResetState();
						}
						setSwitchView(is_state);
						return;
					}
				} else {
					if (mTouchedInfoList[0].state == eTouchState.TouchIn
					    || mTouchedInfoList[0].state == eTouchState.PressIn) {
						mTouchedInfoList[0].state = eTouchState.ReleaseIn;
						setSwitchView(false);
						if (is_state) {
							is_state = false;
							eventOffTouchReleaseIn(id, info);
						}
						return;
					} else if (mTouchedInfoList[1].state == eTouchState.TouchIn
					           || mTouchedInfoList[1].state == eTouchState.PressIn) {
						mTouchedInfoList[1].state = eTouchState.ReleaseIn;
						setSwitchView(true);
						if (!is_state) {
							is_state = true;
							eventOnTouchReleaseIn(id, info);
						}
						return;
					} else if (mTouchedInfoList[0].state == eTouchState.PressOut) {
						mTouchedInfoList[0].state = eTouchState.ReleaseOut;
						mTouchedInfoList[1].state = eTouchState.None;
						setSwitchView(is_state);
						eventTouchReleaseOut(id, info);
					} else if (mTouchedInfoList[1].state == eTouchState.PressOut) {
						mTouchedInfoList[0].state = eTouchState.None;
						mTouchedInfoList[1].state = eTouchState.ReleaseOut;
						setSwitchView(is_state);
						eventTouchReleaseOut(id, info);
					} else {
						setSwitchView(is_state);
						mTouchedInfoList[0].ResetState();
						mTouchedInfoList[1].ResetState();
					}
				}
			}
		}
	}
}
