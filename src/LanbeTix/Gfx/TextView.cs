using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTix.Gfx
{
	/// <summary>
	/// A text in a rect. Carries the text, size, alignment, colour fades and an optional
	/// type-writer display (IsAnimText). The draw list gets the text shown now ("&lt;br&gt;" as a
	/// line break, other rich-text tags left out); the immediate-mode
	/// pass (GUIDraw) hands the text to TextDraw, which edit views override to take input.
	/// </summary>
	public class TextView : ViewBase
	{
		public enum FadeType
		{
			None = 0,
			fadeIn,
			fadeOut,
		}

		protected string m_Text = string.Empty;
		protected bool m_IsMask = false;
		protected GUIStyle m_Style = null;
		protected Rect m_CurrentTextRect = new Rect(0, 0, 0, 0);
		protected Rect m_CurrentGroupRect = new Rect(0, 0, 0, 0);
		protected FontInfo m_FontInfo;

		public int TextSize;
		public EAlignH TextAlignH = EAlignH.left;
		public EAlignV TextAlignV = EAlignV.top;
		/// <summary>Message id the layout names for this text (kept; the text itself is Text).</summary>
		public string TextId;
		public float Spacing;
		public bool WordWrap = false;

		public bool IsUseBestFit = false;
		public bool IsNameBestFit = false;
		public float BestFitMinRate = 0.5f;
		public bool IsUseHyphenation = false;
		/// <summary>Height follows the number of lines (plus VariableViewSizeMargine).</summary>
		public bool IsVariableViewSize = false;
		public float VariableViewSizeMargine = 0.0f;

		/// <summary>Type-writer display: the text appears TextAnimCharacterPerSec characters a second.</summary>
		public bool IsAnimText = false;
		public float TextAnimCharacterPerSec = 30.0f;
		private float m_AnimChars = 0.0f;

		private FadeType m_NowFade = FadeType.None;
		private FadeType m_PrevFade = FadeType.None;
		private bool m_IsFadeOutEnd = false;
		private float m_FadeTime = 0.0f;
		private float m_FadeElapsed = 0.0f;
		private float m_FadeAlpha = 1.0f;

		public TextView()
			: base()
		{
		}

		public string Text
		{
			get { return m_Text; }
			set
			{
				m_Text = (value == null) ? string.Empty : value;
				m_AnimChars = 0.0f;
				if (IsVariableViewSize)
				{
					Height = GetTextLineNum() * LineHeight + VariableViewSizeMargine;
				}
			}
		}

		public bool IsMask
		{
			get { return m_IsMask || m_MaskView != null; }
		}

		public FadeType NowFadeType { get { return m_NowFade; } }
		public FadeType PrevFadeType { get { return m_PrevFade; } }
		public bool IsFadeOutEnd { get { return m_IsFadeOutEnd; } }

		private float FontSize
		{
			get
			{
				if (TextSize > 0)
				{
					return TextSize;
				}
				if (m_FontInfo != null && m_FontInfo.size > 0)
				{
					return m_FontInfo.size;
				}
				return 20.0f;
			}
		}

		private float LineHeight
		{
			get { return FontSize + Spacing; }
		}

		public void InitFont(FontInfo info)
		{
			m_FontInfo = info;
		}

		/// <summary>Text shown now: all of it, or the part the type-writer reached.</summary>
		public string ShownText
		{
			get
			{
				if (!IsAnimText || !IsAnimTextAnim())
				{
					return m_Text;
				}
				return m_Text.Substring(0, (int)m_AnimChars);
			}
		}

		public bool IsAnimTextAnim()
		{
			return IsAnimText && m_AnimChars < m_Text.Length;
		}

		public void SkipAnim()
		{
			m_AnimChars = m_Text.Length;
		}

		/// <summary>
		/// Lines the text takes: its line breaks ("\n" or "&lt;br&gt;"), plus wrapping at the
		/// view width when WordWrap is set (a character below U+0100 counts half the text size,
		/// any other a full one).
		/// </summary>
		public int GetTextLineNum()
		{
			if (string.IsNullOrEmpty(m_Text))
			{
				return 0;
			}
			string[] lines = m_Text.Replace("<br>", "\n").Split('\n');
			int num = 0;
			for (int i = 0; i < lines.Length; i++)
			{
				num++;
				if (WordWrap && Width > 0)
				{
					float w = 0.0f;
					string line = StripTags(lines[i]);
					for (int c = 0; c < line.Length; c++)
					{
						float cw = (line[c] < 0x100) ? FontSize * 0.5f : FontSize;
						if (w + cw > Width && w > 0)
						{
							num++;
							w = 0.0f;
						}
						w += cw;
					}
				}
			}
			return num;
		}

		/// <summary>Text without rich-text tags such as &lt;color=red&gt;.</summary>
		public static string StripTags(string s)
		{
			if (s == null || s.IndexOf('<') < 0)
			{
				return s;
			}
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			int i = 0;
			while (i < s.Length)
			{
				if (s[i] == '<')
				{
					int e = s.IndexOf('>', i);
					if (e > i)
					{
						i = e + 1;
						continue;
					}
				}
				sb.Append(s[i]);
				i++;
			}
			return sb.ToString();
		}

		// ---- colour fades ----

		/// <summary>The text comes in from transparent to col over t seconds.</summary>
		public void FadeIn(float t, Color col)
		{
			currentCol = new Color(col.r, col.g, col.b, col.a);
			m_NowFade = FadeType.fadeIn;
			m_IsFadeOutEnd = false;
			m_FadeTime = t;
			m_FadeElapsed = 0.0f;
			m_FadeAlpha = (t > 0) ? 0.0f : 1.0f;
			if (t <= 0)
			{
				EndFade();
			}
		}

		/// <summary>The text goes out from col to transparent over t seconds.</summary>
		public void FadeOut(float t, Color col)
		{
			currentCol = new Color(col.r, col.g, col.b, col.a);
			m_NowFade = FadeType.fadeOut;
			m_IsFadeOutEnd = false;
			m_FadeTime = t;
			m_FadeElapsed = 0.0f;
			m_FadeAlpha = 1.0f;
			if (t <= 0)
			{
				EndFade();
			}
		}

		/// <summary>Stops a fade where it is and shows the text fully.</summary>
		public void FadeStop()
		{
			m_NowFade = FadeType.None;
			m_PrevFade = FadeType.None;
			m_IsFadeOutEnd = false;
			m_FadeAlpha = 1.0f;
		}

		/// <summary>Forgets every fade and shows the text in col.</summary>
		public void FadeReset(Color col)
		{
			FadeStop();
			currentCol = new Color(col.r, col.g, col.b, col.a);
		}

		private void EndFade()
		{
			if (m_NowFade == FadeType.fadeOut)
			{
				m_FadeAlpha = 0.0f;
				m_IsFadeOutEnd = true;
			}
			else
			{
				m_FadeAlpha = 1.0f;
			}
			m_PrevFade = m_NowFade;
			m_NowFade = FadeType.None;
		}

		public override void UpdateAnimation(float dt)
		{
			base.UpdateAnimation(dt);
			if (m_NowFade != FadeType.None)
			{
				m_FadeElapsed += dt;
				float r = (m_FadeTime > 0) ? Math.Min(1.0f, m_FadeElapsed / m_FadeTime) : 1.0f;
				m_FadeAlpha = (m_NowFade == FadeType.fadeIn) ? r : 1.0f - r;
				if (r >= 1.0f)
				{
					EndFade();
				}
			}
			if (IsAnimText && m_AnimChars < m_Text.Length)
			{
				m_AnimChars = Math.Min(m_Text.Length, m_AnimChars + TextAnimCharacterPerSec * dt);
			}
		}

		public override void Update(Matrix23 parentMat, Color parentCol, bool isApplyParentColor)
		{
			base.Update(parentMat, parentCol, isApplyParentColor);
			m_CurrentColor.a *= m_FadeAlpha;
		}

		public override void Draw()
		{
			if (!IsDrawn())
			{
				return;
			}
			string text = StripTags(ShownText.Replace("<br>", "\n"));
			if (string.IsNullOrEmpty(text))
			{
				return;
			}
			PostRenderManager.AddView(this, DrawLayer, GetVisibleRect(), text, null, null, m_CurrentColor);
		}

		// ---- immediate-mode pass ----

		public override void GUIDraw()
		{
			if (!IsVisible || !m_IsInScreen)
			{
				return;
			}
			m_IsMask = m_MaskView != null;
			float scale = PostRenderManager.renderingScale;
			float inv = (scale != 0.0f) ? 1.0f / scale : 1.0f;
			TextDraw(scale, inv, m_CurrentMtx._00);
		}

		/// <summary>
		/// Hands the text to the immediate-mode GUI; a plain text has nothing to take from it.
		/// </summary>
		protected virtual void TextDraw(float fontScale, float fontScaleInv, float parent_scale)
		{
			if (m_IsMask)
			{
				if (IsInGroupRect())
				{
					MakeGroupRect(fontScaleInv);
					MakeGroupTextRect(fontScaleInv);
				}
			}
			else
			{
				MakeNormalTextRect(fontScaleInv);
			}
		}

		/// <summary>Part of the text's rect is inside its mask.</summary>
		protected bool IsInGroupRect()
		{
			Rect r = GetVisibleRect();
			return r.width > 0 && r.height > 0;
		}

		/// <summary>Screen-pixel rect of the mask frame (the GUI group).</summary>
		protected void MakeGroupRect(float fontScaleInv)
		{
			Rect f = (m_MaskView != null) ? FrameRectOf(m_MaskView) : GetScreenRect();
			m_CurrentGroupRect = new Rect(f.x * fontScaleInv, f.y * fontScaleInv, f.width * fontScaleInv, f.height * fontScaleInv);
		}

		/// <summary>Screen-pixel rect of the text inside the group.</summary>
		protected void MakeGroupTextRect(float fontScaleInv)
		{
			Rect r = GetScreenRect();
			m_CurrentTextRect = new Rect(r.x * fontScaleInv - m_CurrentGroupRect.x, r.y * fontScaleInv - m_CurrentGroupRect.y, r.width * fontScaleInv, r.height * fontScaleInv);
		}

		/// <summary>Screen-pixel rect of the text.</summary>
		protected void MakeNormalTextRect(float fontScaleInv)
		{
			Rect r = GetScreenRect();
			m_CurrentTextRect = new Rect(r.x * fontScaleInv, r.y * fontScaleInv, r.width * fontScaleInv, r.height * fontScaleInv);
		}

		public override void CopyTo(ViewBase view)
		{
			base.CopyTo(view);
			TextView v = (TextView)view;
			v.m_Text = m_Text;
			v.m_FontInfo = m_FontInfo;
			v.m_Style = m_Style;
			v.TextSize = TextSize;
			v.TextAlignH = TextAlignH;
			v.TextAlignV = TextAlignV;
			v.TextId = TextId;
			v.Spacing = Spacing;
			v.WordWrap = WordWrap;
			v.IsUseBestFit = IsUseBestFit;
			v.IsNameBestFit = IsNameBestFit;
			v.BestFitMinRate = BestFitMinRate;
			v.IsUseHyphenation = IsUseHyphenation;
			v.IsVariableViewSize = IsVariableViewSize;
			v.VariableViewSizeMargine = VariableViewSizeMargine;
			v.IsAnimText = IsAnimText;
			v.TextAnimCharacterPerSec = TextAnimCharacterPerSec;
		}

		public override ViewBase DeepClone()
		{
			TextView clone = new TextView();
			CopyTo(clone);
			return clone;
		}
	}
}
