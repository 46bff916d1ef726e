/*
 * Shows one help page built from parts listed by a Lua script chosen by file name. DoUpdate drives
 * three states. In Awake, it first calls DoAwake and then steps AsyncDataLoad until the GUI and
 * caption are ready. In LocalReady, DoLocalReagy waits for resources and loads the page's Lua
 * file. In Update, it steps AsyncHelpDispLoad, which calls the script's CreateHelpDisp, waits for
 * every part and the help textures, and then adds the parts in list order. The public methods such
 * as border, image_l and text create, load and queue the parts. HelpTextureManager is updated on
 * every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LandeLor.Core;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor.Game.Menu
{
    class HelpDispScene : LocalSceneBase
    {
        private const int HELPDISP_TYPE = 9;

        private class CaptionButtonDelegate : InputDelegate
        {
            public CaptionButtonDelegate(MainSceneBase parent) : base(parent) { }
            /// <summary>
            /// The caption button closes the page: Leave turns both GUIs off and pops this scene.
            /// </summary>
            public override bool AnimeEndFunc(params object[] param)
            {
                LocalSceneBase localScene = (LocalSceneBase)ParentScene;
                localScene.Leave();
                return false;
            }
        }

        private string m_filename = null;
        private clQGuiHelpDisp m_gui = null;
        private clQGuiMenuCaption2 m_caption = null;
        private int m_HelpIndex = 0;
        private IEnumerator m_async_func = null;
        /// <summary>
        /// Filled by the part builder methods; the order in which they are added is the order in
        /// which AsyncHelpDispLoad adds them to the display.
        /// </summary>
        private List<clQGuiHelpDispPartsBase> m_HelpDispParts = new List<clQGuiHelpDispPartsBase>();

        public HelpDispScene(LocalSceneList parent, string filename)
          : base(parent)
        {
            SetPermitBtnTouch(false);
            m_filename = filename;
        }

        public bool IsLocal
        { get; set; }
        public override void DoAwake()
        {
            m_gui = new clQGuiHelpDisp();
            m_caption = new clQGuiMenuCaption2(PostRenderManager.emGuiLayer.POPUP4);

            m_gui.Load();
            m_caption.Load();

            // Asks for the ".xab" script bundle named after the page; DoLocalReagy waits for
            // IsReadyLuaScript before it runs InitializeLua.
            string[] filenames = new string[] { m_filename + ".xab" };
            LanbeTix.Singleton<BelratorGlobal>.Instance.LoadLuaScript(filenames);

            // Only prepares the loader; DoUpdate steps it on later frames.
            m_async_func = AsyncDataLoad();

            m_caption.SetDelegate(new CaptionButtonDelegate(this));
        }

        /// <summary>
        /// Returns false until the base scene, the GUI, asset bundle loading and the Lua script are
        /// all ready, and it is called again on each frame until then.
        /// </summary>
        public override bool DoLocalReagy()
        {
            if (!IsReady())
            { return false; }
          if (!m_gui.IsReady())
          { return false; }
          if (LanbeTix.Singleton<DlMessageManager>.Instance.IsLoadingAssetBundleData())
          { return false; }
          if (!LanbeTix.Singleton<BelratorGlobal>.Instance.IsReadyLuaScript())
          { return false; }

          // Builds the script path from the part before the first dot, with underscores turned
          // into folders. For example, "help_basic" gives "help/basic/" and then loads
          // "help/basic/help_basic.lua".
          string[] path = m_filename.Split(new char[]{ '.' });
          string lua_path = path[0].Replace("_", "/") + "/";

          InitializeLua(lua_path + m_filename + ".lua");

          return true;
        }

        public override void DoUpdate()
        {
            switch (SceneState)
            {
                case LocalSceneBase.STATE.eState_Awake:
                    // On the first Awake frame no loader exists yet, so DoAwake runs and creates
                    // it; the frames after that step it.
                    if (m_async_func == null)
                    {
                        DoAwake();
                    }
                    else
                        if (!m_async_func.MoveNext())
                        {
                            // Once AsyncDataLoad has finished, the help-part loader replaces it.
                            // That loader is not stepped until the Update state, after the Lua
                            // file has been initialized.
                            m_async_func = AsyncHelpDispLoad();
                            SceneState = LocalSceneBase.STATE.eState_LocalReady;
                        }
                    break;
                case STATE.eState_LocalReady:
                    if (DoLocalReagy())
                    {
                        // Touch opens as soon as the Lua file is initialized, while the help parts
                        // may still be loading.
                        SetPermitBtnTouch(true);

                        SceneState = LocalSceneBase.STATE.eState_Update;
                    }
                    break;
                case LocalSceneBase.STATE.eState_Update:
                    if (m_async_func != null)
                    {
                        if (!m_async_func.MoveNext())
                        {
                            m_async_func = null;
                        }
                    }
                    break;
            }

          // Runs on every frame in every state, when the manager instance exists.
          if (LanbeTix.Singleton<HelpTextureManager>.Instance != null)
          {
            LanbeTix.Singleton<HelpTextureManager>.Instance.Update();
          }
        }

        public override void Sleep()
        {
            m_caption.Off();
            m_gui.Off();
        }

        public override void Resume()
        {
            m_caption.In();
            m_gui.In();
        }

        /// <summary>
        /// Release only turns the GUIs off; deleting them is left to DoFinalize.
        /// </summary>
        public override void Leave()
        {
            Release();
            Parent.PopScene();
        }

        public override void Release()
        {
            if (m_caption != null)
            {
                m_caption.Off();
            }

            if (m_gui != null)
            {
                m_gui.Off();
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

        private IEnumerator AsyncDataLoad()
        {
            // The loading indicator stays on until both the GUI and the caption are ready and the
            // caption title has been set.
            GameManager.Instance.LoadingInfo = true;

            while (!m_gui.IsReady() || !m_caption.IsReady())
            {
                yield return null;
            }

            m_caption.ChangeText("T_Help", "help_lbl_biglbl");

            GameManager.Instance.LoadingInfo = false;
        }

        private IEnumerator AsyncHelpDispLoad()
        {
            GameManager.Instance.LoadingInfo = true;

            // The script is called before the texture load starts, so image ids registered by the
            // builder methods during this call are known before LoadAssetBundleData runs.
            CallLuaFunction("CreateHelpDisp");

            LanbeTix.Singleton<HelpTextureManager>.Instance.LoadAssetBundleData();

            bool isready = false;
            while (!isready)
            {
                // Readiness is worked out again on each pass, across the texture manager and every
                // queued part. The yield comes after the check, so the loop always waits at least
                // one frame.
                isready = true;

                isready &= (LanbeTix.Singleton<HelpTextureManager>.Instance.IsLoadingAssetBundleData() == false);

                foreach (clQGuiHelpDispPartsBase part in m_HelpDispParts)
                {
                    isready &= part.IsReady();
                }
                yield return null;
            }

            // Every part gets its resource setup first, and only then are the parts added to the
            // display, in list order, before both GUIs are shown.
            foreach (clQGuiHelpDispPartsBase part in m_HelpDispParts)
            {
                part.DoResourceInitialized();
            }

            foreach (clQGuiBase part in this.m_HelpDispParts)
            {
                m_gui.AddDisp(part);
            }

            m_gui.In();
            m_caption.In();

            GameManager.Instance.LoadingInfo = false;
        }

        // ボーダー
        public void border()
        {
            // The border and the text parts below have no image, so they register nothing with
            // HelpTextureManager.
            clQGuiHelpDispPartsBorder part = new clQGuiHelpDispPartsBorder();
            part.Load();
            m_HelpDispParts.Add(part);
        }

        // 単独画像(L)
        public void image_l(string image_id)
        {
            clQGuiHelpDispPartsImageSmall part = new clQGuiHelpDispPartsImageSmall(image_id);
            part.Load();
            // Registers the image id so the bundle load in AsyncHelpDispLoad includes it. All
            // image builders below follow this same load, register and queue order.
            LanbeTix.Singleton<HelpTextureManager>.Instance.AddBundleFileInfo(image_id);
            m_HelpDispParts.Add(part);
        }

        // 単独画像(WL)
        public void image_wl(string image_id)
        {
            clQGuiHelpDispPartsImageLarge part = new clQGuiHelpDispPartsImageLarge(image_id);
            part.Load();
            LanbeTix.Singleton<HelpTextureManager>.Instance.AddBundleFileInfo(image_id);
            m_HelpDispParts.Add(part);
        }

        // 単独画像(S)
        public void image_s(string image_id)
        {
            clQGuiHelpDispPartsImageIcon part = new clQGuiHelpDispPartsImageIcon(image_id);
            part.Load();
            LanbeTix.Singleton<HelpTextureManager>.Instance.AddBundleFileInfo(image_id);
            m_HelpDispParts.Add(part);
        }

        // 単独画像(WS)
        public void image_ws(string image_id)
        {
            clQGuiHelpDispPartsImageWide part = new clQGuiHelpDispPartsImageWide(image_id);
            part.Load();
            LanbeTix.Singleton<HelpTextureManager>.Instance.AddBundleFileInfo(image_id);
            m_HelpDispParts.Add(part);
        }

        // 画像/テキスト(S)
        public void imagetxt_s(string image_id, string text_id)
        {
            // The text id goes only to the part; only the image id is registered for bundle
            // loading.
            clQGuiHelpDispPartsImageTextNarrow part = new clQGuiHelpDispPartsImageTextNarrow(image_id, text_id);
            part.Load();
            LanbeTix.Singleton<HelpTextureManager>.Instance.AddBundleFileInfo(image_id);
            m_HelpDispParts.Add(part);
        }

        // 画像/テキスト(WS)
        public void imagetxt_ws(string image_id, string text_id)
        {
            clQGuiHelpDispPartsImageTextWide part = new clQGuiHelpDispPartsImageTextWide(image_id, text_id);
            part.Load();
            LanbeTix.Singleton<HelpTextureManager>.Instance.AddBundleFileInfo(image_id);
            m_HelpDispParts.Add(part);
        }

        // テキスト
        public void text(string text_id)
        {
            clQGuiHelpDispPartsText part = new clQGuiHelpDispPartsText(text_id);
            part.Load();
            m_HelpDispParts.Add(part);
        }

        // 見出し
        public void headline(string text_id)
        {
            clQGuiHelpDispPartsHeadline part = new clQGuiHelpDispPartsHeadline(text_id);
            part.Load();
            m_HelpDispParts.Add(part);
        }
    }
}
