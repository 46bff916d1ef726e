using System;
using UnityEngine;

namespace LanbeTix.Gfx
{
	/// <summary>
	/// Shows a number with one image view per digit.
	///
	/// views[row, col]: row 0 holds the ones, row 1 the tens, and so on. Column 0 is the set of
	/// slots used when not centring (and for an even digit count when centring), column 1 the
	/// set for an odd digit count when centring (slots may be null). When centring, an n-digit
	/// number takes the middle n slots of its column. Digit d shows the part prefix + d; a
	/// negative number shows the sign part in the slot after its highest digit. Unused slots
	/// are hidden.
	/// </summary>
	public class NumView
	{
		private int m_Digits;
		private ImageView[,] m_Views;
		private TexUVList m_List;
		private string m_Prefix = string.Empty;
		private string m_SignName = string.Empty;
		private int m_Num;

		public bool IsCentering = false;

		public NumView(int digits, ImageView[,] views, TexUVList list)
		{
			m_Digits = digits;
			m_Views = views;
			m_List = list;
		}

		public int Num { get { return m_Num; } }

		public void SetTextureName(string prefix, string signName)
		{
			m_Prefix = (prefix == null) ? string.Empty : prefix;
			m_SignName = (signName == null) ? string.Empty : signName;
			SetNum(m_Num);
		}

		public void SetNum(int num)
		{
			m_Num = num;
			if (m_Views == null)
			{
				return;
			}
			int rows = m_Views.GetLength(0);
			int cols = m_Views.GetLength(1);
			for (int r = 0; r < rows; r++)
			{
				for (int c = 0; c < cols; c++)
				{
					if (m_Views[r, c] != null)
					{
						m_Views[r, c].Show = false;
					}
				}
			}
			bool negative = num < 0;
			string digits = Math.Abs((long)num).ToString();
			int n = digits.Length + ((negative && m_SignName.Length > 0) ? 1 : 0);
			int col = (IsCentering && cols > 1 && (n % 2) == 1) ? 1 : 0;
			int slots = 0;
			for (int r = 0; r < rows && r < m_Digits; r++)
			{
				if (m_Views[r, col] != null)
				{
					slots = r + 1;
				}
			}
			int start = IsCentering ? Math.Max(0, (slots - n) / 2) : 0;
			for (int k = 0; k < n; k++)
			{
				int r = start + k;
				if (r >= rows || r >= m_Digits)
				{
					break;
				}
				ImageView v = m_Views[r, col];
				if (v == null)
				{
					continue;
				}
				string part = (k < digits.Length) ? m_Prefix + digits[digits.Length - 1 - k] : m_SignName;
				TexUVData data = (m_List != null) ? m_List.GetUVData(part) : null;
				if (data != null)
				{
					v.SetTexture(m_List, data);
				}
				else
				{
					v.ImageName = part;
				}
				v.Show = true;
			}
		}
	}
}
