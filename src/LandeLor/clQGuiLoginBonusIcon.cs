/*
 * Shows one reward item as an icon with up to six digit images for its count. SetItemById picks
 * the texture. For item type 1 it asks the icon texture manager, and when that texture is not yet
 * available it stores the id so that DoUpdate retries every frame until it appears. Other types
 * query the downloaded texture manager once. SetItemNum shows as many digit views as the count has
 * digits and gives each a "res_num_NN" image from the item pack. SetEnable and the In override
 * together keep the root view disabled once the icon has been disabled.
 */
using LanbeTix;
using LandeLor.Game.Menu;

namespace LandeLor
{
    //ログインボーナスアイコン

    public class clQGuiLoginBonusIcon : clQGuiBase
    {
        //キャラ画像取得値に使用
        private const int ITEMTEXWAIT_NOACTION = -1;
        //-1：処理未実施
        private int m_ItemTexWait = ITEMTEXWAIT_NOACTION;
        //アイコン
        private LanbeTix.Gfx.ImageView m_Icon;
        //アイテム数字
        private LanbeTix.Gfx.ImageView m_Num01;
        private LanbeTix.Gfx.ImageView m_Num10;
        private LanbeTix.Gfx.ImageView m_Num100;
        private LanbeTix.Gfx.ImageView m_Num1000;
        private LanbeTix.Gfx.ImageView m_Num10000;
        private LanbeTix.Gfx.ImageView m_Num100000;
        /// <summary>
        /// Mirrors the last SetEnable value, and In reads it to decide whether to enable the root
        /// view and send In to children. It starts true, so a fresh icon appears normally.
        /// </summary>
        private bool m_IsEnable = true;

        public clQGuiLoginBonusIcon()
            : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {

        }


        protected override void Awake()
        {
            {
                var bundle = new AssetBundleFileInfo();

                bundle.bundle = "Layout_common_ch_item";
                bundle.layout = "common_ch_item_sw_item2_layout";
                bundle.pack_list.Add("common_ch_item_pack");
                bundle_file_info_list.Add(bundle);

            }

        }

