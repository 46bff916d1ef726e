/*
 * Runs the friend invitation screen and hands its decisions to the Lua script
 * "Lua/MyMenu/Friend/FriendInvitation.lua". DoAwake loads the script, builds a caption and an
 * invite GUI, and attaches delegates to them. When a button animation ends, those delegates call
 * Lua functions on this scene. Sleep, Resume and Leave forward to same-named Lua functions.
 * Release turns off and deletes both GUIs, and touch is blocked from construction until DoAwake
 * finishes.
 */
using LandeLor.Game.Menu;
using LandeLor.Core;
using LandeLor.Net;
using LuaInterface;
using LanbeTix;
using LanbeTix.Gfx;
using UnityEngine;

namespace LandeLor.Game
{
    public class FriendInvitationScene : LocalSceneBase
    {
        private class CaptionButtonDelegate : InputDelegate
        {
            public CaptionButtonDelegate(MainSceneBase parent) : base(parent) { }
            /// <summary>
            /// Returning false here is the result for every caption event; the only work done is
            /// calling the script's CaptionCallback with the fixed argument 0.
            /// </summary>
            public override bool AnimeEndFunc(params object[] param)
            {
                LocalSceneBase localScene = (LocalSceneBase)ParentScene;

                localScene.CallLuaFunction("CaptionCallback", 0);

                return false;
            }
        }

        private class InviteTypeDelegate : InputDelegate
        {
            public InviteTypeDelegate(MainSceneBase parent) : base(parent) { }
            public override bool AnimeEndFunc(params object[] param)
            {
                // Events that arrive with no parameters are dropped without calling Lua.
                if (param.Length >= 1)
                {
                    // The value goes through ToString before parsing, so an int 4 or the string
                    // "4" both give layout id 4, and anything non-numeric makes int.Parse throw
                    // FormatException.
                    int layoutId = int.Parse(param[0].ToString());

                    LocalSceneBase localScene = (LocalSceneBase)ParentScene;

                    localScene.CallLuaFunction("MenuPanelCallback", layoutId);
                }

                return false;
            }
        }

        private clQGuiMenuCaption m_caption = null;
        private clQGuiFriendInvite m_gui = null;

        public FriendInvitationScene(LocalSceneList parent) : base(parent)
        {
            // Blocks button touches until DoAwake has loaded both GUIs and attached their
            // delegates.
            SetPermitBtnTouch(false);
        }

        public override void DoAwake()
        {
            InitializeLua("Lua/MyMenu/Friend/FriendInvitation.lua");

            m_caption = new clQGuiMenuCaption(LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP4);

            m_gui = new clQGuiFriendInvite();

            m_caption.Load();
            m_gui.Load();

            m_caption.SetDelegate(new CaptionButtonDelegate(this));
            m_gui.SetDelegate(new InviteTypeDelegate(this));

            SetPermitBtnTouch(true);
        }

        public override void Sleep()
        {
            // The script may omit Sleep, Resume or Leave; a missing function returns null and the
            // call is skipped.
            LuaFunction function = m_lua.GetFunction("Sleep");
            if (function != null)
            {
                function.Call();
            }
        }

        public override void Resume()
        {
            LuaFunction function = m_lua.GetFunction("Resume");
            if (function != null)
            {
                function.Call();
            }
        }

        public override void Leave()
        {
            LuaFunction function = m_lua.GetFunction("Leave");
            if (function != null)
            {
                function.Call();
            }
        }

        public override void Release()
        {
            // Both null checks allow Release before DoAwake has created the GUIs; each GUI is
            // turned off before it is deleted.
            if (m_caption != null)
            {
                m_caption.Off();
                m_caption.Delete();
            }

            if (m_gui != null)
            {
                m_gui.Off();
                m_gui.Delete();
            }
        }

        public void AwakeTwitterView()
        {
            MonoBehaviour.print("awake twitter view");
        }

        public void AwakeFacebookView()
        {
            MonoBehaviour.print("awake facebook view");
        }
    }
}
