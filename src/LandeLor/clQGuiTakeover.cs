/*
 * Wraps the account takeover prompt in a title root layout hosting a clQGuiTakeoverPop. The two
 * query methods pass on its button results and play the enter sound effect whenever a press is
 * reported.
 */
using LandeLor.Game;

namespace LandeLor
{
    internal class clQGuiTakeover : clQGuiBase
    {
        private clQGuiTakeoverPop m_pop;

        public clQGuiTakeover()
            : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {

        }

        protected override void Awake()
        {
            {
                var bundle = new AssetBundleFileInfo();

                bundle.bundle = "Layout_title";
                bundle.layout = "title_root_tit_typ2_layout";
                bundle.anim_list.Add("title_root_tit_typ2_anim");
                bundle.pack_list.Add("title_pack");
                bundle_file_info_list.Add(bundle);

                m_pop = new clQGuiTakeoverPop();
                AddChild("typ_2", m_pop);
            }

        }

        /// <summary>
        /// The sound is played inside the query itself, so each call that returns true plays it
        /// once.
        /// </summary>
        public bool IsPushNewGame()
        {
            bool wIsPush = m_pop.IsPushNewGame();

            if (wIsPush == true)
            {
                GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);
            }

            return wIsPush;
        }

        /// <summary>
        /// Follows the same pattern as IsPushNewGame, but for the takeover button.
        /// </summary>
        public bool IsPushTakeOver()
        {
            bool wIsPush = m_pop.IsPushTakeOver();

            if (wIsPush == true)
            {
                GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);
            }

            return wIsPush;
        }
    }
}
