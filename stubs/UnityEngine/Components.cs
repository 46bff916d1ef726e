// Plain stand-in for the Unity engine (no renderer): the built-in components as data holders —
// Camera (with real perspective math), renderers, particle systems, colliders (ray test against their
// box), Animation/AnimationState/AnimationClip (times follow Time.time), AudioSource (flags and times),
// Canvas.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Unity's built-in components as plain data holders. Camera builds its projection from
	/// fieldOfView, aspect and the Screen size, and converts points between world and screen
	/// through its transform's matrices. Collider.Raycast moves the ray into local space and clips
	/// it against a box. AnimationState and AudioSource work out their play time and end from
	/// Time.time each time they are read, with no per-frame update. Renderer and ParticleSystem
	/// only store what is set on them.
	/// </summary>
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	/// <summary>Perspective camera looking down its transform's +z (camera space -z, as in Unity).</summary>
	public sealed class Camera : Behaviour
	{
		internal static Camera s_Current;
		Matrix4x4? m_CustomProjection;
		Matrix4x4? m_CustomWorldToCamera;
		float? m_Aspect;

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		/// <summary>Viewport rectangle (0..1 of the screen).</summary>
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		Rect PixelRect { get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); } }
		public float aspect
		{
			get { if (m_Aspect.HasValue) return m_Aspect.Value; Rect p = PixelRect; return p.height > 0f ? p.width / p.height : 1f; }
			set { m_Aspect = value; }
		}
		public Matrix4x4 projectionMatrix
		{
			get { return m_CustomProjection ?? Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane); }
			set { m_CustomProjection = value; }
		}
		public Matrix4x4 worldToCameraMatrix
		{
			get { return m_CustomWorldToCamera ?? Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * transform.worldToLocalMatrix; }
			set { m_CustomWorldToCamera = value; }
		}
		public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

		/// <summary>z of the result is the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 view = worldToCameraMatrix.MultiplyPoint3x4(position);
			Vector4 clip = projectionMatrix * new Vector4(view.x, view.y, view.z, 1f);
			float w = clip.w != 0f ? clip.w : 1f;
			Rect p = PixelRect;
			return new Vector3(p.x + (clip.x / w + 1f) * 0.5f * p.width, p.y + (clip.y / w + 1f) * 0.5f * p.height, -view.z);
		}
		/// <summary>z of the argument is the distance in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect p = PixelRect;
			float nx = p.width != 0f ? (position.x - p.x) / p.width * 2f - 1f : 0f;
			float ny = p.height != 0f ? (position.y - p.y) / p.height * 2f - 1f : 0f;
			float d = position.z;
			Vector3 view;
			if (m_CustomProjection.HasValue)
			{
				Matrix4x4 inv = projectionMatrix.inverse;
				Vector4 a4 = inv * new Vector4(nx, ny, -1f, 1f), b4 = inv * new Vector4(nx, ny, 1f, 1f);
				Vector3 a = (Vector3)a4 / (a4.w != 0f ? a4.w : 1f), b = (Vector3)b4 / (b4.w != 0f ? b4.w : 1f);
				float t = (b.z - a.z) != 0f ? (-d - a.z) / (b.z - a.z) : 0f;
				view = a + (b - a) * t;
			}
			else
			{
				float th = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
				view = new Vector3(nx * d * th * aspect, ny * d * th, -d);
			}
			return cameraToWorldMatrix.MultiplyPoint3x4(view);
		}
		/// <summary>x and y 0..1 of the camera's rect; z is the distance in front of the camera.</summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Rect p = PixelRect;
			return ScreenToWorldPoint(new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z));
		}
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 a = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 b = ScreenToWorldPoint(new Vector3(position.x, position.y, farClipPlane));
			return new Ray(a, b - a);
		}

		/// <summary>Kept only (nothing is rendered).</summary>
		public void SetReplacementShader(Shader shader, string replacementTag) { }

		/// <summary>The camera whose render messages are being sent (null outside them).</summary>
		public static Camera current { get { return s_Current; } }
	}

	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];
		bool m_Instanced;

		public bool enabled { get; set; } = true;
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }

		/// <summary>As in Unity, the first use of material/materials makes per-renderer copies.</summary>
		public Material material
		{
			get { Instance(); return m_Materials[0]; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; m_Instanced = true; }
		}
		public Material[] materials
		{
			get { Instance(); return (Material[])m_Materials.Clone(); }
			set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; m_Instanced = true; }
		}
		void Instance()
		{
			if (m_Materials.Length == 0) m_Materials = new[] { new Material(Shader.Find("Diffuse")) };
			if (m_Instanced) return;
			for (int i = 0; i < m_Materials.Length; i++)
				if (m_Materials[i] != null) { Material m = new Material(m_Materials[i]); m.name = m_Materials[i].name + " (Instance)"; m_Materials[i] = m; }
			m_Instanced = true;
		}
		internal override void OnCloned() { m_Materials = (Material[])m_Materials.Clone(); m_Instanced = false; }
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
	}

	/// <summary>
	/// This MeshFilter has no mesh or sharedMesh property, unlike Unity's MeshFilter, which exposes
	/// both.
	/// </summary>
	public class MeshFilter : Component { }

	/// <summary>No simulation: a system is alive for a second after it is added (or copied), and while it holds
	/// particles set by SetParticles.</summary>
	public sealed class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
		}

		Particle[] m_Particles = new Particle[0];
		float m_Start = Time.time;

		public float playbackSpeed { get; set; } = 1f;
		public float startSize { get; set; } = 1f;
		public float startSpeed { get; set; } = 5f;
		public int particleCount { get { return m_Particles.Length; } }

		public bool IsAlive() { return m_Particles.Length > 0 || Time.time - m_Start < 1f; }
		public int GetParticles(Particle[] particles)
		{
			int n = Math.Min(particles.Length, m_Particles.Length);
			Array.Copy(m_Particles, particles, n);
			return n;
		}
		public void SetParticles(Particle[] particles, int size)
		{
			size = Math.Max(0, Math.Min(size, particles.Length));
			m_Particles = new Particle[size];
			Array.Copy(particles, m_Particles, size);
		}
		internal override void OnCloned() { m_Particles = (Particle[])m_Particles.Clone(); m_Start = Time.time; }
	}

	public class Collider : Component
	{
		/// <summary>
		/// A collider type that does not override this is tested as a unit cube at its local
		/// origin, unlike Unity, which tests each collider's own shape and size.
		/// </summary>
		internal virtual void LocalBox(out Vector3 center, out Vector3 size) { center = Vector3.zero; size = Vector3.one; }

		/// <summary>Ray against the collider's box (a capsule uses its bounding box), in its local space.</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			if (gameObject == null || !gameObject.activeInHierarchy) return false;
			LocalBox(out Vector3 c, out Vector3 s);
			Matrix4x4 w2l = transform.worldToLocalMatrix;
			Vector3 o = w2l.MultiplyPoint3x4(ray.origin);
			Vector3 d = w2l.MultiplyVector(ray.direction);
			Vector3 mn = c - s * 0.5f, mx = c + s * 0.5f;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < mn[i] || o[i] > mx[i]) return false;
					continue;
				}
				float t1 = (mn[i] - o[i]) / d[i], t2 = (mx[i] - o[i]) / d[i];
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
				tmin = Math.Max(tmin, t1);
				tmax = Math.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			float tl = tmin >= 0f ? tmin : tmax;
			if (tl < 0f) return false;
			Vector3 worldHit = transform.localToWorldMatrix.MultiplyPoint3x4(o + d * tl);
			float dist = Vector3.Distance(ray.origin, worldHit);
			if (dist > maxDistance) return false;
			hitInfo.point = worldHit;
			hitInfo.distance = dist;
			hitInfo.collider = this;
			return true;
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float height { get; set; } = 2f;
		/// <summary>
		/// The radius is only an internal field here, while Unity's CapsuleCollider exposes it as
		/// the public radius property.
		/// </summary>
		internal float m_Radius = 0.5f;
		internal override void LocalBox(out Vector3 c, out Vector3 s)
		{
			c = center;
			s = new Vector3(m_Radius * 2f, Math.Max(height, m_Radius * 2f), m_Radius * 2f);
		}
	}

	public sealed class Canvas : Behaviour { }

	// ---------------------------------------------------------------- animation
	public enum WrapMode { Default = 0, Once = 1, Loop = 2 }
	/// <summary>
	/// Only AlwaysAnimate is defined here, while Unity's AnimationCullingType has further members
	/// such as BasedOnRenderers.
	/// </summary>
	public enum AnimationCullingType { AlwaysAnimate = 0 }

	public class Motion : Object { }

	public sealed class AnimationClip : Motion
	{
		internal AnimationClip(string name, float length) { this.name = name; this.length = length; }
		public float length { get; private set; }
	}

	public class TrackedReference
	{
		public static bool operator ==(TrackedReference x, TrackedReference y) { return ReferenceEquals(x, y); }
		public static bool operator !=(TrackedReference x, TrackedReference y) { return !ReferenceEquals(x, y); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
	}

	/// <summary>Its time runs with Time.time while playing (times speed); a state that does not loop ends when
	/// its time passes the clip length.</summary>
	public sealed class AnimationState : TrackedReference
	{
		readonly Animation m_Owner;
		internal readonly AnimationClip m_Clip;
		internal readonly string m_Name;
		bool m_Playing;
		float m_BaseTime;
		float m_Anchor;
		float m_Speed = 1f;

		internal AnimationState(Animation owner, AnimationClip clip, string name) { m_Owner = owner; m_Clip = clip; m_Name = name; }

		public float length { get { return m_Clip != null ? m_Clip.length : 0f; } }
		public float speed
		{
			get { return m_Speed; }
			set { float t = time; m_Speed = value; time = t; }
		}
		public float time
		{
			get { return m_Playing ? m_BaseTime + (Time.time - m_Anchor) * m_Speed : m_BaseTime; }
			set { m_BaseTime = value; m_Anchor = Time.time; }
		}
		internal bool Playing
		{
			get
			{
				// The end check reads only the owning Animation's wrapMode. This stub's
				// AnimationState has no wrapMode of its own, unlike Unity's AnimationState, which
				// has one.
				if (m_Playing && m_Owner.wrapMode != WrapMode.Loop)
				{
					float t = time;
					if ((m_Speed >= 0f && t >= length) || (m_Speed < 0f && t <= 0f)) { m_Playing = false; m_BaseTime = 0f; }
				}
				return m_Playing;
			}
		}
		internal void Start() { m_Playing = true; time = m_Speed >= 0f ? 0f : length; }
		internal void Stop() { m_Playing = false; m_BaseTime = 0f; }
		internal AnimationState CloneFor(Animation owner) { return new AnimationState(owner, m_Clip, m_Name) { m_Speed = m_Speed }; }
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> m_States = new List<AnimationState>();

		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationCullingType cullingType { get; set; }

		AnimationState GetState(string name)
		{
			foreach (AnimationState s in m_States) if (s.m_Name == name) return s;
			return null;
		}
		internal void AddClip(AnimationClip clip, string name)
		{
			m_States.RemoveAll(s => s.m_Name == name);
			m_States.Add(new AnimationState(this, clip, name));
			if (this.clip == null) this.clip = clip;
		}

		public AnimationState this[string name] { get { return GetState(name); } }
		public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }
		public AnimationClip GetClip(string name) { AnimationState s = GetState(name); return s != null ? s.m_Clip : null; }

		public bool isPlaying { get { foreach (AnimationState s in m_States) if (s.Playing) return true; return false; } }
		public bool IsPlaying(string name) { AnimationState s = GetState(name); return s != null && s.Playing; }

		/// <summary>Plays the default clip; false when there is none.</summary>
		public bool Play() { return clip != null && Play(clip.name); }
		/// <summary>Stops the others and plays the named clip from the start; false when there is no such clip.</summary>
		public bool Play(string animation)
		{
			AnimationState st = GetState(animation);
			if (st == null) return false;
			foreach (AnimationState s in m_States) if (!ReferenceEquals(s, st)) s.Stop();
			st.Start();
			return true;
		}
		public void Stop() { foreach (AnimationState s in m_States) s.Stop(); }
		public void Rewind() { foreach (AnimationState s in m_States) s.time = 0f; }

		internal override void OnCloned()
		{
			List<AnimationState> l = new List<AnimationState>();
			foreach (AnimationState s in m_States) l.Add(s.CloneFor(this));
			m_States = l;
		}
	}

	// ---------------------------------------------------------------- audio
	/// <summary>No sound: playing is a flag and a start time; a source that does not loop stops after the clip length.</summary>
	public sealed class AudioSource : Behaviour
	{
		bool m_Playing;
		float m_Start;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;

		float Length { get { return clip != null ? clip.length : 0f; } }

		public bool isPlaying
		{
			get
			{
				if (m_Playing && !loop && Time.time - m_Start >= Length) m_Playing = false;
				return m_Playing;
			}
		}
		public float time
		{
			get
			{
				if (!m_Playing) return 0f;
				float e = Math.Max(0f, Time.time - m_Start), l = Length;
				return loop && l > 0f ? e % l : Math.Min(e, l);
			}
			set { m_Start = Time.time - value; }
		}

		public void Play() { m_Playing = clip != null; m_Start = Time.time; }
		public void PlayDelayed(float delay) { Play(); m_Start = Time.time + delay; }
		public void Stop() { m_Playing = false; }
	}
}
