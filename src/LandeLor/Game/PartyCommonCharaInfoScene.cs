/*
 * A character info scene drawn with immediate-mode GUI buttons. OnGuiUpdate moves a step value
 * from load to enter to main once IsReady reports true, and every frame it draws three grid
 * buttons, of which Back pops the scene.
 */
using LanbeTix;

namespace LandeLor.Game
{
	//パーティ共通　キャラ情報シーン
	public class PartyCommonCharaInfoScene : LocalSceneBase
	{
		enum enSceneStep			
		{
			eStep_Load,				//ロード
			eStep_Enter,			//エンター
			eStep_Main,				//メイン
			eStep_Leave,			//リーブ
			eStep_Finish,			//終了
		}

		private enSceneStep			 m_step;
		private CardData m_data;

		public PartyCommonCharaInfoScene(LocalSceneList parent, CardData data) : base(parent)
		{
			m_data = data;
		}

		public override bool IsReady()
		{
			// Touch input is enabled as soon as the base readiness check passes.
			bool ret = base.IsReady();

			if (ret)
			{
				SetPermitBtnTouch (true);
			}

			return ret;
		}

		//メインループ
		public override void OnGuiUpdate()
		{
			switch(m_step) {
				case enSceneStep.eStep_Load:
					Update_Load();
					break;
				case enSceneStep.eStep_Enter:
					Update_Enter();
					break;
				case enSceneStep.eStep_Main:
					Update_Main();
					break;
				case enSceneStep.eStep_Leave:
					break;
				case enSceneStep.eStep_Finish:
					break;
			}

			// ボタン
			if (EnterButton(0, 1, "Forum")) {	//フォーラム
			}
		
			if (EnterButton(0, 2, "Favorite")) {	//お気に入り
			}

			if(EnterButton(1, 1, "Back")) {	//戻る
				Parent.PopScene();
			}
		}

		public override void Sleep() {}
		public override void Resume()
		{
			// Coming back from sleep restarts at the enter step and skips the load check.
			m_step = enSceneStep.eStep_Enter;
		}

		public override void Leave()
		{
		}

		public override void Release()
		{
		}
		
		private void Update_Load()
		{
			if(IsReady()) {
				m_step = enSceneStep.eStep_Enter;
			}
		}
		
		private void Update_Enter()
		{
			m_step = enSceneStep.eStep_Main;
		}
		
		private void Update_Main()
		{
		}

		//個別ボタンテンプレ
		private bool EnterButton(int x, int y, string name)
		{
			float def_pos_x = 50.0f;
			float def_pos_y = 50.0f;
			float spancx = 210.0f;
			float spancy = 95.0f;

			// Buttons sit on a grid with a 210 by 95 spacing that starts at (50, 50), and each
			// button is 200 by 85; Back, at x 1 and y 1, lands at (260, 145).
			float sx = def_pos_x + (spancx * x);
			float sy = def_pos_y + (spancy * y);

			if(ScaleGUI.Button(new UnityEngine.Rect(sx, sy, 200f, 85f), name) == true) {
				return true;
			}
			return false;
		}
	}
}
