/*
 * Scrolls its own content each frame instead of waiting for drags. Update calls AutoScroll, which,
 * when Mode/State and IsAutoScroll allow it, adds a fixed step to m_ScrollPos along one axis and
 * then either wraps to zero (normal) or runs a wait, scroll, wait, jump-back cycle
 * (start_end_stop). CalcContentMemberPosition stacks the children along the axis given by each
 * child's InScrollView, and sets the content size and IsXScroll that the scroll routines then
 * read. In manual mode StartScroll must be called to start motion, and reaching the end sets State
 * back to wait. Update then rebuilds the scrolled and unscrolled matrices, the scrollbars and the
 * optional RectTransform from the new position.
 */
using UnityEngine;

namespace LanbeTix.Gfx
{
    public class AutoScrollView : ScrollView
    {
        /// <summary>
        /// auto keeps scrolling whenever IsAutoScroll is set; manual moves only after StartScroll
        /// and returns to wait after one pass.
        /// </summary>
        public enum EMode
        {
            auto = 0,
            manual
        }

        /// <summary>
        /// full treats the view's own size as empty lead-in, so the content enters from the far
        /// edge and leaves completely before wrapping; content scrolls only across the children's
        /// extent and ends when the last child meets the far edge of the view.
        /// </summary>
        public enum EScrollArea
        {
            full = 0,
            content
        }

        /// <summary>
        /// normal wraps back to the start with no pause; start_end_stop waits WaitTime seconds
        /// before and after each pass.
        /// </summary>
        public enum EScrollType
        {
            normal = 0,
            start_end_stop
        }

        /// <summary>
        /// Steps of the start_end_stop cycle, taken in this order and then looping back to
        /// start_wait.
        /// </summary>
        private enum EStartEndWaitStep
        {
            start_wait = 0,
            scroll,
            end_wait,
            toStart,
        };

        /// <summary>
        /// Only read in manual mode; in auto mode IsAutoScrollMove ignores it.
        /// </summary>
        public enum EState
        {
            wait = 0,
            scroll
        }

        EMode m_mode = EMode.auto;

        public EMode Mode
        {
            set { m_mode = value; }
            get { return m_mode; }
        }

        EScrollType m_ScrollType = EScrollType.normal;

        public EScrollType ScrollType
        {
            set { m_ScrollType = value; }
            get { return m_ScrollType; }
        }

        EScrollArea m_ScrollArea = EScrollArea.full;

        public EScrollArea ScrollArea
        {
            set { m_ScrollArea = value; }
            get { return m_ScrollArea; }
        }

        EState m_state = EState.wait;

        public EState State
        {
            set { m_state = value; }
            get { return m_state; }
        }

        /// <summary>
        /// Seconds, compared against the sum of TimeWrapper.deltaTime in the two wait steps.
        /// </summary>
        float m_WaitTime = 2.5f;

        public float WaitTime
        {
            set { m_WaitTime = value; }
            get { return m_WaitTime; }
        }

        bool m_IsAutoScroll = true;

        public bool IsAutoScroll
        {
            set { m_IsAutoScroll = value; }
            get { return m_IsAutoScroll; }
        }

        /// <summary>
        /// Added to the scroll position once per AutoScroll call, not scaled by delta time, so the
        /// scroll rate follows the frame rate.
        /// </summary>
        float m_AutoScrollSpeedX = 1.0f;

        public float AutoScrollSpeedX
        {
            set { m_AutoScrollSpeedX = value; }
            get { return m_AutoScrollSpeedX; }
        }

        float m_AutoScrollSpeedY = 0.25f;

        public float AutoScrollSpeedY
        {
            set { m_AutoScrollSpeedY = value; }
            get { return m_AutoScrollSpeedY; }
        }

        /// <summary>
        /// Chooses the scroll axis; CalcContentMemberPosition overwrites it for each child whose
        /// InScrollView is 1 or 2, so the last such child decides the axis.
        /// </summary>
        bool m_IsXScroll = true;

        public bool IsXScroll
        {
            set { m_IsXScroll = value; }
            get { return m_IsXScroll; }
        }

        /// <summary>
        /// Needed in manual mode to begin a pass; the scroll routines set State back to wait when
        /// the pass ends.
        /// </summary>
        public void StartScroll()
        {
            m_state = EState.scroll;
        }

