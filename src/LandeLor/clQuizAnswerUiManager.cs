/*
 * Owns four popup GUIs on the POPUP1 layer that play one-shot effects after a quiz answer:
 * correct, wrong, time up, and a background that goes with some correct answers. The constructor
 * builds, configures and loads all four at once, so callers only need to wait for IsReady before
 * calling Right, Wrong or TimeUp. The same objects are kept in qguilist_ so that readiness and
 * animation state can be checked as a group, and Delete releases them all.
 */
using System.Collections.Generic;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;


namespace LandeLor
{
	public class clQuizAnswerUiManager
	{
		#region プライベート変数の宣言
		private clQGuiBase			m_qgui_time_result_02;		//ゲーム強制終了後の背景

		private clQGuiBase			m_qgui_answer_result_01;	//答えの演出（正解)
		private clQGuiBase			m_qgui_answer_result_02;	//答えの演出（不正解)
		private clQGuiBase			m_qgui_answer_result_03;	//答えの演出（タイムアップ)

		/// <summary>
		/// This list holds the same four objects as the fields, in construction order, and is used
		/// only for the group IsReady and IsAnim checks.
		/// </summary>
		private List<clQGuiBase>	qguilist_;

		#endregion
		public clQuizAnswerUiManager()
		{
			//問題回答後の説明文の演出関係
			qguilist_	= new List<clQGuiBase>();
			m_qgui_time_result_02		= new clQGuiBase(PostRenderManager.emGuiLayer.POPUP1);

			m_qgui_answer_result_01		= new clQGuiBase(PostRenderManager.emGuiLayer.POPUP1);
			m_qgui_answer_result_02		= new clQGuiBase(PostRenderManager.emGuiLayer.POPUP1);
			m_qgui_answer_result_03		= new clQGuiBase(PostRenderManager.emGuiLayer.POPUP1);

			// ポップアップ2はゲーム強制終了後の背景
			clQGuiBase.AssetBundleFileInfo Fileinfo_time_result_02 = new clQGuiBase.AssetBundleFileInfo();
			Fileinfo_time_result_02.bundle = "Layout_battle";
			Fileinfo_time_result_02.layout = "battle_sw_mov_01_spped_02_layout";
			Fileinfo_time_result_02.anim_list.Add("battle_sw_mov_01_spped_02_anim");
			Fileinfo_time_result_02.pack_list.Add(Singleton<TextReplace>.Instance.AddRegionName("battle_pack"));
			// These are plain clQGuiBase instances, so each one gets its bundle info attached from
			// outside before Load runs below.
			m_qgui_time_result_02.AddBundleFileInfo(Fileinfo_time_result_02);

			// ポップアップ2は正解
			clQGuiBase.AssetBundleFileInfo Fileinfo_answer_result_01 = new clQGuiBase.AssetBundleFileInfo();
			Fileinfo_answer_result_01.bundle = "Layout_battle";
			Fileinfo_answer_result_01.layout = "battle_sw_mov_01_layout";
			Fileinfo_answer_result_01.anim_list.Add("battle_sw_mov_01_anim");
			Fileinfo_answer_result_01.pack_list.Add(Singleton<TextReplace>.Instance.AddRegionName("battle_pack"));
			m_qgui_answer_result_01.AddBundleFileInfo(Fileinfo_answer_result_01);

			// ポップアップ2は不正解
			clQGuiBase.AssetBundleFileInfo Fileinfo_answer_result_02 = new clQGuiBase.AssetBundleFileInfo();
			Fileinfo_answer_result_02.bundle = "Layout_battle";
			Fileinfo_answer_result_02.layout = "battle_sw_mov_02_layout";
			Fileinfo_answer_result_02.anim_list.Add("battle_sw_mov_02_anim");
			Fileinfo_answer_result_02.pack_list.Add(Singleton<TextReplace>.Instance.AddRegionName("battle_pack"));
			m_qgui_answer_result_02.AddBundleFileInfo(Fileinfo_answer_result_02);

			// ポップアップ2はタイムアップ
			clQGuiBase.AssetBundleFileInfo Fileinfo_answer_result_03 = new clQGuiBase.AssetBundleFileInfo();
			Fileinfo_answer_result_03.bundle = "Layout_battle";
			Fileinfo_answer_result_03.layout = "battle_sw_mov_03_layout";
			Fileinfo_answer_result_03.anim_list.Add("battle_sw_mov_03_anim");
			Fileinfo_answer_result_03.pack_list.Add(Singleton<TextReplace>.Instance.AddRegionName("battle_pack"));
			m_qgui_answer_result_03.AddBundleFileInfo(Fileinfo_answer_result_03);
			
			


			// Loading starts only after every popup has its bundle info.
			m_qgui_time_result_02.Load();
			m_qgui_answer_result_01.Load();
			m_qgui_answer_result_02.Load();
			m_qgui_answer_result_03.Load();



			qguilist_.Add(m_qgui_time_result_02);
			qguilist_.Add(m_qgui_answer_result_01);
			qguilist_.Add(m_qgui_answer_result_02);
			qguilist_.Add(m_qgui_answer_result_03);
		}


		// 削除
		public void Delete()
		{
			if (qguilist_ != null)
			{
				qguilist_.Clear();
				// After Delete both the list and the fields are null, so IsReady and IsAnim must
				// not be called again, while a second Delete does nothing.
				qguilist_ = null;
			}
			if (m_qgui_time_result_02 != null)
			{
				m_qgui_time_result_02.Delete();
				m_qgui_time_result_02 = null;
			}
			if (m_qgui_answer_result_01 != null)
			{
				m_qgui_answer_result_01.Delete();
				m_qgui_answer_result_01 = null;
			}
			if (m_qgui_answer_result_02 != null)
			{
				m_qgui_answer_result_02.Delete();
				m_qgui_answer_result_02 = null;
			}
			if (m_qgui_answer_result_03 != null)
			{
				m_qgui_answer_result_03.Delete();
				m_qgui_answer_result_03 = null;
			}
		}

		// 準備完了チェック
		public bool IsReady()
		{
			bool flag = true;
			// All four popups must report ready, and a single one that is not ready makes the
			// result false.
			foreach (clQGuiBase qgui in qguilist_)
			{
				if (!qgui.IsReady())
				{
					flag = false;
				}
			}
			return flag;
		}

		// 演出中
		public bool IsAnim()
		{
			bool flag = false;
			// The result is true while any one of the popups is animating.
			foreach (clQGuiBase qgui in qguilist_)
			{
				if (qgui.IsAnim())
				{
					flag = true;
				}
			}
			return flag;
		}


		// 正解のUI表示
		public void Right(int no)
		{
			switch (no)
			{
				// Only no = 0 adds the background popup; 1 and every other value play the
				// correct-answer popup alone.
				case 0:
					m_qgui_time_result_02.OneShot();	//背景
					break;
				case 1:
				default:
					break;
			}
			m_qgui_answer_result_01.OneShot();
		}


		// 不正解のUI表示
		public void Wrong()
		{
			m_qgui_answer_result_02.OneShot();
		}


		// タイムアップのUI表示
		public void TimeUp()
		{
			m_qgui_answer_result_03.OneShot();
		}




	}


}
