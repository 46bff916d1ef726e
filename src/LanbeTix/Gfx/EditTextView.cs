/*
 * Draws the text either as an editable GUI.TextArea or as a read-only GUI.Label in TextView's text
 * rectangle, clipped to a group rectangle when masking is on. Typed edits are stored in m_Text
 * only while Receivable is true; otherwise the TextArea's result is dropped and the old text is
 * shown again on the next draw.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace LanbeTix.Gfx
{
	/// <summary>
	/// 編集中のテキスト表示クラス
	/// </summary>
	public class EditTextView : TextView
	{
        /// <summary>
        /// Maximum character count passed to GUI.TextArea.
        /// </summary>
        int m_TextLength = 1024;

        public int TextLength
        {
            set { m_TextLength = value; }
            get { return m_TextLength; }
        }

        int m_LineMax = 10;

        public int LineMax
        {
            set { m_LineMax = value; }
            get { return m_LineMax; }
        }

        bool m_Editable = true;

        public bool Editable
        {
            set { m_Editable = value; }
            get { return m_Editable; }
        }

        bool mReceivable = true;

        public bool Receivable
        {
            set { mReceivable = value; }
            get { return mReceivable; }
        }

		/// <summary>
		/// With masking, nothing is drawn unless the view lies inside its group rect; the text rect
		/// is then built relative to that group.
		/// </summary>
		protected override void TextDraw(float fontScale, float fontScaleInv, float parent_scale)
        {
            if (m_IsMask)
			{
				if (IsInGroupRect())
				{
					MakeGroupRect(fontScaleInv);
					MakeGroupTextRect(fontScaleInv);
                    // Must stay paired with the GUI.EndGroup below, or later GUI calls would be
                    // clipped to this group.
                    GUI.BeginGroup(m_CurrentGroupRect);
                    if (Editable)
                    {
                        // TextArea returns the edited text from this frame's input; it is kept
                        // only when Receivable is set.
                        string text = GUI.TextArea(m_CurrentTextRect, m_Text, m_TextLength, m_Style);
                        if (mReceivable)
                        {
                            m_Text = text;
                        }
                    }
                    else
                    {
                        GUI.Label(m_CurrentTextRect, m_Text, m_Style);
                    }
					GUI.EndGroup();
				}
			}
			else
			{
				MakeNormalTextRect(fontScaleInv);
                if(Editable)
                {
                    string text = GUI.TextArea(m_CurrentTextRect, m_Text, m_TextLength, m_Style);
                    if (mReceivable)
                    {
                        m_Text = text;
                    }
                }
                else
                {
                    GUI.Label(m_CurrentTextRect, m_Text, m_Style);
                }
			}
		}

        /// <summary>
        /// Copies the edit settings on top of TextView's state.
        /// </summary>
        public override void CopyTo(ViewBase view)
        {
            base.CopyTo(view);
            EditTextView target = (EditTextView)view;
            target.TextLength = TextLength;
            target.LineMax = LineMax;
            target.Editable = Editable;
            target.Receivable = Receivable;
        }
        public override ViewBase DeepClone()
        {
            EditTextView clone = new EditTextView();
            CopyTo(clone);
            return clone;
        }

    }

}
