/*
 * Fills placeholder tokens of the form {%name} in message text and converts text to and from a
 * tag-escaped form. string.Replace swaps every occurrence of a token, and text with no matching
 * token comes back unchanged. Numbered variants build their keys from the argument position. The
 * two Normalize methods trim whitespace, cut to a length and mask characters outside an allowed
 * set with an asterisk.
 */
using LanbeTix;
using System;
using System.Text.RegularExpressions;

namespace LandeLor.Game
{
	public class TextReplace : Singleton<TextReplace>, IDisposable
	{
		// Methods
		public TextReplace ()
		{
		}
		
		public string UserName (string text)
		{
			return text.Replace ("{%player_name}", Singleton<BelratorGlobal>.Instance.PlayerInfo.UserName);
		}
		
		public string OtherUsername (string text, string username)
		{
			return text.Replace ("{%player_name}", username);
		}
		
		public string Str (string text, string str)
		{
			text = text.Replace ("{%str}", str);
			return text;
		}
		
		/// <summary>
		/// The key for position i gets _(i + 1) before the brace, so the first argument fills
		/// {%str_1} and the second {%str_2}, and a plain {%str} is left alone. A call with exactly
		/// one string binds to the other overload, which fills {%str}.
		/// </summary>
		public string Str (string txt, params string[] strs)
		{
			int i = 0;
			while (i < strs.Length) {
				string key = "{%str}";
				key = key.Replace ("}", "_" + (i + 1) + "}");
				txt = txt.Replace (key, strs [i]);
				i++;
			}
			return txt;
		}
		
		public string Num (string text, int num)
		{
			text = text.Replace ("{%num}", num.ToString ());
			return text;
		}
		
		public string Num (string text, string numstr)
		{
			text = text.Replace ("{%num}", numstr);
			return text;
		}
		
		public string Num (string text, params int[] nums)
		{
			int i = 0;
			while (i < nums.Length) {
				string key = "{%num}";
				key = key.Replace ("}", "_" + (i + 1) + "}");
				text = text.Replace (key, nums [i].ToString ());
				i++;
			}
			return text;
		}
		
		public string Num (string text, params string[] strnums)
		{
			int i = 0;
			while (i < strnums.Length) {
				string key = "{%num}";
				key = key.Replace ("}", "_" + (i + 1) + "}");
				text = text.Replace (key, strnums [i].ToString ());
				i++;
			}
			return text;
		}
		
		/// <summary>
		/// Unlike Str and Num, numbering here starts at zero and the first key has no suffix: the
		/// first name fills {%monster_name}, the second {%monster_name_1}.
		/// </summary>
		public string MonsterName (string text, params string[] monsters)
		{
			int i = 0;
			while (i < monsters.Length) {
				string key = "{%monster_name}";
				if (i != 0) {
					key = key.Replace ("}", "_" + i.ToString () + "}");
				}
				text = text.Replace (key, monsters [i].ToString ());
				i++;
			}
			return text;
		}
		
		public string RaceName (string text, params int[] nos)
		{
			int i = 0;
			while (i < nos.Length) {
				string key = "{%race_name}";
				if (i != 0) {
					key = key.Replace ("}", "_" + i.ToString () + "}");
				}
				// The number is zero-padded to four digits, so 7 looks up key race_0007 in the
				// Race_name message group.
				string race_name = Singleton<MessageManager>.Instance.GetMessage ("Race_name", "race_" + nos [i].ToString ("D04"));
				text = text.Replace (key, race_name);
				i++;
			}
			return text;
		}
		
		public string CurrentHardDay (string text)
		{
			long current_time = Utility.GetCurrentUnixTime ();
			string day = Utility.GetDayStringFromUNIXTime (current_time);
			text = text.Replace ("{%current_day}", day);
			return text;
		}
		
		public string CurrentHardTime (string text)
		{
			long current_time = Utility.GetCurrentUnixTime ();
			string day = Utility.GetTimeStringFromUNIXTime (current_time);
			text = text.Replace ("{%current_time}", day);
			return text;
		}
		
