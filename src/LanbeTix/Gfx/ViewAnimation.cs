using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

namespace LanbeTix.Gfx
{
	/// <summary>
	/// Layout animation data and the per-view player.
	///
	/// File format (the bytes handed to Layout.SettingAnimation; UTF-8 XML):
	///
	///   &lt;anims&gt;
	///     &lt;anim name="in_" target="btn_ok" frames="10"&gt;
	///       &lt;key frame="0"  x="0" y="-20" alpha="0"/&gt;
	///       &lt;key frame="10" x="0" y="0"   alpha="1"/&gt;
	///     &lt;/anim&gt;
	///     ...
	///   &lt;/anims&gt;
	///
	/// - anim: one named state of one view. name is the state name the code starts ("in_", "lo_",
	///   "en_", "st_", "go_00_01", "push_", ...). target is matched against the view's AnimID,
	///   then its ID, then its EXID; an empty or missing target means the layout root. frames is
	///   the length in frames (Layout.FrameRate frames per second); when missing, the last key's
	///   frame is the length. The order of the anim elements of one target is its timeline order
	///   (used by StartAllAnimGoStop(from, to)). The states of a target also form one frame
	///   timeline in that order: the first state covers frames 0..frames, every next one starts
	///   one frame after the previous one ends, unless it gives start="N" (its first frame on
	///   the timeline). StartAllAnimGoStop(int a, int b) plays that timeline from frame a to
	///   frame b and holds b (a == b shows frame a).
	/// - key: values at a frame. Every attribute is optional and forms its own track:
	///   x, y    offset added to the view position (layout units), linear between keys;
	///   alpha   multiplier of the view colour's alpha (0..1), linear;
	///   sx, sy  multipliers of the view scale, linear;
	///   rot     degrees added to the view rotation, linear;
	///   show    0 hides, 1 shows the view from this key on (steps);
	///   image   uv part name the ImageView shows from this key on (steps).
	///   Before the first key of a track its first value holds, after the last key its last value.
	///
	/// Whether a state loops is decided by the call that starts it (StartAllAnimLoop loops,
	/// StartAllAnimGoStop plays once and holds the last frame), not by the file.
	/// </summary>
	public class ViewAnimState
	{
		public string Name;
		public int Frames;
		/// <summary>First frame on the target's timeline given by the file, -1 when not given.</summary>
		public int FixedStart = -1;
		/// <summary>First frame on the target's timeline.</summary>
		public int Start;
		public List<KeyValuePair<int, float>> X = new List<KeyValuePair<int, float>>();
		public List<KeyValuePair<int, float>> Y = new List<KeyValuePair<int, float>>();
		public List<KeyValuePair<int, float>> Alpha = new List<KeyValuePair<int, float>>();
		public List<KeyValuePair<int, float>> ScaleX = new List<KeyValuePair<int, float>>();
		public List<KeyValuePair<int, float>> ScaleY = new List<KeyValuePair<int, float>>();
		public List<KeyValuePair<int, float>> Rot = new List<KeyValuePair<int, float>>();
		public List<KeyValuePair<int, string>> Show = new List<KeyValuePair<int, string>>();
		public List<KeyValuePair<int, string>> Image = new List<KeyValuePair<int, string>>();

		/// <summary>
		/// Value of a linear track at frame f; def when the track has no key.
		/// </summary>
		public static float Eval(List<KeyValuePair<int, float>> track, float f, float def)
		{
			if (track.Count == 0)
			{
				return def;
			}
			if (f <= track[0].Key)
			{
				return track[0].Value;
			}
			for (int i = 1; i < track.Count; i++)
			{
				if (f <= track[i].Key)
				{
					KeyValuePair<int, float> a = track[i - 1];
					KeyValuePair<int, float> b = track[i];
					float span = b.Key - a.Key;
					float t = (span <= 0) ? 1.0f : (f - a.Key) / span;
					return a.Value + (b.Value - a.Value) * t;
				}
			}
			return track[track.Count - 1].Value;
		}

