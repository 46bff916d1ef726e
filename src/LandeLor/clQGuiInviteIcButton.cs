/*
 * An icon button from the pop_w layout. Awake registers its layout, animation and pack, and
 * ChangeTexture swaps the image in its ic view for a named entry from pop_w_pack.
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
    public class clQGuiInviteIcButton : clQGuiButton
    {

        public clQGuiInviteIcButton() : base(PostRenderManager.emGuiLayer.DEFAULT)
        {

        }

        protected override void Awake()
        {
            AssetBundleFileInfo item = new AssetBundleFileInfo();
            item.bundle = "Layout_pop_w";
            item.layout = "pop_w_sw_btn_ic_layout";
            item.anim_list.Add("pop_w_sw_btn_ic_anim");
            item.pack_list.Add("pop_w_pack");
            bundle_file_info_list.Add(item);
        }

        public void ChangeTexture(string key)
        {
            ViewBase icView = layout.Root.FindViewById("ic");
            if (icView is ImageView)
            {
                ImageView IC = (ImageView)icView;
                // key must name an entry in pop_w_pack; if no ImageView with id ic exists, the
                // texture is left unchanged.
                IC.SetTexture(uvMan.GetTexUVList("pop_w_pack"), uvMan.GetUVData(key));
            }

        }



    }
}