		/// <summary>
		/// Angle brackets are escaped before any tag is inserted, so the tags added below are not
		/// escaped themselves. CRLF is replaced before a lone LF or CR, so one Windows line break
		/// becomes a single &lt;br&gt;, not two.
		/// </summary>
		public string BreakCodeToTag (string text)
		{
			string return_text = text;
			return_text = return_text.Replace (">", "&gt;");
			return_text = return_text.Replace ("<", "&lt;");
			return_text = return_text.Replace ("\r\n", "<br>");
			return_text = return_text.Replace ("\n", "<br>");
			return_text = return_text.Replace ("\r", "<br>");
			return_text = return_text.Replace ("#", "<sp>");
			return_text = return_text.Replace (",", "<cm>");
			return_text = return_text.Replace ("\"", "<wq>");
			return_text = return_text.Replace ("\'", "<sq>");
			return_text = return_text.Replace ("―", "<em>");
			return return_text;
		}
		
		public string BreakTagToCode (string text)
		{
			string return_text = text;
			// Tags are decoded before entities. That way an escaped literal "&lt;br&gt;" comes
			// back as the text "<br>" and not as a newline. Every line break is returned as "\n".
			return_text = return_text.Replace ("<br>", "\n");
			return_text = return_text.Replace ("<sp>", "#");
			return_text = return_text.Replace ("<cm>", ",");
			return_text = return_text.Replace ("<wq>", "\"");
			return_text = return_text.Replace ("<sq>", "\'");
			return_text = return_text.Replace ("<em>", "―");
			return_text = return_text.Replace ("&gt;", ">");
			return_text = return_text.Replace ("&lt;", "<");
			return return_text;
		}
		
		public string AddRegionName (string text)
		{
			string return_str = text + "_" + Singleton<BelratorGlobal>.Instance.SettingLanguage;
			return return_str;
		}
		
		/// <summary>
		/// Trims leading and trailing spaces, ideographic spaces and tabs, then keeps at most
		/// length UTF-16 units. A character below U+0100 survives only if it is printable ASCII
		/// from space to tilde; any other must be a full-width letter or digit, one of a few
		/// full-width symbols, katakana, hiragana or a CJK ideograph. For example "  Ab☆  " becomes
		/// "Ab*", and a character outside the BMP takes two units and becomes "**".
		/// </summary>
		public string NameNormalize (string name, int length = 10)
		{
			string trim_all_name;
			trim_all_name = Regex.Replace (name, "^[ \u3000\t]+", string.Empty);
			trim_all_name = Regex.Replace (trim_all_name, "[ \u3000\t]+$", string.Empty);
			string s = string.Empty;
			int i = 0;
			while (i < trim_all_name.Length && i < length) {
				string w = trim_all_name.Substring (i, 1);
				if (w [0] < '\u0100') {
					if (!Regex.IsMatch (w, "[ \\!-\\~]")) {
						w = "*";
					}
				} else if (!Regex.IsMatch (w, "[\u3000Ａ-ｚ０-９＿－＋．ー\\u30A1-\\u30F6\\u3041-\\u3096\\u3400-\\u9FD5]")) {
					w = "*";
				}
				s += w;
				i++;
			}
			return s;
		}
		
		/// <summary>
		/// Trims, cuts and masks the same way as NameNormalize, but CR and LF are also kept, and
		/// the full-width set adds the ideographic comma, the full stop and the full-width
		/// exclamation and question marks.
		/// </summary>
		public string CommentNormalize (string name, int length = 10)
		{
			string trim_all_name;
			trim_all_name = Regex.Replace (name, "^[ \u3000\t]+", string.Empty);
			trim_all_name = Regex.Replace (trim_all_name, "[ \u3000\t]+$", string.Empty);
			string s = string.Empty;
			int i = 0;
			while (i < trim_all_name.Length && i < length) {
				string w = trim_all_name.Substring (i, 1);
				if (w [0] < '\u0100') {
					if (!Regex.IsMatch (w, "[\\r\\n \\!-\\~]")) {
						w = "*";
					}
				} else if (!Regex.IsMatch (w, "[\u3000Ａ-ｚ０-９＿－＋．ー、。！？\\u30A1-\\u30F6\\u3041-\\u3096\\u3400-\\u9FD5]")) {
					w = "*";
				}
				s += w;
				i++;
			}
			return s;
		}
		
		public void Dispose ()
		{
		}
	}
}
