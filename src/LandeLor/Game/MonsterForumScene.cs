/*
 * Shows the forum for one monster card: comments are fetched from the server and drawn as panels,
 * and the player can post, like, delete and reload them. Work that spans frames runs as one
 * IEnumerator in m_async_func, which DoUpdate advances once per frame. Nested InputDelegate
 * classes receive the GUI callbacks and call the Awake* methods, which block touch and swap in a
 * new coroutine. Post, like and delete each finish by clearing the lists and handing over to
 * AsyncDataLoad, so the list is rebuilt from the server after every change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor.Game
{
    /// <summary>
    /// Scene that owns the forum GUI parts and the comment list. Most work is driven from DoUpdate,
    /// and only one coroutine runs at a time.
    /// </summary>
    public class MonsterForumScene : LocalSceneBase
    {
        /// <summary>
        /// The card whose forum is shown. Its ID keys the server requests, the icon lookup and the
        /// monster data. It is assigned in DoAwake from the global information card.
        /// </summary>
        public CardData Info { get; set; }
        /// <summary>
        /// Exposes the live list, not a copy. Its order matches the panel PanelIDs, so callers
        /// should not reorder it.
        /// </summary>
        public List<ForumComment> Comments
        {
            get { return m_comments; }
        }

        public MonsterForumScene(LocalSceneList parent) : base(parent)
        {

        }

        /// <summary>
        /// Builds the caption, forum GUI, overlay and line-length checker, wires the button
        /// delegates and starts loading. AsyncDataLoad() only creates the iterator; its body first
        /// runs on the first MoveNext in DoUpdate. So Info, set below, is already assigned when the
        /// coroutine reads it.
        /// </summary>
        public override void DoAwake()
        {
            // 画面ボタン初期化
            m_caption = new clQGuiMenuCaption(PostRenderManager.emGuiLayer.POPUP4);
            m_gui = new clQGuiMonsterForum(PostRenderManager.emGuiLayer.POPUP3);
            m_comBack = new clQGuiBackGroundOverlay(PostRenderManager.emGuiLayer.POPUP3);
            m_panels = new List<clQGuiMonsterForumPanel>();
            m_comments = new List<ForumComment>();
            m_length_checker = new clQGuiForumPanel_00_l();

            m_caption.SetDelegate(new CaptionButtonDelegate(this));

            m_gui.SetDelegate(new MenuButtonDelegate(this), new TextInputDelegate(this), new SendInputDelegate(this));
            InitializeCommonGui();
            m_caption.Load();
            m_gui.Load();
            m_comBack.Load();
            m_length_checker.Load();
            // The initial load becomes the current coroutine. DoUpdate's Awake state steps it
            // until it finishes.
            m_async_func = AsyncDataLoad();

            Info = Singleton<BelratorGlobal>.Instance.InfomationCard;
            Singleton<BelratorGlobal>.Instance.CreateStaticLayout();

        }

        /// <summary>
        /// Awake state: step the load until it completes, then allow button touch and enter the
        /// Update state. Update state: refresh the icon every frame and step any action coroutine,
        /// clearing the field once it returns false.
        /// </summary>
        public override void DoUpdate()
        {
            switch (SceneState)
            {
                case STATE.eState_Awake:
                    if (m_async_func == null)
                    {
                        // With no coroutine yet, the scene is set up here from within the update
                        // loop.
                        DoAwake();
                    }
                    else if (m_async_func.MoveNext() == false)
                    {
                        SetPermitBtnTouch(true);
                        SceneState = STATE.eState_Update;
                    }
                    break;
                case STATE.eState_Update:
                    UpdateIconTexture();

                    // An action started by a button (delete, write, like, reload) replaces
                    // m_async_func. Assigning a new one abandons whatever was running before.
                    if (m_async_func != null)
                    {
                        // The field is read before MoveNext runs. A coroutine that reassigns
                        // m_async_func inside MoveNext must therefore yield again afterwards, or
                        // this line would null out the coroutine it just installed.
                        if (!m_async_func.MoveNext())
                        {
                            m_async_func = null;
                        }
                    }
                    break;
            }


            
        }
        /// <summary>
        /// Polled each GUI frame while the keyboard is open. When the keyboard reports done, it
        /// copies the entered text into the send field and undoes every lock that AwakeKeyboard
        /// set.
        /// </summary>
        public override void OnGuiUpdate()
        {
            // 入力したテキストを表示する
            if (isKeyboard && keyboard.done)
            {
                // テキストが存在したらば表示
                if (keyboard.text != null && keyboard.text != string.Empty)
                {
                    m_gui.SetSendText(keyboard.text);
                }
                else
                {
                    // Both null and empty input clear the send field to an empty string rather
                    // than leaving the old text.
                    string str = string.Empty;
                    m_gui.SetSendText(str);
                }

                // Clearing the flag first means the restore below runs only once per keyboard
                // session, even though keyboard.done stays true.
                isKeyboard = false;
                m_comBack.Out();
                Singleton<BelratorGlobal>.Instance.MainMenu.EnableTouchCheck(true, true);
                m_caption.EnableTouchCheck(true, true);
                m_gui.EnableTouchParts(true);
                IsAbleBack = true;
            }
        }

        /// <summary>
        /// On sleep the main menu is brought back in and the scene's own caption and GUI are
        /// hidden. Resume shows them again.
        /// </summary>
        public override void Sleep()
        {

            LanbeTix.Singleton<BelratorGlobal>.Instance.MainMenu.In();

            m_caption.Off();
            m_gui.Off();

        }

        public override void Resume()
        {
            m_caption.In();
            m_gui.In();
        }

        /// <summary>
        /// Hides the GUI before popping the scene off the parent list. Deleting the objects is left
        /// to DoFinalize.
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

        /// <summary>
        /// Null checks cover a scene finalized before DoAwake created these objects.
        /// </summary>
        public override void DoFinalize()
        {
            if (m_caption != null)
            {
                m_caption.Delete();
            }
            if (m_gui != null)
            {
                m_gui.Delete();
            }
        }
        #region public methods

        /// <summary>
        /// Clears only the GUI panels. m_comments and m_panels are not touched, unlike
        /// AwakeDataReload.
        /// </summary>
        public void ClearPanel()
        {
            m_gui.ClearPanel();
        }

        /// <summary>
        /// Opens the on-screen keyboard, seeded with the current send text. It first shows the
        /// overlay and disables touch on the main menu, caption and forum parts, and blocks back,
        /// so nothing else reacts while typing. OnGuiUpdate reverses these steps once the keyboard
        /// is done.
        /// </summary>
        public void AwakeKeyboard()
        {
            m_comBack.In();
            LanbeTix.Singleton<BelratorGlobal>.Instance.MainMenu.EnableTouchCheck(false, true);
            m_caption.EnableTouchCheck(false, true);
            m_gui.EnableTouchParts(false);
            IsAbleBack = false;
            isKeyboard = true;
            keyboard = TouchScreenKeyboard.Open(m_gui.GetSendText(), TouchScreenKeyboardType.Default);

        }

        /// <summary>
        /// Requires AwakeKeyboard to have run first, because keyboard is only assigned there.
        /// GetInputTextLength has the same precondition.
        /// </summary>
        public bool IsKeyboardEnd()
        {
            return keyboard.done;
        }

        /// <summary>
        /// Returns the keyboard text only after input is finished. If the keyboard was never opened
        /// or is still open, the result is an empty string.
        /// </summary>
        public string GetInputText()
        {
            if (keyboard != null && keyboard.done)
            {
                return keyboard.text;
            }
            return string.Empty;
        }

        public int GetInputTextLength()
        {
            if (keyboard.done)
            {
                return keyboard.text.Length;
            }
            return 0;

        }

        /// <summary>
        /// Called every frame in the Update state. While the icon manager has no texture list for
        /// Info.ID, the image is set to null. Once the list appears, the next frame shows it, so
        /// the scene does not need to wait for icon preparation.
        /// </summary>
        public void UpdateIconTexture()
        {
            TexUVList texs = LanbeTix.Singleton<BelratorGlobal>.Instance.GetIconTextureManager().GetIconTexList(Info.ID);
            TexUVData uv = LanbeTix.Singleton<BelratorGlobal>.Instance.GetIconTextureManager().GetIconTexData(Info.ID);

            // 事前準備が終わっていない可能性もあるから準備終わるまで待つ処理してみます
            if (texs != null)
            {
                m_gui.ChangeMonsterImage(texs, uv);
            }
            else
            {
                m_gui.ChangeMonsterImage(null, null);
            }
        }

        /// <summary>
        /// The index comes from a panel's PanelID, which equals the position of its comment in
        /// m_comments. It must be within range when the button fires.
        /// </summary>
        public void AwakeDeleteFunc(int index)
        {
            m_gui.EnableTouchCheck(false, true);
            m_async_func = AsyncDeleteData(m_comments[index].CommentId);

        }

        /// <summary>
        /// Touch is disabled before sending. When there is text, the write coroutine's reload
        /// re-enables it at the end of AsyncDataLoad. When there is none, it is re-enabled at once.
        /// The text is read from the finished keyboard, not from the send field.
        /// </summary>
        public void AwakeWriteData()
        {
            // 入力ボタンを使用不能に
            m_gui.EnableTouchCheck(false, true);

            // 入力ボックスが空でなければ送信開始
            if (GetInputText().Length > 0)
            {
                string input_text = GetInputText();
                // The text passes through CommentNormalize with 160 as its second argument. The
                // normalized result is both shown in the send field and sent.
                input_text = LanbeTix.Singleton<TextReplace>.Instance.CommentNormalize(input_text, 160);
                m_gui.SetSendText(input_text);
                m_async_func = AsyncWriteData(input_text);

            }
            else
            {
                m_gui.EnableTouchCheck(true, true);
            }
        }

        public void AwakeSendLike(int index)
        {
            m_gui.EnableTouchCheck(false, true);
            m_async_func = AsyncSendLike(m_comments[index].CommentId);
        }

        /// <summary>
        /// Clears the GUI panels and both lists before loading again. AsyncDataLoad numbers panels
        /// from zero, so the lists must be empty for PanelIDs to match comment indices.
        /// </summary>
        public void AwakeDataReload()
        {
            m_gui.EnableTouchCheck(false, true);
            m_gui.ClearPanel();
            m_comments.Clear();
            m_panels.Clear();
            m_async_func = AsyncDataLoad();
        }
        #endregion public methods

        #region member variables
        /// <summary>
        /// Back/caption button: when its animation ends, the scene leaves.
        /// </summary>
        private class CaptionButtonDelegate : InputDelegate
        {
            public CaptionButtonDelegate(LandeLor.Core.MainSceneBase parent) : base(parent) { }
            public override bool AnimeEndFunc(params object[] param)
            {
                MonsterForumScene parent = (MonsterForumScene)ParentScene;
                parent.Leave();

                return false;
            }
        }

        /// <summary>
        /// Handles a comment panel's buttons. On press it locks the caption, main menu and scene
        /// buttons; when the animation ends it starts the chosen action and unlocks them.
        /// </summary>
        public class PanelButtonDelegate : InputDelegate
        {
            public PanelButtonDelegate(LandeLor.Core.MainSceneBase parent) : base(parent) { }


            public override bool OffEdgeFunc(params object[] param)
            {
                MonsterForumScene parent = (MonsterForumScene)ParentScene;
                parent.m_caption.EnableTouchCheck(false, true);
                Singleton<BelratorGlobal>.Instance.SetMainMenuEnableTouchCheck(false);

                parent.permitBtnTouch = false;

                return false;
            }

            /// <summary>
            /// Expects param[0] to be the panel index and param[1] the button id. Button 0 deletes;
            /// any other id sends a like. With fewer than two params, no action starts, but the
            /// locks are still released.
            /// </summary>
            public override bool AnimeEndFunc(params object[] param)
            {
                MonsterForumScene parent = (MonsterForumScene)ParentScene;
                if (param.Length >= 2)
                {
                    GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);

                    // Values are parsed through ToString, so boxed ints and numeric strings both
                    // work. Any other value makes int.Parse throw.
                    int index = int.Parse(param[0].ToString());
                    int button_id = int.Parse(param[1].ToString());

                    if (button_id == 0)
                    {
                        // 削除
                        parent.AwakeDeleteFunc(index);
                    }
                    else
                    {
                        // いいね
                        parent.AwakeSendLike(index);
                    }
                }
                parent.m_caption.EnableTouchCheck(true, true);
                Singleton<BelratorGlobal>.Instance.SetMainMenuEnableTouchCheck(true);
                parent.permitBtnTouch = true;

                return false;
            }
        }

        /// <summary>
        /// Menu button handler. Only button id 1 (reload) has an action; every other id just plays
        /// the enter sound.
        /// </summary>
        public class MenuButtonDelegate : InputDelegate
        {
            public MenuButtonDelegate(LandeLor.Core.MainSceneBase parent) : base(parent) { }
            public override bool AnimeEndFunc(params object[] param)
            {
                if (param.Length >= 1)
                {
                    GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER, false);
                    MonsterForumScene parent = (MonsterForumScene)ParentScene;
                    int button_id = int.Parse(param[0].ToString());
                    switch (button_id)
                    {
                        case 1:
                            parent.AwakeDataReload();
                            break;
                        default:
                            break;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Tapping the text box opens the keyboard when the touch is released.
        /// </summary>
        private class TextInputDelegate : InputDelegate
        {
            public TextInputDelegate(LandeLor.Core.MainSceneBase parent) : base(parent) { }
            public override bool OffEdgeFunc(params object[] param)
            {
                MonsterForumScene parent = (MonsterForumScene)ParentScene;

                parent.AwakeKeyboard();
                return false;
            }
        }

        /// <summary>
        /// The send button starts the write when its animation ends.
        /// </summary>
        private class SendInputDelegate : InputDelegate
        {
            public SendInputDelegate(LandeLor.Core.MainSceneBase parent) : base(parent) { }
            public override bool AnimeEndFunc(params object[] param)
            {
                MonsterForumScene parent = (MonsterForumScene)ParentScene;
                parent.AwakeWriteData();
                return false;
            }
        }

        /// <summary>
        /// Assigned only in AwakeKeyboard. Methods that read it without a null check depend on that
        /// call having happened.
        /// </summary>
        private TouchScreenKeyboard keyboard;
        /// <summary>
        /// Set while the keyboard is open, so that OnGuiUpdate restores the UI exactly once when
        /// input ends.
        /// </summary>
        private bool isKeyboard = false;
        private clQGuiMenuCaption m_caption;
        private clQGuiMonsterForum m_gui;
        private clQGuiBackGroundOverlay m_comBack;
        /// <summary>
        /// Kept parallel to m_comments: every load adds one comment and one panel together, in the
        /// same order.
        /// </summary>
        private List<clQGuiMonsterForumPanel> m_panels;
        private List<ForumComment> m_comments = new List<ForumComment>();
        /// <summary>
        /// A panel used only to measure how many lines a comment needs, which picks the panel size.
        /// </summary>
        private clQGuiForumPanel m_length_checker;
        /// <summary>
        /// The single coroutine that DoUpdate advances. It is null when idle in the Update state.
        /// </summary>
        private IEnumerator m_async_func;
        private int m_monster_max;
        /// <summary>
        /// Local copy of one server comment, used to look up the comment id when a panel button is
        /// pressed.
        /// </summary>
        public class ForumComment
        {
            public long CommentId;
            public long WriteUserId;
            public string WriteUserName;
            public long WriteDate;
            public string Comment;
            public long LikeNum;
            public long date;

        }
        #endregion member variables

        #region async method
        /// <summary>
        /// Waits until the GUI, scene and length checker are ready, then requests the comment list
        /// with BaseCommentId 0. The top list is built first and the regular list after it, each
        /// comment becoming a panel whose PanelID is its index. Finally it shows the panels,
        /// updates the monster image, stars and caption, and re-enables touch.
        /// </summary>
        private IEnumerator AsyncDataLoad()
        {

            int panel_count = 0;

            // 準備が終わるまでウエイトしとく
            while ((m_gui.IsReady() == false)
                || (IsReady() == false)
                || (m_length_checker.IsReady() == false))
            {
                yield return null;
            }

            // The request is filled with Info.ID and sent. The loop below polls it each frame
            // until it stops running.
            Net.MonsterForumShow protocol = new Net.MonsterForumShow();
            protocol.request_.UserId = Info.ID;
            protocol.request_.BaseCommentId = 0;
            protocol.Send();


            while (protocol.IsRun())
            {

                yield return null;
            }


            // モンスターの名前を取得する
            string nameid = GetStringFromBytes(Singleton<BelratorGlobal>.Instance.GetExcelMonsterData(Info.ID).m_name_msg_id);
            m_gui.ChangeMonsterName(Singleton<MessageManager>.Instance.GetMessage("Monster_name", nameid));

            List<Net.MonsterForumShow.Response.CommentData> top = protocol.response_.Top3List;
            List<Net.MonsterForumShow.Response.CommentData> list = protocol.response_.CommentList;



            // TOPコメントを処理
            foreach (var item in top)
            {

                ForumComment com = new ForumComment();

                clQGuiMonsterForumPanel panel;
                // 自分が書いた奴かどうかの確認
                if (Singleton<BelratorGlobal>.Instance.PlayerInfo.m_user_id == item.WriteUserId)
                {
                    // 行数で分岐
                    switch (m_length_checker.GetTextLineNume(item.Comment))
                    {
                        case 1:
                            panel = new clQGuiMonsterForumPanel_r(0);
                            break;
                        case 2:
                            panel = new clQGuiMonsterForumPanel_r(1);
                            break;
                        case 3:
                            panel = new clQGuiMonsterForumPanel_r(2);
                            break;
                        case 4:
                            panel = new clQGuiMonsterForumPanel_r(3);
                            break;
                        case 5:
                            panel = new clQGuiMonsterForumPanel_r(4);
                            break;
                        default:
                            panel = new clQGuiMonsterForumPanel_r(4);
                            break;

                    }

                }
                else
                {
                    switch (m_length_checker.GetTextLineNume(item.Comment))
                    {
                        case 1:
                            panel = new clQGuiMonsterForumPanel_l(0);
                            break;
                        case 2:
                            panel = new clQGuiMonsterForumPanel_l(1);
                            break;
                        case 3:
                            panel = new clQGuiMonsterForumPanel_l(2);
                            break;
                        case 4:
                            panel = new clQGuiMonsterForumPanel_l(3);
                            break;
                        case 5:
                            panel = new clQGuiMonsterForumPanel_l(4);
                            break;
                        default:
                            panel = new clQGuiMonsterForumPanel_l(4);
                            break;

                    }
                }

                panel.Load();

                // The panel must finish loading before its id, text and buttons are set. The
                // coroutine yields a frame at a time until then.
                while (panel.IsReady() == false)
                {
                    yield return null;
                }
                // panel_count starts at 0 and rises once per added comment. With empty lists at
                // the start, the id equals the comment's index in m_comments, which
                // AwakeDeleteFunc and AwakeSendLike rely on.
                panel.PanelID = panel_count;

                com.CommentId = item.CommentId;
                com.WriteUserId = item.WriteUserId;
                com.WriteUserName = item.WriteUserName;
                com.WriteDate = item.WriteDate;
                com.Comment = item.Comment;
                com.LikeNum = item.LikeNum;
                // The last argument is true for top comments and false for regular ones, as in the
                // second loop.
                panel.ChangeParam(com.WriteUserName, Utility.GetDayTimeStringFromUNIXTime(com.WriteDate), com.Comment, true);
                // 自分が書いた場合は削除ボタンが表示されるようにする
                if (com.WriteUserId == Singleton<BelratorGlobal>.Instance.PlayerInfo.m_user_id)
                {
                    panel.SetDelButton(true);
                }
                else
                {
                    panel.SetDelButton(false);
                }
                // The like count is stored as long but shown through an int cast.
                panel.SetGoodCount((int)com.LikeNum);


                panel.SetDelegate(new PanelButtonDelegate(this));

                m_comments.Add(com);
                m_panels.Add(panel);
                m_gui.AddPanel(panel);


                panel_count++;

            }


            //通常コメントを処理
            foreach (var item in list)
            {
                ForumComment com = new ForumComment();

                clQGuiMonsterForumPanel panel;
                // 自分が書いた奴かどうかの確認
                if (Singleton<BelratorGlobal>.Instance.PlayerInfo.m_user_id == item.WriteUserId)
                {
                    // 行数で分岐
                    switch (m_length_checker.GetTextLineNume(item.Comment))
                    {
                        case 1:
                            panel = new clQGuiMonsterForumPanel_r(0);
                            break;
                        case 2:
                            panel = new clQGuiMonsterForumPanel_r(1);
                            break;
                        case 3:
                            panel = new clQGuiMonsterForumPanel_r(2);
                            break;
                        case 4:
                            panel = new clQGuiMonsterForumPanel_r(3);
                            break;
                        case 5:
                            panel = new clQGuiMonsterForumPanel_r(4);
                            break;
                        default:
                            panel = new clQGuiMonsterForumPanel_r(4);
                            break;

                    }

                }
                else
                {
                    switch (m_length_checker.GetTextLineNume(item.Comment))
                    {
                        case 1:
                            panel = new clQGuiMonsterForumPanel_l(0);
                            break;
                        case 2:
                            panel = new clQGuiMonsterForumPanel_l(1);
                            break;
                        case 3:
                            panel = new clQGuiMonsterForumPanel_l(2);
                            break;
                        case 4:
                            panel = new clQGuiMonsterForumPanel_l(3);
                            break;
                        case 5:
                            panel = new clQGuiMonsterForumPanel_l(4);
                            break;
                        default:
                            panel = new clQGuiMonsterForumPanel_l(4);
                            break;

                    }
                }

                panel.Load();

                while (panel.IsReady() == false)
                {
                    yield return null;
                }
                panel.PanelID = panel_count;

                com.CommentId = item.CommentId;
                com.WriteUserId = item.WriteUserId;
                com.WriteUserName = item.WriteUserName;
                com.WriteDate = item.WriteDate;
                com.Comment = item.Comment;
                com.LikeNum = item.LikeNum;
                // Regular comments pass false here, unlike the top list above.
                panel.ChangeParam(com.WriteUserName, Utility.GetDayTimeStringFromUNIXTime(com.WriteDate), com.Comment, false);
                // 自分が書いた場合は削除ボタンが表示されるようにする
                if (com.WriteUserId == Singleton<BelratorGlobal>.Instance.PlayerInfo.m_user_id)
                {
                    panel.SetDelButton(true);
                }
                else
                {
                    panel.SetDelButton(false);
                }
                panel.SetGoodCount((int)com.LikeNum);


                panel.SetDelegate(new PanelButtonDelegate(this));

                m_comments.Add(com);
                m_panels.Add(panel);
                m_gui.AddPanel(panel);


                panel_count++;

            }

            // Panels are brought in only after all of them are built and registered.
            foreach (var item in m_panels)
            {
                item.In();
            }

            m_gui.ChangeBtnText("fri_btn_a4");
            m_gui.ChangeCharaTexture(Singleton<IconTextureManager>.Instance.GetIconTexList(Info.ID), Singleton<IconTextureManager>.Instance.GetIconTexData(Info.ID));
            m_gui.ChangeStarNum(Info.Rarity, Info.ID);


            string monsterName = Singleton<MessageManager>.Instance.GetMessage("Monster_name", nameid);
            m_caption.ChangeTextForum(monsterName);

            m_gui.In();
            m_caption.In();

            // Re-enables the forum touch disabled by whichever action started this load.
            m_gui.EnableTouchCheck(true, true);
        }

        /// <summary>
        /// Fetches the next page after the last loaded comment and appends it, numbering new panels
        /// from the current count so PanelIDs stay equal to indices. m_comments must not be empty,
        /// since its last element supplies BaseCommentId. Unlike AsyncDataLoad, it does not wait
        /// for each panel to be ready, it passes true to ChangeParam, and it reads only
        /// CommentList.
        /// </summary>
        private IEnumerator AsyncLoadForum_More()
        {
            Net.MonsterForumShow protocol = new Net.MonsterForumShow();
            int panel_count = m_comments.Count;

            protocol.request_.UserId = Info.ID;
            protocol.request_.BaseCommentId = m_comments[m_comments.Count - 1].CommentId;
            protocol.Send();


            while (protocol.IsRun())
            {

                yield return null;
            }


            List<Net.MonsterForumShow.Response.CommentData> list = protocol.response_.CommentList;
            //通常コメントを処理
            foreach (var item in list)
            {
                ForumComment com = new ForumComment();

                clQGuiMonsterForumPanel panel;
                // 自分が書いた奴かどうかの確認
                if (Singleton<BelratorGlobal>.Instance.PlayerInfo.m_user_id == item.WriteUserId)
                {
                    // 行数で分岐
                    switch (m_length_checker.GetTextLineNume(item.Comment))
                    {
                        case 1:
                            panel = new clQGuiMonsterForumPanel_r(0);
                            break;
                        case 2:
                            panel = new clQGuiMonsterForumPanel_r(1);
                            break;
                        case 3:
                            panel = new clQGuiMonsterForumPanel_r(2);
                            break;
                        case 4:
                            panel = new clQGuiMonsterForumPanel_r(3);
                            break;
                        case 5:
                            panel = new clQGuiMonsterForumPanel_r(4);
                            break;
                        default:
                            panel = new clQGuiMonsterForumPanel_r(4);
                            break;

                    }

                }
                else
                {
                    switch (m_length_checker.GetTextLineNume(item.Comment))
                    {
                        case 1:
                            panel = new clQGuiMonsterForumPanel_l(0);
                            break;
                        case 2:
                            panel = new clQGuiMonsterForumPanel_l(1);
                            break;
                        case 3:
                            panel = new clQGuiMonsterForumPanel_l(2);
                            break;
                        case 4:
                            panel = new clQGuiMonsterForumPanel_l(3);
                            break;
                        case 5:
                            panel = new clQGuiMonsterForumPanel_l(4);
                            break;
                        default:
                            panel = new clQGuiMonsterForumPanel_l(4);
                            break;

                    }
                }

                panel.Load();

                panel.PanelID = panel_count;

                com.CommentId = item.CommentId;
                com.WriteUserId = item.WriteUserId;
                com.WriteUserName = item.WriteUserName;
                com.WriteDate = item.WriteDate;
                com.Comment = item.Comment;
                com.LikeNum = item.LikeNum;
                panel.ChangeParam(com.WriteUserName, Utility.GetDayTimeStringFromUNIXTime(com.WriteDate), com.Comment, true);
                // 自分が書いた場合は削除ボタンが表示されるようにする
                if (com.WriteUserId == Singleton<BelratorGlobal>.Instance.PlayerInfo.m_user_id)
                {
                    panel.SetDelButton(true);
                }
                else
                {
                    panel.SetDelButton(false);
                }
                panel.SetGoodCount((int)com.LikeNum);


                panel.SetDelegate(new PanelButtonDelegate(this));

                m_comments.Add(com);
                m_panels.Add(panel);
                m_gui.AddPanel(panel);


                panel_count++;

            }

            // Calls In on every panel, including ones that were already shown.
            foreach (var item in m_panels)
            {
                item.In();
            }
        }
        /// <summary>
        /// Shows a confirmation popup and polls it each frame until a button is pressed, where -1
        /// means no choice yet. Button 1 cancels and restores touch. Any other choice sends the
        /// delete for Info.ID and the comment id, then reloads.
        /// </summary>
        private IEnumerator AsyncDeleteData(long id)
        {
            int checkbutton = -1;
            string txt = GetMessage("T_my_menu", "forum_confirm_delete");
            GetPopupWindow2().SetText(txt);
            GetPopupWindow2().In();
            while (checkbutton == -1)
            {
                checkbutton = GetPopupWindow2().GetTouchButton();
                yield return null;
            }

            GetPopupWindow2().Out();

            // こっちが押されたら中止
            if (checkbutton == 1)
            {
                m_gui.EnableTouchCheck(true, true);
                // On cancel no reload follows, so touch has to be re-enabled here.
                yield break;
            }

            Net.MonsterForumDelete protocol = new Net.MonsterForumDelete();
            protocol.request_.MonsterId = Info.ID;
            protocol.request_.CommentId = id;
            protocol.Send();

            while (protocol.IsRun())
            {
                yield return null;
            }


            // ここまで来てればリフレッシュ
            m_gui.ClearPanel();
            m_comments.Clear();
            m_panels.Clear();
            // Hands control to a fresh load. The yield below is needed because DoUpdate clears
            // m_async_func as soon as MoveNext returns false, which would discard the load just
            // installed.
            m_async_func = AsyncDataLoad();

            yield return null;
        }

        /// <summary>
        /// Posts the text for Info.ID, waits for the request to finish, then reloads the forum. As
        /// in delete, the final yield keeps the new AsyncDataLoad alive.
        /// </summary>
        private IEnumerator AsyncWriteData(string text)
        {
            Net.MonsterForumWrite protocol = new Net.MonsterForumWrite();
            protocol.request_.MonsterId = Info.ID;
            protocol.request_.Comment = text;
            protocol.Send();


            while (protocol.IsRun())
            {

                yield return null;
            }



            // ここまで来てればリフレッシュ
            m_gui.ClearPanel();
            m_comments.Clear();
            m_panels.Clear();
            m_async_func = AsyncDataLoad();

            yield return null;
        }

        /// <summary>
        /// Sends a like for the comment id alone, waits for it, then reloads. Like the others, the
        /// final yield lets DoUpdate pick up the new coroutine on the next frame.
        /// </summary>
        private IEnumerator AsyncSendLike(long id)
        {
            Net.MonsterForumLike protocol = new Net.MonsterForumLike();
            protocol.request_.CommentId = id;
            protocol.Send();

            while (protocol.IsRun())
            {

                yield return null;
            }


            // ここまで来てればリフレッシュ
            m_gui.ClearPanel();
            m_comments.Clear();
            m_panels.Clear();
            m_async_func = AsyncDataLoad();

            yield return null;
        }
        #endregion async method

    }
}