        /// <summary>
        /// Every setter below dereferences these views, so none of them may be called before
        /// Initialize has looked them up by exported id.
        /// </summary>
        protected override void Initialize()
        {
            m_Icon = (LanbeTix.Gfx.ImageView)layout.Root.FindViewByExId("sw_item2_item_tex");
            m_Num01 = (LanbeTix.Gfx.ImageView)layout.Root.FindViewByExId("sw_item2_num_01");
            m_Num10 = (LanbeTix.Gfx.ImageView)layout.Root.FindViewByExId("sw_item2_num_10");
            m_Num100 = (LanbeTix.Gfx.ImageView)layout.Root.FindViewByExId("sw_item2_num_100");
            m_Num1000 = (LanbeTix.Gfx.ImageView)layout.Root.FindViewByExId("sw_item2_num_1000");
            m_Num10000 = (LanbeTix.Gfx.ImageView)layout.Root.FindViewByExId("sw_item2_num_10000");
            m_Num100000 = (LanbeTix.Gfx.ImageView)layout.Root.FindViewByExId("sw_item2_num_100000");

        }
        /// <summary>
        /// Replaces the base In and only acts from the OFF_00 phase, doing nothing when nouse is
        /// set. If SetEnable(false) was called, the "in_" animations, activation and move to
        /// ANIM_IN still happen, but the root view stays disabled and no child receives In.
        /// </summary>
        public override void In()
        {
            if (m_phase != emPhase.OFF_00)
            {
                return;
            }
            if(nouse)
            {
                return;
            }

            if (m_IsEnable == true)
            {
                layout.Root.enabled = true;
            }
            layout.Root.StartAllAnimGoStop("in_");


            for (int i = 0; i < child_list.Count; i++)
            {
                if (m_IsEnable == true)
                {
                    child_list[i].In();
                }
            }

            layout.Root.SetActiveGameObject(true);
            LayoutDraw = true;
            m_phase = emPhase.ANIM_IN;
        }
        public void SetItemById(int itemType,int itemId)
        {
            // Any texture still pending from an earlier call is dropped first, so a character
            // texture that arrives late cannot overwrite the new item.
            m_ItemTexWait = ITEMTEXWAIT_NOACTION;
            //キャラ
            if (itemType == 1)
            {
                ExcelDataStructure.stMonsterList wMstMonsterData = LanbeTix.Singleton<Game.BelratorGlobal>.Instance.GetExcelMonsterData(itemId);
                // An unknown character id returns here and leaves the icon texture unchanged.
                if (wMstMonsterData == null)
                {
                    return;
                }
                //キャラテクスチャ取得
                LanbeTix.Gfx.TexUVList l_txlt = LanbeTix.Singleton<Game.BelratorGlobal>.Instance.GetIconTextureManager().GetIconTexList(itemId);
                LanbeTix.Gfx.TexUVData l_tdat = LanbeTix.Singleton<Game.BelratorGlobal>.Instance.GetIconTextureManager().GetIconTexData(itemId);
                //取得値チェック
                if (l_txlt != null)
                {
                    // When the texture is already available it is applied now; otherwise the id is
                    // kept in m_ItemTexWait and UpdateCharaTexSet retries it each frame.
                    SetItemTexture(l_txlt, l_tdat);
                }
                else
                {
                    //本体の画像取得したら書き換える
                    m_ItemTexWait = itemId;
                }

            }
            else
            {
                //キャラ以外
                //アイテムテクスチャ取得
                Game.stTexUVInfo wUvInfo = LanbeTix.Singleton<Game.DlTextureManager>.Instance.GetItemUVInfo(itemType, itemId);
                // Non-character items are looked up once, and if either half of the UV info is
                // null the icon keeps its previous texture with no retry scheduled.
                if (wUvInfo.UVList != null && wUvInfo.UVData != null)
                {
                    SetItemTexture(wUvInfo.UVList, wUvInfo.UVData);
                }

            }

        }
        //テクスチャセット
        public void SetItemTexture(LanbeTix.Gfx.TexUVList list, LanbeTix.Gfx.TexUVData data)
        {
            m_Icon.SetTexture(list, data);
        }
        //毎フレ更新処理
        private void UpdateCharaTexSet()
        {
            // Called from DoUpdate every frame. While an id is waiting, it asks the manager again,
            // and on the first frame the list is non-null it sets the texture and clears the wait
            // so that later frames do nothing.
            if (m_ItemTexWait != ITEMTEXWAIT_NOACTION)
            {
                LanbeTix.Gfx.TexUVList l_txlt = LanbeTix.Singleton<Game.BelratorGlobal>.Instance.GetIconTextureManager().GetIconTexList(m_ItemTexWait);
                LanbeTix.Gfx.TexUVData l_tdat = LanbeTix.Singleton<Game.BelratorGlobal>.Instance.GetIconTextureManager().GetIconTexData(m_ItemTexWait);
                if (l_txlt != null)
                {
                    SetItemTexture(l_txlt, l_tdat);
                    m_ItemTexWait = ITEMTEXWAIT_NOACTION;
                }
            }
        }

