/*
 * Runs the friend search screen through "Lua/MyMenu/Friend/FriendSearch.lua" and exposes the calls
 * the script uses to search, follow and unfollow. Caption and list delegates call Lua only while
 * LOCAL is 0. A panel delegate blocks caption, main menu and scene touch while a panel button is
 * animating. Each server call follows the same pattern: a Proto…Send method stores a new request
 * and sends it, an Is…Run method is polled, and then response codes and user-info lists are read
 * from that stored request. A software keyboard opened by AwakeKeyboard supplies search text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LandeLor.Game.Menu;
using LandeLor.Core;
using LandeLor.Net;
using LuaInterface;
using LanbeTix;
using LanbeTix.Gfx;
using UnityEngine;

namespace LandeLor.Game
{
    public class FriendSearchScene : LocalSceneBase
    {
        private class CaptionButtonDelegate : InputDelegate
        {
            public CaptionButtonDelegate(MainSceneBase parent) : base(parent) { }
            public override bool AnimeEndFunc(params object[] param)
            {
                FriendSearchScene scene = (FriendSearchScene)ParentScene;

                // Caption presses reach Lua only while LOCAL is 0; any other value set through the
                // public setter swallows them.
                if (scene.LOCAL == 0)
                { scene.CallLuaFunction("CaptionCallback", 0); }

                return false;
            }
        }

        private class SearchMenuDelegate : InputDelegate
        {
            public SearchMenuDelegate(MainSceneBase parent) : base(parent) { }
            public override bool AnimeEndFunc(params object[] param)
            {
                // The event needs at least one parameter, and it must also pass the same LOCAL
                // gate as the caption before AsyncUserPanelLoad is called.
                if (param.Length >= 1)
                {
                    // Parsed from text, so 7 or "7" both give 7; a non-numeric value makes
                    // int.Parse throw.
                    int localId = int.Parse(param[0].ToString());
                    FriendSearchScene scene = (FriendSearchScene)ParentScene;

                    if (scene.LOCAL == 0)
                    { scene.CallLuaFunction("AsyncUserPanelLoad", localId); }
                }

                return false;
            }
        }

        private class TextInputDelegate : InputDelegate
        {
            public TextInputDelegate(MainSceneBase parent) : base(parent) { }
            public override bool AnimeEndFunc(params object[] param)
            {
                return false;
            }
        }

        public class PanelButtonDelegate : InputDelegate
        {
            public PanelButtonDelegate(MainSceneBase parent) : base(parent) { }
            /// <summary>
            /// Runs when a panel button is released. It blocks the caption, the main menu and this
            /// scene's buttons so nothing else can be pressed while the button animates;
            /// AnimeEndFunc lifts all three.
            /// </summary>
            public override bool OffEdgeFunc(params object[] param)
            {
                FriendSearchScene scene = (FriendSearchScene)ParentScene;
                scene.m_caption.EnableTouchCheck(false, true);
                LanbeTix.Singleton<BelratorGlobal>.Instance.SetMainMenuEnableTouchCheck(false);
                scene.permitBtnTouch = false;

                return false;
            }
            public override bool AnimeEndFunc(params object[] param)
            {
                FriendSearchScene scene = (FriendSearchScene)ParentScene;

                // Expects the user id and the menu type as the first two parameters, for example
                // "1200" and "2" give LayoutMenuCallback(1200, 2). With fewer parameters no
                // callback is made.
                if (param.Length >= 2)
                {
                    int userId = int.Parse(param[0].ToString());
                    int menuType = int.Parse(param[1].ToString());
                    scene.CallLuaFunction("LayoutMenuCallback", userId, menuType);
                }

                // Touch is re-enabled whether or not the callback ran, so a short parameter list
                // cannot leave input locked.
                scene.m_caption.EnableTouchCheck(true, true);
                LanbeTix.Singleton<BelratorGlobal>.Instance.SetMainMenuEnableTouchCheck(true);
                scene.permitBtnTouch = true;
                return false;
            }
        }

        private clQGuiMenuCaption m_caption = null;
        private clQGuiFriendList m_gui = null;
        private List<clQGuiFriendListPanel> m_user_list;
        private IEnumerator UpdateList = null;
        private TouchScreenKeyboard keyboard;
        private LandeLor.Net.FriendFollow m_proto_friendFollow;
        private LandeLor.Net.FriendUnfollow m_proto_friendUnfollow;
        private LandeLor.Net.FriendFindRecommend m_proto_friendFindRecommend;
        private LandeLor.Net.FriendFindUserName m_proto_friendFindUserName;
        private LandeLor.Net.FriendFindInviteCode m_proto_friendFindInviteCode;

        public FriendSearchScene(LocalSceneList parent) : base(parent)
        {
            SetPermitBtnTouch(false);
        }

        /// <summary>
        /// Shared gate read by the caption and search menu delegates; only 0 lets their events
        /// through.
        /// </summary>
        public int LOCAL { get; set; }
        public int SEARCH_TYPE { get; set; }

        public List<clQGuiFriendListPanel> LIST
        { get { return m_user_list; } }

        public override void DoAwake()
        {
            InitializeLua("Lua/MyMenu/Friend/FriendSearch.lua");

            // Unlike the invitation scene, delegates are attached here before Load, and touch
            // stays blocked from the constructor on.
            m_caption = new clQGuiMenuCaption(LanbeTix.Gfx.PostRenderManager.emGuiLayer.POPUP4);
            m_gui = new clQGuiFriendList();
            m_user_list = new List<clQGuiFriendListPanel>();

            m_caption.SetDelegate(new CaptionButtonDelegate(this));
            m_gui.SetDelegate(new SearchMenuDelegate(this));

            m_caption.Load();
            m_gui.Load();

            InitializeCommonGui();
        }

        // 更新
        public override void OnGuiUpdate()
        {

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

        #region Lua関数

        public void AwakeKeyboard()
        {
            // Opens a keyboard with empty starting text and the default layout. The three keyboard
            // queries below need this to have run first, or keyboard is null.
            keyboard = TouchScreenKeyboard.Open("", TouchScreenKeyboardType.Default);
        }

        public bool IsKeyboardEnd()
        {
            // Reports true once the user has confirmed the input.
            return keyboard.done;
        }

        public string GetInputText()
        {
            // Until the keyboard reports done this returns an empty string, so a poll in the
            // middle of typing never sees partial text.
            return keyboard.done ? keyboard.text : string.Empty;
        }

        public int GetInputTextLength()
        {
            // Uses the same done check as GetInputText, so the length is 0 until input is
            // confirmed.
            return keyboard.done ? keyboard.text.Length : 0;
        }

        public clQGuiListPanel_Double CreatePanel()
        {
            return new clQGuiListPanel_Double("PANEL_FRIENDSEARCH");
        }

        public FriendSearchScene.PanelButtonDelegate CreatePanelDelegate()
        { return new FriendSearchScene.PanelButtonDelegate(this); }

        public LandeLor.Net.FriendFollow CreateFollowProtocol()
        {
            return new LandeLor.Net.FriendFollow();
        }

        public clFriendInfo GetFriendInfo()
        {
            return LanbeTix.Singleton<BelratorGlobal>.Instance.FriendInfo;
        }

        /// <summary>
        /// Each Proto…Send call replaces the stored request of its kind. The matching Is…Run and
        /// response getters read that stored request and throw NullReferenceException if no send
        /// has happened yet.
        /// </summary>
        public void ProtoFriendFollowSend(long userId)
        {
            m_proto_friendFollow = new LandeLor.Net.FriendFollow();
            m_proto_friendFollow.request_.UserId = userId;
            m_proto_friendFollow.Send();
        }

        public bool IsFriendFollowRun()
        { return m_proto_friendFollow.IsRun(); }

        public bool IsFriendFollowResponceCode()
        {
            System.Boolean success = true;

            // Any negative code means failure; zero and positive codes count as success. For
            // example, -1 gives false and 0 gives true.
            if (m_proto_friendFollow.GetResponseCode() < 0)
            {
                success = false;
            }

            return success;
        }

        public void ProtoFriendUnfollowSend(long userId)
        {
            m_proto_friendUnfollow = new LandeLor.Net.FriendUnfollow();
            m_proto_friendUnfollow.request_.UserId = userId;
            m_proto_friendUnfollow.Send();
        }

        public bool IsFriendUnfollowRun()
        { return m_proto_friendUnfollow.IsRun(); }

        public bool IsFriendUnfollowResponceCode()
        {
            // Same rule as the follow check: a negative code gives false, anything else gives
            // true.
            System.Boolean success = true;

            if (m_proto_friendUnfollow.GetResponseCode() < 0)
            {
                success = false;
            }

            return success;
        }

        public void ProtoFriendFindRecommendSend()
        {
            m_proto_friendFindRecommend = new LandeLor.Net.FriendFindRecommend();
            m_proto_friendFindRecommend.Send();
        }

        public bool IsFriendFindRecommendRun()
        { return m_proto_friendFindRecommend.IsRun(); }

        /// <summary>
        /// Counts and indexed reads come straight from the response list, so idx must lie between 0
        /// and the matching count minus 1.
        /// </summary>
        public int GetRecommendProtoComFineUserInfoCnt()
        { return m_proto_friendFindRecommend.response_.UserInfoList.Count; }

        public ProtComFineUserInfo GetRecommendProtoComFineUserInfo(int idx)
        { return m_proto_friendFindRecommend.response_.UserInfoList[idx]; }

        public void ProtoFriendFindUserName(string userName)
        {
            m_proto_friendFindUserName = new LandeLor.Net.FriendFindUserName();
            m_proto_friendFindUserName.request_.UserName = userName;
            m_proto_friendFindUserName.Send();
        }

        public bool IsFriendFindUserNameRun()
        { return m_proto_friendFindUserName.IsRun(); }

        /// <summary>
        /// Unlike the follow checks, the raw code is returned and the script decides what it means.
        /// </summary>
        public long GetUserNameResponseCode()
        {
            return m_proto_friendFindUserName.GetResponseCodeValue();
        }

        public int GetUserNameProtComFineUserInfoCnt()
        {
            return m_proto_friendFindUserName.response_.UserInfoList.Count;
        }

        public ProtComFineUserInfo GetUserNameProtoComFineUserInfo(int idx)
        {
            return m_proto_friendFindUserName.response_.UserInfoList[idx];
        }

        public void ProtoFriendFindInviteCodeSend(string code)
        {
            m_proto_friendFindInviteCode = new LandeLor.Net.FriendFindInviteCode();
            m_proto_friendFindInviteCode.request_.InviteCode = code;
            m_proto_friendFindInviteCode.Send();
        }

        public bool IsFriendFindInviteCodeRun()
        { return m_proto_friendFindInviteCode.IsRun(); }

        /// <summary>
        /// Returns the raw code for the invite-code search, which the script interprets as it does
        /// for the user-name search.
        /// </summary>
        public long GetInviteCodeResponseCode()
        {
            return m_proto_friendFindInviteCode.GetResponseCodeValue();
        }

        public ProtComFineUserInfo GetInviteCodeProtoComFineUserInfo(int idx)
        { return m_proto_friendFindInviteCode.response_.UserInfoList[idx]; }

        public int GetInviteCodeProtoComFineUserInfoCnt()
        { return m_proto_friendFindInviteCode.response_.UserInfoList.Count; }

        #endregion
    }
}
