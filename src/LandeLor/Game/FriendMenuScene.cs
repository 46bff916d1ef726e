/*
 * Runs the friend menu screen through the Lua script "Lua/MyMenu/Friend/FriendMenu.lua". It takes
 * the shared caption from the global BelratorGlobal instance and builds its own friend menu GUI.
 * Delegates on both forward animation-end events to Lua callbacks. The methods in the Lua region
 * let the script send a FriendMenu request and poll it with IsFriendMenuRun. Once the request is
 * done, the script reads follow and follower counts and limits from the response that the send
 * stored.
 */
using System;
using LandeLor.Core;
using LandeLor.Game.Menu;
using LuaInterface;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game.Common;
using LandeLor.Net;
using UnityEngine;
using LandeLor.Game.Menu.Character;

namespace LandeLor.Game
{
    //======================================================================
    // FriendMenuScene
    //======================================================================
    public class FriendMenuScene : LocalSceneBase
    {
        //----------------------------------------------------------
        // caption用アクションデリゲートクラス
        //----------------------------------------------------------
        public class CaptionButtonDelegate : InputDelegate
        { public CaptionButtonDelegate(MainSceneBase parent) : base(parent) { }
            /// <summary>
            /// Returns false after calling CaptionCallback with 0. The class is public because
            /// CreateCaptionDelegate hands new instances to callers outside the scene.
            /// </summary>
            public override bool AnimeEndFunc(params System.Object[] param)
            {
                LocalSceneBase localScene = (LocalSceneBase)ParentScene;
                localScene.CallLuaFunction("CaptionCallback", 0);
                return false;
            }
        }

        // メニュー用アクションデリゲートクラス
        private class FriendMenuDelegate : InputDelegate
        {
            public FriendMenuDelegate(MainSceneBase parent) : base(parent) { }
            public override bool AnimeEndFunc(params System.Object[] param)
            {
                // Without at least one parameter the event is ignored.
                if (param.Length >= 1)
                {
                    LocalSceneBase localScene = (LocalSceneBase)ParentScene;
                    // For example, a param[0] of 2 becomes the text "2" and then layout id 2 for
                    // LayoutMenuCallback; a non-numeric value makes int.Parse throw.
                    int localId = int.Parse(param[0].ToString());
                    localScene.CallLuaFunction("LayoutMenuCallback", localId);
                }
                return false;
            }
        }

        private clQGuiMenuCaption m_qgui_caption = null;
        private clQGuiFriendMenu m_gui = null;
        private LandeLor.Net.FriendMenu m_proto_friendMenu;

        //----------------------------------------------------------
        // 関数
        //----------------------------------------------------------
        public FriendMenuScene(LocalSceneList parent) : base(parent)
        {
            SetPermitBtnTouch(false);
        }

        public override void DoAwake()
        {
            InitializeLua("Lua/MyMenu/Friend/FriendMenu.lua");

            // The caption is not created here; this scene only points the shared caption's
            // delegate at itself.
            m_qgui_caption = LanbeTix.Singleton<BelratorGlobal>.Instance.Caption;
            m_qgui_caption.SetDelegate(new CaptionButtonDelegate(this));

            m_gui = new clQGuiFriendMenu();
            m_gui.Load();
            m_gui.SetDelegate(new FriendMenuDelegate(this));
        }

        public override void Sleep()
        {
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
            // The shared caption is only turned off, not deleted, because this scene did not
            // create it; the friend menu GUI, which it did create, is deleted.
            if (m_qgui_caption != null)
            { m_qgui_caption.Off(); }

            if (m_gui != null)
            {
                m_gui.Off();
                m_gui.Delete();
            }
        }

        #region Lua関数

        /// <summary>
        /// Returns a new request that is not stored, so the getters below never see it; they read
        /// only the one made by ProtoFriendMenuSend.
        /// </summary>
        public LandeLor.Net.FriendMenu CreateProtocol()
        {
            return new LandeLor.Net.FriendMenu();
        }

        public FriendMenuScene.CaptionButtonDelegate CreateCaptionDelegate()
        { return new FriendMenuScene.CaptionButtonDelegate(this); }

        public void ProtoFriendMenuSend()
        {
            // Each send replaces the stored request, so the getters always read the most recent
            // one.
            m_proto_friendMenu = new LandeLor.Net.FriendMenu();
            m_proto_friendMenu.Send();
        }

        /// <summary>
        /// Calling this or any getter below before ProtoFriendMenuSend has run makes
        /// m_proto_friendMenu null and throws NullReferenceException.
        /// </summary>
        public bool IsFriendMenuRun()
        { return m_proto_friendMenu.IsRun(); }

        /// <summary>
        /// This is meaningful only once IsFriendMenuRun reports the request finished, because it
        /// reads the response directly.
        /// </summary>
        public long GetFriendMenuFollowNum()
        { return m_proto_friendMenu.response_.FollowNum; }

        public long GetFriendMenuFollowMax()
        { return m_proto_friendMenu.response_.FollowMax; }

        public long GetFriendMenuFollowerNum()
        { return m_proto_friendMenu.response_.FollowerNum; }

        public long GetFriendMenuFollowerMax()
        { return m_proto_friendMenu.response_.FollowerMax; }
        #endregion
    }
}
