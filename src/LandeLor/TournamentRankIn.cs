/*
 * Shows a rank-in popup for one of three ranks. Awake registers the root layout and builds three
 * child pops, each with its own numbered layout and animation. PlayRankIn plays the chosen pop
 * once and switches the others off. Initialize on the root forwards to every pop, and each pop
 * then looks a view up in its loaded layout.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;

namespace LandeLor
{
    public class clQGuiTournamentRankIn : clQGuiBase
    {
        private const int RANK_NUM = 3;    //ランキング報酬表示の数

        /// <summary>
        /// One pop per rank, indexed 0 to RANK_NUM - 1; PlayRankIn uses the same index to pick one.
        /// </summary>
        private clQGuiTournamentRankInPop[] m_RankAnim;

        public clQGuiTournamentRankIn() : base(PostRenderManager.emGuiLayer.MAIN_MENU) { }

        protected override void Awake()
        {
            var info = new AssetBundleFileInfo();
            info.bundle = "Layout_tour";
            info.layout = "tour_root_rankin_layout";
            info.pack_list.Add(TextReplace.Instance.AddRegionName("tournament_pack"));
            bundle_file_info_list.Add(info);

            m_RankAnim = new clQGuiTournamentRankInPop[RANK_NUM];

            for (int i = 0; i < RANK_NUM; i++)
            {
                var rank = new clQGuiTournamentRankInPop();
                var pop = new AssetBundleFileInfo();
                pop.bundle = "Layout_tour";
                // The index is zero-padded to two digits, so i = 2 gives
                // "tour_sw_rankin_02_layout" and the anim "tour_sw_rankin_02_anim".
                pop.layout = "tour_sw_rankin_" + i.ToString("D2") + "_layout";
                pop.anim_list.Add("tour_sw_rankin_" + i.ToString("D2") + "_anim");
                pop.pack_list.Add(TextReplace.Instance.AddRegionName("tournament_pack"));
                rank.AddBundleFileInfo(pop);

                m_RankAnim[i] = rank;
                // Every pop is added under the same child name "rank"; pops are told apart only
                // through m_RankAnim.
                AddChild("rank", rank);
            }
        }

        public void PlayRankIn(int rank)
        {
            // An out-of-range rank returns before the root is enabled, so nothing changes on
            // screen.
            if (rank < 0 || rank >= RANK_NUM)
            {
                return;
            }

            layout.Root.enabled = true;
            // Every pop is touched on each call, so the pop from an earlier rank is switched off
            // when a new rank plays.
            for (int i = 0; i < RANK_NUM; i++)
            {
                if (i == rank)
                {
                    m_RankAnim[i].OneShot();
                }
                else
                {
                    m_RankAnim[i].Off();
                }
            }
            layout.Root.SetActiveGameObject(true);
            LayoutDraw = true;

            m_phase = emPhase.ANIM_IN;
        }

        public void Initialize()
        {
            for (int i = 0; i < RANK_NUM; i++)
            {
                m_RankAnim[i].Initialize();
            }
        }
    
    }

    class clQGuiTournamentRankInPop : clQGuiBase
    {
        public clQGuiTournamentRankInPop() : base(PostRenderManager.emGuiLayer.DEFAULT) { }

        protected override void Awake()
        {
        }

        public override void In()
        {
            for (int i = 0; i < child_list.Count; ++i)
            {
                child_list[i].In();
            }

            layout.Root.SetActiveGameObject(true);
            m_phase = emPhase.ANIM_IN;
        }

        public override void OneShot()
        {
            // The root is enabled before the "st_" animations are started, and the children get
            // OneShot before the root object is activated and drawing is switched on.
            layout.Root.enabled = true;
            layout.Root.StartAllAnimGoStop("st_");

            for (int i = 0; i < child_list.Count; ++i)
            {
                child_list[i].OneShot();
            }

            //アクティブにする
            layout.Root.SetActiveGameObject(true);
            LayoutDraw = true;

            m_phase = emPhase.ANIM_IN;
        }

        public void Initialize()
        {
            // The cast assumes the view with ex-id "bl_bl" is an ImageView, and the lookup needs
            // this pop's layout to be loaded.
            ImageView view = (ImageView)layout.Root.FindViewByExId("bl_bl");
            view.IsOutScreenUpdate = true;
        }
    }
} //namespace LandeLor
