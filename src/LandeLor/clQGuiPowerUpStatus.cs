/*
 * Fills the power-up status panel. The level counters are drawn as digit images from the
 * party_pack atlas, HP/ATK labels and values are text built from message templates, and a child
 * experience bar is animated between two fractions. Awake registers the layout and creates the
 * bar, and Initialize sets the fixed labels. Callers then set the current values, next values and
 * gauge, and can poll IsBarAnim and BarParam while the bar moves. AwakeNextStatus plays the reveal
 * animation on the panel root, and clQGuiPowerUpBar only supplies the bar's layout to its
 * clQGuiBar base.
 */
using UnityEngine;
using LanbeTix;
using LanbeTix.Gfx;
using LanbeTix.Lib2D;

using LandeLor.Game;
using LandeLor.Game.Common;
using LandeLor.Game.Menu;

namespace LandeLor
{
    /////////////////////////////////////////////////////////////////////////////
    //強化ステータスパネル
    public class clQGuiPowerUpStatus : clQGuiBase
    {
        /// <summary>
        /// Created in Awake. SetGauge, IsBarAnim and BarParam all go through it.
        /// </summary>
        private clQGuiPowerUpBar m_expBar;

        //---------------------------------------------------------------------
        //コンストラクタ
        public clQGuiPowerUpStatus () : base (PostRenderManager.emGuiLayer.DEFAULT) {}

        //---------------------------------------------------------------------
        //描画前の前処理
        protected override void Awake ()
        {
            //アニメーションデータ登録
            AssetBundleFileInfo file_info = new AssetBundleFileInfo ();
            file_info.bundle = "Layout_party2";
            file_info.layout = "party2_sw_kyoen_status_layout";
            file_info.anim_list.Add ("party2_sw_kyoen_status_anim");
            file_info.pack_list.Add ("party_pack");
            bundle_file_info_list.Add (file_info);

            m_expBar = new clQGuiPowerUpBar ();
            AddChild ("expbar", m_expBar);
        }

        //---------------------------------------------------------------------
        //初期表示設定
        public void Initialize ()
        {
            // The same hp and atk label messages go to both the current (txt01) column and the
            // next (txt02) column.
            SetText ("sw_kyoen_txt01_hp_txt", LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage ("T_Party", "party_edit_hp"));
            SetText ("sw_kyoen_txt01_atk_txt", LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage ("T_Party", "party_edit_atk"));
            SetText ("sw_kyoen_txt02_uphp_txt", LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage ("T_Party", "party_edit_hp"));
            SetText ("sw_kyoen_txt02_upatk_txt", LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage ("T_Party", "party_edit_atk"));
        }

        //---------------------------------------------------------------------
        //レベル設定
        public void SetLevel(int now, int next)
        {
            // Slot ids grouped by digit count: index 0 serves one-digit values, 1–2 serve
            // two-digit values (ones, tens), and 3–5 serve three-digit values (ones, tens,
            // hundreds).
            string[] lv_num_id = new string[6] {"num_1", "num_01", "num_10", "num_001", "num_010", "num_100"};
            ImageView image;
            
            //現在レベル設定

            //いったん消す
            AbsoluteLayout now_lv_node = (AbsoluteLayout)layout.Root.FindViewByExId("sw_kyoen_txt01_lv_num");
            // Every slot is hidden first, so digits left over from a previous value with a
            // different length do not stay on screen.
            for(int i = 0; i < lv_num_id.Length; ++i)
            {
                image = (ImageView)now_lv_node.FindViewById(lv_num_id[i]);
                image.Show = false;
            }
            
			//設定
			int keta = now.ToString().Length;
			// The digit count comes from the decimal string. For now = 7 only num_1 is shown, with
			// the UV name "party_num_c_0" + "7".
			if(keta == 1)
			{
                image = (ImageView)now_lv_node.FindViewById(lv_num_id[0]);
                image.Show = true;
                image.SetTexture(uvMan.GetTexUVList("party_pack"), uvMan.GetUVData("party_num_c_0" + now.ToString()));
                
            }
			else if(keta == 2)
			{
                // Ones digit first: for now = 42, the first pass puts 2 in num_01 and divides now
                // down to 4, and the second pass puts 4 in num_10.
                for(int i = 1; i < 3; ++i)
                {
                    image = (ImageView)now_lv_node.FindViewById(lv_num_id[i]);
                    image.Show = true;
                    image.SetTexture(uvMan.GetTexUVList("party_pack"), uvMan.GetUVData("party_num_c_0" + (now % 10).ToString()));
                    now /= 10;
                }
			}
			else
			{
                // Any length other than 1 or 2 lands here and fills only the three low digits. For
                // 123 it puts 3, 2 and 1 in num_001, num_010 and num_100.
                for(int i = 3; i < 6; ++i)
                {
                    image = (ImageView)now_lv_node.FindViewById(lv_num_id[i]);
                    image.Show = true;
                    image.SetTexture(uvMan.GetTexUVList("party_pack"), uvMan.GetUVData("party_num_c_0" + (now % 10).ToString()));
                    now /= 10;
                }
			}

            //次のレベル設定
            AbsoluteLayout next_lv_node = (AbsoluteLayout)layout.Root.FindViewByExId("sw_kyoen_txt02_lv_num");

            //いったん消す
            for(int i = 0; i < lv_num_id.Length; ++i)
            {
                // The next-level counter repeats the same hide-then-fill steps on its own node,
                // using next in place of now.
                image = (ImageView)next_lv_node.FindViewById(lv_num_id[i]);
                image.Show = false;
            }
            
			//設定
			keta = next.ToString().Length;
			if(keta == 1)
			{
                image = (ImageView)next_lv_node.FindViewById(lv_num_id[0]);
                image.Show = true;
                image.SetTexture(uvMan.GetTexUVList("party_pack"), uvMan.GetUVData("party_num_c_0" + next.ToString()));
                
            }
			else if(keta == 2)
			{
                for(int i = 1; i < 3; ++i)
                {
                    image = (ImageView)next_lv_node.FindViewById(lv_num_id[i]);
                    image.Show = true;
                    image.SetTexture(uvMan.GetTexUVList("party_pack"), uvMan.GetUVData("party_num_c_0" + (next % 10).ToString()));
                    next /= 10;
                }
			}
			else
			{
                for(int i = 3; i < 6; ++i)
                {
                    image = (ImageView)next_lv_node.FindViewById(lv_num_id[i]);
                    image.Show = true;
                    image.SetTexture(uvMan.GetTexUVList("party_pack"), uvMan.GetUVData("party_num_c_0" + (next % 10).ToString()));
                    next /= 10;
                }
			}
        }

