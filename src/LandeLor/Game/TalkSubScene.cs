/*
 * Runs a scripted conversation scene. It loads a talk script named by the constructor's file name,
 * then offers short commands that show and slide character models, play sound, fill either the
 * talk frame or a tutorial panel, and report whether animations are still running. Models and
 * tutorials are registered with AddModel and AddTutorial, and LoadingAssetBundle is polled until
 * their assets are ready, after which each model's talk rotation is applied. Each DoUpdate first
 * advances the model slides and then turns a finger release into either an animation skip or a
 * one-frame advance signal that Next reads. Skip mode, set by DoSkip, makes most display and play
 * commands return early and only remembers the last model requested, for cd_skipend to show. Leave
 * pops the touch priority pushed in the constructor and frees what this scene loaded.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor.Game
{
    public class TalkSubScene : LocalSceneBase
    {
        /// <summary>
        /// キャラアニメ時間
        /// </summary>
        private const int CHRMDLANM_FRAME = 10;

        /// <summary>
        /// モデル表示オフセット
        /// </summary>
        private const float CHRMDLANM_OFFSET = 1f;

        /// <summary>
        /// チュートリアルなし
        /// </summary>
        private const int TUTORIAL_NONE = 0;

        /// <summary>
        /// NPCのID開始番号
        /// </summary>
        private const int MASTER_NPC_NO_START = 10000;

        /// <summary>
        /// UIモデル表示レイヤー
        /// </summary>
        private const int LAYER_UIMODEL = 26;

        /// <summary>
        /// 移動タイプ：即時表示
        /// </summary>
        private const int MOD_ANIM_NONE = 0;

        /// <summary>
        /// 移動タイプ：横移動
        /// </summary>
        private const int MOD_ANIM_SLIDE_X = 1;

        /// <summary>
        /// 移動タイプ：横移動（逆向き）
        /// </summary>
        private const int MOD_ANIM_SLIDE_X_REV = 2;

        /// <summary>
        /// 移動タイプ：縦移動（逆向き）
        /// </summary>
        private const int MOD_ANIM_SLIDE_Y_REV = 3;

        /// <summary>
        /// 移動タイプ：縦移動
        /// </summary>
        private const int MOD_ANIM_SLIDE_Y = 4;

        /// <summary>
        /// 移動タイプ：移動なし
        /// </summary>
        private const int MOD_ANIM_STAY = 5;

        /// <summary>
        /// メニューBGに入る必要があるか
        /// </summary>
        private bool m_IsEnterMenuBG = false;

        #region プロパティ

        public int LOCAL { get; set; }
        #endregion

        #region キャラアニメ

        /// <summary>
        /// キャラアニメ情報
        /// </summary>
        internal struct stCharaModelAnimation
        {
            /// <summary>
            /// アニメ
            /// </summary>
            public FloatAnm anim;

            /// <summary>
            /// タイプ
            /// </summary>
            public int type;

            /// <summary>
            /// 表示対象ID
            /// </summary>
            public int monster_id;

            /// <summary>
            /// 退場かどうか
            /// </summary>
            public bool is_leaving;
        }

        /// <summary>
        /// モデルアニメーション情報
        /// </summary>
        List<stCharaModelAnimation> m_ModelAnimation = new List<stCharaModelAnimation>();

        /// <summary>
        /// キャラ表示アニメ
        /// </summary>
        void doInitializeCharaAnimation()
        {
            // Applies each registered model's talk rotation from the display offset tables.
            // LoadingAssetBundle calls this only on a call where loading reports done.
            foreach (var model in model_dic)
            {
                // Id 10003 gives charaid 3, and so does 20003. For ids below 10000 the value
                // equals the id and is used only by the character branch.
                var charaid = model.Key % MASTER_NPC_NO_START;
                // Ids from 0 up to the monster table length use the monster table. Ids of 10000
                // and above use the character table at charaid. Ids that fit neither keep their
                // current rotation.
                if (0 <= model.Key && model.Key < LanbeTix.Singleton<BelratorGlobal>.Instance.MonstDispOffset.Length)
                {
                    // モンスター
                    var monst = LanbeTix.Singleton<BelratorGlobal>.Instance.MonstDispOffset[model.Key];
                    model.Value.ModelBase.transform.eulerAngles = new UnityEngine.Vector3(monst.m_talk_rx, monst.m_talk_ry, monst.m_talk_rz);
                }
                else if (model.Key >= MASTER_NPC_NO_START && charaid < LanbeTix.Singleton<BelratorGlobal>.Instance.CharaDispOffset.Length) 
                {
                    // キャラ
                    var monst = LanbeTix.Singleton<BelratorGlobal>.Instance.CharaDispOffset[charaid]; 
                    model.Value.ModelBase.transform.eulerAngles = new UnityEngine.Vector3(monst.m_talk_rx, monst.m_talk_ry, monst.m_talk_rz);
                }
            }
        }

        /// <summary>
        /// キャラ表示アニメ
        /// </summary>
        void doUpdateCharaAnimation()
        {
            // Each entry is a struct copy, but anim is a reference, so Update advances the
            // animation object held in the list.
            foreach (var ma in m_ModelAnimation)
            {
                if (ma.anim == null)
                {
                    continue;
                }

                ma.anim.Update();
                // The animation's current value is passed as the slide distance, so the model is
                // repositioned every frame while the slide runs.
                setModelAnimPos(ma.type, ma.monster_id, ma.anim.param);

                // A leaving model is hidden on the update where its animation stops reporting
                // IsAnm.
                if (ma.is_leaving && !ma.anim.IsAnm)
                {
                    model_dic[ma.monster_id].ModelBase.SetActive(false);
                }
            }

            // Finished or empty entries are removed after the loop, because removing from a List
            // inside foreach would throw.
            m_ModelAnimation.RemoveAll(s => s.anim == null || !s.anim.IsAnm);
        }

        /// <summary>
        /// キャラのポジションを変更
        /// </summary>
        /// <param name="type">移動タイプ</param>
        /// <param name="monster_id">トレイラーID</param>
        /// <param name="target">移動距離</param>
        internal void setModelAnimPos(int type, int monster_id, float target)
        {
            // For ids that match neither table, the base position stays at the origin and only the
            // slide offset is applied.
            var pos = new UnityEngine.Vector3(0f, 0f, 0f);
            var charaid = monster_id % MASTER_NPC_NO_START;
            if (0 <= monster_id && monster_id < LanbeTix.Singleton<BelratorGlobal>.Instance.MonstDispOffset.Length)
            {
                // モンスター
                var monst = LanbeTix.Singleton<BelratorGlobal>.Instance.MonstDispOffset[monster_id];
                pos.Set(monst.m_talk_x, monst.m_talk_y, monst.m_talk_z);
                // For example, a table x of 1500 becomes 1.5.
                pos /= 1000f;  // マスタは1000で割っている
            }
            else if (monster_id >= MASTER_NPC_NO_START && charaid < LanbeTix.Singleton<BelratorGlobal>.Instance.CharaDispOffset.Length)
            {
                // キャラ
                var monst = LanbeTix.Singleton<BelratorGlobal>.Instance.CharaDispOffset[charaid];
                pos.Set(monst.m_talk_x, monst.m_talk_y, monst.m_talk_z);
                pos /= 1000f;  // マスタは1000で割っている
            }
            var moveoffset = new UnityEngine.Vector3(0f, 0f, 0f);
            // X types offset along x and Y types along y. MOD_ANIM_STAY, MOD_ANIM_NONE and any
            // other value leave the offset at zero. The REV sign is applied when the animation is
            // built, not here.
            switch (type)
            {
                case MOD_ANIM_SLIDE_X:
                case MOD_ANIM_SLIDE_X_REV:
                    moveoffset.Set(target, 0f, 0f);
                    break;

                case MOD_ANIM_SLIDE_Y_REV:
                case MOD_ANIM_SLIDE_Y:
                    moveoffset.Set(0f, target, 0f);
                    break;

                case MOD_ANIM_STAY:
                    break;
            }
            // The model_dic indexer throws KeyNotFoundException if AddModel was never called for
            // this id.
            model_dic[monster_id].ModelBase.transform.position = new UnityEngine.Vector3(pos.x + moveoffset.x, pos.y + moveoffset.y, pos.z + moveoffset.z);
        }
        #endregion

        #region キャラクターモデル表示
        /// <summary>
        /// モデル情報データ
        /// </summary>
        Dictionary<int, clCharaModel> model_dic = new Dictionary<int, clCharaModel>();
        #endregion

        #region キャラ表示IN/OUT
        /// <summary>
        /// キャラモデル表示IN
        /// </summary>
        public void cd_on(int monster_id, int type = MOD_ANIM_NONE)
        {
            // スキップ時の画像表示アニメの場合は次のキャラ表示
            if (m_skip_mode)
            {
                // While skipping, only the most recent request is kept and the model stays hidden.
                // cd_skipend later shows it with the stored type.
                m_skip_monster_id = monster_id;
                m_skip_type = type;
                return;
            }

            var name = string.Empty;
            var charaid = monster_id % MASTER_NPC_NO_START;
            if (monster_id < MASTER_NPC_NO_START)
            {
                // For example, id 12 gives "M0012" and id 10003 gives "C0003", so the looped
                // motion is "M0012_00" or "C0003_00".
                name = "M" + charaid.ToString("D4");
            }
            else
            {
                name = "C" + charaid.ToString("D4");
            }
            // Puts the model on UI model layer 26 before activating it.
            model_dic[monster_id].ModelBase.SetLayer(LAYER_UIMODEL);
            model_dic[monster_id].ModelBase.SetActive(true);
            model_dic[monster_id].ModelBase.PlayMotion(name + "_00", true);

            // Also positions the model. For MOD_ANIM_NONE it is placed directly at its talk
            // position.
            registEnterAnimation(monster_id, type);
        }

        /// <summary>
        /// キャラモデル表示OUT
        /// </summary>
        public void cd_off(int monster_id, int type = MOD_ANIM_NONE)
        {
            // スキップ時の画像表示アニメの場合は非表示
            if (m_skip_mode)
            {
                // Forgets the pending model only if it is the one being hidden, so cd_skipend will
                // not bring it back. The hide below still runs in skip mode.
                if (m_skip_monster_id == monster_id)
                {
                    m_skip_monster_id = -1;
                }
            }

            if (type == MOD_ANIM_NONE)
            {
                model_dic[monster_id].ModelBase.SetActive(false);
            }
            else
            {
                // A leaving model stays visible until doUpdateCharaAnimation or skipCharaAnimation
                // hides it when its slide ends.
                registLeaveAnimation(monster_id, type);
            }
        }

        /// <summary>
        /// キャラモデル表示OUT
        /// </summary>
        public void cd_alloff()
        {
            // Hides every registered model at once. Any queued slide entries stay in
            // m_ModelAnimation.
            foreach (var model in model_dic)
            {
                model.Value.ModelBase.SetActive(false);
            }
        }

        /// <summary>
        /// スキップ終了コール
        /// </summary>
        public void cd_skipend()
        {
            // Clears everything, then shows the last model requested during skip, if cd_off did
            // not cancel it.
            cd_alloff();
            if (m_skip_monster_id != -1)
            {
                cd_on(m_skip_monster_id, m_skip_type);
            }
        }
        #endregion

        #region カメラアニメ関係
        /// <summary>
        /// キャラ入場情報登録
        /// </summary>
        /// <param name="monster_id">モンスターID</param>
        /// <param name="type">移動タイプ</param>
        void registEnterAnimation(int monster_id, int type)
        {
            if (type != MOD_ANIM_NONE)
            {
                // REV types flip the sign. For example, MOD_ANIM_SLIDE_X_REV builds the animation
                // with -1 instead of 1.
                var sign = (type == MOD_ANIM_SLIDE_X_REV || type == MOD_ANIM_SLIDE_Y_REV) ? -1 : 1;

                var anm = new stCharaModelAnimation();
                anm.is_leaving = false;
                anm.monster_id = monster_id;
                anm.type = type;
                // Built with the signed offset and started with 0 over CHRMDLANM_FRAME (10)
                // frames. Its param is what setModelAnimPos uses as the slide distance.
                anm.anim = new FloatAnm(CHRMDLANM_OFFSET * sign, -1f, 1f);
                anm.anim.Start(0f, CHRMDLANM_FRAME);
                m_ModelAnimation.Add(anm);
                // Places the model from the animation's current value right away, before the first
                // doUpdateCharaAnimation.
                setModelAnimPos(type, monster_id, anm.anim.param);
            }
            else
            {
                // No entry is queued for MOD_ANIM_NONE, so isCharaAnimation never waits on it.
                setModelAnimPos(type, monster_id, 0);
            }
        }

        /// <summary>
        /// キャラ退場情報登録
        /// </summary>
        /// <param name="monster_id">モンスターID</param>
        /// <param name="type">移動タイプ</param>
        void registLeaveAnimation(int monster_id, int type)
        {
            if (type != MOD_ANIM_NONE)
            {
                // Same sign rule as the entry slide.
                var sign = (type == MOD_ANIM_SLIDE_X_REV || type == MOD_ANIM_SLIDE_Y_REV) ? -1 : 1;

                // 退場
                var anm = new stCharaModelAnimation();
                anm.is_leaving = true;
                anm.monster_id = monster_id;
                anm.type = type;
                // Uses the entry animation's arguments in reverse: built with 0 and started with
                // the signed offset.
                anm.anim = new FloatAnm(0f, -1f, 1f);
                anm.anim.Start(CHRMDLANM_OFFSET * sign, CHRMDLANM_FRAME);
                m_ModelAnimation.Add(anm);
            }
        }

        /// <summary>
        /// キャラアニメをスキップ
        /// </summary>
        void skipCharaAnimation()
        {
            foreach (var ma in m_ModelAnimation)
            {
                if (ma.anim == null)
                {
                    continue;
                }
                // After Skip, the model is placed from the resulting value.
                ma.anim.Skip();
                setModelAnimPos(ma.type, ma.monster_id, ma.anim.param);
                // Leaving models are hidden at once instead of waiting for IsAnm to drop.
                if (ma.is_leaving)
                {
                    model_dic[ma.monster_id].ModelBase.SetActive(false);
                }
            }
            // Clearing the list makes isCharaAnimation report false afterwards.
            m_ModelAnimation.Clear();
        }

        /// <summary>
        /// キャラアニメ中かどうか
        /// </summary>
        bool isCharaAnimation()
        {
            // During skip mode, slide entries are never reported as running.
            if (m_skip_mode)
            {
                return false;
            }
            // アニメ中なら終了していない
            return m_ModelAnimation.Count != 0;
        }

        #endregion

        #region SKIP制御

        /// <summary>
        /// -1 means no model is pending for cd_skipend.
        /// </summary>
        int m_skip_monster_id = -1;
        int m_skip_type;

        /// <summary>
        /// SKIP終了モードに入った
        /// </summary>
        public void skip_end()
        {
            // Only clears the flag. Showing the pending model is done separately by cd_skipend.
            m_skip_mode = false;
        }
        #endregion

        #region SKIPボタン制御

        /// <summary>
        /// SKIPボタン制御表示側
        /// </summary>
        public void sbtn_on()
        {
            // Skip button commands only affect a tutorial panel. With the plain talk frame they do
            // nothing.
            if(m_nowTutorial != TUTORIAL_NONE )
            {
                m_tutorials[m_nowTutorial].EnterSkipButton();
            }
        }

        /// <summary>
        /// SKIPボタン制御表示側
        /// </summary>
        public void sbtn_off()
        {
            if (m_nowTutorial != TUTORIAL_NONE)
            {
                m_tutorials[m_nowTutorial].LeaveSkipButton();
            }
        }
        #endregion

        #region SE/BGM制御
        /// <summary>
        /// Looked up from GameManager on every use.
        /// </summary>
        SoundManager SoundManager
        {
            get
            {
                return GameManager.Instance.SoundManager;
            }
        }
        /// <summary>
        /// 再生開始
        /// </summary>
        /// <param name="name">楽曲種別</param>
        public void bgm_on(string name, bool loop)
        {
            // Starting playback is suppressed while skipping. The stop commands below still run.
            if (m_skip_mode)
            {
                return;
            }

            SoundManager.eBGMID result;
            // A name that does not parse as an eBGMID is ignored without error.
            if (Subst.Enum.TryParse(name, out result))
            {
                SoundManager.PlayBGM(result, loop, 0.0f);
            }
        }

        /// <summary>
        /// 再生終了
        /// </summary>
        public void bgm_off()
        {
            // Runs in skip mode as well.
            SoundManager.StopBGM(0.0f);
        }

        /// <summary>
        /// 再生開始
        /// </summary>
        /// <param name="name">楽曲種別</param>
        public void se_on(string name, bool loop)
        {
            if (m_skip_mode)
            {
                return;
            }

            SoundManager.eSoundID result;
            // A name that does not parse as an eSoundID is ignored.
            if (Subst.Enum.TryParse(name, out result))
            {
                SoundManager.PlaySE(result, loop);
            }
        }
        /// <summary>
        /// 再生終了
        /// </summary>
        public void se_off(string name)
        {
            SoundManager.eSoundID result;
            // Stopping also ignores names that do not parse.
            if (Subst.Enum.TryParse(name, out result))
            {
                SoundManager.StopSE(result);
            }
        }
        /// <summary>
        /// 再生開始
        /// </summary>
        /// <param name="name">楽曲種別</param>
        public void jin_on(string name, bool loop)
        {
            if (m_skip_mode)
            {
                return;
            }

            SoundManager.eJingleID result;
            if (Subst.Enum.TryParse(name, out result))
            {
                SoundManager.PlayJingle(result, loop);
            }
        }
        /// <summary>
        /// 再生終了
        /// </summary>
        public void jin_off()
        {
            SoundManager.StopJingle();
        }
        #endregion

        #region WINDOW表示IN/OUT
        /// <summary>
        /// ウィンドウ表示IN
        /// </summary>
        public void wd_on()
        {
            if (m_skip_mode)
            {
                return;
            }

            // The talk frame and the tutorial panel are alternatives. m_nowTutorial decides which
            // one every window command targets.
            if (m_nowTutorial == TUTORIAL_NONE)
            {
                m_gui_frame.In();
            }
            else
            {
                m_tutorials[m_nowTutorial].In();
                // A tutorial panel needs its base text area entered separately after In.
                m_tutorials[m_nowTutorial].EnterBaseText();
            }
        }

        /// <summary>
        /// ウィンドウ表示OUT
        /// </summary>
        public void wd_off()
        {
            // Unlike wd_on, this runs even in skip mode.
            if (m_nowTutorial == TUTORIAL_NONE)
            {
                m_gui_frame.Out();
            }
            else
            {
                m_tutorials[m_nowTutorial].LeaveBaseText();
            }
        }

        /// <summary>
        /// ウィンドウアニメ待ち
        /// </summary>
        /// <returns>終了ならtrue</returns>
        public bool is_anim()
        {
            // Reports no animation while skipping. Otherwise it forwards IsAnim from whichever
            // window is active.
            if (m_skip_mode)
            {
                return false;
            }

            if (m_nowTutorial == TUTORIAL_NONE)
            {
                return m_gui_frame.IsAnim();
            }
            else
            {
                return m_tutorials[m_nowTutorial].IsAnim();
            }
        }
        #endregion

        #region 名前ウィンドウ表示IN/OUT、
        /// <summary>
        /// 名前ウィンドウ表示IN
        /// </summary>
        /// <param name="monster_id">名前に表示するモンスターID</param>
        public void nw_on(int monster_id)
        {
            if (m_skip_mode)
            {
                return;
            }

            var name = string.Empty;
            var charaid = monster_id % MASTER_NPC_NO_START;
            // For example, id 12 gives "monname_0012", while id 10003 gives "monname_10003": NPC
            // keys use the full id, not charaid.
            if (monster_id < MASTER_NPC_NO_START)
            {
                name = "monname_" + charaid.ToString("D4");
            }
            else
            {
                name = "monname_" + monster_id;
            }

            // The display name comes from the "Monster_name" message table.
            var message = LanbeTix.Singleton<MessageManager>.Instance.GetMessage("Monster_name", name);
            if (m_nowTutorial == TUTORIAL_NONE)
            {
                m_gui_frame.SetNameTextEnable(true);
                m_gui_frame.SetNameText(message);
            }
            else
            {
                m_tutorials[m_nowTutorial].SetNameText(message);
            }
        }
        /// <summary>
        /// 名前ウィンドウ表示OUT
        /// </summary>
        public void nw_off()
        {
            if (m_skip_mode)
            {
                return;
            }

            // Only the talk frame's name area is hidden here. A tutorial panel's name is left as
            // is.
            m_gui_frame.SetNameTextEnable(false);
        }
        #endregion

        #region メッセージ表示
        /// <summary>
        /// メッセージ表示
        /// </summary>
        /// <param name="id">文字列ID</param>
        /// <param name="indent">字下げ文字数</param>
        public void ms_id(string id, int indent = 0)
        {
            if (m_skip_mode)
            {
                return;
            }

            // Message ids are looked up in the table named by the scene's file name.
            var message = LanbeTix.Singleton<MessageManager>.Instance.GetMessage(m_filename, id);
            if (m_nowTutorial == TUTORIAL_NONE)
            {
                m_gui_frame.SetBaseText(message);
                m_gui_frame.SetBaseTextAlign(indent);
            }
            else
            {
                m_tutorials[m_nowTutorial].SetBaseText(message);
                m_tutorials[m_nowTutorial].SetBaseTextAlign(indent);
            }
        }
        #endregion

        #region チュートリアル表示
        /// <summary>
        /// チュートリアル表示IN
        /// </summary>
        /// <param name="tutorial_id">チュートリアルID</param>
        public void tuto_on(int tutorial_id)
        {
            // Requesting the current tutorial again does nothing, so the panel is not replayed.
            if (tutorial_id == m_nowTutorial)
            {
                return;
            }

            // Hides whichever window is showing before switching.
            if (m_nowTutorial == TUTORIAL_NONE)
            {
                m_gui_frame.Out();
            }
            else
            {
                m_tutorials[m_nowTutorial].Out();
            }
            // tutorial_id must have been added by AddTutorial, because the dictionary indexer
            // throws for a missing key.
            m_nowTutorial = tutorial_id;
            m_tutorials[m_nowTutorial].In();
        }

        /// <summary>
        /// チュートリアル表示OUT
        /// </summary>
        public void tuto_off()
        {
            // Expects a tutorial to be current. Afterwards, window commands return to the talk
            // frame.
            m_tutorials[m_nowTutorial].Out();
            m_nowTutorial = TUTORIAL_NONE;
            m_gui_frame.In();
        }
        #endregion

        #region チュートリアル表示IN/OUT
        /// <summary>
        /// チュートリアル中アニメ表示IN
        /// </summary>
        public void tanm_on(int anim_id)
        {
            if (m_skip_mode)
            {
                return;
            }

            // This and the other tutorial-only commands index by m_nowTutorial, so a tutorial must
            // be shown by tuto_on first.
            m_tutorials[m_nowTutorial].EnterTutorial(anim_id);
        }

        /// <summary>
        /// チュートリアル中アニメ表示OUT
        /// </summary>
        public void tanm_off()
        {
            if (m_skip_mode)
            {
                return;
            }

            m_tutorials[m_nowTutorial].LeaveTutorial();
        }
        #endregion

        /// <summary>
        /// ウィンドウの表示位置指定
        /// </summary>
        /// <param name="pos">0:上、1:下</param>
        public void twd_pos(int pos)
        {
            if (m_skip_mode)
            {
                return;
            }

            m_tutorials[m_nowTutorial].SetTextPos(pos);
        }

        /// <summary>
        /// ウィンドウアニメ待ち
        /// </summary>
        /// <returns>終了ならtrue</returns>
        public bool is_tutoanim()
        {
            if (m_skip_mode)
            {
                return false;
            }
            return m_tutorials[m_nowTutorial].IsAnim();
        }

        /// <summary>
        /// メニューBG表示
        /// </summary>
        /// <param name="type">0=IN</param>
        public void bg_on(int type)
        {
            // Only type 0 is handled. Other values change nothing, including m_IsEnterMenuBG.
            switch (type)
            {
                case 0:
                    m_IsEnterMenuBG = true;
                    LanbeTix.Singleton<BelratorGlobal>.Instance.BackGround.In();
                    break;
            }
        }

        /// <summary>
        /// メニューBG非表示
        /// </summary>
        public void bg_off()
        {
            // The flag means Out is called only after this scene's own bg_on, and only once per
            // In.
            if (m_IsEnterMenuBG)
            {
                m_IsEnterMenuBG = false;
                LanbeTix.Singleton<BelratorGlobal>.Instance.BackGround.Out();
            }
        }

        /// <summary>
        /// カメラ優先度変更
        /// </summary>
        /// <param name="depth"></param>
        public void cam_depth(int depth = 17)
        {
            // 汎用コマンドとして利用したい場合GameProcessで制御すること
            LanbeTix.Singleton<BelratorGlobal>.Instance.TalkCamera.camera.depth = depth;
        }

        /// <summary>
        /// カメラ有効無効
        /// </summary>
        /// <param name="is_active">有効ならtrue</param>
        public void cam_active(bool is_active)
        {
            // 汎用コマンドとして利用したい場合GameProcessで制御すること
            m_bCameraActive = is_active;
        }


        // ファイル名
        string m_filename;

        // windowGUI
        public clQGuiTalk m_gui_frame;

        // チュートリアルGUI
        Dictionary<int, clQGuiTutorialBase> m_tutorials = new Dictionary<int, clQGuiTutorialBase>();

        /// <summary>
        /// 現在表示中のチュートリアル
        /// </summary>
        int m_nowTutorial = TUTORIAL_NONE;

        // スキップ時の処理をする
        bool m_skip_mode;

        /// <summary>
        /// 必要なアセットバンドルのロード管理
        /// </summary>
        AssetBundleRequests m_assetBundleRequests = null;

        /// <summary>
        /// カメラ有効
        /// </summary>
        bool m_bCameraActive = true;

        /// <summary>
        /// Touch for finger 0 on the current frame. It is null when nothing is touching.
        /// </summary>
        TouchInfo m_touchInput;
        /// <summary>
        /// True only on the first frame with no touch after a frame with a touch.
        /// </summary>
        bool m_bReleaseTrigger;

        /// <summary>
        /// トリガーした
        /// </summary>
        bool m_ReleaseTriger;

        /// <summary>
        /// 解放したか判定
        /// </summary>
        bool m_bReleased = true;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TalkSubScene(LocalSceneList parent, string filename) : base(parent)
        {
            m_filename = filename;
            // Button touch stays off until the IsReady override turns it on.
            SetPermitBtnTouch(false);
            // Pushes exclusive touch priority for the POPUP5 layer. Leave pops it, so every
            // constructed scene needs Leave to keep the priority stack balanced.
            GameManager.Instance.QguiManager.PushTouchPriority(PostRenderManager.emGuiLayer.POPUP5, clQGuiManager.emGuiTouchPriority.EXCLUSIVE);
            m_bCameraActive = true;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TalkSubScene(LocalSceneList parent, string filename, bool cameraActive) : base(parent)
        {
            m_filename = filename;
            SetPermitBtnTouch(false);
            GameManager.Instance.QguiManager.PushTouchPriority(PostRenderManager.emGuiLayer.POPUP5, clQGuiManager.emGuiTouchPriority.EXCLUSIVE);
            // Applied to the talk camera in DoLocalReagy.
            m_bCameraActive = cameraActive;
        }

        public override void DoAwake()
        {
            // 現状全ファイルのテキスト読み込みが前提
            string[] files =
            {
               m_filename + ".xab",
            };

            // Starts loading the script. DoLocalReagy polls IsReadyLuaScript until it is ready.
            LanbeTix.Singleton<BelratorGlobal>.Instance.LoadLuaScript(files);
            // The talk frame is the shared one from BelratorGlobal, which is why Reset clears it
            // before each script.
            m_gui_frame = LanbeTix.Singleton<BelratorGlobal>.Instance.TalkFrame;
            IsAbleBack = false;
        }

        public override bool DoLocalReagy()
        {
            // Fps stays at 300 while loading. It returns to DefaultFps only on the call that
            // returns true.
            Fps = 300;

            GameManager.Instance.LoadingInfoSimple = true;

            // This calls the base class check, not this class's IsReady override.
            if (!base.IsReady())
            {
                return false;
            }

            if (!LanbeTix.Singleton<BelratorGlobal>.Instance.IsReadyLuaScript())
            {
                return false;
            }

            Reset();

            // For example, "ev_01" gives "ev/01/" and the script path "ev/01/ev_01.lua".
            // Underscores before the first dot become folder separators.
            var idname = m_filename.Split('.');
            var path = idname[0].Replace("_", "/") + "/";
            InitializeLua(path + m_filename + ".lua");

            LanbeTix.Singleton<BelratorGlobal>.Instance.TalkCamera.SetActive(m_bCameraActive);

            GameManager.Instance.LoadingInfoSimple = false;

            Fps = DefaultFps;
            return true;
        }

        public override void DoUpdate()
        {
            // Slides advance before the touch check, so a release on the frame a slide ends
            // already sees it finished.
            doUpdateCharaAnimation();
            // Runs before base.DoUpdate, so anything that runs during it this frame reads this
            // frame's release flag.
            doUpdateTouchCheck();
            base.DoUpdate();
        }

        public override bool IsReady()
        {
            // Re-enables the button touch that the constructors disabled.
            SetPermitBtnTouch(true);
            return true;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Reset()
        {
            if (m_gui_frame != null)
            {
                m_gui_frame.Reset();
            }

            // 17 matches cam_depth's default depth.
            cam_depth(17);
        }

        /// <summary>
        /// 読み込み待ち
        /// </summary>
        /// <returns>読み込み中</returns>
        public bool LoadingAssetBundle()
        {
            // Reports still loading while the asset requests are in flight, then while any
            // tutorial reports not ready.
            if (m_assetBundleRequests != null && m_assetBundleRequests.IsTrying())
            {
                return true;
            }

            // Dropped once finished, so a later AddModel creates a fresh request object.
            m_assetBundleRequests = null;

            foreach (var tt in m_tutorials)
            {
                if (!tt.Value.IsReady())
                {
                    return true;
                }
            }
            // Runs on every call that returns false, reapplying rotations each time.
            doInitializeCharaAnimation();
            return false;
        }

        public override void Leave()
        {
            // Matches the PushTouchPriority in the constructor.
            GameManager.Instance.QguiManager.PopTouchPriority();

            LanbeTix.Singleton<BelratorGlobal>.Instance.TalkCamera.SetActive(false);

            foreach (var model in model_dic)
            {
                // Models 10001 and 10002 can be shared instances held by BelratorGlobal, so those
                // shared instances are not released here.
                if (!ReferenceEquals(model.Value, LanbeTix.Singleton<BelratorGlobal>.Instance.Model_10001) && !ReferenceEquals(model.Value, LanbeTix.Singleton<BelratorGlobal>.Instance.Model_10002))
                {
                    model.Value.Release();
                }
            }
            // Clearing lets the same ids be added again without Dictionary.Add throwing.
            model_dic.Clear();

            foreach (var tut in m_tutorials)
            {
                tut.Value.Delete();
            }
            m_tutorials.Clear();
        }

        /// <summary>
        /// 必要なモデルの読み込みを開始する
        /// </summary>
        /// <param name="monster_id"></param>
        public void AddModel(int monster_id)
        {
            clCharaModel model = null;
            if (monster_id == 10001 || monster_id == 10002)
            {
                // On cheap devices, 10001 and 10002 are loaded fresh per scene. They are not the
                // shared instances, so Leave releases them.
                if (GameManager.Instance.IsCheapDevice() == true)
                {
                    if (m_assetBundleRequests == null)
                    {
                        // A single request object with 150 is created lazily and shared by every
                        // model this scene loads. LoadingAssetBundle waits on it.
                        m_assetBundleRequests = new AssetBundleRequests(150);
                    }

                    // ローポリ端末の場合は都度ローディングにする
                    model = new clCharaModel(monster_id, (monster_id > MASTER_NPC_NO_START) ? DEF.SAINOU_TYPE.NPC : DEF.SAINOU_TYPE.MONSTER);
                    model.LoadModel(m_assetBundleRequests);
                }
                // 会話用キャラは直で指定
                else if (monster_id == 10001)
                {
                    model = LanbeTix.Singleton<BelratorGlobal>.Instance.Model_10001;
                }
                else if (monster_id == 10002)
                {
                    model = LanbeTix.Singleton<BelratorGlobal>.Instance.Model_10002;
                }
            }
            else
            {
                if (m_assetBundleRequests == null)
                {
                    m_assetBundleRequests = new AssetBundleRequests(150);
                }

                // Ids above 10000 load as NPC. 10000 itself and lower ids load as MONSTER.
                model = new clCharaModel(monster_id, (monster_id > MASTER_NPC_NO_START) ? DEF.SAINOU_TYPE.NPC : DEF.SAINOU_TYPE.MONSTER);
                model.LoadModel(m_assetBundleRequests);
            }

            // Adding an id that is already present throws ArgumentException.
            model_dic.Add(monster_id, model);
        }

        /// <summary>
        /// 必要なチュートリアルの読み込みを開始する
        /// </summary>
        /// <param name="tutorial_id"></param>
        public void AddTutorial(int tutorial_id)
        {
            var asm = Assembly.GetExecutingAssembly();

            // Finds the class by name, e.g. id 3 gives "LandeLor.clQGuiTutorial03". An unknown id
            // returns null and is skipped silently.
            clQGuiTutorialBase tt = (clQGuiTutorialBase)asm.CreateInstance(string.Format("LandeLor.clQGuiTutorial" + tutorial_id.ToString("D02")), false, BindingFlags.CreateInstance, null, null, null, null);
            if (tt != null)
            {
                // Starts loading. LoadingAssetBundle polls IsReady for every added tutorial.
                tt.Load();
                m_tutorials.Add(tutorial_id, tt);
            }
        }

        /// <summary>
        /// このアップデートでスキップしたか
        /// </summary>
        /// <returns>スキップしたらtrue</returns>
        public bool Skip()
        {
            // Reports a skip press from whichever window is active.
            if (m_nowTutorial == TUTORIAL_NONE)
            {
                return m_gui_frame.Skip();
            }
            else
            {
                return m_tutorials[m_nowTutorial].IsSkip();
            }
        }

        /// <summary>
        /// テキストを次ページに送るか
        /// </summary>
        /// <returns>次に行くならtrue</returns>
        public bool Next()
        {
            // A skip press this update blocks advancing the page.
            if (Skip())
            {
                return false;
            }

            // In skip mode every call advances without waiting for a touch.
            if (m_skip_mode)
            {
                return true;
            }

            return CheckReleaseTrigger();
        }

        void doUpdateTouchCheck()
        {
            // Reset every frame, so the advance signal lasts a single update.
            m_ReleaseTriger = false;
            m_touchInput = LanbeTix.InputManager.Instance.GetTouchInfo(0);

            if (m_touchInput == null)
            {
                // Trace: a touch on frame 1 sets m_bReleased to false. With no touch on frame 2,
                // the trigger becomes true and m_bReleased becomes true. Frame 3 with no touch
                // gives false again.
                m_bReleaseTrigger = !m_bReleased;
                m_bReleased = true;
            }
            else
            {
                m_bReleaseTrigger = false;
                m_bReleased = false;
            }

            // 前回タッチして離された&この回キャラアニメしてないなら
            if (m_touchInput == null && m_bReleaseTrigger)
            {
                // The first release finishes running text and model slides. Only a release with
                // nothing animating becomes the advance signal. Both checks run, so one release
                // can finish both.
                bool check = true;

                if (isTextAnim())
                {
                    skipText();
                    check = false;
                }

                if (isCharaAnimation())
                {
                    skipCharaAnimation();
                    check = false;
                }

                m_ReleaseTriger = check;
            }
        }

        public bool CheckReleaseTrigger()
        {
            return m_ReleaseTriger;
        }

        /// <summary>
        /// 文字列のアニメをスキップする
        /// </summary>
        void skipText()
        {
            if (m_nowTutorial == TUTORIAL_NONE)
            {
                m_gui_frame.SkipText();
            }
            else
            {
                m_tutorials[m_nowTutorial].SkipText();
            }
        }

        /// <summary>
        /// 文字列アニメ中かどうか
        /// </summary>
        bool isTextAnim()
        {
            bool result = false;
            if (m_nowTutorial == TUTORIAL_NONE)
            {
                result = m_gui_frame.IsTextAnim();
            }
            else
            {
                result = m_tutorials[m_nowTutorial].IsTextAnim();
            }

            return result;
        }

        public void DoSkip()
        {
            // From here on, the commands that check m_skip_mode return early. isCharaAnimation and
            // is_anim then report false.
            m_skip_mode = true;

            if (m_nowTutorial == TUTORIAL_NONE)
            {
                m_gui_frame.Out();
            }
            else
            {
                // すでに表示しているものは消すためにメソッドコール
                m_tutorials[m_nowTutorial].LeaveSkipButton();
            }
        }

        public void EndAction()
        {
            // Hides every model and then whichever window is active.
            cd_alloff();
            if (m_nowTutorial == TUTORIAL_NONE)
            {
                m_gui_frame.Out();
            }
            else
            {
                m_tutorials[m_nowTutorial].LeaveBaseText();
                m_tutorials[m_nowTutorial].LeaveSkipButton();
                m_tutorials[m_nowTutorial].EndAction();
            }
        }

        public bool IsFinishable()
        {
            // The plain talk frame is always finishable. A tutorial decides for itself.
            if( m_nowTutorial == TUTORIAL_NONE )
            {
                return true;
            }

            if( m_tutorials[m_nowTutorial].IsFinishable() )
            {
                return true;
            }

            return false;
        }
    }
}
