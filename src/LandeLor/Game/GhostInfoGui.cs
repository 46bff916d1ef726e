/*
 * Replays recorded ghost answers during quiz turns as cards that slide into at most six visible
 * slots, plus one spare slot used while the list scrolls. Callers run Load and wait for IsReady,
 * then for each wave and turn call WaveStart, TurnStart, QuizStart, Update every frame with the
 * elapsed quiz time, QuizEnd, WaitWipe until it returns true, and TurnEnd. During the quiz each
 * ghost's card appears once its recorded answer time is reached. After QuizEnd the ghosts not yet
 * shown appear quickly one after another, and then all cards are cleared. The private GhostInfo
 * tracks each ghost's current answer position against the position at which it clears the wave.
 */
using UnityEngine;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;
using ExcelDataStructure;

namespace LandeLor.Game
{
    public class GhostInfoGUI
    {
        private GhostInfoGUI()
        {
            m_numGUI = 0;
            m_qgui_ghost = null;
        }
        /// <summary>
        /// m_numViewMax caps visible cards at NUM_GHOST_MAX, e.g. 9 ghosts give 6 and 4 ghosts give
        /// 4; m_numGUI adds one slot so a new card can slide in while the oldest slides out. Each
        /// m_ghostIndex entry holds the ghost shown in that slot, or -1 when the slot is empty.
        /// </summary>
        public GhostInfoGUI(QuestData.GhostData[] ghostData)
        {
            m_currentWave = 0;
            m_ghostData = ghostData;
            m_numViewMax = (m_ghostData.Length <= NUM_GHOST_MAX ? m_ghostData.Length : NUM_GHOST_MAX);
            m_numView = 0;
            m_ringCount = 0;
            m_numGUI = m_numViewMax + 1;
            m_timeCounter = 0;

            m_ghostInfo = new GhostInfo[m_ghostData.Length];
            for (int i = 0; i < m_ghostData.Length; i++) 
            {
                m_ghostInfo[i] = new GhostInfo(m_ghostData[i]);
            }

            m_ghostIndex = new int[m_numGUI];
            for (int i = 0; i < m_numGUI; i++)
            {
                m_ghostIndex[i] = -1;
            }

            m_qgui_ghost = new stTournamentGhost[m_numGUI];

            // Requests each ghost's icon list from the icon texture manager up front; the return
            // value is not kept here.
            for(int i=0; i<ghostData.Length;i++)
            {
                //アイコンファイル先
                Singleton<BelratorGlobal>.Instance.GetIconTextureManager().GetIconTexList((int)ghostData[i].CharaID);
            }
        }

        public int MyPrevRank
        {
            get { return m_myPrevRank; }
            set { m_myPrevRank = value; }
        }

        /// <summary>
        /// Creates and loads one card and one win display per slot; Update and the other display
        /// methods call them without null checks, so this must come first.
        /// </summary>
        public void Load()
        {
            for(int i=0; i<m_qgui_ghost.Length; i++)
            {
                m_qgui_ghost[i].ghost = new clQGuiTournamentGhost();
                m_qgui_ghost[i].ghost.Load();
                m_qgui_ghost[i].win = new clQGuiTournamentGhostWin();
                m_qgui_ghost[i].win.Load();
                m_qgui_ghost[i].isWin = false;
            }
        }

        public void Delete()
        {
            for(int i=0; i<m_qgui_ghost.Length; i++)
            {
                if (m_qgui_ghost[i].ghost != null)
                {
                    m_qgui_ghost[i].ghost.Delete();
                    m_qgui_ghost[i].ghost = null;
                }
                if (m_qgui_ghost[i].win != null)
                {
                    m_qgui_ghost[i].win.Delete();
                    m_qgui_ghost[i].win = null;
                }
            }
        }

