// Plain stand-in for the Unity engine (no renderer): EngineHost is NOT a Unity API. It is the host
// part that the real engine plays: the object lists, the frame loop (Start, Update, coroutines,
// LateUpdate, OnGUI, end-of-frame destroys, scene loads), the scene table, input injection and
// native (Java side) messages. The start program ("Player") and the tests drive it. A scene is its
// registered root object plus the objects of Assets/Scenes/<scene>/*.prefab (what its scene file holds).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class EngineHost
	{
		// ------------------------------------------------------------------ settings
		/// <summary>Seconds per frame (Time.deltaTime before timeScale). Default 1/30.</summary>
		public static float FrameTime = 1f / 30f;
		/// <summary>Silences Debug.Log/LogWarning/LogError/LogException output.</summary>
		public static bool Quiet;
		/// <summary>When true, an exception thrown by a message method (Update, ...) or coroutine is rethrown
		/// out of RunFrame instead of being logged and kept in Errors.</summary>
		public static bool RethrowExceptions;
		/// <summary>Exceptions thrown by message methods and coroutines (logged, frame goes on).</summary>
		public static readonly List<Exception> Errors = new List<Exception>();
		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested { get; internal set; }
		/// <summary>Every URL given to Application.OpenURL, in order.</summary>
		public static readonly List<string> OpenedUrls = new List<string>();
		/// <summary>Text drawn through GUI.Label/Box/Button/TextField/TextArea in the last frame's OnGUI ("Kind: text @ rect").</summary>
		public static readonly List<string> GuiCalls = new List<string>();
		/// <summary>Longest real wait (ms) per frame for an in-flight WWW request to finish. Default: one frame time.</summary>
		public static int NetworkWaitMs = -1;

		static string s_DataRoot;
		static string s_PersistentDataPath;

		/// <summary>Folder holding Assets/Resources (Resources.Load) — the data root.</summary>
		public static string DataRoot
		{
			get { if (s_DataRoot == null) s_DataRoot = FindDataRoot(); return s_DataRoot; }
			set { s_DataRoot = value; }
		}
		public static string PersistentDataPath
		{
			get
			{
				if (s_PersistentDataPath == null)
					s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin-" + Environment.ProcessId);
				Directory.CreateDirectory(s_PersistentDataPath);
				return s_PersistentDataPath;
			}
			set { s_PersistentDataPath = value; }
		}

		static string FindDataRoot()
		{
			string dir = Directory.GetCurrentDirectory();
			while (dir != null)
			{
				if (Directory.Exists(Path.Combine(dir, "Assets", "Resources"))) return dir;
				dir = Path.GetDirectoryName(dir);
			}
			return Directory.GetCurrentDirectory();
		}

		/// <summary>Sets the data root (folder with Assets/Resources; null = search upward from the current
		/// directory), the screen size and Application.persistentDataPath (null = a temp folder).</summary>
		public static void Init(string dataRoot, int screenW, int screenH, string persistentDataPath)
		{
			s_DataRoot = dataRoot;
			Screen.s_Width = screenW;
			Screen.s_Height = screenH;
			s_PersistentDataPath = persistentDataPath;
			if (persistentDataPath != null) Directory.CreateDirectory(persistentDataPath);
			PlayerPrefs.Unload();
			SystemInfo.Reset();
		}

		// ------------------------------------------------------------------ object lists
		static readonly List<GameObject> s_GameObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Queue<string[]> s_NativeMessages = new Queue<string[]>();

		class InvokeEntry
		{
			public MonoBehaviour Owner;
			public string Method;
			public float Due;
			public float Repeat;
		}

		internal static void RegisterGameObject(GameObject go) { s_GameObjects.Add(go); }
		internal static List<GameObject> SceneObjectsSnapshot()
		{
			List<GameObject> l = new List<GameObject>(s_GameObjects.Count);
			foreach (GameObject go in s_GameObjects) if (!go.m_Destroyed) l.Add(go);
			return l;
		}

		/// <summary>All live scene GameObjects without a parent, in creation order.</summary>
		public static GameObject[] RootObjects()
		{
			List<GameObject> l = new List<GameObject>();
			foreach (GameObject go in s_GameObjects) if (!go.m_Destroyed && ReferenceEquals(go.transform.m_Parent, null)) l.Add(go);
			return l.ToArray();
		}

		/// <summary>All live scene GameObjects, in creation order.</summary>
		public static GameObject[] AllObjects() { return SceneObjectsSnapshot().ToArray(); }

		internal static List<Object> FindSceneObjects(Type type)
		{
			List<Object> r = new List<Object>();
			foreach (GameObject go in s_GameObjects)
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				if (type == typeof(GameObject)) { r.Add(go); continue; }
				foreach (Component c in go.m_Components)
					if (!c.m_Destroyed && type.IsInstanceOfType(c)) r.Add(c);
			}
			return r;
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name, false);
				if (t != null) return t;
			}
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types) if (t != null && t.Name == name) return t;
			}
			return null;
		}

		// ------------------------------------------------------------------ components and lifecycle
		internal static Component AddComponentTo(GameObject go, Type type)
		{
			if (go.m_Destroyed) throw new NullReferenceException("The object of type 'GameObject' has been destroyed.");
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("AddComponent: " + type + " is not a component type that can be added.");
				return null;
			}
			if (type == typeof(Transform)) return go.transform;
			if (type == typeof(RectTransform))
			{
				if (go.m_Transform is RectTransform rt0) return rt0;
				RectTransform rt = new RectTransform();
				rt.m_GameObject = go;
				Transform old = go.m_Transform;
				rt.CopyLocalFrom(old);
				rt.m_Parent = old.m_Parent;
				if (!ReferenceEquals(old.m_Parent, null)) { int i = old.m_Parent.m_Children.IndexOf(old); old.m_Parent.m_Children[i] = rt; }
				rt.m_Children = old.m_Children;
				foreach (Transform c in rt.m_Children) c.m_Parent = rt;
				old.m_Destroyed = true;
				go.m_Components[0] = rt;
				go.m_Transform = rt;
				return rt;
			}
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (rc.m_Type != null && ReferenceEquals(go.GetComponent(rc.m_Type), null)) AddComponentTo(go, rc.m_Type);

			ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (ctor == null)
			{
				Debug.LogError("AddComponent: " + type + " has no parameterless constructor.");
				return null;
			}
			// The GameObject is set before the constructor runs, as in the engine.
			Component comp = (Component)RuntimeHelpers.GetUninitializedObject(type);
			comp.m_GameObject = go;
			try { ctor.Invoke(comp, null); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); }
			comp.m_GameObject = go;
			go.m_Components.Add(comp);

			MonoBehaviour mb = comp as MonoBehaviour;
			if (mb != null && !go.m_IsAsset)
			{
				s_Behaviours.Add(mb);
				if (go.activeInHierarchy) AwakeAndEnable(mb);
			}
			return comp;
		}

		static void AwakeAndEnable(MonoBehaviour mb)
		{
			if (mb.m_Destroyed) return;
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				CallMessage(mb, "Awake");
			}
			if (!mb.m_Destroyed && mb.m_Enabled && !mb.m_EnabledCalled && mb.m_GameObject.activeInHierarchy)
			{
				mb.m_EnabledCalled = true;
				CallMessage(mb, "OnEnable");
			}
		}

		static void DisableBehaviour(MonoBehaviour mb)
		{
			if (mb.m_EnabledCalled)
			{
				mb.m_EnabledCalled = false;
				CallMessage(mb, "OnDisable");
			}
		}

		static void WalkActive(GameObject go, List<GameObject> into)
		{
			if (!go.m_ActiveSelf || go.m_Destroyed) return;
			into.Add(go);
			foreach (Transform c in go.m_Transform.m_Children.ToArray()) WalkActive(c.m_GameObject, into);
		}

		internal static void NotifyActivate(GameObject go)
		{
			List<GameObject> objs = new List<GameObject>();
			WalkActive(go, objs);
			foreach (GameObject o in objs)
				foreach (Component c in o.m_Components.ToArray())
					if (c is MonoBehaviour mb && !mb.m_Destroyed) AwakeAndEnable(mb);
		}

		internal static void NotifyDeactivate(GameObject go)
		{
			List<GameObject> objs = new List<GameObject>();
			WalkActive(go, objs);
			foreach (GameObject o in objs)
				foreach (Component c in o.m_Components.ToArray())
					if (c is MonoBehaviour mb && !mb.m_Destroyed)
					{
						DisableBehaviour(mb);
						StopCoroutines(mb, null, null, null);
					}
		}

		internal static void NotifyEnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || mb.m_Destroyed || ReferenceEquals(mb.m_GameObject, null) || mb.m_GameObject.m_IsAsset) return;
			if (!mb.m_GameObject.activeInHierarchy) return;
			if (mb.m_Enabled) AwakeAndEnable(mb);
			else DisableBehaviour(mb);
		}

		// ------------------------------------------------------------------ destroy
		internal static void ScheduleDestroy(Object obj, float t)
		{
			bool sceneThing = obj is GameObject || obj is Component;
			if (!sceneThing && t <= 0f) { obj.m_Destroyed = true; return; }
			if (obj is GameObject g)
			{
				if (g.m_IsAsset) { g.m_Destroyed = true; return; }
				if (t <= 0f) g.m_DestroyScheduled = true;
			}
			s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.s_Time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			if (obj is GameObject go) { DestroyGameObject(go); return; }
			if (obj is Component c)
			{
				if (c is Transform && !ReferenceEquals(c.m_GameObject, null) && ReferenceEquals(c.m_GameObject.m_Transform, c))
				{
					Debug.LogError("Can't destroy Transform component of '" + c.name + "'.");
					return;
				}
				if (c is MonoBehaviour mb) FinishBehaviour(mb);
				c.m_Destroyed = true;
				if (!ReferenceEquals(c.m_GameObject, null)) c.m_GameObject.m_Components.Remove(c);
				return;
			}
			obj.m_Destroyed = true;
		}

		static void FinishBehaviour(MonoBehaviour mb)
		{
			if (mb.m_Destroyed) return;
			DisableBehaviour(mb);
			StopCoroutines(mb, null, null, null);
			CancelInvoke(mb, null);
			if (mb.m_Awoken) CallMessage(mb, "OnDestroy");
			mb.m_Destroyed = true;
			s_Behaviours.Remove(mb);
		}

		static void DestroyGameObject(GameObject go)
		{
			if (go.m_Destroyed) return;
			foreach (Transform child in go.m_Transform.m_Children.ToArray()) DestroyGameObject(child.m_GameObject);
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb) DisableBehaviour(mb);
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb) FinishBehaviour(mb);
			foreach (Component c in go.m_Components) c.m_Destroyed = true;
			Transform p = go.m_Transform.m_Parent;
			if (!ReferenceEquals(p, null)) p.m_Children.Remove(go.m_Transform);
			go.m_Destroyed = true;
			s_GameObjects.Remove(go);
		}

		static void ProcessPendingDestroys()
		{
			if (s_PendingDestroy.Count == 0) return;
			List<KeyValuePair<Object, float>> due = new List<KeyValuePair<Object, float>>();
			for (int i = 0; i < s_PendingDestroy.Count; i++)
			{
				if (s_PendingDestroy[i].Value <= Time.s_Time) { due.Add(s_PendingDestroy[i]); s_PendingDestroy.RemoveAt(i); i--; }
			}
			foreach (KeyValuePair<Object, float> kv in due)
			{
				try { DestroyNow(kv.Key); }
				catch (Exception e) { Report(e); }
			}
		}

		// ------------------------------------------------------------------ instantiate
		internal static Object InstantiateObject(Object original, Transform parent, bool setPose, Vector3 pos, Quaternion rot)
		{
			GameObject srcGo = original as GameObject;
			Component srcComp = original as Component;
			if (ReferenceEquals(srcGo, null) && !ReferenceEquals(srcComp, null)) srcGo = srcComp.gameObject;
			if (ReferenceEquals(srcGo, null))
			{
				Object o = original.CloneObject();
				o.name = original.name + "(Clone)";
				return o;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
			GameObject clone = CloneHierarchy(srcGo, map);
			clone.name = srcGo.name + "(Clone)";
			foreach (Object o in map.Values) if (o is Component c) RemapReferences(c, map);
			if (!ReferenceEquals(parent, null)) clone.transform.SetParent(parent, false);
			if (setPose) { clone.transform.position = pos; clone.transform.rotation = rot; }
			// Register (creation order: parent before children), then Awake/OnEnable the active ones.
			List<GameObject> all = new List<GameObject>();
			CollectAll(clone, all);
			foreach (GameObject g in all)
			{
				g.m_IsAsset = false;
				RegisterGameObject(g);
				foreach (Component c in g.m_Components) if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
			}
			if (clone.activeInHierarchy) NotifyActivate(clone);
			if (!ReferenceEquals(srcComp, null)) return map[srcComp];
			return clone;
		}

		static void CollectAll(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform c in go.m_Transform.m_Children) CollectAll(c.m_GameObject, into);
		}

		static GameObject CloneHierarchy(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject dst = new GameObject(src.name, true);
			dst.layer = src.layer;
			dst.m_ActiveSelf = src.m_ActiveSelf;
			Transform t = (Transform)src.m_Transform.CloneObject();
			t.ResetCloneState();
			t.m_GameObject = dst;
			dst.m_Components[0] = t;
			dst.m_Transform = t;
			map[src] = dst;
			map[src.m_Transform] = t;
			for (int i = 1; i < src.m_Components.Count; i++)
			{
				Component c = src.m_Components[i];
				if (c.m_Destroyed) continue;
				Component c2 = (Component)c.CloneObject();
				c2.m_GameObject = dst;
				if (c2 is MonoBehaviour mb) { mb.m_Awoken = false; mb.m_Started = false; mb.m_EnabledCalled = false; }
				dst.m_Components.Add(c2);
				map[c] = c2;
			}
			foreach (Transform child in src.m_Transform.m_Children)
			{
				if (child.m_Destroyed) continue;
				GameObject cc = CloneHierarchy(child.m_GameObject, map);
				cc.m_Transform.m_Parent = t;
				t.m_Children.Add(cc.m_Transform);
			}
			return dst;
		}

		static void RemapReferences(Component c, Dictionary<Object, Object> map)
		{
			for (Type ty = c.GetType(); ty != null && ty != typeof(Component) && ty != typeof(Object); ty = ty.BaseType)
			{
				if (ty.Assembly == typeof(EngineHost).Assembly) break;
				foreach (FieldInfo f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly) continue;
					object v = f.GetValue(c);
					if (v is Object o && map.TryGetValue(o, out Object n)) f.SetValue(c, n);
				}
			}
		}

		sealed class ReferenceComparer : IEqualityComparer<Object>
		{
			public static readonly ReferenceComparer Instance = new ReferenceComparer();
			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(Object o) { return RuntimeHelpers.GetHashCode(o); }
		}

		// ------------------------------------------------------------------ messages by reflection
		static readonly Dictionary<(Type, string), MethodInfo> s_MessageCache = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Finds an instance method by name (any visibility) on the type or its bases below MonoBehaviour.
		/// With a value, a one-parameter overload accepting it is preferred.</summary>
		internal static MethodInfo FindMethod(Type type, string name, object value)
		{
			MethodInfo zero = null, one = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0 && zero == null) zero = m;
					else if (ps.Length == 1 && one == null && (value == null ? !ps[0].ParameterType.IsValueType || Nullable.GetUnderlyingType(ps[0].ParameterType) != null : ps[0].ParameterType.IsInstanceOfType(value))) one = m;
				}
			}
			if (value != null) return one ?? zero;
			return zero ?? one;
		}

		static MethodInfo MessageMethod(Type type, string name)
		{
			lock (s_MessageCache)
			{
				if (s_MessageCache.TryGetValue((type, name), out MethodInfo m)) return m;
				m = null;
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (mi.Name == name && mi.GetParameters().Length == 0 && !mi.IsGenericMethodDefinition) { m = mi; break; }
					}
					if (m != null) break;
				}
				s_MessageCache[(type, name)] = m;
				return m;
			}
		}

		/// <summary>Calls a parameterless message method if the behaviour has one. Returns its result.</summary>
		internal static object CallMessage(MonoBehaviour mb, string name)
		{
			MethodInfo m = MessageMethod(mb.GetType(), name);
			if (m == null) return null;
			return Invoke(mb, m, null);
		}

		static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
			return null;
		}

		internal static void Report(Exception e)
		{
			if (e is TargetInvocationException tie && tie.InnerException != null) e = tie.InnerException;
			if (RethrowExceptions) ExceptionDispatchInfo.Capture(e).Throw();
			Errors.Add(e);
			Debug.LogException(e);
		}

		internal static bool SendMessageTo(GameObject go, string methodName, object value)
		{
			bool any = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed) continue;
				MethodInfo m = FindMethod(mb.GetType(), methodName, value);
				if (m == null) continue;
				any = true;
				object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
				// As in the engine, an exception in the receiver is logged, not thrown to the sender.
				try { m.Invoke(mb, args); }
				catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
			}
			return any;
		}

		static void SendToAll(string name, object arg)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Destroyed || !mb.m_Awoken) continue;
				MethodInfo m = FindMethod(mb.GetType(), name, arg);
				if (m == null) continue;
				Invoke(mb, m, m.GetParameters().Length == 0 ? null : new object[] { arg });
			}
		}

		/// <summary>Sends OnApplicationPause(paused) to every behaviour, as the device does when the app goes to the background.</summary>
		public static void ApplicationPause(bool paused) { SendToAll("OnApplicationPause", paused); }
		/// <summary>Sends OnApplicationQuit to every behaviour, then saves PlayerPrefs (as the engine does on quit).</summary>
		public static void ApplicationQuit()
		{
			SendToAll("OnApplicationQuit", null);
			PlayerPrefs.Save();
		}

		/// <summary>What a new Unity scene holds: a "Main Camera" GameObject (Camera, GUILayer) at (0, 1, -10).
		/// For scene setups registered with RegisterScene.</summary>
		public static GameObject CreateDefaultCamera()
		{
			GameObject go = new GameObject("Main Camera");
			go.AddComponent<Camera>();
			go.AddComponent<GUILayer>();
			go.transform.position = new Vector3(0f, 1f, -10f);
			return go;
		}

		/// <summary>The user types text on the open soft keyboard (TouchScreenKeyboard) and presses done; false if none is open.</summary>
		public static bool KeyboardType(string text) { return TouchScreenKeyboard.StandInFinish(text ?? ""); }
		/// <summary>The user closes the open soft keyboard without typing (text unchanged, done); false if none is open.</summary>
		public static bool KeyboardCancel() { return TouchScreenKeyboard.StandInFinish(null); }
		/// <summary>Whether a soft keyboard is waiting for input.</summary>
		public static bool KeyboardOpen { get { return TouchScreenKeyboard.StandInIsOpen; } }

		/// <summary>What the Java side's UnitySendMessage does: calls method(message) on the active GameObject
		/// named objectName, at the start of the next frame.</summary>
		public static void SendNativeMessage(string objectName, string methodName, string message)
		{
			lock (s_NativeMessages) s_NativeMessages.Enqueue(new[] { objectName, methodName, message });
		}

		static void DeliverNativeMessages()
		{
			while (true)
			{
				string[] msg;
				lock (s_NativeMessages)
				{
					if (s_NativeMessages.Count == 0) return;
					msg = s_NativeMessages.Dequeue();
				}
				GameObject go = GameObject.Find(msg[0]);
				if (go == null) { Debug.LogWarning("UnitySendMessage: no GameObject named '" + msg[0] + "'"); continue; }
				try { SendMessageTo(go, msg[1], msg[2]); }
				catch (Exception e) { Report(e); }
			}
		}

		// ------------------------------------------------------------------ coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine co = new Coroutine();
			co.m_Owner = owner;
			co.m_Routine = routine;
			co.m_MethodName = methodName;
			if (owner.m_Destroyed || ReferenceEquals(owner.m_GameObject, null) || !owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				co.m_Done = true;
				return co;
			}
			s_Coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			if (co.m_Done) return;
			bool more;
			try { more = co.m_Routine.MoveNext(); }
			catch (Exception e) { co.m_Done = true; Report(e); return; }
			if (!more) { co.m_Done = true; return; }
			SetWait(co, co.m_Routine.Current);
		}

		static void SetWait(Coroutine co, object y)
		{
			co.m_WaitOn = null;
			co.m_Poll = null;
			co.m_WaitKind = 0;
			co.m_ResumeFrame = Time.s_FrameCount + 1;
			if (y == null) return;
			if (y is WaitForSeconds ws) { co.m_WaitKind = 1; co.m_ResumeTime = Time.s_Time + ws.m_Seconds; return; }
			if (y is Coroutine c) { co.m_WaitKind = 3; co.m_WaitOn = c; return; }
			if (y is AsyncOperation op) { co.m_WaitKind = 4; co.m_Poll = () => op.isDone; return; }
			if (y is WWW www) { co.m_WaitKind = 4; co.m_Poll = () => www.isDone; return; }
			if (y is IEnumerator e)
			{
				Coroutine child = StartCoroutine(co.m_Owner, e, null);
				co.m_WaitKind = 3; co.m_WaitOn = child;
				return;
			}
		}

		static bool Ready(Coroutine co)
		{
			switch (co.m_WaitKind)
			{
				case 0: return Time.s_FrameCount >= co.m_ResumeFrame;
				case 1: return Time.s_Time >= co.m_ResumeTime;
				case 3: return co.m_WaitOn == null || co.m_WaitOn.m_Done;
				case 4:
					try { return co.m_Poll(); } catch (Exception e) { Report(e); return true; }
			}
			return true;
		}

		static void RunCoroutines()
		{
			// Several passes so that a parent waiting on a child that just finished resumes in the same frame.
			for (int pass = 0; pass < 8; pass++)
			{
				bool progressed = false;
				foreach (Coroutine co in s_Coroutines.ToArray())
				{
					if (co.m_Done) continue;
					MonoBehaviour o = co.m_Owner;
					if (o.m_Destroyed || ReferenceEquals(o.m_GameObject, null) || !o.m_GameObject.activeInHierarchy) { co.m_Done = true; continue; }
					if (co.m_WaitKind == 3 && pass > 0 && (co.m_WaitOn == null || co.m_WaitOn.m_Done) || pass == 0 && Ready(co))
					{
						Step(co);
						progressed = true;
					}
				}
				s_Coroutines.RemoveAll(c => c.m_Done);
				if (!progressed) break;
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine, string methodName, Coroutine handle)
		{
			foreach (Coroutine co in s_Coroutines)
			{
				if (!ReferenceEquals(co.m_Owner, owner) || co.m_Done) continue;
				if (routine != null && !ReferenceEquals(co.m_Routine, routine)) continue;
				if (methodName != null && co.m_MethodName != methodName) continue;
				if (handle != null && !ReferenceEquals(co, handle)) continue;
				co.m_Done = true;
			}
		}

		/// <summary>Number of running coroutines (for tests).</summary>
		public static int CoroutineCount { get { int n = 0; foreach (Coroutine c in s_Coroutines) if (!c.m_Done) n++; return n; } }

		// ------------------------------------------------------------------ invoke
		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			s_Invokes.Add(new InvokeEntry { Owner = owner, Method = method, Due = Time.s_Time + time, Repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			s_Invokes.RemoveAll(e => ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method));
		}
		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return s_Invokes.Exists(e => ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method));
		}
		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (e.Owner.m_Destroyed) { s_Invokes.Remove(e); continue; }
				if (Time.s_Time < e.Due || !e.Owner.IsActiveAndEnabled) continue;
				if (e.Repeat > 0f) e.Due += e.Repeat; else s_Invokes.Remove(e);
				MethodInfo m = FindMethod(e.Owner.GetType(), e.Method, null);
				if (m != null && m.GetParameters().Length == 0) Invoke(e.Owner, m, null);
				else Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
			}
		}

		// ------------------------------------------------------------------ scenes
		sealed class SceneEntry
		{
			public string Name;
			public Type Root;
			public Action<GameObject> Setup;
		}
		static readonly List<SceneEntry> s_Scenes = new List<SceneEntry>();
		static SceneEntry s_PendingScene;
		static AsyncOperation s_PendingSceneOp;
		internal static string s_LoadedLevelName = "";

		/// <summary>Scene name -> root component: loading the scene creates a GameObject named after the
		/// scene and adds the component to it.</summary>
		public static void RegisterScene(string name, Type rootComponent)
		{
			s_Scenes.RemoveAll(s => s.Name == name);
			s_Scenes.Add(new SceneEntry { Name = name, Root = rootComponent });
		}
		/// <summary>Scene name -> setup: loading the scene creates a GameObject named after the scene and
		/// passes it to setup.</summary>
		public static void RegisterScene(string name, Action<GameObject> setup)
		{
			s_Scenes.RemoveAll(s => s.Name == name);
			s_Scenes.Add(new SceneEntry { Name = name, Setup = setup });
		}
		public static string[] SceneNames()
		{
			List<string> l = new List<string>();
			foreach (SceneEntry s in s_Scenes) l.Add(s.Name);
			return l.ToArray();
		}

		static SceneEntry FindScene(string name)
		{
			foreach (SceneEntry s in s_Scenes) if (s.Name == name) return s;
			return null;
		}

		internal static AsyncOperation RequestLoad(string name)
		{
			SceneEntry s = FindScene(name);
			if (s == null)
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			AsyncOperation op = new AsyncOperation();
			s_PendingScene = s;
			s_PendingSceneOp = op;
			op.m_Progress = 0.9f;
			return op;
		}

		/// <summary>Loads a registered scene at once (for the host's first scene): destroys every root object not
		/// kept by DontDestroyOnLoad, then creates the scene's root object.</summary>
		public static void LoadScene(string name)
		{
			SceneEntry s = FindScene(name);
			if (s == null) throw new ArgumentException("Scene not registered: " + name);
			DoLoad(s, null);
		}

		static void DoLoad(SceneEntry s, AsyncOperation op)
		{
			ProcessPendingDestroysAll();
			foreach (GameObject go in RootObjects())
			{
				if (go.m_DontDestroyOnLoad) continue;
				try { DestroyNow(go); } catch (Exception e) { Report(e); }
			}
			s_PendingDestroy.RemoveAll(kv => kv.Key.m_Destroyed);
			s_LoadedLevelName = s.Name;
			Time.s_LevelLoadTime = Time.s_Time;
			CreateSceneObjects(s.Name);
			GameObject root = new GameObject(s.Name);
			try
			{
				if (s.Root != null) root.AddComponent(s.Root);
				if (s.Setup != null) s.Setup(root);
			}
			catch (Exception e) { Report(e); }
			if (op != null) op.SetDone();
		}

		/// <summary>The scene's other objects (what an engine scene file holds besides the root): every
		/// Assets/Scenes/&lt;scene&gt;/*.prefab under DataRoot, in name order, made as a root object named after the file.</summary>
		static void CreateSceneObjects(string scene)
		{
			string dir = Path.Combine(DataRoot, "Assets", "Scenes", scene);
			if (!Directory.Exists(dir)) return;
			string[] files = Directory.GetFiles(dir, "*.prefab");
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string f in files)
			{
				try
				{
					GameObject asset = AssetLoader.FromFile(f, typeof(GameObject)) as GameObject;
					if (ReferenceEquals(asset, null)) continue;
					Object go = Object.Instantiate(asset);
					go.name = asset.name;
				}
				catch (Exception e) { Report(e); }
			}
		}

		static void ProcessPendingDestroysAll()
		{
			foreach (KeyValuePair<Object, float> kv in s_PendingDestroy.ToArray())
			{
				if (kv.Key is GameObject g && !g.m_DestroyScheduled) continue;
				if (kv.Value > Time.s_Time) continue;
				s_PendingDestroy.Remove(kv);
				try { DestroyNow(kv.Key); } catch (Exception e) { Report(e); }
			}
		}

		// ------------------------------------------------------------------ frame loop
		public static int FrameCount { get { return Time.s_FrameCount; } }

		/// <summary>Runs one frame: time advances by FrameTime (or 1/Time.captureFramerate); native messages, pending Start, Update,
		/// coroutines, Invoke, LateUpdate, camera render messages (OnPreRender/OnRenderObject/OnPostRender),
		/// OnGUI, end-of-frame destroys, then a pending scene load.</summary>
		public static void RunFrame()
		{
			WaitForNetwork();
			// Time.captureFramerate, when set, fixes the frame time as in the engine.
			Time.Advance(Time.captureFramerate > 0 ? 1f / Time.captureFramerate : FrameTime);
			Input.BeginFrame();
			{
				DeliverNativeMessages();
				RunStarts();
				ForEachStarted("Update");
				RunCoroutines();
				RunInvokes();
				ForEachStarted("LateUpdate");
				RenderCameras();
				GuiCalls.Clear();
				GUI.BeginFrame();
				ForEachStarted("OnGUI");
				ProcessPendingDestroys();
				if (s_PendingScene != null)
				{
					SceneEntry s = s_PendingScene; AsyncOperation op = s_PendingSceneOp;
					s_PendingScene = null; s_PendingSceneOp = null;
					DoLoad(s, op);
				}
			}
		}

		/// <summary>Runs n frames.</summary>
		public static void RunFrames(int n) { for (int i = 0; i < n; i++) RunFrame(); }

		/// <summary>Runs frames until cond() is true or maxFrames have run; returns cond().</summary>
		public static bool RunUntil(Func<bool> cond, int maxFrames)
		{
			for (int i = 0; i < maxFrames && !cond(); i++) RunFrame();
			return cond();
		}

		static void WaitForNetwork()
		{
			int ms = NetworkWaitMs >= 0 ? NetworkWaitMs : (int)(FrameTime * 1000f);
			if (ms > 0) WWW.WaitAny(ms);
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 16; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				{
					if (mb.m_Started || !mb.m_Awoken || mb.m_Destroyed || !mb.m_Enabled || !mb.m_GameObject.activeInHierarchy) continue;
					mb.m_Started = true;
					any = true;
					object r = CallMessage(mb, "Start");
					if (r is IEnumerator e && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) StartCoroutine(mb, e, "Start");
				}
				if (!any) break;
			}
		}

		static void ForEachStarted(string message)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (!mb.m_Started || mb.m_Destroyed || !mb.m_Enabled || !mb.m_GameObject.activeInHierarchy) continue;
				CallMessage(mb, message);
			}
		}

		static void RenderCameras()
		{
			List<Camera> cams = new List<Camera>();
			foreach (Object o in FindSceneObjects(typeof(Camera))) if (((Camera)o).enabled) cams.Add((Camera)o);
			cams.Sort((a, b) => a.depth.CompareTo(b.depth));
			foreach (Camera cam in cams)
			{
				Camera.s_Current = cam;
				foreach (Component c in cam.gameObject.m_Components.ToArray())
					if (c is MonoBehaviour mb && mb.m_Started && !mb.m_Destroyed && mb.m_Enabled) CallMessage(mb, "OnPreRender");
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
					if (mb.m_Started && !mb.m_Destroyed && mb.m_Enabled && mb.m_GameObject.activeInHierarchy) CallMessage(mb, "OnRenderObject");
				foreach (Component c in cam.gameObject.m_Components.ToArray())
					if (c is MonoBehaviour mb && mb.m_Started && !mb.m_Destroyed && mb.m_Enabled) CallMessage(mb, "OnPostRender");
			}
			Camera.s_Current = null;
		}

		// ------------------------------------------------------------------ input injection (Unity screen
		// coordinates: origin bottom-left, y grows upward)
		/// <summary>Queues a touch event for finger fingerId; applied at the start of the next frame (one event per finger per frame).</summary>
		public static void Touch(float x, float y, TouchPhase phase, int fingerId = 0) { Input.Inject(fingerId, new Vector2(x, y), phase); }
		public static void InjectTouchBegin(float x, float y, int fingerId = 0) { Touch(x, y, TouchPhase.Began, fingerId); }
		public static void InjectTouchMove(float x, float y, int fingerId = 0) { Touch(x, y, TouchPhase.Moved, fingerId); }
		public static void InjectTouchEnd(float x, float y, int fingerId = 0) { Touch(x, y, TouchPhase.Ended, fingerId); }
		/// <summary>Begin in the next frame, end in the frame after.</summary>
		public static void Tap(float x, float y) { InjectTouchBegin(x, y); InjectTouchEnd(x, y); }
		/// <summary>Key held for exactly the next frame (GetKeyDown and GetKey true then, GetKeyUp the frame after).</summary>
		public static void PressKey(KeyCode key) { Input.InjectKey(key); }

		// ------------------------------------------------------------------ reset
		/// <summary>Clears everything (objects without callbacks, coroutines, scenes, input, time, prefs cache,
		/// Social and billing stand-in state, errors) — for tests.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_GameObjects.ToArray())
			{
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components) c.m_Destroyed = true;
			}
			s_GameObjects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_PendingDestroy.Clear();
			lock (s_NativeMessages) s_NativeMessages.Clear();
			s_Scenes.Clear();
			s_PendingScene = null;
			s_PendingSceneOp = null;
			s_LoadedLevelName = "";
			Errors.Clear();
			OpenedUrls.Clear();
			GuiCalls.Clear();
			QuitRequested = false;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Unload();
			Social.ResetStandIn();
			AndroidBilling.Reset();
			AndroidJavaObject.ResetStandIn();
			Application.ResetStandIn();
			Resources.ClearCache();
			TouchScreenKeyboard.Reset();
			SystemInfo.Reset();
		}
	}
}
