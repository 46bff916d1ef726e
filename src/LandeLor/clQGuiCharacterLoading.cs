/*
 * A loading icon widget: Awake registers two asset bundle entries, the first with a layout, its
 * animation and a texture pack, the second with only a pack. Out stops every animation on the
 * layout root before the base exit, SetEnable shows or hides the view found by ex id 'load_load',
 * and IsAnim reports false whatever the layout is doing.
 */
using UnityEngine;

namespace LandeLor
{
    class clQGuiCharacterLoading : clQGuiBase
    {
        public clQGuiCharacterLoading() :base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {
		}

        protected override void Awake()
        {
            {
                clQGuiBase.AssetBundleFileInfo bf = new clQGuiBase.AssetBundleFileInfo();
                bf.bundle = "Layout_common_ch_item";
                bf.layout = "common_ch_item_sw_load_layout";
                bf.anim_list.Add("common_ch_item_sw_load_anim");
                bf.pack_list.Add("common_ch_item_pack");
                AddBundleFileInfo(bf);
            }

            {
                clQGuiBase.AssetBundleFileInfo bf = new clQGuiBase.AssetBundleFileInfo();
                bf.bundle = "Layout_common";
                bf.pack_list.Add("common_00_pack");
                AddBundleFileInfo(bf);
            }
        }


        public override void In()
        {
            base.In();
        }

        public override void Out()
        {
            layout.Root.StopAllAnim();
            base.Out();
        }

        public void SetEnable(bool is_disp)
        {
            LanbeTix.Gfx.ImageView loadIcon = (LanbeTix.Gfx.ImageView)layout.Root.FindViewByExId("load_load");
            loadIcon.Show = is_disp;
        }

        public override bool IsAnim()
        {
            return false;
        }
    }
}
