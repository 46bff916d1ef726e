/*
 * Test button built on clQGuiButton that names its layout, animation and texture pack in Awake.
 * ChangeTexture swaps the image in the layout's "bt" view to one of three UV regions of
 * test_pack_01, so the layout must already be loaded when it is called.
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
    /// <summary>
    /// テスト用GUIボタン。
    /// </summary>
    public class clQGuiTestButton : clQGuiButton
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public clQGuiTestButton() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {
        }

        /// <summary>
        /// Awake。
        /// </summary>
        protected override void Awake()
        {
            resLayoutName = "Layout/_test/_test_popw/test/btn/_test_popw_btn_type_02_layout";
            resAnimNameList.Add("Layout/_test/_test_popw/test/btn/_test_popw_btn_type_01_anim");
            resTextureNameList.Add("Layout/_test/_test_popw/test_pack_01");
        }

        /// <summary>
        /// テクスチャの変更。
        /// </summary>
        public void ChangeTexture(int no)
        {
            // The UV list is fetched before the switch; for a number other than 0, 1 or 2 no case
            // matches and the texture stays as it was.
            LanbeTix.Gfx.TexUVList list = uvMan.GetTexUVList("test_pack_01");
            switch (no)
            {
                case 0:
                    {
                        // The cast throws InvalidCastException if "bt" is not an ImageView.
                        ImageView urect = (ImageView)layout.FindViewById("bt");
                        urect.SetTexture(list, uvMan.GetUVData("test_button_00"));
                    }
                    break;

                case 1:
                    {
                        ImageView urect = (ImageView)layout.FindViewById("bt");
                        urect.SetTexture(list, uvMan.GetUVData("test_button_01"));
                    }
                    break;

                case 2:
                    {
                        ImageView urect = (ImageView)layout.FindViewById("bt");
                        urect.SetTexture(list, uvMan.GetUVData("test_button_02"));
                    }
                    break;
            }
        }
    }
}
