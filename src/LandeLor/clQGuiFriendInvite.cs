/*
 * Runs the invite popup. Awake loads the pop_w invite layout and attaches a clQGuiInviteWindow,
 * which holds the text fields, and two clQGuiInviteIcButton icons. DoUpdate moves through phases.
 * After the in animation it starts the lo_ loops, then ON_00 polls the icons. A release turns
 * touch checks off, records the button and calls the delegate's OffEdgeFunc. ANIM_TOUCH then waits
 * for that button to be waiting again, turns touch back on and reports the button's index through
 * AnimeEndFunc. The public text setters only forward to the window.
 */
using System.Collections.Generic;
using System.Linq;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;

namespace LandeLor
{
    public class clQGuiFriendInvite : clQGuiBase
    {
        private clQGuiInviteWindow m_InvWindow;
        private List<clQGuiInviteIcButton> m_IcButton;
        /// <summary>
        /// Optional callback target; every call on it is guarded by a null check, so the popup also
        /// runs without one.
        /// </summary>
        private InputDelegate m_delegate;

        public int PushButton { get; set; }
        /// <summary>
        /// Records which icon was released in ON_00, so ANIM_TOUCH can wait on it and look up its
        /// index.
        /// </summary>
        private clQGuiButton m_PushButton;

        public clQGuiFriendInvite() : base(PostRenderManager.emGuiLayer.DEFAULT)
        {
        }
        
        protected override void Awake()
        {
            AssetBundleFileInfo guide = new AssetBundleFileInfo();
            guide.bundle = "Layout_pop_w";
            guide.layout = "pop_w_root_inv_pos_layout";
            guide.pack_list.Add("pop_w_pack");
            bundle_file_info_list.Add(guide);

            m_InvWindow = new clQGuiInviteWindow();
            AddChild("inv", m_InvWindow);

            m_IcButton = new List<clQGuiInviteIcButton>();
            m_IcButton.Add(new clQGuiInviteIcButton());
            m_IcButton.Add(new clQGuiInviteIcButton());

            AddChild("ic00", m_IcButton[0]);
            AddChild("ic01", m_IcButton[1]);

            this.PushButton = -1;
        }

        //each update
        protected override void DoUpdate()
        {
            switch (m_phase)
            {
                case emPhase.ANIM_IN:
                    // When CheckAnimation reports false, the lo_ loop animations start and the
                    // popup begins taking button presses.
                    if (layout.Root.CheckAnimation() == false)
                    {
                        layout.Root.StartAllAnimLoop("lo_");
                        m_phase = emPhase.ON_00;
                    }
                    break;
                case emPhase.ON_00:
                    // The break inside this loop leaves only the for loop. If OffEdgeFunc returns
                    // true, the scan goes on, and a later icon released in the same frame replaces
                    // m_PushButton.
                    for (int i = 0; i < m_IcButton.Count; i++)
                    {
                        if (m_IcButton[i].GetOffEdge() == true)
                        {
                            m_PushButton = m_IcButton[i];
                            // Touch checks stay off from here until ANIM_TOUCH sees the pressed
                            // button waiting again.
                            EnableTouchCheck(false, true);

                            m_phase = emPhase.ANIM_TOUCH;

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
                    if (m_PushButton.IsWaiting() == true)
                    {
                        EnableTouchCheck(true, true);

                        m_phase = emPhase.ON_00;

                        if (m_delegate != null)
                        {
                            // The list position is recovered from the stored button, so
                            // AnimeEndFunc gets the same index that OffEdgeFunc got.
                            int index = m_IcButton.FindIndex(obj => obj == m_PushButton);

                            m_delegate.AnimeEndFunc(index);
                        }

                    }
                    break;

              

                case emPhase.ANIM_GO:
                    //go_x ロード
                    if (this.layout.Root.CheckAnimation() == false)
                    {

                        // m_go_target picks both the loop prefix and the next phase; for example,
                        // a target of 1 starts the lo_01 loops and moves to ON_00 + 1.
                        layout.Root.StartAllAnimLoop("lo_" + m_go_target.ToString("D02"));

                        this.m_phase = (emPhase)((int)emPhase.ON_00 + m_go_target);
                    }
                    break;

                case emPhase.ANIM_EN:
                    //アウトアニメ再生中
                    if (this.layout.Root.CheckAnimation() == false)
                    {
                        //バンドルの開放はこの中でしている.
                        this.Off();
                    }
                    break;

                case emPhase.OFF_00:
                    // This runs on every frame spent in OFF_00, so the layout root stays disabled.
                    this.layout.Root.enabled = false;
                    break;
            }
        }

        //------------------------------------
        //インフォメーションテキストの設定関数
        //------------------------------------
        public void ChangeWindowText(int index, string txt)
        {
            m_InvWindow.ChangeWindowText(index, txt);
        }

        public void ChangeCodeText(int index, string txt)
        {
            m_InvWindow.ChangeCodeText(index, txt);
        }


        public void ChangeAllWindowText(string text_1, string text_2, string text_3)
        {
            m_InvWindow.ChangeWindowText(0, text_1);
            m_InvWindow.ChangeWindowText(1, text_2);
            m_InvWindow.ChangeWindowText(2, text_3);
        }

        public void ChangeAllCodeText(string text_1, string text_2)
        {
            m_InvWindow.ChangeCodeText(0, text_1);
            m_InvWindow.ChangeCodeText(1, text_2);
        }

        public void ChangeIcButton(int index, string key)
        {
            // An index past the two icons created in Awake is ignored.
            if (index >= m_IcButton.Count)
            {
                return;
            }
            m_IcButton[index].ChangeTexture(key);
        }

        public void SetDelegate(InputDelegate clDelegate)
        {
            m_delegate = clDelegate;
        }
    }
}