        /// <summary>
        /// True only when every slot's card and win display exist and report ready, so it stays
        /// false before Load.
        /// </summary>
        public bool IsReady()
        {
            for(int i=0; i<m_qgui_ghost.Length; i++)
            {
                if (m_qgui_ghost[i].ghost == null || !m_qgui_ghost[i].ghost.IsReady())
                {
                    return false;
                }
                if (m_qgui_ghost[i].win == null || !m_qgui_ghost[i].win.IsReady())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Each GhostInfo resets its answer and clear positions for the new wave.
        /// </summary>
        public void WaveStart(int wave)
        {
            m_currentWave = wave;
            for (int i = 0; i < m_ghostInfo.Length; i++)
            {
                m_ghostInfo[i].WaveStart(wave);
            }
        }
        /// <summary>
        /// Only stops Update; cards still on screen remain until TurnStart, Wipe or Out removes
        /// them.
        /// </summary>
        public void WaveEnd(int wave)
        {
            m_bUpdateSwitch = false;
        }

        /// <summary>
        /// Slides out any card left over with Out(0) and clears each ghost's answered flag, so
        /// every turn starts with an empty list, zeroed counters and Update off until QuizStart.
        /// </summary>
        public void TurnStart()
        {
            for (int i = 0; i < m_ghostInfo.Length; i++)
            {
                m_ghostInfo[i].TurnStart();
            }
            for (int i=0; i < m_numGUI; i++)
            {
                if (m_ghostIndex[i] >= 0)
                {
                    m_qgui_ghost[i].ghost.Out(0);
                    m_qgui_ghost[i].win.Out();
                    m_ghostIndex[i] = -1;
                }
            }
            m_bUpdateSwitch = false;
            m_bSweep = false;
            m_bWipe = false;
            m_ringCount = 0;
            m_numView = 0;
        }
        /// <summary>
        /// Moves every ghost to its next recorded answer; IsCleared and IsClearNow read this index,
        /// so it must come after the turn's cards are shown.
        /// </summary>
        public void TurnEnd()
        {
            for (int i = 0; i < m_ghostInfo.Length; i++)
            {
                m_ghostInfo[i].TurnEnd();
            }
        }

        public void QuizStart()
        {
            m_bUpdateSwitch = true;
        }
        /// <summary>
        /// Switches Update from timed display to sweep mode, which shows the ghosts not yet shown
        /// and then wipes the list.
        /// </summary>
        public void QuizEnd()
        {
            Sweep();
        }
        
        /// <summary>
        /// Counts ghosts that still need a card this turn: neither cleared nor answered.
        /// </summary>
        private int RemainGhost()
        {
            int ret = 0;
            for (int i = 0; i < m_ghostInfo.Length; i++)
            {
                if ((!m_ghostInfo[i].IsCleared && !m_ghostInfo[i].IsAnswered))
                {
                    ret++;
                }
            }
            return ret;
        }
        private void Sweep()
        {
            m_bSweep = true;
            m_bWipe = false;
            m_timeCounter = 0;
        }
        //クリア演出待ち
        public bool WaitWipe()
        {
            // True only after Wipe has run and no card is still animating; at that point Update is
            // switched off, so callers can poll this every frame after QuizEnd.
            bool bRet = m_bWipe;
            if(!bRet)
            {
                return false;
            }
            for (int i = 0; i < m_qgui_ghost.Length; i++)
            {
                if (m_qgui_ghost[i].ghost.IsAnim())
                {
                    bRet = false;
                    break;
                }
            }
            if (bRet)
            {
                m_bUpdateSwitch = false;
            }
            return bRet;
        }
        /// <summary>
        /// Slides out every occupied slot once; m_bWipe stops later calls from repeating this and
        /// tells WaitWipe that it happened.
        /// </summary>
        private void Wipe()
        {
            if (!m_bWipe)
            {
                for (int i = 0; i < m_qgui_ghost.Length; i++)
                {
                    if(m_ghostIndex[i] >= 0)
                    {
                        m_qgui_ghost[i].ghost.Out(0);
                        m_qgui_ghost[i].win.Out();
                        m_ghostIndex[i] = -1;
                    }
                }
                m_bWipe = true;
            }
        }

        /// <summary>
        /// Does nothing until QuizStart. Win displays are checked first, and no new card is added
        /// while the list is full and a card is animating. Before QuizEnd, each ghost is shown when
        /// quizTime reaches its answer time. In sweep mode one remaining ghost is shown every
        /// TIME_SWEEP_INTERVAL seconds, so three take about 0.15 s, and TIME_SWEEP_WIPE seconds
        /// after the last one the cards are wiped.
        /// </summary>
        public void Update(float quizTime)
        {
            if(!m_bUpdateSwitch)
            {
                return;
            }
            UpdateDispWinChk();
            if(!IsSlideInReady())
            {
                return;
            }
            if(!m_bSweep)
            {
                for(int i=0;i<m_ghostData.Length;i++)
                {
                    UpdateGhostInfo(i, quizTime);
                }
            }
            else
            {
                m_timeCounter += Time.deltaTime;
                if (RemainGhost() > 0)
                {
                    if (m_timeCounter >= TIME_SWEEP_INTERVAL)
                    {
                        for (int i = 0; i < m_ghostData.Length; i++)
                        {
                            if ((!m_ghostInfo[i].IsCleared && !m_ghostInfo[i].IsAnswered))
                            {
                                // A negative recorded time marks a wrong answer; in the sweep the
                                // time itself is not waited for.
                                bool bCorrect = (m_ghostInfo[i].GetAnswerTime() >= 0 ? true : false);
                                SlideIn(i, bCorrect, m_ghostInfo[i].IsClearNow);
                                m_ghostInfo[i].IsAnswered = true;
                                m_timeCounter = 0;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    if (m_timeCounter >= TIME_SWEEP_WIPE)
                    {
                        Wipe();
                    }
                }
            }
        }

        /// <summary>
        /// A card flagged as a win switches to its win display only after its slide-in animation
        /// ends: Out(1) and DispWin run once, then the flag is cleared.
        /// </summary>
        private void UpdateDispWinChk()
        {
            for (int i = 0; i < m_qgui_ghost.Length; i++)
            {
                if(!m_qgui_ghost[i].isWin)
                {
                    continue;
                }
                if (!m_qgui_ghost[i].ghost.IsAnim())
                {
                    m_qgui_ghost[i].ghost.Out(1);
                    m_qgui_ghost[i].win.DispWin();
                    m_qgui_ghost[i].isWin = false;
                }
            }
        }

        /// <summary>
        /// A wrong answer is stored as its negated time, e.g. -12.5 means wrong at 12.5 seconds.
        /// The card slides in once currentTime reaches that time, and setting IsAnswered keeps it
        /// from showing twice in the same turn.
        /// </summary>
        private void UpdateGhostInfo(int ghostNo, float currentTime)
        {
            if(m_ghostInfo[ghostNo].IsCleared)
            {
                return;
            }
            if(m_ghostInfo[ghostNo].IsAnswered)
            {
                return;
            }
            if(!IsSlideInReady())
            {
                return;
            }

            bool bCorrect = true;
            float answerTime = m_ghostInfo[ghostNo].GetAnswerTime();
            if (answerTime < 0)
            {
                bCorrect = false;
                answerTime = -answerTime;
            }
            if (currentTime >= answerTime)
            {
                SlideIn(ghostNo, bCorrect, m_ghostInfo[ghostNo].IsClearNow);
                m_ghostInfo[ghostNo].IsAnswered = true;
            }

            return;
        }

        /// <summary>
        /// While free slots remain a card can always be added; once the list is full, the ring
        /// shift waits until no card is animating.
        /// </summary>
        private bool IsSlideInReady()
        {
            if (m_numView < m_numViewMax)
            {
                return true;
            }
            for (int i = 0; i < m_qgui_ghost.Length; i++)
            {
                if (m_qgui_ghost[i].ghost.IsAnim())
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Until the list is full, slots are filled in order and shown at position m_numView. After
        /// that the slots form a ring: slot m_ringCount holds the oldest card and slides out, the
        /// others shift, and slot (m_ringCount + m_numGUI - 1) % m_numGUI takes the new card at the
        /// last position. E.g. with 6 shown and 7 slots, ring 0 sends out slot 0 and fills slot 6,
        /// then ring 1 sends out slot 1 and fills slot 0.
        /// </summary>
        private void SlideIn(int ghostNo, bool isCorrect, bool clearNow)
        {
            int slideInIndex = -1;
            int slideInShowIndex = -1;
            int slideOutIndex = -1;
            if (m_numView < m_numViewMax)
            {
                slideInIndex = m_numView;
                slideInShowIndex = m_numView;
                m_ringCount = 0;
                m_numView++;
            }
            else
            {
                for (int i = 1; i < m_numView; i++)
                {
                    int index = (m_ringCount + i) % m_numGUI;
                    m_qgui_ghost[index].ghost.PlayShift();
                    m_qgui_ghost[index].win.PlayShift();
                }
                slideOutIndex = (m_ringCount);
                slideInIndex = ((m_ringCount + m_numGUI - 1) % m_numGUI);
                m_ringCount = ((m_ringCount + 1) % m_numGUI);
                slideInShowIndex = (m_numView - 1);
            }
            
            if (slideInIndex >= 0)
            {
                GhostInfo ghost = m_ghostInfo[ghostNo];
                clQGuiTournamentGhost ghostTexture = m_qgui_ghost[slideInIndex].ghost;
                clQGuiTournamentGhostWin ghostWin = m_qgui_ghost[slideInIndex].win;
                // The card texture uses the character id modulo 10000, e.g. 1203456 gives 3456,
                // while the constructor's icon request uses the full id.
                ghostTexture.SetCharaTextureById((int)(ghost.CharaID % 10000L));
                ghostTexture.SetAnswer(true, isCorrect);
                ghostTexture.In(slideInShowIndex);
                ghostWin.In(slideInShowIndex);
                // Only sets the flag; UpdateDispWinChk shows the win display once the slide-in has
                // finished.
                if (clearNow)
                {
                    m_qgui_ghost[slideInIndex].isWin = clearNow;
                }

                m_ghostIndex[slideInIndex] = ghostNo;
            }

            if(slideOutIndex >= 0)
            {
                int ghostNoOut = m_ghostIndex[slideOutIndex];
                if (ghostNoOut >= 0)
                {
                    GhostInfo ghost = m_ghostInfo[ghostNoOut];
                    // Passes 1 to Out when the outgoing ghost has cleared and 0 otherwise, the
                    // same value UpdateDispWinChk uses for a win.
                    m_qgui_ghost[slideOutIndex].ghost.Out(ghost.IsCleared ? 1 : 0);
                    m_qgui_ghost[slideOutIndex].win.Out();
                    m_ghostIndex[slideOutIndex] = -1;
                }
            }
        }

        /// <summary>
        /// Removes all cards at once without the sweep, calling Out(0) for each occupied slot.
        /// </summary>
        public void Out()
        {
            for (int i = 0; i < m_qgui_ghost.Length; i++)
            {
                if(m_ghostIndex[i] >= 0)
                {
                    m_qgui_ghost[i].ghost.Out(0);
                    m_qgui_ghost[i].win.Out();
                    m_ghostIndex[i] = -1;
                }
            }
        }

        /// <summary>
        /// m_answerIndex is the position of the recorded answer for the current turn. m_clearIndex
        /// is the GetClearWave value for the current wave, and reaching it counts as cleared.
        /// </summary>
        private class GhostInfo
        {
            private GhostInfo()
            {
            }
            public GhostInfo(QuestData.GhostData ghostData)
            {
                m_ghostData = ghostData;
                m_clearIndex = -1;
                m_answerIndex = -1;
                m_bAnswered = false;
            }
            /// <summary>
            /// A wave beyond the ghost's recorded waves sets the indexes to 9999 and -1, so
            /// IsCleared stays true and the ghost is never shown. Otherwise the answer position
            /// starts at the previous wave's GetClearWave value, or at 0 for wave 0.
            /// </summary>
            public void WaveStart(int wave)
            {
                if (wave > m_ghostData.GetNumWave())
                {
                    m_answerIndex = 9999;
                    m_clearIndex = -1;
                }
                else
                {
                    if(wave == 0)
                    {
                        m_answerIndex = 0;
                    }
                    else
                    {
                        m_answerIndex = m_ghostData.GetClearWave(wave - 1);
                    }
                    m_clearIndex = m_ghostData.GetClearWave(wave);
                }
            }
            /// <summary>
            /// Returns the recorded time for the current answer while that answer comes before
            /// m_clearIndex, else 0; callers read the sign as correctness.
            /// </summary>
            public float GetAnswerTime()
            {
                float ret = 0;
                if (m_answerIndex < m_clearIndex)
                {
                    ret = m_ghostData.GetAnswerTime(m_answerIndex);
                }
                return ret;
            }


            public void TurnStart()
            {
                m_bAnswered = false;
            }
            public void TurnEnd()
            {
                m_answerIndex++;
            }

            public long CharaID
            {
                get { return m_ghostData.CharaID; }
            }
            
            public bool IsAnswered
            {
                get { return m_bAnswered; }
                set { m_bAnswered = true; }
            }
            /// <summary>
            /// Cleared once the answer position reaches m_clearIndex. A ghost already shown this
            /// turn counts one answer ahead, because TurnEnd has not yet advanced the index; e.g.
            /// clear 3 and index 2 give false before the card is shown and true after.
            /// </summary>
            public bool IsCleared
            {
                get
                {
                    bool ret;
                    ret = m_answerIndex >= m_clearIndex;

                    if ((!ret) && m_bAnswered)
                    {
                        // 回答済みのユーザーのクリア判定
                        ret = (m_answerIndex + 1) >= m_clearIndex;
                    }

                    return ret;
                }
            }

            /// <summary>
            /// True when this turn's answer is the one that reaches m_clearIndex, e.g. index 2 with
            /// clear 3; SlideIn uses it to flag a win display.
            /// </summary>
            public bool IsClearNow
            {
                get
                {
                    return (m_answerIndex + 1) >= m_clearIndex;
                }
            }


            QuestData.GhostData m_ghostData;
            int m_answerIndex;
            int m_clearIndex = -1;
            bool m_bAnswered;
        }

        int m_currentWave;
        GhostInfo[] m_ghostInfo;
        QuestData.GhostData[] m_ghostData;
        int m_numViewMax;
        /// <summary>
        /// m_numView counts the cards shown, up to m_numViewMax; once the list is full, m_ringCount
        /// is the slot holding the oldest card.
        /// </summary>
        int m_numView;
        int m_ringCount;
        int m_numGUI;

        //描画用構造体
        private struct stTournamentGhost
        {
            public clQGuiTournamentGhost ghost;
            public clQGuiTournamentGhostWin win;
            public bool isWin;
        }

        stTournamentGhost[] m_qgui_ghost = null;
        int[] m_ghostIndex;

        int m_myPrevRank;
        private float m_timeCounter;

        /// <summary>
        /// Seconds between sweep cards, and the pause after the last one before Wipe.
        /// </summary>
        private const float TIME_SWEEP_INTERVAL = 0.05f;
        private const float TIME_SWEEP_WIPE = 0.5f;

        private const int NUM_GHOST_MAX = 6;

        bool m_bSweep;
        bool m_bWipe;
        bool m_bUpdateSwitch;
    } }
