/*
 * Builds one day of a login bonus list. clQGuiLoginBonusPanel owns the frame layout with a
 * received mark and a today mark, and forwards content calls to a clQGuiLoginBonusPanelInfo child.
 * That child holds both a character view and an item icon. Each of its setters shows its own
 * element and disables or hides the others, or shows a question or check image instead. The
 * panel's mark setters choose between a looping animation and a play-once animation.
 */
using LanbeTix;
using LandeLor.Game.Menu;

namespace LandeLor
{
    //ログインボーナスパネル
    //パネルの中にIcon情報が入っている

    public class clQGuiLoginBonusPanel : clQGuiBase
    {
        //情報部分
        private clQGuiLoginBonusPanelInfo m_info;

        //接頭辞 m_
        //受取情報（ロックとか、画像）
        private LanbeTix.Gfx.ImageView m_Get;
        //今日フレーム
        private LanbeTix.Gfx.ImageView m_Today;


        public clQGuiLoginBonusPanel()
            : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {

        }


        protected override void Awake()
        {
            {
                var bundle = new AssetBundleFileInfo();

                bundle.bundle = "Layout_log_b";
                bundle.layout = "log_b_sw_list_anim_layout";
                bundle.anim_list.Add("log_b_sw_list_anim_anim");
                bundle.pack_list.Add("log_b_pack");
                bundle_file_info_list.Add(bundle);

                //情報初期化
                m_info = new clQGuiLoginBonusPanelInfo();
                // The info child is attached under "list", and every content setter on the panel
                // goes through it.
                AddChild("list", m_info);
            }

        }

        protected override void Initialize()
        {
            m_Get = (LanbeTix.Gfx.ImageView)layout.Root.FindViewByExId("mark1_mark");
            // Both marks start hidden, and the Set and Play methods below turn them on.
            m_Get.enabled = false;

            m_Today = (LanbeTix.Gfx.ImageView)layout.Root.FindViewByExId("mark2_mark");
            m_Today.enabled = false;

        }


        //ロック処理
        public void SetDispGet(bool is_get)
        {
            // Passing true shows the received mark and starts the "lo_01" loop; passing false only
            // hides the mark.
            m_Get.enabled = is_get;

            //受取済だったらループアニメーション再生
            if(is_get == true)
            {
                layout.Root.StartAllAnimLoop("lo_01");
            }

        }
        public void SetDispGetAnim(bool is_get)
        {
            // Same as SetDispGet, but true plays "go_00_01" once instead of starting the loop.
            m_Get.enabled = is_get;

            //受取済だったらアニメーション再生
            if (is_get == true)
            {
                layout.Root.StartAllAnimGoStop("go_00_01");
            }

        }
        //受取時の再生
        public void PlayGet()
        {
            // Turns on both the received and today marks before playing "go_00_01".
            m_Get.enabled = true;
            m_Today.enabled = true;

            layout.Root.StartAllAnimGoStop("go_00_01");

        }


        //アイテム設定
        public void SetItemById(int itemType, int itemId,int itemNum)
        {
            m_info.SetItemById(itemType, itemId, itemNum);
        }

        //キャラ設定
        public void SetCharacter(int monst_id)
        {
            m_info.SetCharacter(monst_id);
        }

        //？設定
        public void SetQuestion()
        {
            m_info.SetQuestion();
        }
        //チェック設定
        public void SetCheck()
        {
            m_info.SetCheck();
        }
        //日数設定
        public void SetDay(int day)
        {
            m_info.SetDay(day);
        }

        /// <summary>
        /// The empty override means calling Out on a panel does not run the base Out.
        /// </summary>
        public override void Out()
        {
        }
    }

    //ログインボーナス情報
    class clQGuiLoginBonusPanelInfo : clQGuiBase
    {
        //キャラ設定に使用
        private clQGuiCharacter m_chara;
        //アイテム設定に使用
        private clQGuiLoginBonusIcon m_item;

        //接頭辞 m_
        //日数部分
        private LanbeTix.Gfx.ImageView m_Day;

        //受取状態
        //？
        private LanbeTix.Gfx.ImageView m_Question;
        //チェック
        private LanbeTix.Gfx.ImageView m_Check;

