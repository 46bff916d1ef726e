/*
 * Runs the monster forum popup. It loads the forum layout with a renew button, a send form and a
 * character view, and it keeps a list of message panels that matches, in order, the panels placed
 * in the "monsforum" vertical scroll view. Each frame DoUpdate moves from the intro animation to
 * an input phase that feeds touch 0 to the layout. A renew press locks touch until the button's
 * animation settles, and the menu delegate is called with 1 both on the press and when the
 * animation ends. Callers fill the screen through AddPanel, the Change methods and the texture
 * setters, and wire callbacks with SetDelegate.
 */
using System;
using UnityEngine;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor {
	/// <summary>
	/// モンスタ掲示板画面
	/// </summary>
	public class clQGuiMonsterForum : clQGuiBase {
		
		private const int TextInput = 0;
		private const int RenewInput = 1;
		private const int SendInput = 2;

        /// <summary>
        /// Number of star slots, star_00 to star_08, that ChangeStarNum hides before it shows the
        /// ones a monster uses.
        /// </summary>
        private const int StarNum = 9;

		// パネルリスト
		private System.Collections.Generic.List<clQGuiBase> m_PanelList;

		//更新ボタン
		clQGuiFriendListButton02 m_RenewButton;
		// 送信フォーム
		clQGuiSousinForm m_Sousin;
		// キャラクター
		clQGuiCharacter m_Chara;

		// デリゲータ
		InputDelegate m_MenuDelegate;

		/// <summary>
		/// ボタン（押されたボタンの格納に使う)
		/// </summary>
		private clQGuiButton m_TouchButton;
		#region プロパティ
		public int PanelNum
		{
			get { return m_PanelList.Count; }
		}
		#endregion

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="layer"></param>
		public clQGuiMonsterForum(PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.POPUP3) : base(layer) { }
		/// <summary>
		/// 生成
		/// </summary>
		protected override void Awake()
		{
			//子供の作成
			var LayoutInfo = new AssetBundleFileInfo ();
			LayoutInfo.bundle = "Layout_user_fri";
			LayoutInfo.layout = "user_fri_root_mf_layout";
			LayoutInfo.pack_list.Add ("user_fri_pack");
			bundle_file_info_list.Add (LayoutInfo);

			var CommonInfo = new AssetBundleFileInfo();
			CommonInfo.bundle = "Layout_common";
			CommonInfo.pack_list.Add("common_00_pack");
			bundle_file_info_list.Add(CommonInfo);

			m_RenewButton = new clQGuiFriendListButton02 ();
			m_Sousin = new clQGuiSousinForm ();
			m_Chara = new clQGuiCharacter ();

			//更新ボタン
			var RenewButtonInfo = new AssetBundleFileInfo ();
			RenewButtonInfo.bundle = "Layout_user_fri";
			RenewButtonInfo.layout = "user_fri_sw_btn_e_layout";
			RenewButtonInfo.anim_list.Add ("user_fri_sw_btn_e_anim");
			m_RenewButton.AddBundleFileInfo (RenewButtonInfo);

			// パネルリスト
			m_PanelList = new System.Collections.Generic.List<clQGuiBase> ();

			// Children are bound to the layout by these ids, and the character must be attached
			// before NoUseLoading is called on it.
			AddChild("btn_e", m_RenewButton);
			AddChild ("sousin", m_Sousin);
			AddChild("ch", m_Chara);
			//使わないキャラはロードしない
			m_Chara.NoUseLoading();
		}
		
		/// <summary>
		/// 初期化
		/// </summary>
		protected override void Initialize()
		{
			SetOutScreenUpdateById("mask1", true);
			SetOutScreenUpdateById("mask2", true);
			base.Initialize();
		}
		/// <summary>
		/// 更新
		/// </summary>
		protected override void DoUpdate()
		{
			switch( m_phase )
			{
			case emPhase.ANIM_IN:
				if( !layout.Root.CheckAnimation() )
				{
					EnableTouchCheck(true, true);
					m_phase = emPhase.ON_00;
				}
				break;
			case emPhase.ON_00:
				{
					// Only touch 0 is read, and only in ON_00, so input is ignored during the
					// intro and while a press animation runs.
					TouchInfo touchInfo0 = InputManager.Instance.GetTouchInfo(0);
					if( touchInfo0 != null ) {
						layout.Root.TouchUpdate( touchInfo0 );
					}

					//更新ボタン
					if( m_RenewButton.GetOffEdge() ) {
						// The pressed button is stored so ANIM_TOUCH can poll it, and touch is
						// disabled for the whole screen meanwhile; the result of OffEdgeFunc(1) is
						// not used.
						m_TouchButton = m_RenewButton;
						EnableTouchCheck(false, true);
						m_phase = emPhase.ANIM_TOUCH;
						if( m_MenuDelegate != null && m_MenuDelegate.OffEdgeFunc(1) ){}
					}
				}
				break;
			case emPhase.ANIM_TOUCH:
				// Once the stored button reports IsWaiting, input resumes and AnimeEndFunc(1)
				// tells the menu delegate the renew animation is over.
				if( m_TouchButton.IsWaiting() ) {
					EnableTouchCheck(true, true);
					m_phase = emPhase.ON_00;
					if( m_TouchButton == m_RenewButton ) {
						if( m_MenuDelegate != null )
							m_MenuDelegate.AnimeEndFunc(1);
					}
				}
				break;
			}
		}
        /// <summary>
        /// 入力
        /// </summary>
        public override void In()
        {
            base.In();

        }
		/// <summary>
		/// パネルを追加
		/// </summary>
		/// <param name="view"></param>
		public void AddPanel(clQGuiBase view)
		{
			// The view goes into the scroll view and the list together, so the list's indexes
			// follow the order of the scroll view.
			AddInScrollViewY("monsforum", view);
			m_PanelList.Add(view);
		}

		/// <summary>
		/// パネルを削除
		/// </summary>
		public void RemovePanel()
		{
			// Removes the panel added last; with no panels the index is -1 and the list indexer
			// throws.
			RemoveFromScrollView("monsforum", m_PanelList[m_PanelList.Count-1], true);
			m_PanelList.RemoveAt(m_PanelList.Count-1);
		}

		/// <summary>
		/// パネルを削除
		/// </summary>
		/// <param name="view"></param>
		public void RemovePanel(clQGuiBase view)
		{
			RemoveFromScrollView("monsforum", view, true);
			m_PanelList.Remove(view);
		}
		/// <summary>
		/// パネルを削除
		/// </summary>
		/// <param name="index"></param>
		public void RemovePanel(int index)
		{
			// An index at or past the end is ignored, so removing index 5 from 5 panels does
			// nothing.
			if( index >= m_PanelList.Count )
				return;
			RemoveFromScrollView("monsforum", m_PanelList[index], true);
			m_PanelList.RemoveAt(index);
		}
		/// <summary>
		/// パネルのクリア
		/// </summary>
		public void ClearPanel()
		{
			// Every panel leaves the scroll view first; the list is cleared only after the loop,
			// because changing it inside foreach would throw.
			foreach (var base_panel in m_PanelList) 
			{
				RemoveFromScrollView("monsforum", base_panel, true);
			}
			m_PanelList.Clear ();
		}

		/// <summary>
		/// 送信フォームのメッセージ設定
		/// </summary>
		/// <param name="txt"></param>
		public void SetSendText(string txt)
		{
			m_Sousin.SetSendText (txt);
		}
		/// <summary>
		/// 送信フォームのメッセージ取得
		/// </summary>
		/// <returns></returns>
		public string GetSendText()
		{
			return (m_Sousin.GetSendText ());
		}

		/// <summary>
		/// 更新ボタンのテキスト変更
		/// </summary>
		/// <param name="label"></param>
		public void ChangeBtnText(string label)
		{
			m_RenewButton.ChangeText (label);
		}
		/// <summary>
		/// モンスター画像の切り替え
		/// </summary>
		/// <param name="list"></param>
		/// <param name="data"></param>
		public void ChangeMonsterImage(TexUVList list, TexUVData data)
		{
			var chara = layout.Root.FindViewById( "ch_tex" );
			if( chara is ImageView ) {
				var ciaraTexture = (ImageView)chara;

				// A null list hides the image instead of setting a texture, which clears the
				// picture for a monster with none.
				if (list == null)
				{
					ciaraTexture.Show = false;
					
				}
				else
				{
					ciaraTexture.Show = true;
					ciaraTexture.SetTexture( list, data );
				}
			}
		}
		/// <summary>
		/// モンスター名の切り替え
		/// </summary>
		/// <param name="name"></param>
		public void ChangeMonsterName(string name)
		{
			SetText("sw_mf_monsdata_monsname", name);
		}
		/// <summary>
		/// 星の数変更
		/// </summary>
		/// <param name="rairity"></param>
		/// <param name="monster_id"></param>
		public void ChangeStarNum( int rairity, int monster_id)
		{
			// 全て非表示
			for( int star_index=0; star_index<StarNum; star_index++ )
			{
				// D02 pads the index, so index 3 is looked up as star_03; ids that are missing or
				// are not an ImageView are skipped.
				ViewBase view = layout.Root.FindViewById( "star_" + star_index.ToString("D02") );
				if( view is ImageView ) {
					ImageView image = (ImageView)view;
					image.IsRender = false;
				}
			}
				
            // Stars are shown up to this monster's maximum rarity: filled below rairity and empty
            // for the rest. For rairity 3 and a maximum of 5, star_00 to star_02 are filled,
            // star_03 and star_04 are empty, and star_05 to star_08 stay hidden.
            int star_max = Singleton<LandeLor.Game.BelratorGlobal>.Instance.GetMonsterRarityMax(monster_id);
			// 星の数の切り替え
            for (int star_index = 0; star_index < star_max; star_index++ )
			{				
				ViewBase view = layout.Root.FindViewById( "star_" + star_index.ToString("D02") );
				if( view is ImageView ) {
					ImageView image = (ImageView)view;
					if( star_index < rairity ) {
						image.SetTexture( uvMan.GetTexUVList("user_fri_pack"), uvMan.GetUVData("uf_mf_star_01") );
					} else {
						image.SetTexture( uvMan.GetTexUVList("user_fri_pack"), uvMan.GetUVData("uf_mf_star_00") );
					}
					image.IsRender = true;
				}
			}
		}
		/// <summary>
		/// デリゲータ設定
		/// </summary>
		/// <param name="MenuDelegate"></param>
		/// <param name="textDelegate"></param>
		/// <param name="sendDelegate"></param>
		public void SetDelegate(InputDelegate MenuDelegate, InputDelegate textDelegate, InputDelegate sendDelegate)
		{
			m_MenuDelegate = MenuDelegate;
			// The form's SetDelegate takes the send delegate first and the text delegate second,
			// the reverse of this method's parameter order.
			m_Sousin.SetDelegate(sendDelegate, textDelegate);
		}
		/// <summary>
		/// 下までスクロールしているか
		/// </summary>
		/// <returns></returns>
		public bool IsScrollLimit()
		{
			// The direct cast expects root_mf_monsforum to be a ScrollView; LimitLower tells
			// whether it is scrolled to its lower end.
			ScrollView view = (ScrollView)layout.Root.FindViewByExId("root_mf_monsforum");
			return view.LimitLower;
		}
		/// <summary>
		/// キャラテクスチャのセットを行う
		/// </summary>
		/// <param name="list"></param>
		/// <param name="data"></param>
		public void ChangeCharaTexture(LanbeTix.Gfx.TexUVList list, 
			   LanbeTix.Gfx.TexUVData data)
		{
			// The character view is used only for its texture: rarity, status, checkbox and
			// favorite icon are all hidden once it is set.
			m_Chara.SetCharaTexture(list, data);
			m_Chara.HideRarity();
			m_Chara.HideStatus();
			// チェックボックスの非表示
			m_Chara.SetDispCheckbox(false);
			// 手配書アイコンの非表示
			m_Chara.SetDispFavorite(false);
		}
		/// <summary>
		/// パネルをタッチできるか
		/// </summary>
		/// <param name="flag"></param>
		public void EnableTouchParts( bool flag ) 
		{
			// Touch is toggled on each tracked panel, the renew button and the send form; the
			// character view and the screen's own touch state are left as they are.
			foreach (var base_panel in m_PanelList) 
			{
				base_panel.EnableTouchCheck( flag, true );
			}
			m_RenewButton.EnableTouchCheck( flag, true );
			m_Sousin.EnableTouchCheck( flag, true );
		}
	}
}
