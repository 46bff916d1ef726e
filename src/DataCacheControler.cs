/*
 * Keeps a local cache folder of downloaded asset files in step with a server manifest named
 * sum.bytes. SetupInternal downloads that manifest into External and loads the local copy into
 * Internal. RefreshCached then deletes unknown files, drops records that no longer match, and
 * pre-sizes files that must be fetched again, after which the local manifest is rewritten from
 * Internal. Callers use GetName to learn which files are missing, CanDecrypt and Decrypt to check
 * a download, and SaveInternal to store it and append its record. DataError carries a failure as
 * text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Ionic.Crc;

using UnityEngine;

using LanbeTix;
using LandeLor.Game;


public class DataCacheControler
	: SingletonMonoBehaviour<DataCacheControler>
{
	private const string LogTag = "[dcc] ";

	private const int Reserves = 1000;

	/// <summary>
	/// Set by each CreateAssetDataDict call and read right after it. Because it is static and
	/// shared, the check must follow its parse with no other parse in between.
	/// </summary>
	private static bool LastParseFailed;

	public DataError Error;

	/// <summary>
	/// One manifest entry or file trailer. Length is the stored file size and Sum and Hash are
	/// compared as opaque values. Version and Seed are filled only when a file trailer is read or
	/// written.
	/// </summary>
	public class Stat
	{
		public string Name;
		public uint Length;
		public uint Sum;
		public uint Hash;
		public uint ExtractLength;
		public byte Version;
		public byte Seed;
	}

	/// <summary>
	/// Records of files saved locally, keyed by file name. They are built from the local sum.bytes
	/// and changed by SaveInternal, RemoveInternal and RefreshCached.
	/// </summary>
	private Dictionary<string, Stat> Internal = new Dictionary<string, Stat>(Reserves);
	/// <summary>
	/// Entries of the server manifest, keyed by file name, against which every local file is
	/// checked.
	/// </summary>
	private Dictionary<string, Stat> External = new Dictionary<string, Stat>(Reserves);

	/// <summary>
	/// Worker count passed to the request pool in SetupInternal; the Platform getter raises it to
	/// 30 when the device is not cheap.
	/// </summary>
	private int ReserveWorkers = 8;

	/// <summary>
	/// First format argument of ExternalBase; replaced by SetupInternal.
	/// </summary>
	private string Version = ".";

	private string InternalBase_;

	private string ExternalBase_;

	private string Platform_;

	public readonly string WorkerName = "DataCache";

	public DataCacheControler()
	{
		// The cache folder is created on first use of InternalBase, not here.
	}

	private AssetObjectsCache Cache
	{
		get
		{
			return SingletonMonoBehaviour<AssetObjectsCache>.Instance;
		}
	}

	private string InternalBase
	{
		get
		{
			// Built lazily because persistentDataPath is read only on first use, not in a field
			// initializer.
			// The cache folder is created at the same time so later File.Open calls in Append mode
			// and WriteSum do not fail on a first run.
			if (this.InternalBase_ == null)
			{
				this.InternalBase_ = UnityEngine.Application.persistentDataPath + "/.data";
				if (!Directory.Exists(this.InternalBase_))
				{
					Directory.CreateDirectory(this.InternalBase_);
				}
			}
			return this.InternalBase_;
		}
	}

	private string ExternalBase
	{
		get
		{
			// The value is used as a string.Format pattern, with version, platform and file name
			// as arguments 0, 1 and 2 in ExternalUri.
			return this.ExternalBase_ ?? (this.ExternalBase_ = AppEnvAlt.AssetDataBaseUri);
		}
	}

	/**
	 * アトラスをオンタイムで取得するかどうか
	 * @return bool
	 */
	public bool IsOnTheFly()
	{
		return false;
	}

	public string Platform
	{
		get
		{
			// Computed once by mapping the engine platform name through the table. For example,
			// android on a cheap device gives androidl, while android on any other device gives
			// android and raises ReserveWorkers to 30. An unknown name gives ".".
			if (this.Platform_ == null)
			{
				Dictionary<string, string> table = new Dictionary<string, string>
				{
					{ "editor", "windows" },
					{ "ios", "ios" },
					{ "android", "android"}
				};
				if (table.ContainsKey(LanbeTix.Platform.name))
				{
					this.Platform_ = table[LanbeTix.Platform.name];
					if (GameManager.Instance.IsCheapDevice())
					{
						this.Platform_ += "l";
					}
					else
					{
						this.ReserveWorkers = 30;
					}
				}
				else
				{
					this.Platform_ = ".";
				}
			}
			return this.Platform_;
		}
	}
	
	public string ExternalUri(string name)
	{
		string uri = string.Format(this.ExternalBase, this.Version, this.Platform, name);
		return uri;
	}
	
	public bool ExistExternal(string name)
	{
		bool ret = External.ContainsKey(name);
		return ret;
	}

	/// <summary>
	/// True only when every name is in the manifest; an empty list gives true.
	/// </summary>
	public bool ExistExternal(IList<string> names)
	{
		foreach (string name in names)
		{
			if (!ExistExternal(name))
			{
				return false;
			}
		}
		return true;
	}
	
	public string InternalPath(string name)
	{
		string path = this.InternalBase + "/" + name;
		return path;
	}
	
	public string InternalUri(string name)
	{
		string uri = "file:///" + this.InternalBase + "/" + name;
		return uri;
	}
	
	public bool ExistInternal(string name)
	{
		String path = InternalPath(name);
		// A file counts as cached only when it is on disk and also has a record, so a file that
		// RefreshCached kept after dropping its record still counts as missing.
		bool ret = File.Exists(path) && Internal.ContainsKey(name);
		return ret;
	}

	public bool ExistInternal(IList<string> names)
	{
		foreach (string name in names)
		{
			if (!ExistInternal(name))
			{
				return false;
			}
		}
		return true;
	}

	// ダウンロードしたリソースの暗号化を調査する
	public Stat CanDecrypt(string name, ref byte[] data)
	{
		// Reads the trailer from the end of data, so data must hold at least 14 bytes.
		Stat stat = DataObfuscation.Stat(ref data);
		if (stat == null)
		{
			return null;
		}
		stat.Name = name;
		// A name absent from the manifest is rejected even when its trailer reads correctly.
		if (!External.ContainsKey(name))
		{
			return null;
		}
		Stat external = External[name];
		if (stat.Sum != external.Sum
		 || stat.Length != external.Length
		 || stat.ExtractLength != external.ExtractLength
		 || stat.Hash != external.Hash
		)
		{
			// IsOnTheFly returns false, so any difference in sum, length, extract length or hash
			// returns null.
			if (!IsOnTheFly())
			{
				return null;
			}
		}
		return stat;
	}

	// ダウンロードしたリソースの復号
	public bool Decrypt(ref byte[] data)
	{
		// The seed comes from the trailer; data no longer than the trailer gives false.
		bool ret = DataObfuscation.StatChopPartDecrypt(ref data);
		return ret;
	}

	// ダウンロードしたリソースをローカルに保存
	public void SaveInternal(Stat stat, byte[] data)
	{
		// Writes the file, appends its record to the local sum.bytes, then records it in Internal.
		// A name saved twice has two lines, and the later one wins on parsing because
		// CreateAssetDataDict overwrites by key.
		String path = InternalPath(stat.Name);
		File.WriteAllBytes(path, data);
		WriteSum(InternalPath("sum.bytes"), stat);
		Internal[stat.Name] = stat;
	}

	public Stat GetStat(string name)
	{
		try
		{
			return External[name];
		}
		catch(KeyNotFoundException ex)
		{
			throw ex;
		}
	}

	/// <summary>
	/// Appends one line: hash and sum as lowercase hex padded to 8, then both lengths as decimal
	/// padded to 10, each followed by a tab, then the name and a newline. For Hash 0x1a2b the line
	/// starts with 1a2b, four spaces and a tab. The padding does no harm because the parser splits
	/// on any run of tabs and spaces.
	/// </summary>
	public static void WriteSum(string path, DataCacheControler.Stat data)
	{
		using (FileStream fs = File.Open(path, FileMode.Append, FileAccess.Write))
		{
			var line = string.Empty;
			line += string.Format("{0,-8:x}\t", data.Hash);
			line += string.Format("{0,-8:x}\t", data.Sum);
			line += string.Format("{0,-10}\t", data.Length.ToString());
			line += string.Format("{0,-10}\t", data.ExtractLength.ToString());
			line = line + data.Name + "\n";
			byte[] bytes = Encoding.ASCII.GetBytes(line);
			fs.Write(bytes, 0, bytes.Length);
			fs.Close();
		}
	}

	/// <summary>
	/// Writes the same line format for all records, sorted by name with String.Compare. Create
	/// truncates the file first, while Append adds to its end.
	/// </summary>
	public static void WriteSum(string path, ICollection<Stat> datas, bool is_create_or_truncate = false)
	{
		var mode = is_create_or_truncate ? FileMode.Create : FileMode.Append;
		List<Stat> sorted = new List<Stat>(datas);
		sorted.Sort((x, y) => { return String.Compare(x.Name, y.Name); });
		using (FileStream fs = File.Open(path, mode, FileAccess.Write))
		{
			foreach (DataCacheControler.Stat data in sorted)
			{
				var line = string.Empty;
				line += string.Format("{0,-8:x}\t", data.Hash);
				line += string.Format("{0,-8:x}\t", data.Sum);
				line += string.Format("{0,-10}\t", data.Length.ToString());
				line += string.Format("{0,-10}\t", data.ExtractLength.ToString());
				line = line + data.Name + "\n";
				byte[] bytes = Encoding.ASCII.GetBytes(line);
				fs.Write(bytes, 0, bytes.Length);
			}
			fs.Close();
		}
	}

	/// <summary>
	/// The record is removed only when the file exists; a record without a file stays in Internal.
	/// </summary>
	public void RemoveInternal(string name)
	{
		string path = this.InternalPath(name);
		if (File.Exists(path))
		{
			File.Delete(path);
			Internal.Remove(name);
		}
	}

	/// <summary>
	/// Deletes the local manifest and forgets every record, but the asset files stay on disk. The
	/// next SetupInternal finds no records and treats every file as stale.
	/// </summary>
	public void Destroy()
	{
		string path = this.InternalPath("sum.bytes");
		if (File.Exists(path))
		{
			File.Delete(path);
		}
		Internal = new Dictionary<string,Stat>();
		Cache.Collect();
	}

	/// <summary>
	/// Coroutine that must be stepped to its end before Error is checked; Error stays null on
	/// success.
	/// </summary>
	public IEnumerator SetupInternal(string version)
	{
		this.Version = version;
		this.Error = null;
		UriDataRequestWorker w = LanbeTix.SingletonMonoBehaviour<UriDataRequestWorker>.Instance;
		w.Set(WorkerName, ReserveWorkers);
		External.Clear();
		string path = this.ExternalUri("sum.bytes");
		UriDataRequest req = new UriDataRequest(path);
		// Polls once per frame until the request stops trying. HasError only means something after
		// that, since Data is null while the download runs.
		while (req.IsTrying())
		{
			yield return 0;
		}
		if (req.HasError())
		{
			this.Error = new DataError(DataError.Id.CantGetSumByte);
			yield break;
		}
		byte[] data = req.Response.Data;
		string str = Encoding.ASCII.GetString(data);
		{
			// Splits on any line ending, so CRLF, CR and LF files parse alike. An empty line gives
			// one column and is skipped by the parser.
			string[] lines = System.Text.RegularExpressions.Regex.Split(
				str, "\r\n|\r|\n"
			);
			this.External = CreateAssetDataDict(lines);
			// A malformed server manifest ends setup with CantGetSumByte and leaves External as an
			// empty dictionary.
			if (LastParseFailed)
			{
				this.Error = new DataError(DataError.Id.CantGetSumByte);
				yield break;
			}
		}
		{
			string path0 = this.InternalPath("sum.bytes");
			// A local manifest that fails to parse is not reported. It leaves Internal empty, so
			// every file is treated as stale.
			if (File.Exists(path0))
			{
				string contents = File.ReadAllText(path0);
				string[] lines = System.Text.RegularExpressions.Regex.Split(
					contents.ToString(), "\r\n|\r|\n"
				);
				this.Internal = CreateAssetDataDict(lines);
			}
			else
			{
				Internal = new Dictionary<string, Stat>();
			}
			// RefreshCached has no yield return, so the first MoveNext does all its work and
			// returns false, and this loop never yields.
			var t = this.RefreshCached();
			while (t.MoveNext())
			{
				yield return 0;
			}
			// Rewrites the local manifest from Internal with truncation, so repeated appended
			// lines and records dropped by RefreshCached leave the file.
			WriteSum(path0, this.Internal.Values, true);
		}
		yield break;
	}

	/// <summary>
	/// Each line must have five fields split on runs of tabs or spaces: hex hash, hex sum, decimal
	/// length, decimal extract length and name. Lines with another field count are skipped,
	/// including a name containing a space or a line with a trailing space. A name not ending in
	/// .xab, or a number that fails to parse or overflows uint, fails the whole parse.
	/// </summary>
	public static Dictionary<string, Stat> CreateAssetDataDict(string[] lists) {
		LastParseFailed = false;
		try
		{
			Dictionary<string, Stat> dict = new Dictionary<string, Stat>(Reserves);
			string line;
			foreach (string contents in lists)
			{
				//サーバから取得したデータを1行ずつ取り出して
				line = contents;
				//スペースで切ってリストに格納 @require lines is not empty string
				string[] _cols = System.Text.RegularExpressions.Regex.Split(contents, "[\t ]+");
				if (_cols.Length == 5)
				{
					uint hash = Convert.ToUInt32(_cols[0], 16);
					uint sum = Convert.ToUInt32(_cols[1], 16);
					uint length = Convert.ToUInt32(_cols[2]);
					uint exlength = Convert.ToUInt32(_cols[3]);
					string key = _cols[4];

					if (!System.Text.RegularExpressions.Regex.IsMatch(key, @"\.xab$"))
					{
						throw new System.FormatException();
					}
					// Names with a slash or backslash, or starting with .., are skipped, so each
					// key maps to a file directly inside the cache folder.
					if (key.IndexOfAny(new char[] { '/', '\\' }) >= 0 || key.StartsWith(".."))
					{
						continue;
					}
					if (!IsLocalized(key))
					{
						continue;
					}

					Stat data = new Stat(){
						Name = key,
						Length = length,
						ExtractLength = exlength,
						Sum = sum,
						Hash = hash
					};
					// A repeated name keeps its last line.
					dict[key] = data;
				}
			}
			return dict;
		}
		catch (System.FormatException)
		{
		}
		catch (System.OverflowException)
		{
		}
		// Malformed numbers or names give an empty list instead of throwing, and the parse is
		// marked as failed.
		LastParseFailed = true;
		return new Dictionary<string, Stat>(Reserves);
	}

	/// <summary>
	/// A name ending in an underscore, two capitals and .xab is a language variant, and only _JP is
	/// kept. For example, map_EN.xab gives false, while map_JP.xab and map.xab give true.
	/// </summary>
	private static bool IsLocalized(string fn)
	{
		if (Regex.IsMatch(fn, @"_[A-Z][A-Z]\.xab$"))
		{
			if (fn.EndsWith("_JP.xab"))
			{
				return true;
			}
			return false;
		}
		return true;
	}

	// ファイルの破損を確認して復旧を試みる
	private IEnumerator RefreshCached()
	{
		// Candidates are every file in the cache folder plus the expected path of every manifest
		// entry, so both unknown files and missing ones are visited.
		HashSet<string> paths = new HashSet<string>(Directory.GetFiles(InternalBase, "*.*"));
		foreach (string name in External.Keys)
		{
			paths.Add(InternalPath(name));
		}
		foreach (string dirtypath in paths)
		{
			// Backslashes from the directory listing become slashes before the file name is taken.
			string path = dirtypath.Replace('\\', '/');
			string name = Path.GetFileName(path);
			if (name.Equals("sum.bytes"))
			{
				continue;
			}
			// Files the manifest does not list are deleted.
			if (!External.ContainsKey(name))
			{
				RemoveInternal(name);
				continue;
			}
			Stat external = External[name];

			bool stale = false;
			FileInfo info = new FileInfo(path);
			int prev_len = 0;
			// The file is stale when it is missing or its trailer disagrees with the manifest. A
			// file of 14 bytes or fewer has no readable trailer and counts as stale.
			if (info.Exists)
			{
				prev_len = (int)info.Length;
				Stat stat = DataObfuscation.Stat(path);
				stale = stale || (stat == null);
				stale = stale || !(external.Sum == stat.Sum);
				stale = stale || !(external.Length == stat.Length);
				stale = stale || !(external.ExtractLength == stat.ExtractLength);
				stale = stale || !(external.Hash == stat.Hash);
			}
			else
			{
				stale = true;
			}

			// It is also stale when it has no local record or the record disagrees with the
			// manifest.
			if (Internal.ContainsKey(name))
			{
				Stat stat = Internal[name];
				stale = stale || !(external.Length == stat.Length);
				stale = stale || !(external.ExtractLength == stat.ExtractLength);
				stale = stale || !(external.Sum == stat.Sum);
				stale = stale || !(external.Hash == stat.Hash);
			}
			else
			{
				stale = true;
			}
			// A stale file loses its record. If it is shorter than the manifest length it is grown
			// to that length; for example, a missing file with Length 5000 becomes a 5000-byte
			// file. A file of equal or greater length is left on disk without a record, so it is
			// listed as missing.
			if (stale)
			{
				Internal.Remove(name);
				if (external.Length > prev_len)
				{
					ReserveInternal(name, external.Length);
					continue;
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Append mode creates the file if absent; SetLength then grows it to len bytes without writing
	/// content.
	/// </summary>
	private void ReserveInternal(string name, uint len)
	{
		string path = InternalPath (name);
		using (FileStream fs = File.Open (path, FileMode.Append, FileAccess.Write)) {
			fs.SetLength (len);
		}
	}

	private int WorkerCount()
	{
		return LanbeTix.SingletonMonoBehaviour<UriDataRequestWorker>.Instance.WorkerCount(WorkerName);
	}

	private void Update()
	{
	}

	/// <summary>
	/// Lists manifest names not yet cached, leaving out test-404.xab. When the language setting is
	/// JP or EN, names ending with the other language's suffix are also left out; any other setting
	/// applies no language filter.
	/// </summary>
	public List<string> GetName()
	{
		List<string> ret = new List<string>();
		UInt32 max = 0;
		string max_key = string.Empty;
		foreach (string name in External.Keys)
		{
			// 言語設定と一致しないファイルは許可しない
			if (BelratorGlobal.Instance.SettingLanguage == "JP")
			{
				if (name.EndsWith("_EN.xab"))
				{
					continue;
				}
			}
			else if (BelratorGlobal.Instance.SettingLanguage == "EN")
			{
				if (name.EndsWith("_JP.xab"))
				{
					continue;
				}
			}
	
			// 404も不許可
			if (0 == name.CompareTo("test-404.xab"))
			{
				continue;
			}
			if (!ExistInternal(name))
			{
				UInt32 val = External[name].Length;
				UInt32 val2 = External[name].ExtractLength;
				if (max < val2)
				{
					max = val2;
					max_key = name;
				}
				ret.Add(name);
			}
		}
		return ret;
	}

	/// <summary>
	/// Returns 0 for a name not in the manifest, the same as a zero-length entry.
	/// </summary>
	public UInt32 GetExtractLength(string key) {
		UInt32 val = 0;
		if (this.External.ContainsKey(key)) {
			val = this.External[key].ExtractLength;
		}
		return val;
	}

}

/// <summary>
/// Carries an error as text; a null ErrorString means no error.
/// </summary>
public class DataError
{
	public enum Id : int
	{
		ClientTimeOut = 1000,
		MissMatchSumBytes = 1001,
		CantDecodeAssetBundle = 1002,
		IoException = 1003,
		UnknownFile = 1004,
		CantOpenFile = 1005,
		CantGetSumByte = 1006,
	}
	
	public string ErrorString;
	
	/// <summary>
	/// Strips trailing characters below space, such as \r\n from a transport message. str must hold
	/// at least one character at or above space, or the indexing throws.
	/// </summary>
	public DataError(string str)
	{
		while (str[str.Length - 1] < ' ')
		{
			str = str.Substring(0, str.Length - 1);
		}
		this.ErrorString = str;
	}
	
	public DataError(Id id)
	{
		this.ErrorString = DataError.ToString(id);
	}
	
	public bool HasError()
	{
		return !(this.ErrorString == null);
	}
	
	/// <summary>
	/// Declared with new, so it hides object.ToString rather than overriding it, and a call through
	/// an object reference does not reach it.
	/// </summary>
	public new string ToString()
	{
		return this.ErrorString;
	}
	
	public static string ToString(Id id)
	{
		string ret = id.ToString() + " " + Enum.GetName(id.GetType(), id);
		return ret;
	}

	/// <summary>
	/// Lets a DataError stand in a condition, testing true when it holds text; the reference itself
	/// must not be null.
	/// </summary>
	public static bool operator true(DataError b)
	{
		return !(b.ErrorString == null);
	}

	public static bool operator false(DataError b)
	{
		return b.ErrorString == null;
	}

}
