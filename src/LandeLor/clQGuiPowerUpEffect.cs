/*
 * Plays the power-up result overlay. Awake registers one layout and its three animations from the
 * party bundle, and adds the status panel as a child. In hides the four effect nodes, and the
 * caller then shows the wanted ones with the *_In methods. DoUpdate waits for the intro animation
 * to finish, turns touch on, and from then on reports each finished touch to the delegate given
 * through SetDelegate.
 */
using UnityEngine;
using LanbeTix;
using LanbeTix.Gfx;
using LanbeTix.Lib2D;

using LandeLor.Game;
using LandeLor.Game.Common;

namespace LandeLor
{
    /////////////////////////////////////////////////////////////////////////////
    //強化演出
    public class clQGuiPowerUpEffect : clQGuiBase
    {
        /// <summary>
        /// Created in Awake. Initialize and the Status property both forward to it, so Awake has to
        /// run before either is used.
        /// </summary>
        private clQGuiPowerUpStatus m_status;
        /// <summary>
        /// Supplied through SetDelegate and dereferenced in the ON_00 phase, so it has to be set
        /// before the intro animation ends.
        /// </summary>
        private InputDelegate m_delegate;

        //---------------------------------------------------------------------
        //コンストラクタ
        public clQGuiPowerUpEffect () : base (PostRenderManager.emGuiLayer.DEFAULT) {}

        //---------------------------------------------------------------------
        //描画前の前処理
        protected override void Awake ()
        {
            AssetBundleFileInfo file_info = new AssetBundleFileInfo ();
            file_info.bundle = "Layout_party2";
            file_info.layout = "party2_root_kyoukaen_layout";
            file_info.anim_list.Add ("party2_sw_kyoen_seikou_anim");
            file_info.anim_list.Add ("party2_sw_kyoen_daiseikou_anim");
            file_info.anim_list.Add ("party2_sw_kyoen_levelup_anim");
            file_info.pack_list.Add("party_pack");

            bundle_file_info_list.Add (file_info);

            m_status = new clQGuiPowerUpStatus ();
            AddChild ("status", m_status);
        }

        //---------------------------------------------------------------------
        //初期表示設定
        public void Initialize ()
        {
            m_status.Initialize ();
        }

        //---------------------------------------------------------------------
        //実行アップデート
        protected override void DoUpdate ()
        {
            TouchInfo touchInfo = InputManager.Instance.GetTouchInfo (0);

            // ANIM_IN moves to ON_00 once CheckAnimation reports that no animation is running.
            // ON_00 never leaves itself, so AnimeEndFunc fires on every frame whose touch has
            // ended, not only the first one.
            switch (m_phase)
            {
                case (emPhase.ANIM_IN):
                    if (!layout.Root.CheckAnimation ())
                    {
                        EnableTouchCheck (true, true);
                        m_phase = emPhase.ON_00;
                    }
                    break;
                case (emPhase.ON_00):
                    if (touchInfo != null && touchInfo.IsEnded)
                    {
                        m_delegate.AnimeEndFunc (new object[]{});
                    }
                    break;
                default: break;
            }
        }

        //---------------------------------------------------------------------
        //入場
        public override void In ()
        {
            base.In();

            // Clearing every effect node here means a reused instance starts with nothing shown.
            // Each *_Off stops the node's animations before disabling it.
            Success_Off ();
            GreatSuccess_Off ();
            LevelUp_Off ();
            Ability_Off ();
        }

        //---------------------------------------------------------------------
        //演出開始
        public void Success_In()
        {
            // Each *_In enables its node and starts the animations whose names begin with "in_".
            // The matching *_Off looks up the same id, so both must change together if a layout id
            // changes.
            var node = (AbsoluteLayout)layout.Root.FindViewByExId("root_kyoukaen_seikou");
            node.enabled = true;
            node.StartAllAnimGoStop("in_");
        }
        public void Success_Off()
        {
            var node = (AbsoluteLayout)layout.Root.FindViewByExId("root_kyoukaen_seikou");
            node.StopAllAnim();
            node.enabled = false;
        }
        public void GreatSuccess_In()
        {
            var node = (AbsoluteLayout)layout.Root.FindViewByExId ("root_kyoukaen_daiseikou");
            node.enabled = true;
            node.StartAllAnimGoStop("in_");
        }
        public void GreatSuccess_Off()
        {
            var node = (AbsoluteLayout)layout.Root.FindViewByExId ("root_kyoukaen_daiseikou");
            node.StopAllAnim();
            node.enabled = false;
        }
        public void LevelUp_In()
        {
            var node = (AbsoluteLayout)layout.Root.FindViewByExId ("sw_kyoen_levelup_lvup");
            node.enabled = true;
            node.StartAllAnimGoStop("in_");
        }
        public void LevelUp_Off()
        {
            var node = (AbsoluteLayout)layout.Root.FindViewByExId ("sw_kyoen_levelup_lvup");
            node.StopAllAnim();
            node.enabled = false;
        }
        public void Ability_In()
        {
            var node = (AbsoluteLayout)layout.Root.FindViewByExId("root_kyoukaen_ab");
            node.enabled = true;
            node.StartAllAnimGoStop("in_");
        }
        public void Ability_Off()
        {
            var node = (AbsoluteLayout)layout.Root.FindViewByExId("root_kyoukaen_ab");
            node.StopAllAnim();
            node.enabled = false;
        }
        public clQGuiPowerUpStatus Status
        {
            get { return m_status; }
        }
        public void SetDelegate(InputDelegate clDelegate)
        {
            m_delegate = clDelegate;
        }
    }
}
