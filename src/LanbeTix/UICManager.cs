/*
 * Sends the first touch to the registered UIC objects once per frame. Update finds which root
 * layout the touch hit and, while input is enabled, passes the result to every UIC's
 * updateTouchInfo. It then runs each UIC's per-frame events. Additions and deletions wait in
 * buffer lists and are applied only at the end of Update, so code called from these loops can
 * queue changes without modifying a list that is being enumerated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LanbeTix;
using LanbeTix.Gfx;

namespace LanbeTix {
	public class UICManager
	{
		private class stUICLayoutInfo {
			public Layout layout;
		}

		private bool	m_input_enable = false;//!< タッチ状態入力が有効か
		/// <summary>
		/// Holds the touch while it has hit a layout, and is cleared when that touch ends or no
		/// finger is down; IsTouchLayout reads it.
		/// </summary>
		private TouchInfo m_info;
		private List<stUICLayoutInfo> m_layout_list = new List<stUICLayoutInfo>();//!< リスト.
		private List<BaseUIC> m_uic_list = new List<BaseUIC>();//!< リスト.
		private List<stUICLayoutInfo> m_layout_add_list = new List<stUICLayoutInfo>();//<! Layoutの追加バッファ
		private List<BaseUIC> m_uic_add_list = new List<BaseUIC>();//<! UICの追加バッファ
		private List<stUICLayoutInfo> m_layout_del_list = new List<stUICLayoutInfo>();//<! Layoutの削除バッファ
		private List<BaseUIC> m_uic_del_list = new List<BaseUIC>();//<! UICの削除バッファ
	
		/// <summary>
		/// When true, a root layout that has a parent only accepts touches that also fall inside
		/// the parent's area.
		/// </summary>
		private bool m_parent_range = true;//!< 親Layoutの範囲外にタッチしたものが効くか.

		//! コンストラクタ.
		public UICManager () {
			m_uic_list.Clear();
		}

		public bool IsTouchLayout{get{return m_info != null;}}

		/// <summary>
		/// UIC state input enable.
		/// </summary>
		/// <value><c>true</c> if UIC state input enable; otherwise, <c>false</c>.</value>
		public bool InputEnable {
			get { return m_input_enable; }
			set { m_input_enable = value; }
		}
		/// <summary>
		/// Layoutが親Layoutの範囲外にタッチしたものが効くか
		/// </summary>
		public bool InputEnableParentRange {
			get {return m_parent_range;}
			set {m_parent_range = value;}
		}

		public void AddRootLayout (Layout layout) {
			stUICLayoutInfo _add = new stUICLayoutInfo();
			_add.layout = layout;
			m_layout_add_list.Add(_add);
		}
		/// <summary>
		/// Only a layout already in the active list can be queued, so one still waiting in the add
		/// buffer is not found.
		/// </summary>
		public void DeleteRootLayout (Layout layout) {
			for (int i=0;i<m_layout_list.Count; i++) {
				if (m_layout_list[i].layout == layout) {
					m_layout_del_list.Add(m_layout_list[i]);
					break;
				}
			}
		}

		//! UICの追加.
		public void AddUIC (BaseUIC obj) {
			m_uic_add_list.Add(obj);
		}
		//! UICの削除.
		public void DeleteUIC (BaseUIC obj) {
			if (obj == null) { return; }
			// Likewise, only a UIC already in the active list can be queued for deletion.
			int _list_index = m_uic_list.IndexOf(obj);
			if(_list_index != -1){ m_uic_del_list.Add(m_uic_list[_list_index]); }
		}
		public void ClearUIC () {
			for (int i=0;i<m_uic_list.Count;i++) {
				m_uic_del_list.Add(m_uic_list[i]);
			}
		}

		//! UICの状態の更新.
		public void Update ()
		{
			bool _touch = false;
			string _id = string.Empty;
			Layout _lay = null;
			TouchInfo _touch_info = null;
			if (m_input_enable) {
				if (InputManager.Instance.TouchCount > 0)
				{
					_touch = true;
					_touch_info = InputManager.Instance.GetTouchInfo(0);
					// いずれかのRootLayoutにタッチしているかのチェック
					foreach (stUICLayoutInfo _layout_info in m_layout_list) {
						Layout _root_lay = _layout_info.layout;
						if (!_root_lay.Root.enabled) {continue;}

						string _touch_id = _root_lay.TouchUpdate(_touch_info);
						if (_touch_id.Length > 0) {
							ViewBase _parent = _root_lay.Root.Parent;
							if (m_parent_range && _parent != null) {
								if (_parent.LayoutHitCheck(_touch_info.x, _touch_info.y)) {
									_id = _touch_id;
									_lay = _root_lay;
								}
							} else {
								_id = _touch_id;
								_lay = _root_lay;
							}
						}
					}
					if (_id != string.Empty) {
						m_info = _touch_info;
					}
					if (m_info != null) {
						if (m_info.state == TouchState.ENDED) {
							m_info = null;
						}
					}
				}
				else
				{
					foreach (stUICLayoutInfo _layout_info in m_layout_list) {
						_layout_info.layout.UntouchUpdate();
					}
					m_info = null;
				}
				// Every UIC receives the same hit id and layout and checks for itself whether it
				// is the target.
				foreach (BaseUIC _uic in m_uic_list) {
					_uic.updateTouchInfo( _touch, _touch_info, _lay, _id );
				}
			}

			// These per-frame events run even when input is disabled.
			foreach (BaseUIC _uic in m_uic_list) {
				_uic.eventBaseUpdate ();
				_uic.eventUpdate();
			}
			// addバッファのデータ追加
			if (m_layout_add_list.Count > 0) {
				foreach (stUICLayoutInfo _add in m_layout_add_list) {
					m_layout_list.Add(_add);
				}
				m_layout_add_list.Clear();
			}
			if (m_uic_add_list.Count > 0) {
				foreach (BaseUIC _add in m_uic_add_list) {
					m_uic_list.Add(_add);
				}
				m_uic_add_list.Clear();
			}

			// deleteバッファのデータ削除
			if (m_layout_del_list.Count > 0) {
				foreach (stUICLayoutInfo _del in m_layout_del_list) {
					m_layout_list.Remove(_del);
				}
				m_layout_del_list.Clear();
			}
			if (m_uic_del_list.Count > 0) {
				foreach (BaseUIC _del in m_uic_del_list) {
					m_uic_list.Remove(_del);
				}
				m_uic_del_list.Clear();
			}
		}
		// NetData取得処理完了検出通知.
		public void CompleteRequestNetData () {
			foreach (BaseUIC _uic in m_uic_list) {
				_uic.eventCompleteRequestNetData();
			}
		}
		// タッチ状態のリセット
		public void ResetAllUICState () {
			foreach (BaseUIC _uic in m_uic_list) {
				_uic.ResetState();
			}
		}
	}
}
