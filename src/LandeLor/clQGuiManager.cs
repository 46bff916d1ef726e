/*
 * Keeps GUI panels in one list per render layer and drives them each frame. Updete2 updates every
 * panel from the highest layer index down and decides per layer whether its touches count. OnGUI2
 * then calls each panel's OnGUI from the lowest layer up. Per-layer touch priorities can be set
 * directly, or pushed and popped on a stack of saved values. Create must run before any other
 * call, because it builds the arrays that every method indexes by (int)layer.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;

namespace LandeLor
{
	public class clQGuiManager 
	{
		public enum emGuiTouchPriority
		{
			NORMAL,
			EXCLUSIVE,
			ALLWAYS,
			DISABLE,
		}

		public clQGuiManager() {}

		public void Create()
		{
			// Both arrays get one slot per emGuiLayer name, so indexing by (int)layer relies on
			// the layer values running 0, 1, 2 and so on without gaps.
			qguis_in_layer = new List<clQGuiBase>[Enum.GetNames(typeof(LanbeTix.Gfx.PostRenderManager.emGuiLayer)).Length];

			for(int i = 0; i < Enum.GetNames(typeof(LanbeTix.Gfx.PostRenderManager.emGuiLayer)).Length; i++) {
				qguis_in_layer[i] = new List<clQGuiBase>();
			}

			m_touchDetectFlag = new emGuiTouchPriority[Enum.GetNames(typeof(LanbeTix.Gfx.PostRenderManager.emGuiLayer)).Length];

			for(int i = 0; i < m_touchDetectFlag.Length; i++) {
				m_touchDetectFlag[i] = emGuiTouchPriority.NORMAL;
			}
		}

		public void Add(clQGuiBase qgui)
		{
			// Removing first keeps a panel in at most one list, even if it is added twice. Remove
			// looks only in the list for the panel's current Layer.
			Remove(qgui);
			qguis_in_layer[(int)qgui.Layer].Add(qgui);
		}

		public void Remove(clQGuiBase qgui)
		{
			qguis_in_layer[(int)qgui.Layer].Remove(qgui);
		}

		public void DeleteAll(bool isForce = false)
		{
			for(int i = 0; i < qguis_in_layer.Length; i++) {
				List<clQGuiBase> qguis = qguis_in_layer[i];

				/// List から Removeしてループに失敗する対策として
				/// 末尾から順に翻す
				for(int k = qguis.Count - 1; k >= 0; k--) {
					// Panels flagged UseInAppResource are never deleted here, not even with
					// isForce. Other panels are deleted only if the manager may destroy them or
					// isForce is set.
					if(qguis[k].ManagerCanDestroy || isForce) {
						if(!qguis[k].UseInAppResource) {
							qguis[k].Delete();
						}
					}
				}
			}
		}


		/**
		 * @brief layer にuGUIのタッチ許可を発行する
		 * @param layer 対象レイヤー
		 * @param priority 優先
		 */
		public void SetTouchPriority(LanbeTix.Gfx.PostRenderManager.emGuiLayer layer, emGuiTouchPriority priority)
		{
			m_touchDetectFlag[(int)layer] = priority;
		}


		/**
		 * @brief ProrityをPushする
		 * @param layer 対象レイヤー
		 * @param priority ぷらいおりてぃ
		 */
		public void PushTouchPriority(LanbeTix.Gfx.PostRenderManager.emGuiLayer layer, emGuiTouchPriority priority)
		{
			// Saves the layer's current value so PopTouchPriority can restore it. For example,
			// pushing EXCLUSIVE on a NORMAL layer and then popping leaves it NORMAL again. Pops
			// undo pushes in reverse order.
			setting_stack.Push(new SettingInfo(layer, m_touchDetectFlag[(int)layer]));
			SetTouchPriority(layer, priority);
		}

		public void PopTouchPriority()
		{
			// Popping with nothing saved does nothing.
			if(setting_stack.Count > 0)
			{
				SettingInfo tmp = setting_stack.Pop();
				SetTouchPriority(tmp.m_layer, tmp.m_priority);
			}
		}

		public void ClearTouchPriority()
		{
			// Drops all saved values as well, so later pops cannot bring back priorities from
			// before the clear.
			setting_stack.Clear();
			for(int i = 0; i < m_touchDetectFlag.Length; i++) 
			{
				m_touchDetectFlag[i] = emGuiTouchPriority.NORMAL;
			}
		}

		/**
		* @brief layer のuGUIのタッチ許可を取得する
		* @param layer 対象レイヤー
		*/
		public emGuiTouchPriority GetTouchPriority(LanbeTix.Gfx.PostRenderManager.emGuiLayer layer)
		{
			return m_touchDetectFlag[(int)layer];
		}

		public bool LayerTouchEnable(int layer)
		{
			// Returns the flag Updete2 left behind, which after its loop holds the value computed
			// for layer 0.
			return m_bLayersTouchEnable;
		}

		public void FadeInUGUIText(Color col, float t, int layer)
		{
			// Covers layers 0 through layer inclusive. A negative layer touches no panels, and any
			// value at or past the last index covers them all.
			for(int i = 0; i < qguis_in_layer.Length && i <= layer; i++) {
				List<clQGuiBase> qguis = qguis_in_layer[i];				
				foreach(clQGuiBase qgui in qguis)
				{
					qgui.TextFadeIn(t,col);
				}
			}		
		}

		public void FadeOutUGUIText(Color col, float t, int layer)
		{
			for(int i = 0; i < qguis_in_layer.Length && i <= layer; i++) {
				List<clQGuiBase> qguis = qguis_in_layer[i];				
				foreach(clQGuiBase qgui in qguis)
				{
					qgui.TextFadeOut(t,col);
				}
			}		
		}

		public void FadeResetUGUIText(Color col, int layer)
		{
			for(int i = 0; i < qguis_in_layer.Length && i <= layer; i++) {
				List<clQGuiBase> qguis = qguis_in_layer[i];				
				foreach(clQGuiBase qgui in qguis)
				{
					qgui.TextFadeReset(col);
				}
			}		
		}

		public void Updete()
		{
			/// レンダーリング前にやる処理
		}

		public void Updete2()
		{
			int priLayer = -1;

			m_bLayersTouchEnable = true;

			// レイヤー単位の優先度を設定
			for(int l = qguis_in_layer.Length-1; l >= 0; l-- ) {
				List<clQGuiBase> qguis = qguis_in_layer[l];
				
				switch(m_touchDetectFlag[l]) {
				case emGuiTouchPriority.ALLWAYS:
					m_bLayersTouchEnable = true;
					break;
				case emGuiTouchPriority.NORMAL:
					m_bLayersTouchEnable = l >= priLayer;
					break;
				case emGuiTouchPriority.EXCLUSIVE:
					m_bLayersTouchEnable = l >= priLayer;
					if( m_bLayersTouchEnable ) priLayer = l;
					break;
				case emGuiTouchPriority.DISABLE:
					m_bLayersTouchEnable = false;
					break;
				}

				// 更新を呼ぶ
				bool bTouched = false;
				// A press can close a screen that deletes panels of this layer (they leave the list):
				// the loop runs over a copy and skips the ones gone meanwhile.
				foreach(clQGuiBase qgui in qguis.ToArray())
				{
					if( !qguis.Contains(qgui) ) continue;
					qgui.Update();
					// Every panel is updated; only the touch check depends on the layer's flag.
					if( m_bLayersTouchEnable ) bTouched |= qgui.IsTouch();
				}

				// タッチ検出があった場合
				if( bTouched && priLayer < l ) priLayer = l;
			}
		}

		public void OnGUI()
		{
		}
		public void OnGUI2()
		{
			/// レンダリング後にやる処理
			for(int i = 0; i < qguis_in_layer.Length; i++) {
				List<clQGuiBase> qguis = qguis_in_layer[i];
				foreach(clQGuiBase qgui in qguis) {
					qgui.OnGUI();
				}
			}
		}

		List<clQGuiBase>[] qguis_in_layer;
		emGuiTouchPriority[] m_touchDetectFlag;
		bool m_bLayersTouchEnable = true;
		Stack<SettingInfo> setting_stack = new Stack<SettingInfo>();
		/// <summary>
		/// One saved entry of the push stack: a layer and the priority it had before the push.
		/// </summary>
		public class SettingInfo
		{
			public LanbeTix.Gfx.PostRenderManager.emGuiLayer m_layer;
			public emGuiTouchPriority m_priority;

			public SettingInfo(LanbeTix.Gfx.PostRenderManager.emGuiLayer layer, emGuiTouchPriority prio)
			{
				m_layer = layer;
				m_priority = prio;
			}
	
		}
	}
}
