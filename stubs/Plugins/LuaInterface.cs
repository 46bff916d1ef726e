// Stand-in for the LuaInterface library (Lua 5.1 bound to .NET) that the game was built with:
// a thin adapter over the NLua package (KeraLua, Lua 5.4). Only what the sources call.
//
// Values coming back from Lua (call results, globals, table fields) are given as the old library
// gave them: every number as a double (Lua 5.1 had no integers; callers use Convert.ToInt32 or cast
// to double), tables as LuaTable, functions as LuaFunction, nil as null, CLR objects as themselves.
// Numbers going into Lua that hold a whole value become Lua integers, so that a script prints
// "3" and not "3.0" for a value that was a whole number on the C# side.
// Strings cross in UTF-8.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace LuaInterface
{
	/// <summary>
	/// One Lua state. CLR objects stored in it (lua["name"] = obj) are reachable from scripts
	/// with obj:Method(...) and obj.Field; scripts also have NLua's `luanet` and `import`.
	/// </summary>
	public class Lua : IDisposable
	{
		private NLua.Lua mState;

		public Lua()
		{
			mState = new NLua.Lua();
			mState.State.Encoding = Encoding.UTF8;
			mState.LoadCLRPackage();
		}

		/// <summary>The NLua state behind this one, for what the adapter does not cover.</summary>
		public NLua.Lua State { get { return mState; } }

		/// <summary>Global (or dotted path, e.g. "a.b") get and set.</summary>
		public object this[string fullPath]
		{
			get { return FromLua(mState[fullPath]); }
			set { mState[fullPath] = ToLua(value); }
		}

		/// <summary>Runs a chunk; returns what it returns (an empty array for nothing).</summary>
		public object[] DoString(string chunk)
		{
			return DoString(chunk, "chunk");
		}

		public object[] DoString(string chunk, string chunkName)
		{
			NLua.Lua st = mState;
			return FromLua(Run(() => st.DoString(chunk, chunkName)));
		}

		public object[] DoString(byte[] chunk, string chunkName)
		{
			NLua.Lua st = mState;
			return FromLua(Run(() => st.DoString(chunk, chunkName)));
		}

		public object[] DoFile(string fileName)
		{
			NLua.Lua st = mState;
			return FromLua(Run(() => st.DoFile(fileName)));
		}

		/// <summary>The function at that path, or null when the path holds no function.</summary>
		public LuaFunction GetFunction(string fullPath)
		{
			return FromLua(mState[fullPath]) as LuaFunction;
		}

		/// <summary>Makes a CLR method callable from Lua under the given path.</summary>
		public LuaFunction RegisterFunction(string path, object target, MethodBase function)
		{
			return (LuaFunction)FromLua(mState.RegisterFunction(path, target, function));
		}

		/// <summary>
		/// Closes the state. A script often ends the scene that owns its state from inside one of
		/// its own functions (scene.Parent:PopScene()), and closing a state under running code
		/// would free it while it runs: so while any call into Lua is running, the close waits
		/// until the outermost call has returned.
		/// </summary>
		public void Dispose()
		{
			if (mState != null) {
				if (sRunning > 0) {
					sPending.Add(mState);
				} else {
					mState.Dispose();
				}
				mState = null;
			}
		}

		[ThreadStatic] private static int sRunning;
		[ThreadStatic] private static List<NLua.Lua> sPendingList;
		private static List<NLua.Lua> sPending { get { return sPendingList ?? (sPendingList = new List<NLua.Lua>()); } }

		/// <summary>Runs a call into Lua; closes the states whose Dispose came during it.</summary>
		internal static object[] Run(Func<object[]> call)
		{
			sRunning++;
			try {
				return call();
			} finally {
				if (--sRunning == 0 && sPendingList != null && sPendingList.Count > 0) {
					NLua.Lua[] done = sPendingList.ToArray();
					sPendingList.Clear();
					foreach (NLua.Lua l in done) {
						l.Dispose();
					}
				}
			}
		}

		internal static object FromLua(object o)
		{
			NLua.LuaFunction f = o as NLua.LuaFunction;
			if (f != null) {
				return new LuaFunction(f);
			}
			NLua.LuaTable t = o as NLua.LuaTable;
			if (t != null) {
				return new LuaTable(t);
			}
			if (o is long) {
				return (double)(long)o;
			}
			return o;
		}

		internal static object[] FromLua(object[] values)
		{
			if (values == null) {
				return new object[0];
			}
			object[] r = new object[values.Length];
			for (int i = 0; i < values.Length; i++) {
				r[i] = FromLua(values[i]);
			}
			return r;
		}

		internal static object ToLua(object o)
		{
			LuaFunction f = o as LuaFunction;
			if (f != null) {
				return f.Raw;
			}
			LuaTable t = o as LuaTable;
			if (t != null) {
				return t.Raw;
			}
			if (o is double || o is float) {
				double d = Convert.ToDouble(o);
				if (Math.Floor(d) == d && Math.Abs(d) < 9007199254740992.0) {
					return (long)d;
				}
			}
			return o;
		}
	}

	/// <summary>
	/// A Lua function. Call returns every result (an empty array when there is none).
	/// </summary>
	public sealed class LuaFunction
	{
		private readonly NLua.LuaFunction mFunc;

		internal LuaFunction(NLua.LuaFunction func)
		{
			mFunc = func;
		}

		internal NLua.LuaFunction Raw { get { return mFunc; } }

		public object[] Call(params object[] args)
		{
			object[] a = args ?? new object[0];
			object[] conv = new object[a.Length];
			for (int i = 0; i < a.Length; i++) {
				conv[i] = Lua.ToLua(a[i]);
			}
			return Lua.FromLua(Lua.Run(() => mFunc.Call(conv)));
		}
	}

	/// <summary>A Lua table. Sequences start at 1, as in Lua.</summary>
	public sealed class LuaTable
	{
		private readonly NLua.LuaTable mTable;

		internal LuaTable(NLua.LuaTable table)
		{
			mTable = table;
		}

		internal NLua.LuaTable Raw { get { return mTable; } }

		public object this[string field]
		{
			get { return Lua.FromLua(mTable[field]); }
			set { mTable[field] = Lua.ToLua(value); }
		}

		/// <summary>Any key: a whole number (int, long or double) reaches the integer key.</summary>
		public object this[object field]
		{
			get { return Lua.FromLua(mTable[Lua.ToLua(Key(field))]); }
			set { mTable[Lua.ToLua(Key(field))] = Lua.ToLua(value); }
		}

		/// <summary>The keys and values present (nil entries are not there).</summary>
		public ICollection Keys
		{
			get { return Convert(mTable.Keys); }
		}

		public ICollection Values
		{
			get { return Convert(mTable.Values); }
		}

		private static object Key(object field)
		{
			if (field is int || field is short || field is sbyte || field is byte || field is ushort || field is uint) {
				return System.Convert.ToInt64(field);
			}
			return field;
		}

		private static ICollection Convert(ICollection src)
		{
			List<object> list = new List<object>(src.Count);
			foreach (object o in src) {
				list.Add(Lua.FromLua(o));
			}
			return list;
		}
	}
}

namespace LanbeTix.Script
{
	/// <summary>Makes the namespace exist: the sources import it but use nothing from it.</summary>
	internal static class NamespaceAnchor
	{
	}
}