        /// <summary>
        /// Returns false only for manual mode while waiting; auto mode always allows motion.
        /// </summary>
        public bool IsAutoScrollMove()
        {
            bool bRet = true;
            if (m_mode == EMode.manual)
            {
                if (m_state == EState.wait)
                {
                    bRet = false;
                }
            }

            return bRet;
        }

        /// <summary>
        /// Seconds spent in the current wait step, reset to zero when that step ends; m_SEWaitStep
        /// starts at start_wait.
        /// </summary>
        float m_WaitCount;
        EStartEndWaitStep m_SEWaitStep;

        /// <summary>
        /// Lays children end to end along one axis and grows the content size. For example, with
        /// full area, Height 100, and two children with InScrollView 1, heights 40 and 30 and
        /// Diff_H 5: ContentHeight starts at 100, the first MoveY is 20+100=120 and ContentHeight
        /// becomes 145, the second MoveY is 15+145=160 and ContentHeight becomes 180. ContentWidth
        /// is widened to the widest child.
        /// </summary>
        protected override void CalcContentMemberPosition()
        {
            if (m_ScrollArea == EScrollArea.full)
            {
                ContentWidth = Width;
                ContentHeight = Height;
            }
            else
            {
                ContentWidth = 0;
                ContentHeight = 0;
            }
            for (int lpc = 0; lpc < m_List.Count; lpc++)
            {
                ViewBase obj = m_List[lpc];
                obj.IsOutScreenUpdate = true;
                // The offsets start at half the child's size, so each child is placed by its
                // centre before the stacking offset is added.
                obj.MoveX = 0.5f * obj.Width;
                obj.MoveY = 0.5f * obj.Height;

                // 位置の設定
                if (obj.InScrollView == 1)
                {
                    m_IsXScroll = false;
                    obj.MoveY += ContentHeight;
                    ContentHeight += obj.Height + obj.Diff_H;
                    if (ContentWidth < obj.Width)
                    {
                        ContentWidth = obj.Width;
                    }
                }
                // A child with any other InScrollView value keeps only the half-size offsets and
                // adds nothing to the content size.
                if (obj.InScrollView == 2)
                {
                    m_IsXScroll = true;
                    obj.MoveX += ContentWidth;
                    ContentWidth += obj.Width + obj.Diff_W;

                    if (ContentHeight < obj.Height)
                    {
                        ContentHeight = obj.Height;
                    }
                }

            }
        }

        /// <summary>
        /// In simple mode, returns this view on any hit inside the layout. Otherwise it records
        /// m_IsTouch on BEGAN, returns null on ENDED, and then walks the children from last to
        /// first. The first child hit is returned; after that, later ImageButtons are set to
        /// untouch and later AbsoluteLayouts get UntouchUpdate, so only one child keeps the touch.
        /// </summary>
        public override ViewBase TouchUpdate(TouchInfo info)
        {
            float px = info.renderPosition.x;
            float py = info.renderPosition.y;

            ViewBase retObj = null;

            // シンプルモードがTRUEの場合は単純当たり判定
            if (m_IsTouchSimple && enabled && IsTouchCheck)
            {
                if (LayoutHitCheck(px, py))
                {
                    retObj = this;
                }
                return retObj;
            }

            if (enabled && IsTouchCheck)
            {
                switch (info.state)
                {
                    case TouchState.BEGAN:
                        if (LayoutHitCheck(px, py))
                        {
                            m_IsTouch = true;
                        }
                        else
                        {
                            m_IsTouch = false;
                        }
                        break;

                    case TouchState.ENDED:
                        m_IsTouch = false;
                        return null;
                }

                // Reverse order, so a child later in m_List is tested before the ones added before
                // it.
                for (int lpc = m_List.Count - 1; lpc >= 0; lpc--)
                {
                    ViewBase obj = m_List[lpc];
                    if (obj is ImageView)
                    {
                        if (retObj != null)
                        {
                            if (obj is ImageButton)
                            {
                                ((ImageButton)obj).SetState(ImageButton.State.untouch);
                            }
                            continue;
                        }

                        bool bHit = ((ImageView)obj).IsHit(px, py);
                        if (bHit)
                        {
                            retObj = obj;
                        }
                    }
                    else if (obj is AbsoluteLayout)
                    {
                        if (retObj == null)
                        {
                            // A nested layout may return null, in which case the search goes on to
                            // earlier children.
                            retObj = ((AbsoluteLayout)obj).TouchUpdate(info);
                        }
                        else
                        {
                            ((AbsoluteLayout)obj).UntouchUpdate();
                        }
                    }
                }
            }

            return retObj;
        }

