/*
 * Test GUI element that loads one of seven aspect-ratio test layouts, chosen by the
 * enAspectTestType passed to the constructor. Awake adds the shared texture pack, and the
 * remaining overrides only defer to the base class.
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
    /// <summary>
    /// テスト用GUIベース。
    /// </summary>
    internal class clQGuiTestAspect : clQGuiBase
    {
        /// <summary>
        /// テストタイプ。
        /// </summary>
        private enAspectTestType m_type;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public clQGuiTestAspect(enAspectTestType type) : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
        {
            // Kept so the layout choice below and any later use share the same type.
            m_type = type;
            // (int)m_type indexes this array, so the enum's numeric values must follow this order:
            // value 0 picks the outview layout and value 6 the fit-all one, while anything outside
            // 0–6 throws IndexOutOfRangeException.
            string[] name = { "_test_aspect_view_outview_layout"
                            , "_test_aspect_view_fit_t_layout"
                            , "_test_aspect_view_fit_r_layout"
                            , "_test_aspect_view_fit_l_layout"
                            , "_test_aspect_view_fit_c_layout"
                            , "_test_aspect_view_fit_b_layout"
                            , "_test_aspect_view_fit_all_layout" };
            resLayoutName = "Layout/_test/_test_aspect_view/test_aspect/" + name[(int)m_type];
        }

        /// <summary>
        /// Awake。
        /// </summary>
        protected override void Awake()
        {
            // Texture pack shared by all seven layouts.
            resTextureNameList.Add("Layout/_test/_test_aspect_view/test_aspect_view_pack");
        }

        /// <summary>
        /// 子要素が初期化されるとき処理を実行。
        /// </summary>
        protected override void InitializeChild()
        {
            base.InitializeChild();
        }

        /// <summary>
        /// OnGUI時の処理を行う。
        /// </summary>
        protected override void DoOnGUI()
        {
            base.DoOnGUI();
        }
    }
}
