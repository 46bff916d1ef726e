/*
 * Shows the player's gem totals under a caption. DoUpdate calls DoAwake on the first Awake frame,
 * which builds and loads both GUIs, attaches delegates and creates AsyncLoadFunc. On later frames
 * DoUpdate steps that loader until the GUIs are ready and downloads have finished. The loader then
 * fills in the free and paid gem counts from the player info and shows the screen, and touch is
 * enabled. The caption button leaves the scene by turning the GUIs off and popping it, and
 * DoFinalize deletes them.
 */
using System;
using System.Collections.Generic;
using LanbeTix;
using LandeLor.Core;
using LandeLor.Core.Draw;
using LanbeTix.Gfx;
using LandeLor.Game.Menu;
using System.Collections;
using System.Runtime.InteropServices;
using LanbeTix.Utils;
using LandeLor.Game.Common;
using LandeLor.Game.Scene;

namespace LandeLor.Game
{
    public class TotalGemsScene : LocalSceneBase
    {
        private class CaptionButtonDelegate : InputDelegate
        {
            public CaptionButtonDelegate(MainSceneBase parent) : base(parent) { }
            public override bool AnimeEndFunc(params object[] param)
            {
                LocalSceneBase localScene = (LocalSceneBase)ParentScene;
                // Leave turns both GUIs off and pops the scene, so pressing the caption closes
                // this screen.
                localScene.Leave();
                return false;
            }
        }

        class TotalGemsButtonDelegate : InputDelegate
        {
            public TotalGemsButtonDelegate(LandeLor.Core.MainSceneBase parent) : base(parent) { }
            /// <summary>
            /// Returns false without any other action for gem-menu button events.
            /// </summary>
            public override bool AnimeEndFunc(params object[] param)
            {
                TotalGemsScene scene = (TotalGemsScene)ParentScene;

                return false;
            }
        }

        private clQGuiTotalGemsMenu m_gui = null;
        private clQGuiMenuCaption m_caption = null;
        private IEnumerator m_async_func = null;

        public TotalGemsScene(LocalSceneList parent) : base(parent)
        {
            SetPermitBtnTouch(false);
        }

        public override void DoAwake()
        {
            m_gui = new clQGuiTotalGemsMenu();
            m_caption = new clQGuiMenuCaption(LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP4);

            m_gui.Load();
            m_caption.Load();
            m_gui.SetDelegate(new TotalGemsScene.TotalGemsButtonDelegate(this));
            m_caption.SetDelegate(new CaptionButtonDelegate(this));
            m_async_func = AsyncLoadFunc();
        }

        public override void DoUpdate()
        {
            switch (SceneState)
            {
                case LocalSceneBase.STATE.eState_Awake:
                    {
                        // The first Awake frame has no loader yet, so DoAwake creates it; the
                        // frames after that step it.
                        if (m_async_func == null)
                        {
                            DoAwake();
                        }
                        else
                        {
                            if (!m_async_func.MoveNext())
                            {
                                // Touch is enabled only after the loader has run to completion and
                                // the gem counts are shown.
                                SetPermitBtnTouch(true);

                                SceneState = LocalSceneBase.STATE.eState_Update;
                            }
                        }
                    }
                    break;
                case LocalSceneBase.STATE.eState_Update:
                    {
                        if (m_async_func != null)
                        {
                            // The loader is already finished by now, and a finished iterator keeps
                            // returning false, so the first Update frame just clears it.
                            if (!m_async_func.MoveNext())
                            {
                                m_async_func = null;
                            }
                        }
                    }
                    break;
            }
        }

        private IEnumerator AsyncLoadFunc()
        {
            GameManager.Instance.LoadingInfo = true;

            // Waits for both GUIs and for any asset bundle download in DlMessageManager, so the
            // screen is never filled in while data is still loading.
            while (!m_gui.IsReady() || !m_caption.IsReady() || LanbeTix.Singleton<DlMessageManager>.Instance.IsLoadingAssetBundleData())
            {
                yield return null;
            }

            // The two counts are passed separately, for example 120 free and 30 paid give
            // SetGemCount(120, 30).
            int freeGems = LanbeTix.Singleton<BelratorGlobal>.Instance.PlayerInfo.FreeJems;
            int chargeGems = LanbeTix.Singleton<BelratorGlobal>.Instance.PlayerInfo.ChargeJems;
            m_gui.SetGemCount(freeGems, chargeGems);

            m_gui.In();
            m_caption.In();
            m_caption.ChangeText("T_my_menu", "main_midasi2_32");
            m_gui.ChangeTextTop("T_my_menu", "gem_msg1");
            m_gui.ChangeTextBottom("T_my_menu", "gem_msg2");
            m_gui.ChangeShojiImageText();

            GameManager.Instance.LoadingInfo = false;
        }

        public override void Sleep()
        {
            m_gui.Off();
            m_caption.Off();
        }

        public override void Resume()
        {
            m_gui.In();
            m_caption.In();
        }

        public override void Leave()
        {
            // Release only turns the GUIs off; deleting them waits for DoFinalize.
            Release();
            Parent.PopScene();
        }

        public override void Release()
        {
            if (m_gui != null)
            {
                m_gui.Off();
            }

            if (m_caption != null)
            {
                m_caption.Off();
            }
        }

        public override void DoFinalize()
        {
            if (m_gui != null)
            {
                m_gui.Delete();
            }

            if (m_caption != null)
            {
                m_caption.Delete();
            }
        }
    }
}
