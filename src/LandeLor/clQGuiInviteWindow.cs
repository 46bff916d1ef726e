/*
 * The text area of the invite popup. Awake registers the animated pop_w invite layout. Two setters
 * write a string into the text view whose id is built from a prefix and a two-digit index, for
 * window captions and code captions.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;

namespace LandeLor
{
    public class clQGuiInviteWindow : clQGuiBase
    {
        public clQGuiInviteWindow() : base(PostRenderManager.emGuiLayer.DEFAULT)
        {

        }

        //****************************************
        // awake.
        //****************************************
        protected override void Awake()
        {
            //window_guide
            AssetBundleFileInfo guide = new AssetBundleFileInfo();
            guide.bundle = "Layout_pop_w";
            guide.layout = "pop_w_sw_inv_anim_layout";
            guide.anim_list.Add("pop_w_sw_inv_anim_anim");
            guide.pack_list.Add("pop_w_pack");
            bundle_file_info_list.Add(guide);
        }


        //-----------------
        //テキスト
        //-----------------

        public void ChangeWindowText(int index, string txt)
        {
            // The index is zero-padded to two digits, so index 2 targets invtxt_02. An index with
            // no matching TextView changes nothing.
            string window_id = string.Format("invtxt_{0:D2}", index);
            var txt_view = layout.Root.FindViewById(window_id);
            if(txt_view is TextView)
            {
                TextView text = (TextView)txt_view;
                text.Text = txt;
            }
        }

        public void ChangeCodeText(int index, string txt)
        {
            // Same scheme with a prefix that has no underscore: index 1 targets mycode01.
            string window_id = string.Format("mycode{0:D2}", index);
            var txt_view = layout.Root.FindViewById(window_id);
            if (txt_view is TextView)
            {
                TextView text = (TextView)txt_view;
                text.Text = txt;
            }
        }
    }
}
