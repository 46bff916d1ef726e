/*
 * A level-lock label: Awake registers a layout with its pack plus a common pack, SetDisp shows or
 * hides the base image and the lock text together, and SetOpenLevelText makes both visible before
 * writing the given text. SetEnable toggles the whole layout root instead of the two views.
 */
namespace LandeLor
{
    class clQGuiLockLv : clQGuiBase
    {
        public clQGuiLockLv() :base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {
        }

        protected override void Awake()
        {
            {
                clQGuiBase.AssetBundleFileInfo bf = new clQGuiBase.AssetBundleFileInfo();
                bf.bundle = "Layout_party2";
                bf.layout = "party2_sw_lock_lv_layout";
                bf.pack_list.Add("party_pack");
                AddBundleFileInfo(bf);
            }

            {
                clQGuiBase.AssetBundleFileInfo bf = new clQGuiBase.AssetBundleFileInfo();
                bf.bundle = "Layout_common";
                bf.pack_list.Add("common_00_pack");
                AddBundleFileInfo(bf);
            }
        }

        public void SetDisp(bool isShow)
        {
            LanbeTix.Gfx.ImageView bg = (LanbeTix.Gfx.ImageView)layout.Root.FindViewByExId("sw_lock_lv_base");
            bg.Show = isShow;
            LanbeTix.Gfx.TextView txt = (LanbeTix.Gfx.TextView)layout.Root.FindViewByExId("sw_lock_lv_lock_text");
            txt.Show = isShow;
        }

        public void SetOpenLevelText(string text)
        {
            // Showing first means setting text always makes the label visible, even after
            // SetDisp(false).
            SetDisp(true);
            LanbeTix.Gfx.TextView txt = (LanbeTix.Gfx.TextView)layout.Root.FindViewByExId("sw_lock_lv_lock_text");
            txt.Text = text;
        }

        public void SetEnable(bool enable)
        {
            layout.Root.enabled = enable;
        }
    }

}