		/// <summary>
		/// Value of a step track at frame f: the last key at or before f, null before the first.
		/// </summary>
		public static string EvalStep(List<KeyValuePair<int, string>> track, float f)
		{
			string res = null;
			for (int i = 0; i < track.Count; i++)
			{
				if (track[i].Key <= f)
				{
					res = track[i].Value;
				}
			}
			return res;
		}
	}

	/// <summary>
	/// Every state of one target, in file order.
	/// </summary>
	public class ViewAnimSet
	{
		public List<ViewAnimState> States = new List<ViewAnimState>();

		public ViewAnimState Find(string name)
		{
			if (name == null)
			{
				return null;
			}
			for (int i = 0; i < States.Count; i++)
			{
				if (States[i].Name == name)
				{
					return States[i];
				}
			}
			return null;
		}

		public int IndexOf(string name)
		{
			for (int i = 0; i < States.Count; i++)
			{
				if (States[i].Name == name)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// A state of the same name replaces the older one, so a later file overrides.
		/// </summary>
		public void Add(ViewAnimState state)
		{
			int idx = IndexOf(state.Name);
			if (idx >= 0)
			{
				States[idx] = state;
			}
			else
			{
				States.Add(state);
			}
			int next = 0;
			for (int i = 0; i < States.Count; i++)
			{
				States[i].Start = (States[i].FixedStart >= 0) ? States[i].FixedStart : next;
				next = States[i].Start + States[i].Frames + 1;
			}
		}

		/// <summary>The state covering a timeline frame (the last one starting at or before it).</summary>
		public ViewAnimState AtFrame(float frame)
		{
			ViewAnimState res = null;
			for (int i = 0; i < States.Count; i++)
			{
				if (States[i].Start <= frame && (res == null || States[i].Start >= res.Start))
				{
					res = States[i];
				}
			}
			if (res == null && States.Count > 0)
			{
				res = States[0];
			}
			return res;
		}
	}

	/// <summary>
	/// Parser of the anim file: target name to its states. The root target has the key "".
	/// </summary>
	public static class ViewAnimParser
	{
		public static Dictionary<string, ViewAnimSet> Parse(byte[] data)
		{
			Dictionary<string, ViewAnimSet> res = new Dictionary<string, ViewAnimSet>();
			if (data == null || data.Length == 0)
			{
				return res;
			}
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(LayoutXml.DecodeText(data));
			XmlNodeList anims = doc.GetElementsByTagName("anim");
			foreach (XmlNode node in anims)
			{
				XmlElement e = node as XmlElement;
				if (e == null)
				{
					continue;
				}
				ViewAnimState state = new ViewAnimState();
				state.Name = e.GetAttribute("name");
				string target = e.GetAttribute("target");
				int last = 0;
				foreach (XmlNode kn in e.ChildNodes)
				{
					XmlElement k = kn as XmlElement;
					if (k == null || k.Name != "key")
					{
						continue;
					}
					int frame = (int)LayoutXml.Num(k.GetAttribute("frame"), 0);
					if (frame > last)
					{
						last = frame;
					}
					AddKey(state.X, k, "x", frame);
					AddKey(state.Y, k, "y", frame);
					AddKey(state.Alpha, k, "alpha", frame);
					AddKey(state.ScaleX, k, "sx", frame);
					AddKey(state.ScaleY, k, "sy", frame);
					AddKey(state.Rot, k, "rot", frame);
					if (k.HasAttribute("show"))
					{
						state.Show.Add(new KeyValuePair<int, string>(frame, k.GetAttribute("show")));
					}
					if (k.HasAttribute("image"))
					{
						state.Image.Add(new KeyValuePair<int, string>(frame, k.GetAttribute("image")));
					}
				}
				state.Frames = e.HasAttribute("frames") ? (int)LayoutXml.Num(e.GetAttribute("frames"), last) : last;
				state.FixedStart = e.HasAttribute("start") ? (int)LayoutXml.Num(e.GetAttribute("start"), -1) : -1;
				Sort(state.X);
				Sort(state.Y);
				Sort(state.Alpha);
				Sort(state.ScaleX);
				Sort(state.ScaleY);
				Sort(state.Rot);
				state.Show.Sort((a, b) => a.Key.CompareTo(b.Key));
				state.Image.Sort((a, b) => a.Key.CompareTo(b.Key));

				ViewAnimSet set;
				if (!res.TryGetValue(target, out set))
				{
					set = new ViewAnimSet();
					res.Add(target, set);
				}
				set.Add(state);
			}
			return res;
		}

		private static void AddKey(List<KeyValuePair<int, float>> track, XmlElement k, string att, int frame)
		{
			if (k.HasAttribute(att))
			{
				track.Add(new KeyValuePair<int, float>(frame, LayoutXml.Num(k.GetAttribute(att), 0)));
			}
		}

		private static void Sort(List<KeyValuePair<int, float>> track)
		{
			track.Sort((a, b) => a.Key.CompareTo(b.Key));
		}
	}

	/// <summary>
	/// Plays the states of one view. A go-stop play runs once (or through a queue of states) and
	/// holds its last frame; a loop play wraps; an inverse play runs from the end to the start.
	/// The current values are read by the view's Update.
	/// </summary>
	public class ViewAnimPlayer
	{
		private struct Step
		{
			public ViewAnimState state;
			public bool inverse;
		}

		public ViewAnimSet Set;

		private ViewAnimState m_State;
		private bool m_Timeline;
		private float m_TimelineEnd;
		private bool m_Inverse;
		private bool m_Loop;
		private float m_Frame;
		private bool m_Playing;
		private List<Step> m_Queue = new List<Step>();

		public Vector2 Offset = Vector2.zero;
		public float Alpha = 1.0f;
		public Vector2 Scale = Vector2.one;
		public float Rot = 0.0f;
		/// <summary>null: the anim does not rule the visibility.</summary>
		public string Show = null;
		/// <summary>null: the anim does not change the image.</summary>
		public string Image = null;

		/// <summary>The state playing or held, null when stopped.</summary>
		public string StateName { get { return (m_State != null) ? m_State.Name : null; } }
		public float Frame { get { return m_Frame; } }

		/// <summary>true while a go-stop play (not a loop) has frames left.</summary>
		public bool IsRunning { get { return m_Playing && !m_Loop; } }
		/// <summary>true while any play (go-stop or loop) runs.</summary>
		public bool IsPlaying { get { return m_Playing; } }

		public bool Has(string name)
		{
			return Set != null && Set.Find(name) != null;
		}

		public bool PlayGoStop(string name)
		{
			return Begin(name, false, false);
		}

		public bool PlayLoop(string name)
		{
			return Begin(name, true, false);
		}

		public bool PlayInverse(string name)
		{
			return Begin(name, false, true);
		}

		/// <summary>
		/// Plays every state from "from" to "to" in timeline order once each and holds the last
		/// one. When "to" comes before "from", the states run backwards, each inverse. A missing
		/// end plays only the other one.
		/// </summary>
		public bool PlaySequence(string from, string to)
		{
			if (Set == null)
			{
				return false;
			}
			int a = Set.IndexOf(from);
			int b = Set.IndexOf(to);
			if (a < 0 && b < 0)
			{
				return false;
			}
			if (a < 0)
			{
				return Begin(to, false, false);
			}
			if (b < 0)
			{
				return Begin(from, false, false);
			}
			m_Queue.Clear();
			if (a <= b)
			{
				for (int i = a; i <= b; i++)
				{
					m_Queue.Add(new Step { state = Set.States[i], inverse = false });
				}
			}
			else
			{
				for (int i = a; i >= b; i--)
				{
					m_Queue.Add(new Step { state = Set.States[i], inverse = true });
				}
			}
			NextStep();
			return true;
		}

		/// <summary>
		/// Plays the timeline from frame a to frame b (backwards when b &lt; a) and holds b.
		/// </summary>
		public bool PlayFrames(int a, int b)
		{
			if (Set == null || Set.States.Count == 0)
			{
				return false;
			}
			m_Queue.Clear();
			m_Timeline = true;
			m_Loop = false;
			m_Inverse = b < a;
			m_Frame = a;
			m_TimelineEnd = b;
			m_State = Set.AtFrame(a);
			m_Playing = a != b;
			Apply();
			return true;
		}

		private bool Begin(string name, bool loop, bool inverse)
		{
			ViewAnimState st = (Set != null) ? Set.Find(name) : null;
			if (st == null)
			{
				return false;
			}
			m_Queue.Clear();
			m_Queue.Add(new Step { state = st, inverse = inverse });
			NextStep();
			m_Loop = loop;
			return true;
		}

		private void NextStep()
		{
			Step s = m_Queue[0];
			m_Queue.RemoveAt(0);
			m_State = s.state;
			m_Timeline = false;
			m_Inverse = s.inverse;
			m_Loop = false;
			m_Frame = m_Inverse ? m_State.Frames : 0;
			m_Playing = true;
			Apply();
		}

		/// <summary>
		/// Stops and returns every value to neutral.
		/// </summary>
		public void Stop()
		{
			m_Queue.Clear();
			m_State = null;
			m_Timeline = false;
			m_Playing = false;
			m_Frame = 0;
			Offset = Vector2.zero;
			Alpha = 1.0f;
			Scale = Vector2.one;
			Rot = 0.0f;
			Show = null;
			Image = null;
		}

		/// <summary>
		/// Jumps a go-stop play to its end (the queue too), holding the last frame.
		/// </summary>
		public void Finish()
		{
			if (!m_Playing || m_Loop)
			{
				return;
			}
			if (m_Timeline)
			{
				m_Frame = m_TimelineEnd;
				m_Playing = false;
				Apply();
				return;
			}
			while (m_Queue.Count > 0)
			{
				NextStep();
			}
			m_Frame = m_Inverse ? 0 : m_State.Frames;
			m_Playing = false;
			Apply();
		}

		public void Update(float frames)
		{
			if (!m_Playing || m_State == null)
			{
				return;
			}
			if (m_Timeline)
			{
				if (m_Inverse)
				{
					m_Frame = Math.Max(m_TimelineEnd, m_Frame - frames);
				}
				else
				{
					m_Frame = Math.Min(m_TimelineEnd, m_Frame + frames);
				}
				if (m_Frame == m_TimelineEnd)
				{
					m_Playing = false;
				}
				Apply();
				return;
			}
			if (m_Inverse)
			{
				m_Frame -= frames;
				if (m_Frame <= 0)
				{
					if (m_Loop && m_State.Frames > 0)
					{
						m_Frame += m_State.Frames;
					}
					else if (m_Queue.Count > 0)
					{
						NextStep();
						return;
					}
					else
					{
						m_Frame = 0;
						m_Playing = false;
					}
				}
			}
			else
			{
				m_Frame += frames;
				if (m_Frame >= m_State.Frames)
				{
					if (m_Loop && m_State.Frames > 0)
					{
						m_Frame = m_Frame % m_State.Frames;
					}
					else if (m_Queue.Count > 0)
					{
						NextStep();
						return;
					}
					else
					{
						m_Frame = m_State.Frames;
						m_Playing = false;
					}
				}
			}
			Apply();
		}

		private void Apply()
		{
			if (m_State == null)
			{
				return;
			}
			float f = m_Frame;
			if (m_Timeline)
			{
				m_State = Set.AtFrame(m_Frame);
				f = m_Frame - m_State.Start;
			}
			Offset = new Vector2(ViewAnimState.Eval(m_State.X, f, 0), ViewAnimState.Eval(m_State.Y, f, 0));
			Alpha = ViewAnimState.Eval(m_State.Alpha, f, 1);
			Scale = new Vector2(ViewAnimState.Eval(m_State.ScaleX, f, 1), ViewAnimState.Eval(m_State.ScaleY, f, 1));
			Rot = ViewAnimState.Eval(m_State.Rot, f, 0);
			Show = ViewAnimState.EvalStep(m_State.Show, f);
			Image = ViewAnimState.EvalStep(m_State.Image, f);
		}

		public void CopyTo(ViewAnimPlayer p)
		{
			p.Set = Set;
			p.Stop();
		}
	}
}
