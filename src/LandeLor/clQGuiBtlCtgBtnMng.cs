/*
 * Owns four command buttons and records which one was pressed. Awake creates them as children
 * "btn1" to "btn4", with touch checking off. The per-slot methods pass the call to a button only
 * for indexes 0 to 3. In DoUpdate, once the entry animation ends, "st_" loops and touch is
 * enabled. In ON_00, the first button showing an off edge is recorded and touch is disabled.
 * ANIM_TOUCH waits until that button is no longer touched. In resets the recorded index, and Out
 * disables touch before the base behaviour runs.
 */
using UnityEngine;
using System.Collections.Generic;
using LanbeTix;
using LanbeTix.Gfx;
using Gfx = LanbeTix.Gfx;

namespace LandeLor
{
	/// <summary>
	/// バトルのコマンドのボタン
	/// 上のボタンよりテーブル複数の管理
	/// 矢印はここで
	/// </summary>
	public class clQGuiBtlCtgBtnMng : clQGuiBase
	{
		/// <summary>
		/// -1 until a press is detected, and set back to -1 by each In call.
		/// </summary>
		private int m_push_btn_no;		// プッシュしたボタンの番号
		
		private List<clQGuiBtlCtgBtn> m_btn_list;
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public clQGuiBtlCtgBtnMng() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT) { }

		/// <summary>
		/// テキストセット
		/// </summary>
		public void SetText(int no, string text, string acrText)
		{
			// Indexes outside 0 to 3 are ignored, which matches the four buttons created in Awake.
			if(no >= 0 && no <= 3)
			{
				m_btn_list[no].SetText("ctg_name", text);
				m_btn_list[no].SetText("ctg_acr", acrText);
			}
		}
		
		/// <summary>
		/// テキストゲット
		/// </summary>
		public string GetText(int no)
		{
			if(no >= 0 && no <= 3)
			{
				return m_btn_list[no].GetText("ctg_name");
			}
			
			return string.Empty;
		}
		
		/// <summary>
		/// 属性セット
		/// </summary>
		public void SetAttribute( int no, int attr )
		{
			if(no >= 0 && no <= 3)
			{
				m_btn_list[no].SetAttribute(attr);
			}
		}
		
		/// <summary>
		/// パネルの切り替え演出
		/// </summary>
		public void PlayPanelChange(int no, bool is_ability)
		{
			if(no >= 0 && no <= 3)
			{
				m_btn_list[no].PlayPanelChange(is_ability);
			}
		}
		
		/// <summary>
		/// ボタンをプッシュする
		/// </summary>
		public void PushButton(int no)
		{
			if(no >= 0 && no <= 3)
			{
				m_btn_list[no].Trigger();
			}
		}
		
		public void SetEnable(int no, bool enable)
		{
			if(no >= 0 && no <= 3)
			{
				m_btn_list[no].Enable = enable;
			}
		}

		/// <summary>
		/// 押したボタンの番号取得
		/// </summary>
		public int GetPushingButtonNo()
		{
			return m_push_btn_no;
		}
		
		/// <summary>
		/// レイアウトを作る
		/// </summary>
		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_battle";
			info.layout = "battle_sw_ctg_layout";
			info.anim_list.Add("battle_sw_ctg_anim");
			info.pack_list.Add(LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"));
			AddBundleFileInfo(info);
			
			m_push_btn_no = -1;
			
			m_btn_list = new List<clQGuiBtlCtgBtn>();
			// The list order fixes the index mapping: index 0 is "btn1" and index 3 is "btn4".
			for(int ii=0; ii<4; ++ii)
			{
				m_btn_list.Add(new clQGuiBtlCtgBtn());
			}
			
			AddChild("btn1", m_btn_list[0]);
			AddChild("btn2", m_btn_list[1]);
			AddChild("btn3", m_btn_list[2]);
			AddChild("btn4", m_btn_list[3]);
			
			EnableTouchCheck( false, true);
		}
		
		/// <summary>
		/// 子の初期化
		/// </summary>
		protected override void InitializeChild()
		{
			base.InitializeChild();
		}
		
		/// <summary>
		/// 更新
		/// </summary>
		protected override void DoUpdate()
		{
			switch(m_phase)
			{
			// ANIM_ST ends in Off once the layout's animation stops, just as ANIM_EN does.
			case emPhase.ANIM_ST:
				if(!layout.Root.CheckAnimation())
				{
					Off();
				}
				break;
				
			case emPhase.ANIM_IN:
				if(!layout.Root.CheckAnimation())
				{
					layout.Root.StartAllAnimLoop("st_");
					EnableTouchCheck(true, true);
					m_phase = emPhase.ON_00;
				}
				break;
			case emPhase.ON_00:
				for(int ii=0; ii<m_btn_list.Count; ++ii)
				{
					// Only the lowest-indexed button with an off edge in a frame is recorded,
					// because the loop breaks at the first one.
					if(m_btn_list[ii].GetOffEdge())
					{
						m_push_btn_no = ii;
						// When ANIM_TOUCH goes back to ON_00, this class does not re-enable touch;
						// only the end of the entry animation does.
						EnableTouchCheck( false, true);
						m_phase = emPhase.ANIM_TOUCH;
						break;
					}
				}
				break;	
			case emPhase.ANIM_TOUCH:
				// In this class, ANIM_TOUCH is entered only from ON_00, right after m_push_btn_no
				// is set to a valid index.
				if(!m_btn_list[m_push_btn_no].IsTouch())
				{
					m_phase = emPhase.ON_00;
				}
				break;
				
			case emPhase.ANIM_EN:
				if(!layout.Root.CheckAnimation())
				{
					Off();
				}
				break;
			case emPhase.OFF_00:
				layout.Root.enabled = false;
				break;
			}
		}
		
		/// <summary>
		/// 表示する
		/// </summary>
		public override void In()
		{
			m_push_btn_no = -1;
			
			base.In();
		}
		
		public override void Out()
		{
			EnableTouchCheck( false, true);
			
			base.Out();
		}
	}
}
