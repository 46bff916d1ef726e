/*
 * Builds the options screen: it loads the option layout with the common pack, and callers fill its
 * list by adding panels to the "list" vertical scroll view. Unlike the list rows, it passes touch
 * 0 to its layout every frame whatever the phase. Its own phases only play the intro and then
 * wait.
 */
using UnityEngine;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor{
    /// <summary>
    /// オプション画面クラス
    /// </summary>
    public class clQGuiOption : clQGuiBase
    {
        /// <summary>
        /// デリゲータ
        /// </summary>
        InputDelegate m_delegate;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public clQGuiOption() : base(PostRenderManager.emGuiLayer.DEFAULT) { }

        /// <summary>
        /// 生成
        /// </summary>
        protected override void Awake()
        {
            //子供の作成
            var LayoutInfo = new AssetBundleFileInfo();
            LayoutInfo.bundle = "Layout_option";
            LayoutInfo.layout = "option_root_opt_layout";
            LayoutInfo.pack_list.Add("option_pack");
            bundle_file_info_list.Add(LayoutInfo);

            var CommonInfo = new AssetBundleFileInfo();
            CommonInfo.bundle = "Layout_common";
            CommonInfo.pack_list.Add("common_00_pack");
            bundle_file_info_list.Add(CommonInfo);
        }

        /// <summary>
        /// 入力
        /// </summary>
        public override void In()
        {
            // Root touch and the two mask flags are set before base.In starts the screen.
            layout.Root.EnableTouchCheck(true);
            SetOutScreenUpdateById("mask1", true);
            SetOutScreenUpdateById("mask2", true);
            base.In();
        }
        /// <summary>
        /// 更新
        /// </summary>
        protected override void DoUpdate()
        {
            InputManager input = InputManager.Instance;
            // Touch is forwarded before the phase switch, so it reaches the layout in every phase,
            // the intro included.
            TouchInfo touchInfo0 = input.GetTouchInfo(0);
            if (touchInfo0 != null)
            {
                layout.Root.TouchUpdate(touchInfo0);
            }
            switch (m_phase)
            {
                case emPhase.ANIM_IN:
                    {
                        if (!layout.Root.CheckAnimation())
                        {
                            EnableTouchCheck(true, true);
                            m_phase = emPhase.ON_00;
                        }
                    }
                    break;
                case emPhase.ON_00:
                    {
                    }
                    break;
                case emPhase.ANIM_TOUCH:
                    {
                    }
                    break;
            }
        }

        /// <summary>
        /// No list of panels is kept here, so RemovePanel needs the same instance that was added.
        /// </summary>
        public void AddPanel(clQGuiBase panel)
        {
            AddInScrollViewY("list", panel);
        }

        public void RemovePanel(clQGuiBase panel)
        {
			RemoveFromScrollView("list", panel, true);
        }
		/// <summary>
		/// 呼び出し時用共通デリゲート設定
		/// </summary>
		/// <param name="back"></param>
		public void SetDelegate(InputDelegate back)
		{
			m_delegate = back;
		}
    }
}
