using System;
using System.Collections.Generic;
using System.Text;

namespace LanbeTix {
	/// <summary>
	/// Message banks: named tables of texts looked up by label.
	///
	/// Bank file format (what RegisterBank reads):
	///   UTF-8 text (a leading BOM is skipped), one entry per line, lines end in "\n" or "\r\n".
	///   An entry is   label TAB text   : the label is everything before the first TAB, the text
	///   everything after it.
	///   In the text, a backslash starts an escape: "\n" is a line break, "\t" a TAB, "\\" a
	///   backslash; a backslash before any other character is kept as it is.
	///   Empty lines, lines without a TAB and lines starting with "#" are skipped.
	///   A label given twice keeps the later text.
	/// Placeholders such as {%num} or {%player_name} are left in the text for TextReplace.
	/// </summary>
	public class MessageManager : Singleton<MessageManager>, IDisposable {
		private Dictionary<string, Dictionary<string, string>> mBanks = new Dictionary<string, Dictionary<string, string>>();

		public MessageManager() {
		}

		/// <summary>
		/// Parses data and stores it as bank, replacing a bank already registered under that name.
		/// </summary>
		public void RegisterBank(string bank, byte[] data) {
			mBanks[bank] = Parse(data);
		}

		/// <summary>
		/// The text of label in bank, or null when either is unknown (callers fall back to another
		/// bank, e.g. "InApp", on null).
		/// </summary>
		public string GetMessage(string bank, string label) {
			Dictionary<string, string> table;
			string text;
			if (bank != null && label != null
				&& mBanks.TryGetValue(bank, out table)
				&& table.TryGetValue(label, out text)) {
				return text;
			}
			return null;
		}

		public void Dispose() {
			mBanks.Clear();
		}

		private static Dictionary<string, string> Parse(byte[] data) {
			Dictionary<string, string> table = new Dictionary<string, string>();
			if (data == null) {
				return table;
			}
			string all = Encoding.UTF8.GetString(data);
			if (all.Length > 0 && all[0] == '\uFEFF') {
				all = all.Substring(1);
			}
			foreach (string raw in all.Split('\n')) {
				string line = raw.EndsWith("\r") ? raw.Substring(0, raw.Length - 1) : raw;
				if (line.Length == 0 || line[0] == '#') {
					continue;
				}
				int tab = line.IndexOf('\t');
				if (tab <= 0) {
					continue;
				}
				table[line.Substring(0, tab)] = Unescape(line.Substring(tab + 1));
			}
			return table;
		}

		private static string Unescape(string s) {
			if (s.IndexOf('\\') < 0) {
				return s;
			}
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++) {
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length) {
					char n = s[i + 1];
					if (n == 'n') { sb.Append('\n'); i++; continue; }
					if (n == 't') { sb.Append('\t'); i++; continue; }
					if (n == '\\') { sb.Append('\\'); i++; continue; }
				}
				sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