        public clQGuiLoginBonusPanelInfo()
            : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {

        }

        protected override void Awake()
        {
            {
                //アイコン部分
                var bundle = new AssetBundleFileInfo();

                bundle.bundle = "Layout_log_b";
                bundle.layout = "log_b_swtex_list_layout";
                bundle.pack_list.Add("log_b_pack");
                // The icon layout and a common background pack are both added, and the second
                // entry sets no layout name, only a pack.
                AddBundleFileInfo(bundle);
            }
            {
                //背景部分
                var bundle = new AssetBundleFileInfo();

                bundle.bundle = "Layout_common";
                bundle.pack_list.Add("common_00_pack");
                AddBundleFileInfo(bundle);
            }

            //キャラ
            m_chara = new clQGuiCharacter();
            // Both the character and the item icon are always created, and the setters decide
            // which one is visible.
            AddChild("ch", m_chara);

            //アイテム
            m_item = new clQGuiLoginBonusIcon();
            AddChild("ic", m_item);
        }

        protected override void Initialize()
        {
            // m_Day is found by plain id, while the two state images are found by exported id.
            m_Day = (LanbeTix.Gfx.ImageView)this.layout.Root.FindViewById("day");
            m_Question = (LanbeTix.Gfx.ImageView)layout.Root.FindViewByExId("swtex_list_get_00");
            m_Check = (LanbeTix.Gfx.ImageView)layout.Root.FindViewByExId("swtex_list_get_01");

        }

        //アイテム設定
        public void SetItemById(int itemType, int itemId,int itemNum)
        {

            //アイコン設定
            //テクスチャ設定
            m_item.SetItemById(itemType, itemId);
            //数設定
            m_item.SetItemNum(itemNum);

            //キャラアイコン設定
            //なし
            m_chara.SetEnable(false);
            // The character is disabled and its icon data hidden. The item icon is not re-enabled
            // here, so after SetCharacter, SetQuestion or SetCheck it stays disabled.
            m_chara.HideIconData();

            //？非表示
            m_Question.enabled = false;
            //チェック非表示
            m_Check.enabled = false;

        }

        //キャラ設定
        public void SetCharacter(int monst_id)
        {
            //キャラクター設定
            m_chara.SetCharacter(monst_id);

            //レアリティ非表示
            m_chara.SetDispFavorite(false);
            // Favorite, checkbox, rarity and status are hidden, so the character appears without
            // those extras.
            m_chara.SetDispCheckbox(false);
            m_chara.HideRarity();
            // nouse and the character's enabled state are not reset here, so a panel that went
            // through SetQuestion or SetCheck keeps them as those methods left them.
            m_chara.HideStatus();

            //アイコン設定なし
            m_item.SetEnable(false);

            //？非表示
            m_Question.enabled = false;
            //チェック非表示
            m_Check.enabled = false;
        }
        //？設定
        public void SetQuestion()
        {
            m_Question.enabled = true;

            // The character is marked nouse, disabled, and its icon data hidden. The item icon is
            // disabled too, which leaves the question image as the visible state.
            m_chara.nouse = true;
            m_chara.SetEnable(false);
            m_chara.HideIconData();

            //アイコン無効にする
            m_item.SetEnable(false);

            m_Check.enabled = false;


        }
        //チェック設定
        public void SetCheck()
        {
            m_Check.enabled = true;

            // Clears the character and item the same way SetQuestion does, but shows the check
            // image instead.
            m_chara.nouse = true;
            m_chara.SetEnable(false);
            m_chara.HideIconData();

            //アイコン無効にする
            m_item.SetEnable(false);

            m_Question.enabled = false;
        }
        //日数設定
        public void SetDay(int day)
        {
            //pack読み込み
            LanbeTix.Gfx.TexUVList texUVlist = uvMan.GetTexUVList("log_b_pack");

            // No padding is applied, so day 3 looks up "log_day3" and day 12 looks up "log_day12"
            // in log_b_pack.
            string id_num = "log_day" + day.ToString();

            //テクスチャ読み込み
            m_Day.SetTexture(texUVlist, uvMan.GetUVData(id_num));
        }
    }

}
