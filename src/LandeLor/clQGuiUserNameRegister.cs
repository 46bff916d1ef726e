/*
 * Hosts the user name registration panel in a title root layout and passes name text and button
 * queries through to the clQGuiUserNameRegisterPop child. The decide query also plays the enter
 * sound effect.
 */
using LandeLor.Game;

namespace LandeLor
{
    public class clQGuiUserNameRegister : clQGuiBase
    {
        private clQGuiUserNameRegisterPop m_pop;

        public clQGuiUserNameRegister()
            : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {

        }


        protected override void Awake()
        {
            {
                var bundle = new AssetBundleFileInfo();

                bundle.bundle = "Layout_title";
                bundle.layout = "title_root_tit_typ0_layout";
                bundle.anim_list.Add("title_root_tit_typ0_anim");
                bundle.pack_list.Add("title_pack");
                bundle_file_info_list.Add(bundle);

                m_pop = new clQGuiUserNameRegisterPop();
                AddChild("typ_0", m_pop);
            }
        }

        /// <summary>
        /// Replaces the base Out without calling it. If the window is already off nothing happens;
        /// otherwise the "en_" animations start and the phase becomes ANIM_EN.
        /// </summary>
        public override void Out()
        {
            if (IsOff() == true)
            {
                return;
            }

            layout.Root.StartAllAnimGoStop("en_");
            m_phase = emPhase.ANIM_EN;
        }

        public void SetNameText(string text)
        {
            m_pop.SetNameText(text);
        }

        /// <summary>
        /// Plays no sound, unlike IsPushDecide.
        /// </summary>
        public bool IsPushNamePlate()
        {
            return m_pop.IsPushNamePlate();
        }

        public bool IsPushDecide()
        {
            bool wIsPush = m_pop.IsPushDecide();

            if (wIsPush == true)
            {
                GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);
            }

            return wIsPush;
        }
    }
}