        protected override void DoUpdate()
        {
            // The base update runs first, and then the pending character texture is retried.
            base.DoUpdate();
            UpdateCharaTexSet();

        }
        public void SetEnable(bool is_disp)
        {
            // Disables the root view at once and records the flag, so that a later In does not
            // enable it again.
            layout.Root.enabled = is_disp;

            m_IsEnable = is_disp;
        }
        public void SetItemNum(int num)
        {
            // The digit count comes from the decimal string, which includes a minus sign for
            // negative values; negative numbers take the branch that hides every digit anyway.
            int ketas = num.ToString().Length;

            if (num >= 0)
            {
                // For example, 4072 has 4 characters, so the 1000, 100, 10 and 1 views are shown
                // and the two higher ones hidden. Zero has one character and shows only the ones
                // digit.
                if (ketas >= 6)//10万の位以上
                {
                    m_Num100000.Show = true;
                    m_Num10000.Show = true;
                    m_Num1000.Show = true;
                    m_Num100.Show = true;
                    m_Num10.Show = true;
                    m_Num01.Show = true;
                }
                else if (ketas == 5)//1万の位
                {
                    m_Num100000.Show = false;
                    m_Num10000.Show = true;
                    m_Num1000.Show = true;
                    m_Num100.Show = true;
                    m_Num10.Show = true;
                    m_Num01.Show = true;
                }
                else if (ketas == 4)//1千の位
                {
                    m_Num100000.Show = false;
                    m_Num10000.Show = false;
                    m_Num1000.Show = true;
                    m_Num100.Show = true;
                    m_Num10.Show = true;
                    m_Num01.Show = true;
                }
                else if (ketas == 3)//100の位
                {
                    m_Num100000.Show = false;
                    m_Num10000.Show = false;
                    m_Num1000.Show = false;
                    m_Num100.Show = true;
                    m_Num10.Show = true;
                    m_Num01.Show = true;
                }
                else if (ketas == 2)//10の位
                {
                    m_Num100000.Show = false;
                    m_Num10000.Show = false;
                    m_Num1000.Show = false;
                    m_Num100.Show = false;
                    m_Num10.Show = true;
                    m_Num01.Show = true;
                }
                else
                {
                    m_Num100000.Show = false;
                    m_Num10000.Show = false;
                    m_Num1000.Show = false;
                    m_Num100.Show = false;
                    m_Num10.Show = false;
                    m_Num01.Show = true;
                }
            }
            else
            {
                m_Num100000.Show = false;
                m_Num10000.Show = false;
                m_Num1000.Show = false;
                m_Num100.Show = false;
                m_Num10.Show = false;
                m_Num01.Show = false;
                // A negative count hides all six digits and returns before any texture lookup.
                return;
            }

            // 数字のパックと、格納中の数字抜き出す
            LanbeTix.Gfx.TexUVList l_packList = uvMan.GetTexUVList("common_ch_item_pack");
            // Each place is taken by division and modulo 10, with no modulo on the top place. For
            // 4072 this gives 0, 0, 4, 0, 7, 2 from the top place down.
            int num_100000 = num / 100000;                  // 10万の位
            int num_10000 = (num / 10000) % 10;      // 1万の位
            int num_1000 = (num / 1000) % 10;       // 1千の位
            int num_100 = (num / 100) % 10;      // 100の位
            int num_10 = (num / 10) % 10;       // 10の位
            int num_1 = num % 10;       // 1の位

            // 画像パス作る
            string l_100000 = "res_num_" + num_100000.ToString("D2");
            string l_10000 = "res_num_" + num_10000.ToString("D2");
            string l_1000 = "res_num_" + num_1000.ToString("D2");
            string l_100 = "res_num_" + num_100.ToString("D2");
            string l_10 = "res_num_" + num_10.ToString("D2");
            string l_1 = "res_num_" + num_1.ToString("D2");

            // 貼付ける
            m_Num100000.SetTexture(l_packList, uvMan.GetUVData(l_100000));
            m_Num10000.SetTexture(l_packList, uvMan.GetUVData(l_10000));
            m_Num1000.SetTexture(l_packList, uvMan.GetUVData(l_1000));
            m_Num100.SetTexture(l_packList, uvMan.GetUVData(l_100));
            m_Num10.SetTexture(l_packList, uvMan.GetUVData(l_10));
            m_Num01.SetTexture(l_packList, uvMan.GetUVData(l_1));
        }

    }
}
