/*
 * Drives one area-selection map screen. The constructor registers the layout bundles and creates
 * one clQGuiCommonArea child per area, and Initialize labels each area. DoUpdate runs a phase
 * machine: it enables touch after the entry animation, detects a press on an unlocked area, and
 * waits for that area's touch animation before accepting input again. The pressed index and a
 * one-frame trigger index are kept in fields that callers poll each frame. Lock, clear and NEW
 * marks are passed to individual areas by index.
 */
using System.Collections.Generic;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	/// <summary>
	/// 地図ガイ基底クラス
	/// </summary>
	public class clQGuiMapBaseEx : clQGuiBase
	{
		public clQGuiMapBaseEx(string bundleResource, string layoutResource, string textureResource,
			string layoutRootName, string mapName, int map_id, int numArea = AREA_SUM, PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.DEFAULT)
			: base(layer)
		{
			// Layout_map_mov バンドルは中で行う
			{
				AssetBundleFileInfo info = new AssetBundleFileInfo();

				info.bundle = bundleResource;
				info.layout = layoutResource;
				info.pack_list.Add(textureResource);

				bundle_file_info_list.Add(info);
			}
			{
				AssetBundleFileInfo info = new AssetBundleFileInfo();
				info.bundle = "Layout_map";

				info.pack_list.Add("map_com_pack");

				// The shared common pack is registered through AddBundleFileInfo, while the
				// per-map bundle above is appended straight to bundle_file_info_list.
				AddBundleFileInfo(info);
			}

			m_layoutRootName = layoutRootName;
			m_mapName = mapName;
			m_numArea = numArea;
			m_map_id = map_id;

			m_btn_list = new List<clQGuiCommonArea>();
			for (int i = 0; i < m_numArea; i++)
			{
				m_btn_list.Add(new clQGuiCommonArea());
				// Children are named with a two-digit index, so the default 8 areas become area_00
				// through area_07, and m_btn_list[i] is always the child named for i.
				AddChild("area_" + i.ToString("D02"), m_btn_list[i]);
			}
		}

		const int AREA_SUM = 8;

		string m_layoutRootName;
		string m_mapName;

		/// <summary>
		/// Index of the area pressed in the current touch sequence, or -1. It is set in ON_00 and
		/// kept unchanged through ANIM_TOUCH.
		/// </summary>
		int m_push_btn_no;
		/// <summary>
		/// Index reported only on the frame a press is first detected, and -1 on every other frame,
		/// because DoUpdate clears it at the start of each update.
		/// </summary>
		int m_trig_btn_no;

		int m_map_id;
		int m_numArea;
		List<clQGuiCommonArea> m_btn_list;

		protected override void Awake()
		{
			m_push_btn_no = -1;
			m_trig_btn_no = -1;
		}

		protected override void Initialize()
		{
			SetOutScreenUpdate(m_layoutRootName, true);
			SetOutScreenUpdate(m_mapName, true);
			for (int i = 0; i < m_numArea; i++)
			{
				// Area name textures are numbered from 1, so list index 0 asks for name 1 of this
				// map_id.
				m_btn_list[i].ChangeAreaNameTexture(m_map_id, i + 1);
			}

			// The layout must contain a view with id map of type ImageView, because the explicit
			// cast and the property set depend on it.
			ImageView mapView = (ImageView)layout.Root.FindViewById("map");
			mapView.IsOverSizeDraw = true;
			SetOutScreenUpdate(true);
			SetIsOverSizeDraw(true);
		}

		/// <summary>
		/// 地図上で押されたボタンを保持しているフィールドを参照する
		/// </summary>
		public int GetPushingButtonNo()
		{
			return m_push_btn_no;
		}

		/// <summary>
		/// 地図上で押された瞬間のボタンを保持しているフィールドを参照する
		/// </summary>
		public int GetTriggerButtonNo()
		{
			return m_trig_btn_no;
		}

		/// <summary>
		/// レイアウトに含まれる指定名のビューを取得する
		/// </summary>
		/// <param name="name">ビュー名</param>
		/// <returns>発見したビュー</returns>
		public ViewBase FindViewByExId(string name)
		{
			return layout.Root.FindViewByExId(name);
		}

		/// <summary>
		/// 更新
		/// </summary>
		protected override void DoUpdate()
		{
			// Cleared first so a trigger index lasts one frame. Example: area 3 is pressed while
			// m_push_btn_no is -1, giving trigger 3 and push 3; the next frame, trigger is -1
			// again while push stays 3 during ANIM_TOUCH.
			m_trig_btn_no = -1;
			switch (m_phase)
			{
				case clQGuiBase.emPhase.ANIM_IN:
					if (layout.Root.CheckAnimation() == false)
					{
						layout.Root.StartAllAnimLoop("lo_");
						EnableTouchCheck(true, true);
						// Locked areas get their locked look here, once, when the entry animation
						// ends and touch becomes active.
						for (int i = 0; i < m_btn_list.Count; ++i)
						{
							if (m_btn_list[i].IsLocked)
							{
								m_btn_list[i].SetLockArea();
							}
						}
						m_phase = clQGuiBase.emPhase.ON_00;
					}
					break;
				case clQGuiBase.emPhase.ON_00:
					{
						// Reset to -1 on every ON_00 frame, so a frame with no new press sets
						// m_push_btn_no back to -1 at the end.
						int newPushBtnNo = -1;
						for (int i = 0; i < m_btn_list.Count; ++i)
						{
							// The loop stops at the first qualifying area, so if several report an
							// edge on the same frame, the lowest index wins.
							if (m_btn_list[i].GetOffEdge() && !m_btn_list[i].IsLocked)
							{
								// 新しいボタンが押された
								newPushBtnNo = i;

								EnableTouchCheck(false, true);
								Game.GameManager.Instance.SoundManager.PlaySE(Game.SoundManager.eSoundID.SE_ENTER, false);
								m_phase = clQGuiBase.emPhase.ANIM_TOUCH;
								break;
							}
						}

						//まだ押されてない
						if (newPushBtnNo >= 0 && m_push_btn_no < 0)
						{
							// 押した瞬間のナンバーを保存しておく
							m_trig_btn_no = newPushBtnNo;
						}

						// 押された場所を更新
						m_push_btn_no = newPushBtnNo;
					}
					break;
				case clQGuiBase.emPhase.ANIM_TOUCH:
					// m_push_btn_no is a valid index here because ANIM_TOUCH is entered only on
					// the frame that stores a pressed index.
					if (m_btn_list[m_push_btn_no].IsWaiting())
					{
						EnableTouchCheck(true, true);
						m_phase = clQGuiBase.emPhase.ON_00;
					}
					break;
				case clQGuiBase.emPhase.ANIM_EN:
					if (layout.Root.CheckAnimation() == false)
					{
						Off();
					}
					break;
				case clQGuiBase.emPhase.OFF_00:
					break;
			}
		}

		public override void Out()
		{
			// Touch is switched off before the exit starts, so no area can register a press while
			// the screen is leaving.
			EnableTouchCheck(false, true);
			base.Out();
		}

		/// <summary>
		/// エリアにロックをかける
		/// </summary>
		/// <param name="area_idx">エリアIndex</param>
		/// <param name="flag">ロックするかどうか</param>
		public virtual void SetAreaLocked(int area_idx, bool flag)
		{
			// Indexes past the last area are ignored; with 8 areas, index 8 or higher returns
			// without any change.
			if (area_idx > m_numArea - 1)
			{
				return;
			}
			m_btn_list[area_idx].SetLocked(flag);
		}

		/// <summary>
		/// エリアにクリアマークをつける
		/// </summary>
		/// <param name="area_idx">エリアIndex</param>
		/// <param name="flag">クリアマークをつけるかどうか</param>
		public virtual void SetClearMark(int area_idx, bool flag)
		{
			if (area_idx > m_numArea - 1)
			{
				return;
			}
			m_btn_list[area_idx].DispClearMark(flag);
		}

		/// <summary>
		/// エリアにNEWマークをつける
		/// </summary>
		/// <param name="area_idx">エリアIndex</param>
		/// <param name="flag">NEWマークをつけるかどうか</param>
		public virtual void SetNewMark(int area_idx, bool flag)
		{
			if (area_idx > m_numArea - 1)
			{
				return;
			}
			m_btn_list[area_idx].DispNewMark(flag);
		}

		public void push_btn(int area_idx)
		{
			// Calls Go(1) on the chosen area directly, without the touch phases, so m_push_btn_no
			// and m_trig_btn_no are not changed.
			m_btn_list[area_idx].Go(1);
		}

		/// <summary>
		/// マップパーツを動かす
		/// </summary>
		/// <param name="no">クリアフラグを判定するパーツ番号をセット</param>
		public virtual void PartsAction(int no)
		{

		}

		/// <summary>
		/// パーツのアニメーションの状態を、クリア後に変更する
		/// </summary>
		/// <param name="no">クリアフラグを判定するパーツ番号をセット</param>
		public virtual void SetPartsEnd(int no)
		{

		}

	}
}