        public override void UntouchUpdate()
        {
            base.UntouchUpdate();
            m_IsTouch = false;
        }

        /// <summary>
        /// One frame of continuous scrolling. Example with content area, ContentWidth 300, Width
        /// 100 and speed 1: the position grows until 201, where 201+100 is over 300; manual mode
        /// clamps it to 200 and waits, while auto mode jumps back to 0. In full area the position
        /// runs just past ContentWidth and then resets to 0.
        /// </summary>
        public void NormalScroll()
        {
            if (m_IsXScroll)
            {
                m_ScrollPos.x += m_AutoScrollSpeedX;
                if (m_ScrollArea == EScrollArea.full)
                {
                    if (m_ScrollPos.x > ContentWidth)
                    {
                        m_ScrollPos.x = 0;
                        if (m_ScrollPos.x < 0){
                            m_ScrollPos.x = 0;
                        }
                        if (m_mode == EMode.manual)
                        {
                            m_state = EState.wait;
                        }
                    }
                }
                else
                {
                    // In content area the end is reached when the view's far edge passes the
                    // content's far edge.
                    if (m_ScrollPos.x + Width > ContentWidth)
                    {
                        if (m_ScrollPos.x < 0)
                        {
                            m_ScrollPos.x = 0;
                        }
                        if (m_mode == EMode.manual)
                        {
                            // Clamping to 0 covers content shorter than the view, where
                            // ContentWidth - Width is negative.
                            m_ScrollPos.x = ContentWidth - Width;
                            if (m_ScrollPos.x < 0)
                            {
                                m_ScrollPos.x = 0;
                            }
                            m_state = EState.wait;
                        }
                        else
                        {
                            m_ScrollPos.x = 0;
                        }
                    }
                }
            }
            else
            {
                m_ScrollPos.y += m_AutoScrollSpeedY;
                if (m_ScrollArea == EScrollArea.full)
                {
                    if (m_ScrollPos.y > ContentHeight)
                    {
                        m_ScrollPos.y = 0;
                        if (m_ScrollPos.y < 0)
                        {
                            m_ScrollPos.y = 0;
                        }
                        if (m_mode == EMode.manual)
                        {
                            m_state = EState.wait;
                        }
                    }
                }
                else
                {
                    if (m_ScrollPos.y + Height > ContentHeight)
                    {
                        if (m_ScrollPos.y < 0)
                        {
                            m_ScrollPos.y = 0;
                        }
                        if (m_mode == EMode.manual)
                        {
                            m_ScrollPos.y = ContentHeight - Height;
                            if (m_ScrollPos.y < 0)
                            {
                                m_ScrollPos.y = 0;
                            }
                            m_state = EState.wait;
                        }
                        else
                        {
                            m_ScrollPos.y = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Advances the start_end_stop cycle by one call. start_wait collects time until it exceeds
        /// WaitTime, scroll moves until the end is reached, end_wait waits again, and toStart snaps
        /// the position to 0, sets manual mode to wait, and returns to start_wait. In full area the
        /// position is not clamped, so it stays just past the content end during end_wait.
        /// </summary>
        public void StartEndStopScroll()
        {
            switch (m_SEWaitStep)
            {
                case EStartEndWaitStep.start_wait:
                    // With WaitTime 2.5 and deltas of about 1/60 s, this takes roughly 150 calls
                    // before the step changes.
                    m_WaitCount += TimeWrapper.deltaTime;
                    if(m_WaitCount > m_WaitTime)
                    {
                        m_SEWaitStep = EStartEndWaitStep.scroll;
                        m_WaitCount = 0.0f;
                    }
                    break;
                case EStartEndWaitStep.scroll:
                    if (m_IsXScroll)
                    {
                        m_ScrollPos.x += m_AutoScrollSpeedX;
                        if (m_ScrollArea == EScrollArea.full)
                        {
                            if (m_ScrollPos.x > ContentWidth)
                            {
                                m_SEWaitStep = EStartEndWaitStep.end_wait;
                            }
                        }
                        else
                        {
                            if (m_ScrollPos.x + Width > ContentWidth)
                            {
                                // Holds the view flush with the content end during end_wait.
                                m_ScrollPos.x = ContentWidth - Width;
                                if(m_ScrollPos.x < 0)
                                {
                                    m_ScrollPos.x = 0;
                                }
                                m_SEWaitStep = EStartEndWaitStep.end_wait;
                            }
                        }
                    }
                    else
                    {
                        m_ScrollPos.y += m_AutoScrollSpeedY;
                        if (m_ScrollArea == EScrollArea.full)
                        {
                            if (m_ScrollPos.y > ContentHeight)
                            {
                                m_SEWaitStep = EStartEndWaitStep.end_wait;
                            }
                        }
                        else
                        {
                            if (m_ScrollPos.y + Height > ContentHeight)
                            {
                                m_ScrollPos.y = ContentHeight - Height;
                                if (m_ScrollPos.y < 0)
                                {
                                    m_ScrollPos.y = 0;
                                }
                                m_SEWaitStep = EStartEndWaitStep.end_wait;
                            }
                        }
                    }
                    break;
                case EStartEndWaitStep.end_wait:
                    m_WaitCount += TimeWrapper.deltaTime;
                    if (m_WaitCount > m_WaitTime)
                    {
                        m_SEWaitStep = EStartEndWaitStep.toStart;
                        m_WaitCount = 0.0f;
                    }
                    break;
                case EStartEndWaitStep.toStart:
                    if (m_IsXScroll)
                    {
                        m_ScrollPos.x = 0.0f;
                        if (m_mode == EMode.manual)
                        {
                            m_state = EState.wait;
                        }
                    }
                    else
                    {
                        m_ScrollPos.y = 0.0f;
                        if (m_mode == EMode.manual)
                        {
                            m_state = EState.wait;
                        }
                    }
                    // Resetting the step means the next StartScroll in manual mode begins with a
                    // start wait again.
                    m_SEWaitStep = EStartEndWaitStep.start_wait;
                    break;
            }
        }


        /// <summary>
        /// Shows a scrollbar only when the content is also larger than the view on that axis.
        /// </summary>
        bool m_ScrollBarDraw;

        public bool IsScrollBarDraw
        {
            set { m_ScrollBarDraw = value; }
            get { return m_ScrollBarDraw;  }
        }

        /// <summary>
        /// Picks the scroll routine for the current ScrollType, but only when motion is allowed and
        /// IsAutoScroll is set.
        /// </summary>
        public void AutoScroll()
        {
            if (IsAutoScrollMove() && m_IsAutoScroll)
            {
                switch (m_ScrollType)
                {
                    case EScrollType.normal:
                        NormalScroll();
                        break;
                    case EScrollType.start_end_stop:
                        StartEndStopScroll();
                        break;
                }
            }
        }

        /// <summary>
        /// AutoScroll runs first so that this frame's matrices, GUI rect and scrollbars all use the
        /// updated position.
        /// </summary>
        public override void Update(Matrix23 parentMat, Color parentCol, bool isApplyParentColor)
        {
            if (enabled)
                {
                    AutoScroll();

                    // マトリックスの作成
                    m_Mtx.Identity();
                    // The children's matrix is shifted by -m_ScrollPos, while m_DispMtx below
                    // leaves it out so the view's own frame stays fixed.
                    m_Mtx.TransRotScale(m_transformData.Pos - m_ScrollPos, Rot, m_transformData.Scale);
                    m_CurrentMtx = m_Mtx * parentMat;

                    m_DispMtx.Identity();
                    m_DispMtx.TransRotScale(m_transformData.Pos, Rot, m_transformData.Scale);
                    m_DispMtx = m_DispMtx * parentMat;

                    // マスクビューの設定
                    for (int lpc = 0; lpc < m_List.Count; lpc++)
                    {
                        ViewBase obj = m_List[lpc];
                        // Applies this view as the mask for each child, so scrolled children are
                        // clipped to its frame.
                        SetViewMask(this as ViewBase, obj);
                    }

                    // Adding the scroll position back onto the scrolled translation gives the
                    // view's unscrolled position when the parent matrix has no scale or rotation.
                    m_GUIRect.x = m_CurrentMtx._02 + ScrollPosX;
                    m_GUIRect.y = m_CurrentMtx._12 + ScrollPosY;
                    m_GUIRect.width = Width;
                    m_GUIRect.height = Height;

                    // 色の設定
                    m_CurrentColor = m_Color = Col;
                    // Colour comes from Col alone; only alpha is combined with the parent.
                    m_CurrentColor.a *= parentCol.a;

                    // The bars sit along the right and bottom edges inside the view, in the same
                    // X/Y space as the view, and their values follow m_ScrollPos.
                    m_ScrollBarV.IsHorizon = false;
                    m_ScrollBarV.Height = Height;
                    m_ScrollBarV.X = Width - m_ScrollBarV.Width + X;
                    m_ScrollBarV.Y = Y;
                    m_ScrollBarV.ContentSize = Height;
                    m_ScrollBarV.ValueMin = 0.0f;
                    m_ScrollBarV.ValueMax = ContentHeight + Height;
                    m_ScrollBarV.Value = m_ScrollPos.y;

                    m_ScrollBarH.IsHorizon = true;
                    m_ScrollBarH.Width = Width;
                    m_ScrollBarH.X = X;
                    m_ScrollBarH.Y = Height - m_ScrollBarH.Height + Y;
                    m_ScrollBarH.ContentSize = Width;
                    m_ScrollBarH.ValueMin = 0.0f;
                    m_ScrollBarH.ValueMax = ContentWidth + Width;
                    m_ScrollBarH.Value = m_ScrollPos.x;

                    // 横スコロールビュー
                    if(ContentWidth <= Width)
                    {
                        m_ScrollBarH.enabled = false;
                    }
                    else
                    {
                        if(m_ScrollBarDraw)
                        {
                            m_ScrollBarH.enabled = true;
                        }
                        else
                        {
                            m_ScrollBarH.enabled = false;
                        }
                    }

                    // 縦スコロールビュー
                    if (ContentHeight <= Height)
                    {
                        m_ScrollBarV.enabled = false;
                    }
                    else
                    {
                        if (m_ScrollBarDraw)
                        {
                            m_ScrollBarV.enabled = true;
                        }
                        else
                        {
                            m_ScrollBarV.enabled = false;
                        }
                    }

                    m_ScrollBarV.Update(parentMat, parentCol);
                    m_ScrollBarH.Update(parentMat, parentCol);

                    // Mirrors the view's unscrolled screen rectangle onto the RectTransform,
                    // scaling size by the matrix diagonal and negating y for anchoredPosition.
                    if (rt != null)
                    {
                        Rect rect = PostRenderManager.MakeScreenRect(
                            m_DispMtx._02,
                            m_DispMtx._12,
                            Width * m_DispMtx._00,
                            Height * m_DispMtx._11);

                        rt.anchoredPosition = new Vector2(rect.x, -1.0f * rect.y);
                        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rect.width);
                        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rect.height);
                    }
                 }
        }

        public override void Draw()
        {
            if (enabled && m_IsInScreen)
            {
                // The scrollbars are drawn after the base content.
                base.Draw();

                m_ScrollBarV.Draw();
                m_ScrollBarH.Draw();
            }
        }

        /// <summary>
        /// Copies the display matrix, scroll position, content size, scrollbars and every
        /// auto-scroll setting. m_WaitCount and m_SEWaitStep are not copied, so a copy begins its
        /// start_end_stop cycle from the target's own step.
        /// </summary>
        public override void CopyTo(ViewBase view)
        {
            base.CopyTo(view);
            AutoScrollView target = (AutoScrollView)view;
            target.dispMtx.Copy(m_DispMtx);
            target.ScrollPosX = ScrollPosX;
            target.ScrollPosY = ScrollPosY;
            target.ContentSize = ContentSize;
            ScrollBarV.CopyTo(target.ScrollBarV);
            ScrollBarH.CopyTo(target.ScrollBarH);

            target.Mode = Mode;
            target.ScrollType = ScrollType;
            target.ScrollArea = ScrollArea;
            target.State = State;
            target.WaitTime = WaitTime;
            target.IsXScroll = IsXScroll;
            target.IsAutoScroll = IsAutoScroll;
            target.AutoScrollSpeedX = AutoScrollSpeedX;
            target.AutoScrollSpeedY = AutoScrollSpeedY;
            target.IsScrollBarDraw = IsScrollBarDraw;
        }
        public override ViewBase DeepClone()
        {
            // The new view gets all state through CopyTo.
            AutoScrollView clone = new AutoScrollView();
            CopyTo(clone);
            return clone;
        }

    }
}
