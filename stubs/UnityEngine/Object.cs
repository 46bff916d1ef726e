// Plain stand-in for the Unity engine (no renderer): Object, GameObject, Component, Behaviour,
// MonoBehaviour. Objects live in EngineHost's lists; message methods (Awake, Start, Update, ...) are
// found by reflection and called by EngineHost.RunFrame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextId;
		internal int m_InstanceID;
		internal bool m_Destroyed;
		string m_Name = "";

		public Object() { m_InstanceID = Interlocked.Increment(ref s_NextId); }

		public virtual string name { get { return m_Name; } set { m_Name = value ?? ""; } }
		public int GetInstanceID() { return m_InstanceID; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn) return xn && yn;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		/// <summary>
		/// Unity's Equals treats a destroyed Object argument like null, so two destroyed objects
		/// compare equal there. Here any non-null argument is compared by reference only.
		/// </summary>
		public override bool Equals(object other)
		{
			if (other == null) return m_Destroyed;
			return ReferenceEquals(this, other);
		}
		public override int GetHashCode() { return m_InstanceID; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>Called on a fresh copy made by Instantiate, to un-share per-instance collections.</summary>
		internal virtual void OnCloned() { }

		internal Object CloneObject()
		{
			Object o = (Object)MemberwiseClone();
			o.m_InstanceID = Interlocked.Increment(ref s_NextId);
			o.m_Destroyed = false;
			o.OnCloned();
			return o;
		}

		/// <summary>GameObjects and components go at the end of the frame (OnDestroy is called); other
		/// objects (textures, materials, ...) at once. t &gt; 0 delays by t seconds of Time.time.</summary>
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			EngineHost.ScheduleDestroy(obj, t);
		}
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj)) return;
			EngineHost.DestroyNow(obj);
		}

		/// <summary>Keeps the object's root GameObject across Application.LoadLevel.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (ReferenceEquals(go, null) && target is Component c) go = c.gameObject;
			if (ReferenceEquals(go, null)) return;
			Transform t = go.transform;
			while (!ReferenceEquals(t.parent, null)) t = t.parent;
			t.gameObject.m_DontDestroyOnLoad = true;
		}

		public static Object Instantiate(Object original)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			return EngineHost.InstantiateObject(original, null, false, Vector3.zero, Quaternion.identity);
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			return EngineHost.InstantiateObject(original, null, true, position, rotation);
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in EngineHost.FindSceneObjects(type)) return o;
			return null;
		}
		public static Object[] FindObjectsOfType(Type type) { return EngineHost.FindSceneObjects(type).ToArray(); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroyOnLoad;
		/// <summary>Asset (prefab loaded by Resources/AssetBundle): not part of the scene, never updated.</summary>
		internal bool m_IsAsset;
		internal bool m_DestroyScheduled;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			m_IsAsset = asset;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (!asset) EngineHost.RegisterGameObject(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }

		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed) return false;
				for (Transform t = m_Transform; !ReferenceEquals(t, null); t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool wasActive = activeInHierarchy;
			if (!value && !m_IsAsset && wasActive) EngineHost.NotifyDeactivate(this);
			m_ActiveSelf = value;
			if (value && !m_IsAsset && activeInHierarchy) EngineHost.NotifyActivate(this);
		}

		// --- components ---
		public Component AddComponent(Type componentType) { return EngineHost.AddComponentTo(this, componentType); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>()
		{
			List<T> l = new List<T>();
			foreach (Component c in m_Components) if (!c.m_Destroyed && c is T tc) l.Add(tc);
			return l.ToArray();
		}
		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> l = new List<T>();
			CollectInChildren(this, includeInactive, l);
			return l.ToArray();
		}
		static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> l)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.m_Components) if (!c.m_Destroyed && c is T tc) l.Add(tc);
			foreach (Transform child in go.m_Transform.m_Children.ToArray()) CollectInChildren(child.m_GameObject, includeInactive, l);
		}

		// Unity 4 shortcut properties.
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

		/// <summary>Calls methodName (with value when it takes one argument) on every MonoBehaviour of the object.</summary>
		public void SendMessage(string methodName, object value)
		{
			if (!EngineHost.SendMessageTo(this, methodName, value)) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>Active scene objects only. "a/b/c" is a path from an object "a" down its children; a plain
		/// name matches any object.</summary>
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.IndexOf('/') >= 0)
			{
				bool rooted = name.StartsWith("/");
				string path = rooted ? name.Substring(1) : name;
				int slash = path.IndexOf('/');
				string first = slash < 0 ? path : path.Substring(0, slash);
				string rest = slash < 0 ? null : path.Substring(slash + 1);
				foreach (GameObject go in EngineHost.SceneObjectsSnapshot())
				{
					if (go.name != first || (rooted && !ReferenceEquals(go.m_Transform.m_Parent, null))) continue;
					if (rest == null) { if (go.activeInHierarchy) return go; continue; }
					Transform t = go.m_Transform.Find(rest);
					if (!ReferenceEquals(t, null) && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
				}
				return null;
			}
			foreach (GameObject go in EngineHost.SceneObjectsSnapshot())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return ReferenceEquals(m_GameObject, null) ? null : m_GameObject.m_Transform; } }
		public override string name
		{
			get { return ReferenceEquals(m_GameObject, null) ? base.name : m_GameObject.name; }
			set { if (ReferenceEquals(m_GameObject, null)) base.name = value; else m_GameObject.name = value; }
		}

		GameObject Go
		{
			get
			{
				if (ReferenceEquals(m_GameObject, null)) throw new NullReferenceException("The component " + GetType().Name + " is not attached to a GameObject.");
				return m_GameObject;
			}
		}

		public T GetComponent<T>() { return Go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return Go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return Go.GetComponentInChildren<T>(); }

		public Animation animation { get { return Go.animation; } }
		public Camera camera { get { return Go.camera; } }
		public Renderer renderer { get { return Go.renderer; } }
		public Collider collider { get { return Go.collider; } }
		public ParticleSystem particleSystem { get { return Go.particleSystem; } }
		public GUIText guiText { get { return Go.guiText; } }
		public GUITexture guiTexture { get { return Go.guiTexture; } }

		public void SendMessage(string methodName, object value) { Go.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		/// <summary>Toggling calls OnEnable/OnDisable when the GameObject is active.</summary>
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				EngineHost.NotifyEnabledChanged(this);
			}
		}
		internal bool IsActiveAndEnabled
		{
			get { return m_Enabled && !ReferenceEquals(m_GameObject, null) && m_GameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_EnabledCalled;

		// --- coroutines ---
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			return EngineHost.StartCoroutine(this, routine, null);
		}
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = EngineHost.FindMethod(GetType(), methodName, value);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
			IEnumerator e = m.Invoke(this, args) as IEnumerator;
			if (e == null) return null;
			return EngineHost.StartCoroutine(this, e, methodName);
		}
		public void StopCoroutine(IEnumerator routine) { EngineHost.StopCoroutines(this, routine, null, null); }
		public void StopCoroutine(string methodName) { EngineHost.StopCoroutines(this, null, methodName, null); }
		public void StopCoroutine(Coroutine routine) { EngineHost.StopCoroutines(this, null, null, routine); }
		public void StopAllCoroutines() { EngineHost.StopCoroutines(this, null, null, null); }

		// --- invoke ---
		public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { EngineHost.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { EngineHost.CancelInvoke(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}

	// --- yield instructions ---
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	/// <summary>A running coroutine; yield it to wait until it is done.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_MethodName;
		internal bool m_Done;
		internal int m_WaitKind;        // 0 next frame, 1 time, 3 coroutine, 4 poll
		internal int m_ResumeFrame;
		internal float m_ResumeTime;
		internal Coroutine m_WaitOn;
		internal Func<bool> m_Poll;
		internal Coroutine() { }
	}

	/// <summary>Asynchronous operation (scene load, unload); yield it to wait until isDone.</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;
		internal float m_Progress;
		public bool isDone { get { return m_IsDone; } }
		public float progress { get { return m_IsDone ? 1f : m_Progress; } }
		internal void SetDone() { m_IsDone = true; m_Progress = 1f; }
	}

	// --- attributes ---
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
	/// <summary>Honoured by AddComponent: the required component is added first when missing.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type m_Type;
		public RequireComponent(Type requiredComponent) { m_Type = requiredComponent; }
	}
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public abstract class PropertyAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class RangeAttribute : PropertyAttribute
	{
		public readonly float min;
		public readonly float max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}
}