        //---------------------------------------------------------------------
        //現在のステータスと次のLvを設定
        public void SetNowStatus(int hp, int atk, int nextlv)
        {
            // The next-level line is the exp label, then five spaces, then the lv_to template with
            // nextlv passed through TextReplace.Num.
            string nextlvstr = LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage ("T_Party", "chrpow_dir_lbl_exp")
                                + "     "
                                + LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.Num (LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage ("T_Party", "chrpow_dir_lv_to"), nextlv);

            SetText ("sw_kyoen_txt01_nextlv", nextlvstr);
            SetText ("sw_kyoen_txt01_hp", LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.Num (LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage ("T_Party", "chrpow_dir_hp_from"), hp));
            SetText ("sw_kyoen_txt01_atk", LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.Num (LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage ("T_Party", "chrpow_dir_atk_from"), atk));
        }

        //---------------------------------------------------------------------
        //次のステータス を設定
        public void SetNextStatus(int hp, int atk)
        {
            // Next values use the *_to templates, against the *_from templates in SetNowStatus,
            // and are written to the txt02 column.
            SetText ("sw_kyoen_txt02_uphp", LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.Num (LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage ("T_Party", "chrpow_dir_hp_to"), hp));
            SetText ("sw_kyoen_txt02_upatk", LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.Num (LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage ("T_Party", "chrpow_dir_atk_to"), atk));
        }

        //---------------------------------------------------------------------
        //ゲージ反映
        public void SetGauge(float start, float target, int frame)
        {
            // The bar jumps to start in zero frames, then animates toward target over frame
            // frames.
            m_expBar.SetPercent (start, 0);
            m_expBar.SetPercent (target, frame);
        }

        //---------------------------------------------------------------------
        //強化成功
        public void AwakeNextStatus()
        {
            // Moves this panel straight to ON_00 and plays go_00_01 on the whole root.
            m_phase = emPhase.ON_00;
            layout.Root.StartAllAnimGoStop ("go_00_01");
        }

        //---------------------------------------------------------------------
        //アニメ中フラグ
        public bool IsBarAnim
        {
            // True while the bar is still moving after SetGauge. Read it together with BarParam to
            // follow the bar's progress.
            get { return m_expBar.Parcent.IsAnm; }
        }

        //---------------------------------------------------------------------
        //アニメパーセント
        public float BarParam
        {
            get { return m_expBar.Parcent.param; }
        }
    }

    /////////////////////////////////////////////////////////////////////////////
    //強化バー
    public class clQGuiPowerUpBar : clQGuiBar
    {
        //---------------------------------------------------------------------
        //コンストラクタ
        public clQGuiPowerUpBar () {}

        //---------------------------------------------------------------------
        //描画前の前処理
        protected override void Awake ()
        {
            // Only the layout is registered here. SetPercent and Parcent, used by the status
            // panel, come from the clQGuiBar base.
            AssetBundleFileInfo file_info = new AssetBundleFileInfo ();
            file_info.bundle = "Layout_party2";
            file_info.layout = "party2_sw_frm_expbar_layout";
            file_info.anim_list.Add ("party2_sw_frm_expbar_anim");

            file_info.pack_list.Add("party_pack");

            bundle_file_info_list.Add (file_info);
        }
    }
}
