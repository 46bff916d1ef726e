/*
 * Builds the friend list screen. clQGuiFriendList holds a scroll view named list made of
 * clQGuiFriendListPanel rows, plus a bar of three clQGuiFriendListButton02 buttons; each row has
 * its own clQGuiFriendPanelButton_c buttons. The screen and each panel run the same cycle in
 * DoUpdate: wait for the in animation, poll buttons in ON_00, and on a release turn touch off,
 * play SE_ENTER and call the delegate's OffEdgeFunc. ANIM_TOUCH then waits for that button, turns
 * touch back on and calls AnimeEndFunc with its index. Panels also pass their PanelID, so one
 * delegate can serve every row. AddPanel, RemovePanel and ClearPanel keep m_panels and the scroll
 * view in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;

namespace LandeLor
{
    /// <summary>
    /// A button from the sw_btn_a layout whose caption is either live text, set by ChangeText, or
    /// an image, set by ChangeTextImage.
    /// </summary>
    public class clQGuiFriendListButton : clQGuiButton
    {
        /// <summary>
        /// Plain int constants from 0 to 5; E_BUTTON_MAX is one past the last type, E_BUTTON_NONE.
        /// </summary>
        public class E_BUTTON_TYPE
        {
            public const int E_BUTTON_RENEW = 0;
            public const int E_BUTTON_BLOCKLIST = 1;
            public const int E_BUTTON_RECOMAND = 2;
            public const int E_BUTTON_NAME = 3;
            public const int E_BUTTON_CODE = 4;
            public const int E_BUTTON_NONE = 5;
            public const int E_BUTTON_MAX = 6;
        }

        public clQGuiFriendListButton() : base(PostRenderManager.emGuiLayer.DEFAULT)
        {

        }

        protected override void Awake()
        {
            AssetBundleFileInfo item = new AssetBundleFileInfo();
            item.bundle = "Layout_user_fri";
            item.layout = "user_fri_sw_btn_a_layout";
            item.anim_list.Add("user_fri_sw_btn_a_anim");
            item.pack_list.Add("user_fri_pack");
            bundle_file_info_list.Add(item);
        }

        public void ChangeText(string txt)
        {
            ViewBase aBtnView = layout.Root.FindViewByExId("sw_btn_a1_btn");
            ViewBase aBtnTextView = layout.Root.FindViewByExId("sw_btn_a1_btn_a_txt");

            // txt must not be null, because Equals is called on it. An empty string hides the
            // button image, hides and clears the label, and turns touch checks off; any other text
            // reverses all three.
            if (txt.Equals(string.Empty) || txt.Length == 0)
            {
                if (aBtnView is ImageView)
                {
                    ImageView btn = (ImageView)aBtnView;
                    btn.IsRender = false;
                    // Touch checks are switched only when the button view is an ImageView; if it
                    // is missing, the touch state stays as it was.
                    this.EnableTouchCheck(false, true);
                }
                if (aBtnTextView is TextView)
                {
                    TextView btnTxt = (TextView)aBtnTextView;
                    btnTxt.Show = false;
                    btnTxt.Text = string.Empty;
                }
            }
            else
            {
                if (aBtnView is ImageView)
                {
                    ImageView btn = (ImageView)aBtnView;
                    btn.IsRender = true;
                    this.EnableTouchCheck(true, true);
                }
                if (aBtnTextView is TextView)
                {
                    TextView btnTxt = (TextView)aBtnTextView;
                    btnTxt.Show = true;

                    btnTxt.Text = txt;
                }
            }
        }

        public void ChangeTextImage(string key)
        {
            // The direct cast throws InvalidCastException if the view exists but is another type,
            // so the is test below only skips a missing view.
            ImageView btnTxt = (ImageView)layout.Root.FindViewByExId("sw_btn_a1_btntxt");
            if (btnTxt is ImageView)
            {
                // The caption image always comes from user_fri_pack, so key must name an entry in
                // that pack.
                TexUVList contentsTexUVList = uvMan.GetTexUVList("user_fri_pack");
                btnTxt.SetTexture(contentsTexUVList, uvMan.GetUVData(key));
            }
        }
    }

    /// <summary>
    /// The sw_btn_e variant used for the list screen's three bottom buttons; its caption is set
    /// from a message key.
    /// </summary>
    public class clQGuiFriendListButton02 : clQGuiButton
    {
        public class E_BUTTON_TYPE
        {
            public const int E_BUTTON_RENEW = 0;
            public const int E_BUTTON_BLOCKLIST = 1;
            public const int E_BUTTON_RECOMAND = 2;
            public const int E_BUTTON_NAME = 3;
            public const int E_BUTTON_CODE = 4;
            public const int E_BUTTON_NONE = 5;
            public const int E_BUTTON_MAX = 6;
        }

        public clQGuiFriendListButton02() : base(PostRenderManager.emGuiLayer.DEFAULT)
        {

        }

        protected override void Awake()
        {
            AssetBundleFileInfo item = new AssetBundleFileInfo();
            item.bundle = "Layout_user_fri";
            item.layout = "user_fri_sw_btn_e_layout";
            item.anim_list.Add("user_fri_sw_btn_e_anim");
            item.pack_list.Add("user_fri_pack");
            bundle_file_info_list.Add(item);
        }

        public void ChangeText(string key)
        {
            // Passes key together with the T_my_menu bank name to the base SetText overload, so
            // the caller gives a message key and not display text.
            SetText("sw_btn_e_btn_e_txt", "T_my_menu", key, true);
        }
    }

    /// <summary>
    /// One scrollable row. It holds the buttons that subclasses put in m_button, reports releases
    /// to the delegate tagged with PanelID, and offers virtual hooks for the row's content.
    /// </summary>
    public class clQGuiFriendListPanel : clQGuiBase
    {
        /// <summary>
        /// Created empty in Awake; subclasses fill it after calling base.Awake, and the list index
        /// of a button is the index sent to the delegate.
        /// </summary>
        protected List<clQGuiFriendPanelButton_c> m_button;

        private clQGuiButton m_TouchButton;
        private InputDelegate m_delegate;

        /// <summary>
        /// Passed as the first argument of both delegate calls, so the receiver can tell which row
        /// was touched.
        /// </summary>
        public int PanelID { get; set; } // パネルのID.

        public int ButtonNum
        {
            get { return m_button.Count; }
        }

        public clQGuiFriendListPanel() : base(PostRenderManager.emGuiLayer.DEFAULT)
        {
        }

        protected override void Awake()
        {
            // No layout is named here; only texture packs are registered. A subclass such as
            // clQGuiListPanel_Single adds the entry that names its layout after calling
            // base.Awake.
            AssetBundleFileInfo guide = new AssetBundleFileInfo();
            guide.bundle = "Layout_user_fri";
            guide.pack_list.Add("user_fri_pack");
            bundle_file_info_list.Add(guide);

            AssetBundleFileInfo item = new AssetBundleFileInfo();
            item.bundle = "Layout_common";
            item.pack_list.Add("common_00_pack");
            bundle_file_info_list.Add(item);

            m_button = new List<clQGuiFriendPanelButton_c>();
        }

        public override void Off()
        {
            base.Off();
        }

        //each update
        protected override void DoUpdate()
        {
            switch (m_phase)
            {
                case emPhase.ANIM_IN:
                    //インアニメーション.
                    if (this.layout.Root.CheckAnimation() == false)
                    {
                        // Touch checks turn on only after the in animation ends, so buttons do not
                        // react while the row is animating in.
                        this.EnableTouchCheck(true, true);

                        this.m_phase = emPhase.ON_00;
                    }
                    break;

                case emPhase.ON_00:
                    // The first released button in index order is handled, and the unconditional
                    // break ignores any others released in the same frame.
                    for (int i = 0; i < m_button.Count; i++)
                    {
                        if (m_button[i].GetOffEdge() == true)
                        {
                            m_TouchButton = m_button[i];
                            this.EnableTouchCheck(false, true);

                            m_phase = emPhase.ANIM_TOUCH;

                            // SE.
                            if(m_TouchButton != null)
                            {
                                GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER);
                            }

                            if (m_delegate != null)
                            {
                                // The return value is not checked here; the scan stops at the
                                // break below in every case.
                                m_delegate.OffEdgeFunc(PanelID, i);
                            }
                            break;
                        }
                    }
                    break;

                case emPhase.ANIM_TOUCH:
                    if (m_TouchButton.IsWaiting() == true)
                    {
                        this.EnableTouchCheck(true, true);

                        m_phase = emPhase.ON_00;

                        // 汎用処理
                        if (m_delegate != null)
                        {
                            // The stored button is found again by reference, so AnimeEndFunc
                            // receives the same index i that was reported on release.
                            int index = m_button.FindIndex(obj => obj == m_TouchButton);

                            m_delegate.AnimeEndFunc(PanelID, index);
                        }

                    }
                    break;
            }
        }

        public void SetDelegate(InputDelegate clDelegate)
        {
            m_delegate = clDelegate;
        }

        public virtual float GetHeight()
        {
            // clQGuiFriendList.GetScrollPos divides by this height, using the first panel.
            return layout.Root.Height;
        }
			
        //-----------------------------------
        //ボタン周りの設定
        //-----------------------------------


        public void ChangeButton(int index, string text)
        {
            // An index past the buttons a subclass added is ignored.
            if (index >= m_button.Count)
            {
                return;
            }
            m_button[index].ChangeText(text);
        }

        public void ChangeIcon(string packname, string key)
        {
            // The icon is looked up by the fixed id ic, and the texture comes from the pack named
            // by packname; without an ImageView there, nothing changes.
            ViewBase aView = layout.Root.FindViewByExId("ic");
            if (aView is ImageView)
            {
                ImageView btn = (ImageView)aView;
                btn.SetTexture(uvMan.GetTexUVList(packname), uvMan.GetUVData(key));
            }
        }

        //-----------------------------------
        //見出しテキストの設定
        //-----------------------------------

        //時間、レシーブ、ユーザーテキスト、ランクテキスト、なます
        public virtual void ChangePalamater(string time, string receive, string userinfo, string lv, string name)
        {
        }

        //左フォロー
        public virtual void ChangeIconDirFollow(long isMutual)
        {
        }

        //右フォロー
        public virtual void ChangeIconDirFollower(long isMutual)
        {
        }

        /// <summary>
        /// Draws the panel's transformed bounds as a Unity GUI box. GUI.Box draws only when called
        /// during Unity's OnGUI pass.
        /// </summary>
        public void DebugDrawRectPoint()
        {
            var check_v = new UnityEngine.Vector2[]
            {
                new UnityEngine.Vector2(0, 0),
                new UnityEngine.Vector2(layout.Root.Width, 0),
                new UnityEngine.Vector2(layout.Root.Width, layout.Root.Height),
                new UnityEngine.Vector2(0, layout.Root.Height),
            };

            UnityEngine.Rect debug_boxRect = new UnityEngine.Rect();//四角表示用のRect.

            //デバッグ表示.
            for (int i = 0; i < check_v.Length; i++)
            {
                // All four corners are transformed, but only corner 0, the rect origin, and corner
                // 2, the opposite corner, shape the rect.
                UnityEngine.Vector2 v = layout.Root.CurrentMtx.MultiplyVector(check_v[i]);
                switch (i)
                {
                    case 0:
                        debug_boxRect.x = v.x;
                        debug_boxRect.y = v.y;
                        break;
                    case 2: //右下座標.
                        debug_boxRect.width = v.x - debug_boxRect.x;
                        debug_boxRect.height = v.y - debug_boxRect.y;
                        break;
                }
            }

            // Layout units are scaled to screen pixels on a 540 by 960 basis; on a 1080 by 1920
            // screen both ratios are 2, so a rect at x 10 with width 100 becomes x 20 with width
            // 200.
            float screen_ratio_x = UnityEngine.Screen.width / 540f;
            float screen_ratio_y = UnityEngine.Screen.height / 960f;
            debug_boxRect.x *= screen_ratio_x;
            debug_boxRect.width *= screen_ratio_x;
            debug_boxRect.y *= screen_ratio_y;
            debug_boxRect.height *= screen_ratio_y;

            //当たり判定の四点を表示
            UnityEngine.GUI.Box(debug_boxRect, string.Empty);
        }
    }

    public class clQGuiFriendList : clQGuiBase
    {
        /// <summary>
        /// Rows in insertion order, kept in step with the scroll view list by the add and remove
        /// methods.
        /// </summary>
        public List<clQGuiFriendListPanel> m_panels;
        /// <summary>
        /// The three bottom buttons, left to right, attached as btn_e_00 to btn_e_02.
        /// </summary>
        public List<clQGuiFriendListButton02> m_ListButton;

        private InputDelegate m_delegate;
        private clQGuiButton m_TouchButton;

        public int PanelNum
        {
            get { return m_panels.Count; }
        }

        public clQGuiFriendList() : base(PostRenderManager.emGuiLayer.DEFAULT)
        {

        }


        //****************************************
        // awake.
        //****************************************
        protected override void Awake()
        {
            AssetBundleFileInfo guide = new AssetBundleFileInfo();
            guide.bundle = "Layout_user_fri";
            guide.layout = "user_fri_root_fr_pos_layout";
            guide.pack_list.Add("user_fri_pack");
            bundle_file_info_list.Add(guide);

            AssetBundleFileInfo cmn = new AssetBundleFileInfo();
            cmn.bundle = "Layout_common";
            cmn.pack_list.Add("common_00_pack");
            AddBundleFileInfo(cmn);

            m_panels = new List<clQGuiFriendListPanel>();

            m_ListButton = new List<clQGuiFriendListButton02>();
            m_ListButton.Add(new clQGuiFriendListButton02());
            m_ListButton.Add(new clQGuiFriendListButton02());
            m_ListButton.Add(new clQGuiFriendListButton02());
            AddChild("btn_e_00", m_ListButton[0]);
            AddChild("btn_e_01", m_ListButton[1]);
            AddChild("btn_e_02", m_ListButton[2]);
        }

        protected override void Initialize()
        {
            // The two mask views get the out-of-screen update flag before base.Initialize runs.
            SetOutScreenUpdateById("mask1", true);
            SetOutScreenUpdateById("mask2", true);

            base.Initialize();
        }

        //each update
        protected override void DoUpdate()
        {
            switch (m_phase)
            {
                case emPhase.ANIM_IN:
                    //インアニメーション.
                    if (this.layout.Root.CheckAnimation() == false)
                    {
                        // Here touch is enabled on the layout root directly, unlike the panels,
                        // which call this.EnableTouchCheck.
                        this.layout.Root.EnableTouchCheck(true);

                        this.m_phase = emPhase.ON_00;
                    }
                    break;

                case emPhase.ON_00:
                    // The first touch is fed to the layout tree every frame in ON_00; with no
                    // touch, this step is skipped.
                    TouchInfo touch = InputManager.Instance.GetTouchInfo(0);
                    if (touch != null)
                    {
                        layout.Root.TouchUpdate(touch);
                    }

                    // The break below leaves only this loop. When OffEdgeFunc returns true, the
                    // scan goes on, and a later button released in the same frame becomes
                    // m_TouchButton.
                    for (int i = 0; i < m_ListButton.Count; i++)
                    {
                        if (m_ListButton[i].GetOffEdge() == true)
                        {
                            m_TouchButton = m_ListButton[i];
                            this.EnableTouchCheck(false, true);

                            m_phase = emPhase.ANIM_TOUCH;

                            // SE.
                            if (m_TouchButton != null)
                            {
                                GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER);
                            }

                            if (m_delegate != null)
                            {
                                if (m_delegate.OffEdgeFunc(i) == false)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    break;

                case emPhase.ANIM_TOUCH:
                    if (m_TouchButton.IsWaiting() == true)
                    {
                        this.EnableTouchCheck(true, true);

                        m_phase = emPhase.ON_00;

                        if (m_delegate != null)
                        {
                            // Index is recovered by reference so AnimeEndFunc gets the index
                            // OffEdgeFunc received.
                            int index = m_ListButton.FindIndex(obj => obj == m_TouchButton);

                            m_delegate.AnimeEndFunc(index);
                        }

                    }
                    break;
            }
        }

        //ボタンの設定
        public void ChangeListButton(string leftKey, string centerKey, string rightKey)
        {
            // Each argument is a message key in the T_my_menu bank, not display text, given left
            // to right.
            m_ListButton[0].ChangeText(leftKey);
            m_ListButton[1].ChangeText(centerKey);
            m_ListButton[2].ChangeText(rightKey);
        }

        //有効にするviewを選択する
        public void SelectUseView(bool ninzu, bool leftBtn, bool centerBtn, bool rightBtn)
        {
            // With ninzu false the count text is cleared and its base image hidden; with ninzu
            // true only the base image is shown, and the text keeps its last value.
            if (ninzu == false)
            {
                TextView ninzu_text = (TextView)layout.Root.FindViewByExId("ninzu_ninzu");
                ninzu_text.Text = string.Empty;
            }

            ImageView ninzu_base = (ImageView)layout.Root.FindViewByExId("ninzu_base");
            if (ninzu_base is ImageView)
            {
                ninzu_base.IsRender = ninzu;
            }

            // Each bottom button's container is both enabled and shown, or neither, according to
            // its flag.
            AbsoluteLayout left = (AbsoluteLayout)layout.Root.FindViewByExId("root_fr_pos_btn_e_00");
            if (left is AbsoluteLayout)
            {
                left.enabled = leftBtn;
                left.Show = leftBtn;
            }
            AbsoluteLayout center = (AbsoluteLayout)layout.Root.FindViewByExId("root_fr_pos_btn_e_01");
            if (center is AbsoluteLayout)
            {
                center.enabled = centerBtn;
                center.Show = centerBtn;
            }
            AbsoluteLayout right = (AbsoluteLayout)layout.Root.FindViewByExId("root_fr_pos_btn_e_02");
            if (right is AbsoluteLayout)
            {
                right.enabled = rightBtn;
                right.Show = rightBtn;
            }
        }

        //----------------------------
        //パネル周りの設定
        //----------------------------

        public void AddPanel(clQGuiFriendListPanel view)
        {
            // The panel goes into the scroll view and is appended to m_panels, so list order
            // matches the order panels were added.
            AddInScrollViewY("list", view);

            m_panels.Add(view);
        }

        public void RemovePanel()
        {
            // Removing from an empty list is a no-op; otherwise the most recently added panel
            // goes.
            if (m_panels.Count == 0)
            {
                return;
            }
            RemovePanel(m_panels[m_panels.Count - 1]);
        }

        public void RemovePanel(int index)
        {
            // An index at or past the panel count is ignored.
            if (index >= m_panels.Count)
            {
                return;
            }
            RemovePanel(m_panels[index]);
        }

        public void RemovePanel(clQGuiFriendListPanel view)
        {
            RemoveFromScrollView("list", view);

            // List.Remove returns false for a panel not in m_panels and does not throw.
            m_panels.Remove(view);
        }



        public void ClearPanel()
        {
            // Panels are removed from the scroll view while iterating, and m_panels is cleared
            // only afterwards, because changing a List during foreach throws.
            foreach (var panel in m_panels)
            {
                RemoveFromScrollView("list", panel);
            }
            m_panels.Clear();
        }

        public void StopScroll()
        {
            // StopInertia is called on the list scroll view.
            LanbeTix.Gfx.ScrollView view = (LanbeTix.Gfx.ScrollView)layout.FindViewById("list");
            view.StopInertia();
        }

        public void SetDelegate(InputDelegate clDelegate)
        {
            m_delegate = clDelegate;
        }

        public void ChangeNumber(bool isDraw, int now, int max)
        {
            ViewBase isDrawView = layout.Root.FindViewByExId("ninzu_base");
            ViewBase text = layout.Root.FindViewByExId("ninzu_ninzu");

            if (isDrawView is ImageView)
            {
                ImageView image = (ImageView)isDrawView;
                image.IsRender = isDraw;
            }

            if (text is TextView)
            {
                TextView texts = (TextView)text;
                if (isDraw)
                {
                    // Each number is right-aligned in at least three characters; now 5 and max 20
                    // give "  5/ 20", and longer numbers are not cut.
                    texts.Text = string.Format("{0,3}/{1,3}", now, max);
                }
                else
                {
                    texts.Text = string.Empty;
                }
            }
        }

        public float GetScrollPos()
        {
            // No panels means position 0, and there is no first panel to measure.
            if (m_panels.Count == 0)
            {
                return 0.0f;
            }

            ScrollView scrollView = (ScrollView)layout.Root.FindViewById("list");

            if (scrollView != null)
            {
                float now = scrollView.ScrollPosY;
                float max = m_panels[0].GetHeight();

                // The position is measured in heights of the first panel: ScrollPosY 300 with a
                // panel height of 150 gives 2.0. A height of zero or less returns 0 instead of
                // dividing.
                return max > 0.0f ? now / max : 0.0f;
            }

            return 0.0f;
        }
    }
}
