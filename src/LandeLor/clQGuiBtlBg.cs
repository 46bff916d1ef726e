/*
 * Drives the battle background layout through a phase machine run in DoUpdate. Each animating
 * phase waits until the root's animation stops before it moves on.
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
    public class clQGuiBtlBg : clQGuiBase
    {
        public clQGuiBtlBg() : base(PostRenderManager.emGuiLayer.DEFAULT) { }

        //-------------------------------------------------
        //Awakeメソッド
        protected override void Awake()
        {
            AssetBundleFileInfo info = new AssetBundleFileInfo();
            info.bundle = "Layout_battle_bg";
            info.layout = "battle_bg_root_book_layout";
            info.anim_list.Add("battle_bg_root_book_anim");
            info.pack_list.Add("battle_bg_pack");

            AddBundleFileInfo(info);
        }

        //--------------------------------------------------
        //DoUpdateメソッド
        protected override void DoUpdate()
        {
            switch (m_phase)
            {
                // When the intro animation ends, the phase becomes ON_00 and Go(1) is called.
                case emPhase.ANIM_IN:
                    if (layout.Root.CheckAnimation() == false)
                    {
                        m_phase = emPhase.ON_00;
                        Go(1);
                    }
                    break;

                default: break;

                case emPhase.ANIM_GO:
                    if (layout.Root.CheckAnimation() == false)
                    {
                        // The loop prefix is built from the target, so a target of 1 starts loops
                        // named with "lo_1". The phase becomes that many steps after ON_00.
                        layout.Root.StartAllAnimLoop("lo_" + m_go_target);
                        m_phase = emPhase.ON_00 + m_go_target;
                    }
                    break;

                case emPhase.ANIM_EN:
                    if (layout.Root.CheckAnimation() == false)
                    {
                        // Once the exit animation has finished, Off is called.
                        Off();
                    }
                    break;

                case emPhase.OFF_00:

                    // The root stays disabled on every update while the phase is OFF_00.
                    layout.Root.enabled = false;
                    break;
            }
        }
    }
}
