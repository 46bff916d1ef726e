/*
 * A lock overlay drawn on the POPUP1 layer by default, loading the party lock layout and the
 * common pack. CostOver, AbilitySet and UnableSet each show the same swtex_lock_lock image and
 * give it a different party_pack picture, so the last one called decides what is shown. SetDisp
 * toggles only that image, while SetEnable toggles the whole layout root.
 */
using UnityEngine;

namespace LandeLor
{
    class clQGuiLockTexture : clQGuiBase
    {

        public clQGuiLockTexture(LanbeTix.Gfx.PostRenderManager.emGuiLayer layer = LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP1) : base(layer)
        {

        }

        protected override void Awake()
        {

            // Only this info names a layout; the second adds the common pack alone.
            AssetBundleFileInfo abi_c = new AssetBundleFileInfo();
            abi_c.bundle = "Layout_party2";
            abi_c.layout = "party2_swtex_lock_layout";
            abi_c.pack_list.Add("party_pack");
            AddBundleFileInfo(abi_c);

            AssetBundleFileInfo abi_c2 = new AssetBundleFileInfo();
            abi_c2.bundle = "Layout_common";
            abi_c2.pack_list.Add("common_00_pack");
            AddBundleFileInfo(abi_c2);

        }

        /// <summary>
        /// 表示するかの設定
        /// </summary>
        /// <param name="isShow"></param>
        public void SetDisp(bool isShow)
        {
            // The image is looked up by its ex id on every call rather than kept in a field.
            LanbeTix.Gfx.ImageView lock_v = (LanbeTix.Gfx.ImageView)layout.Root.FindViewByExId("swtex_lock_lock");
            lock_v.Show = isShow;
        }
        /// <summary>
        /// カード数が超えていたら.
        /// </summary>
        public void CostOver()
        {
            SetDisp(true);
            LanbeTix.Gfx.ImageView lock_v = (LanbeTix.Gfx.ImageView)layout.Root.FindViewByExId("swtex_lock_lock");
            lock_v.SetTexture(uvMan.GetTexUVList("party_pack"),uvMan.GetUVData("party_lock1"));
        }
        /// <summary>
        /// 能力をつけていたら
        /// </summary>
        public void AbilitySet()
        {
            SetDisp(true);
            LanbeTix.Gfx.ImageView lock_v = (LanbeTix.Gfx.ImageView)layout.Root.FindViewByExId("swtex_lock_lock");
            lock_v.SetTexture(uvMan.GetTexUVList("party_pack"), uvMan.GetUVData("party_lock2"));
        }
        /// <summary>
        /// リストで選択不可能なら
        /// </summary>
        public void UnableSet()
        {
            SetDisp(true);
            LanbeTix.Gfx.ImageView lock_v = (LanbeTix.Gfx.ImageView)layout.Root.FindViewByExId("swtex_lock_lock");
            lock_v.SetTexture(uvMan.GetTexUVList("party_pack"), uvMan.GetUVData("party_lock3"));
        }

        public void SetEnable(bool is_disp)
        {
            layout.Root.enabled = is_disp;
        }

    }
}
