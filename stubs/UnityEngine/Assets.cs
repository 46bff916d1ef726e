// Plain stand-in for the Unity engine (no renderer): assets and their loading. Resources.Load reads
// Assets/Resources under EngineHost.DataRoot; AssetBundle reads the agreed container (a ZIP archive,
// trailing bytes tolerated); textures are blank (size from the PNG/JPEG header), audio clips hold only
// their length (WAV header; 0 otherwise). A ".prefab" file is a UTF-8 text file giving the GameObject
// named after the file: one line per component type to add (full name, e.g. "UnityEngine.UI.Image",
// "LanbeTix.InputManager"), or "clip <name> <seconds>" for an animation clip; '#' starts a comment
// line; the file may be empty. A component line may go on with a JSON object giving its serialized
// fields by name (what a Unity prefab stores): numbers, strings (enums by name), booleans, arrays,
// objects (a [Serializable] class), and "@path" for an asset of Resources (a prefab given for a
// component field stands for that component of it), e.g.
//   LanbeTix.FontManager {"fontTable": [{"size": 20}, {"size": 24}, {"size": 28}]}
// Other files are TextAssets (text = UTF-8, bytes = raw).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		string m_Text;

		internal TextAsset(string name, byte[] bytes) { this.name = name; m_Bytes = bytes ?? new byte[0]; }

		/// <summary>UTF-8 text of the bytes (a leading BOM is dropped).</summary>
		public string text
		{
			get
			{
				if (m_Text == null)
				{
					int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
					m_Text = Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
				}
				return m_Text;
			}
		}
		public byte[] bytes { get { return m_Bytes; } }
		/// <summary>As in the engine: the text.</summary>
		public override string ToString() { return text; }
	}

	public class Texture : Object
	{
		internal int m_Width = 2, m_Height = 2;
		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
	}

	/// <summary>No pixels: a texture has a name and a size (from the image header when loaded from one).</summary>
	public class Texture2D : Texture
	{
		internal Texture2D(string name, int width, int height) { this.name = name ?? ""; m_Width = width; m_Height = height; }

		/// <summary>Size from a PNG (IHDR) or JPEG (SOF) header, else 2x2.</summary>
		internal static Texture2D FromImageBytes(string name, byte[] data)
		{
			int w = 0, h = 0;
			if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
			{
				w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			}
			else if (data != null && data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < data.Length)
				{
					if (data[i] != 0xFF) { i++; continue; }
					byte marker = data[i + 1];
					if (marker == 0xFF) { i++; continue; }
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						h = (data[i + 5] << 8) | data[i + 6];
						w = (data[i + 7] << 8) | data[i + 8];
						break;
					}
					i += 2 + ((data[i + 2] << 8) | data[i + 3]);
				}
			}
			if (w <= 0 || h <= 0) { w = 2; h = 2; }
			return new Texture2D(name, w, h);
		}
	}

	public sealed class AudioClip : Object
	{
		internal float m_Length;
		public float length { get { return m_Length; } }

		/// <summary>Length from a WAV header ("fmt " byte rate, "data" size); 0 for other formats.</summary>
		internal static AudioClip FromBytes(string name, byte[] data)
		{
			AudioClip c = new AudioClip();
			c.name = name ?? "";
			try
			{
				if (data != null && data.Length > 44 && Encoding.ASCII.GetString(data, 0, 4) == "RIFF" && Encoding.ASCII.GetString(data, 8, 4) == "WAVE")
				{
					int pos = 12, byteRate = 0;
					while (pos + 8 <= data.Length)
					{
						string id = Encoding.ASCII.GetString(data, pos, 4);
						int size = BitConverter.ToInt32(data, pos + 4);
						if (id == "fmt ") byteRate = BitConverter.ToInt32(data, pos + 16);
						else if (id == "data" && byteRate > 0) { c.m_Length = (float)size / byteRate; break; }
						pos += 8 + size + (size & 1);
					}
				}
			}
			catch (Exception) { }
			return c;
		}
	}

	public class Shader : Object
	{
		/// <summary>Every shader name is found (there is no renderer to lack one).</summary>
		public static Shader Find(string name) { Shader s = new Shader(); s.name = name ?? ""; return s; }
	}

	/// <summary>Keeps the properties set on it by name; draws nothing.</summary>
	public class Material : Object
	{
		Dictionary<string, object> m_Props = new Dictionary<string, object>();

		public Material(Shader shader) { name = shader != null ? shader.name : ""; }
		internal Material(Material source) { name = source.name; m_Props = new Dictionary<string, object>(source.m_Props); renderQueue = source.renderQueue; }

		public Color color { get { return m_Props.TryGetValue("_Color", out object c) ? (Color)c : Color.white; } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return m_Props.TryGetValue("_MainTex", out object t) ? t as Texture : null; } set { SetTexture("_MainTex", value); } }
		public int renderQueue { get; set; } = 2000;

		public void SetColor(string propertyName, Color color) { m_Props[propertyName] = color; }
		public void SetTexture(string propertyName, Texture texture) { m_Props[propertyName] = texture; }
		public void SetMatrix(string propertyName, Matrix4x4 matrix) { m_Props[propertyName] = matrix; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { m_Props[propertyName + "_ST_offset"] = offset; }
		/// <summary>No renderer: nothing to activate; returns true.</summary>
		public bool SetPass(int pass) { return true; }
		internal override void OnCloned() { m_Props = new Dictionary<string, object>(m_Props); }
	}

	public sealed class Mesh : Object
	{
		public Mesh() { }
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public int[] triangles { get; set; } = new int[0];
		public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
	}

	public sealed class Font : Object { }

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
		static readonly HashSet<string> s_Warned = new HashSet<string>();

		internal static void ClearCache() { lock (s_Cache) { s_Cache.Clear(); s_Warned.Clear(); } }

		static string ResourcesDir { get { return Path.Combine(EngineHost.DataRoot, "Assets", "Resources"); } }

		/// <summary>Files Assets/Resources/&lt;path&gt;.* (exact name first, then ignoring case).</summary>
		static List<string> FindFiles(string path)
		{
			List<string> r = new List<string>();
			path = path.Replace('\\', '/').Trim('/');
			if (path.Length == 0) return r;
			string rel = path.Replace('/', Path.DirectorySeparatorChar);
			string dir = FindDir(ResourcesDir, Path.GetDirectoryName(rel));
			string baseName = Path.GetFileName(rel);
			if (dir == null) return r;
			string[] files = Directory.GetFiles(dir);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string f in files) if (Path.GetFileNameWithoutExtension(f) == baseName) r.Add(f);
			if (r.Count == 0)
				foreach (string f in files)
					if (string.Equals(Path.GetFileNameWithoutExtension(f), baseName, StringComparison.OrdinalIgnoreCase)) r.Add(f);
			r.RemoveAll(f => f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase));
			return r;
		}

		static string FindDir(string root, string rel)
		{
			if (string.IsNullOrEmpty(rel)) return Directory.Exists(root) ? root : null;
			string exact = Path.Combine(root, rel);
			if (Directory.Exists(exact)) return exact;
			string cur = root;
			foreach (string part in rel.Split(Path.DirectorySeparatorChar))
			{
				if (!Directory.Exists(cur)) return null;
				string next = null;
				foreach (string d in Directory.GetDirectories(cur))
					if (string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase)) { next = d; break; }
				if (next == null) return null;
				cur = next;
			}
			return cur;
		}

		/// <summary>By extension: .prefab -> GameObject, images -> Texture2D, audio -> AudioClip, others ->
		/// TextAsset; null when there is no such file.</summary>
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		/// <summary>As Load; when there is no file, a texture type gives a blank placeholder Texture2D and
		/// GameObject a blank GameObject named after the path's last part.</summary>
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		static Object Load(string path, Type type)
		{
			if (path == null) return null;
			string key = path + "|" + type.FullName;
			lock (s_Cache)
			{
				if (s_Cache.TryGetValue(key, out Object cached) && cached) return cached;
			}
			Object result = null;
			foreach (string f in FindFiles(path))
			{
				result = AssetLoader.FromFile(f, type);
				if (result != null) break;
			}
			if (result == null)
			{
				string last = path.Replace('\\', '/');
				last = last.Substring(last.LastIndexOf('/') + 1);
				if (type == typeof(Texture) || type == typeof(Texture2D)) result = new Texture2D(last, 2, 2);
				else if (type == typeof(GameObject)) result = new GameObject(last, true);
				bool warn;
				lock (s_Cache) warn = s_Warned.Add(key);
				if (warn) Debug.LogWarning("Resources.Load: no asset '" + path + "' (" + type.Name + ")" + (result != null ? ", using a blank placeholder" : ""));
			}
			if (result != null) lock (s_Cache) s_Cache[key] = result;
			return result;
		}

		/// <summary>Nothing to free: done at once.</summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.SetDone();
			return op;
		}
	}

	/// <summary>Turns a file (by extension) into an asset of the wanted type, or null if it cannot be one.</summary>
	internal static class AssetLoader
	{
		static readonly string[] s_Images = { ".png", ".jpg", ".jpeg", ".tga", ".bmp", ".gif", ".psd" };
		static readonly string[] s_Audio = { ".ogg", ".wav", ".mp3", ".aif", ".aiff" };

		internal static Object FromFile(string file, Type type)
		{
			byte[] data;
			try { data = File.ReadAllBytes(file); }
			catch (Exception e) { Debug.LogError("can't read " + file + ": " + e.Message); return null; }
			return FromBytes(Path.GetFileNameWithoutExtension(file), Path.GetExtension(file), data, type);
		}

		internal static Object FromBytes(string name, string ext, byte[] data, Type type)
		{
			ext = (ext ?? "").ToLowerInvariant();
			Object o;
			if (type == typeof(TextAsset)) o = new TextAsset(name, data);
			else if (ext == ".prefab") o = PrefabFromText(name, Encoding.UTF8.GetString(data));
			else if (Array.IndexOf(s_Images, ext) >= 0) o = Texture2D.FromImageBytes(name, data);
			else if (Array.IndexOf(s_Audio, ext) >= 0) o = AudioClip.FromBytes(name, data);
			else o = new TextAsset(name, data);
			return type.IsInstanceOfType(o) ? o : null;
		}

		static GameObject PrefabFromText(string name, string text)
		{
			GameObject go = new GameObject(name, true);
			foreach (string raw in text.Split('\n'))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				if (line.StartsWith("clip "))
				{
					string[] p = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
					float len = 0f;
					if (p.Length > 2) float.TryParse(p[2], NumberStyles.Float, CultureInfo.InvariantCulture, out len);
					Animation anim = go.GetComponent<Animation>() ?? (Animation)EngineHost.AddComponentTo(go, typeof(Animation));
					if (p.Length > 1) anim.AddClip(new AnimationClip(p[1], len), p[1]);
					continue;
				}
				int brace = line.IndexOf('{');
				string typeName = brace > 0 ? line.Substring(0, brace).Trim() : line;
				Type t = EngineHost.FindType(typeName);
				if (t == null) { Debug.LogWarning("prefab " + name + ": unknown component type " + typeName); continue; }
				Component comp = EngineHost.AddComponentTo(go, t);
				if (brace > 0 && comp != null)
				{
					try { using (JsonDocument doc = JsonDocument.Parse(line.Substring(brace))) SetFields(comp, doc.RootElement); }
					catch (Exception e) { Debug.LogWarning("prefab " + name + ": bad fields for " + typeName + ": " + e.Message); }
				}
			}
			return go;
		}

		/// <summary>Sets the fields named in the JSON object on target (instance fields of its class and bases).</summary>
		static void SetFields(object target, JsonElement fields)
		{
			foreach (JsonProperty p in fields.EnumerateObject())
			{
				System.Reflection.FieldInfo f = null;
				for (Type ty = target.GetType(); ty != null && f == null; ty = ty.BaseType)
					f = ty.GetField(p.Name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
				if (f == null) { Debug.LogWarning("prefab: " + target.GetType().Name + " has no field " + p.Name); continue; }
				f.SetValue(target, FieldValue(f.FieldType, p.Value));
			}
		}

		static object FieldValue(Type type, JsonElement v)
		{
			if (v.ValueKind == JsonValueKind.Null) return null;
			if (v.ValueKind == JsonValueKind.String && v.GetString().StartsWith("@"))
			{
				Object asset = Resources.Load(v.GetString().Substring(1));
				if (asset is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
				return type.IsInstanceOfType(asset) ? asset : null;
			}
			if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				List<JsonElement> items = new List<JsonElement>(v.EnumerateArray());
				Array arr = Array.CreateInstance(et, items.Count);
				for (int i = 0; i < items.Count; i++) arr.SetValue(FieldValue(et, items[i]), i);
				return type.IsArray ? arr : Activator.CreateInstance(type, arr);
			}
			if (type.IsEnum) return Enum.Parse(type, v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText());
			if (type == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (type == typeof(bool)) return v.GetBoolean();
			if (type.IsPrimitive || type == typeof(decimal)) return Convert.ChangeType(v.GetRawText(), type, CultureInfo.InvariantCulture);
			object o = Activator.CreateInstance(type);
			if (v.ValueKind == JsonValueKind.Object) SetFields(o, v);
			return o;
		}
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundle m_Bundle;
		public AssetBundle assetBundle { get { return m_Bundle; } }
	}

	/// <summary>The agreed container: a ZIP archive of the bundle folder's files (entry names relative, '/'),
	/// possibly followed by trailing bytes. Load(name) finds the entry whose path without extension equals
	/// name (ignoring case), else whose file name without extension does.</summary>
	public sealed class AssetBundle : Object
	{
		readonly List<string> m_Names = new List<string>();
		readonly Dictionary<string, byte[]> m_Data = new Dictionary<string, byte[]>(StringComparer.Ordinal);
		readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();
		bool m_Unloaded;

		AssetBundle() { }

		/// <summary>Parses the container; null (and an error logged) if it is not one.</summary>
		internal static AssetBundle FromBytes(byte[] binary)
		{
			byte[] zip = binary != null ? TrimToZip(binary) : null;
			if (zip == null) { Debug.LogError("AssetBundle: the data is not an asset bundle container."); return null; }
			try
			{
				AssetBundle b = new AssetBundle();
				using (ZipArchive za = new ZipArchive(new MemoryStream(zip), ZipArchiveMode.Read))
				{
					foreach (ZipArchiveEntry e in za.Entries)
					{
						if (e.FullName.EndsWith("/")) continue;
						using (Stream s = e.Open())
						using (MemoryStream ms = new MemoryStream())
						{
							s.CopyTo(ms);
							string n = e.FullName.Replace('\\', '/');
							b.m_Names.Add(n);
							b.m_Data[n] = ms.ToArray();
						}
					}
				}
				return b;
			}
			catch (Exception ex)
			{
				Debug.LogError("AssetBundle: broken container: " + ex.Message);
				return null;
			}
		}

		/// <summary>Cuts the bytes after the ZIP end-of-central-directory record (and its comment).</summary>
		static byte[] TrimToZip(byte[] b)
		{
			if (b.Length < 22 || b[0] != 0x50 || b[1] != 0x4B) return null;
			int min = Math.Max(0, b.Length - 22 - 65535 - 64);
			for (int i = b.Length - 22; i >= min; i--)
			{
				if (b[i] != 0x50 || b[i + 1] != 0x4B || b[i + 2] != 0x05 || b[i + 3] != 0x06) continue;
				int end = i + 22 + (b[i + 20] | (b[i + 21] << 8));
				if (end > b.Length) continue;
				if (end == b.Length) return b;
				byte[] r = new byte[end];
				Buffer.BlockCopy(b, 0, r, 0, end);
				return r;
			}
			return null;
		}

		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
		{
			AssetBundleCreateRequest r = new AssetBundleCreateRequest();
			r.m_Bundle = FromBytes(binary);
			r.SetDone();
			return r;
		}
		public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return FromBytes(binary); }

		string FindEntry(string name)
		{
			if (name == null) return null;
			string n = name.Replace('\\', '/');
			foreach (string e in m_Names) if (string.Equals(e, n, StringComparison.OrdinalIgnoreCase)) return e;
			foreach (string e in m_Names) if (string.Equals(StripExt(e), n, StringComparison.OrdinalIgnoreCase)) return e;
			foreach (string e in m_Names)
				if (string.Equals(StripExt(e.Substring(e.LastIndexOf('/') + 1)), n, StringComparison.OrdinalIgnoreCase)) return e;
			return null;
		}
		static string StripExt(string p)
		{
			int slash = p.LastIndexOf('/'), dot = p.LastIndexOf('.');
			return dot > slash ? p.Substring(0, dot) : p;
		}

		public bool Contains(string name) { return !m_Unloaded && FindEntry(name) != null; }
		public Object Load(string name) { return Load(name, typeof(Object)); }
		/// <summary>Text/bytes entries give TextAssets, images blank Texture2Ds, .prefab entries GameObjects.</summary>
		public Object Load(string name, Type type)
		{
			if (m_Unloaded) { Debug.LogError("AssetBundle.Load: the bundle has been unloaded."); return null; }
			string e = FindEntry(name);
			return e == null ? null : LoadEntry(e, type ?? typeof(Object));
		}
		Object LoadEntry(string e, Type type)
		{
			string key = e + "|" + type.FullName;
			if (m_Loaded.TryGetValue(key, out Object o) && o) return o;
			string file = e.Substring(e.LastIndexOf('/') + 1);
			o = AssetLoader.FromBytes(StripExt(file), Path.GetExtension(file), m_Data[e], type);
			if (o != null) m_Loaded[key] = o;
			return o;
		}
		/// <summary>Every entry, in archive order.</summary>
		public Object[] LoadAll()
		{
			List<Object> r = new List<Object>();
			if (m_Unloaded) return r.ToArray();
			foreach (string e in m_Names)
			{
				Object o = LoadEntry(e, typeof(Object));
				if (o != null) r.Add(o);
			}
			return r.ToArray();
		}

		/// <summary>Frees the data; with true, the objects loaded from it are destroyed too.</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) foreach (Object o in m_Loaded.Values) o.m_Destroyed = true;
			m_Loaded.Clear();
			m_Data.Clear();
			m_Names.Clear();
			m_Unloaded = true;
		}
	}
}
