using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanbeTix.Gfx
{
	/// <summary>
	/// What the screen would show. There is no renderer: every draw of a frame is kept as a
	/// DrawRecord (view or sprite, layer, place on the screen, text or image part), ordered by
	/// layer and, within a layer, by draw group then draw order (sprites after the views of
	/// their layer). LastFrame is the complete list of the last finished frame; a frame is
	/// finished in the GUI pass of the manager object (after every Update and LateUpdate), or
	/// when the first draw of a later frame arrives, or by EndFrame.
	///
	/// Render space: the screen spans 0..ScreenSize * renderingScale; the base screen
	/// (SystemManager.BaseScreenSize) is centred in it at offset. Touch positions come in screen
	/// pixels with y from the top and are turned into render space by CalcRenderingPosition.
	/// </summary>
	public class PostRenderManager : MonoBehaviour
	{
		/// <summary>
		/// Draw layers from the back to the front; a panel draws and is touched on its layer.
		/// </summary>
		public enum emGuiLayer
		{
			BACKGROUND = 0,
			DEFAULT,
			MAIN_MENU,
			POPUP1,
			POPUP2,
			POPUP3,
			POPUP4,
			POPUP5,
			SYSTEM,
			TOUCH,
		}

		private static PostRenderManager mInstance = null;

		private static List<DrawRecord> mCurrent = new List<DrawRecord>();
		private static List<DrawRecord> mLast = new List<DrawRecord>();
		private static int mCurrentFrame = -1;
		private static int mLastFrame = -1;
		private static int mSequence = 0;

		private static Dictionary<int, UIFade> mLayerFades = new Dictionary<int, UIFade>();
		private static Dictionary<int, Canvas> mCanvases = new Dictionary<int, Canvas>();

		/// <summary>Seconds a FadeIn / FadeOut of a layer takes.</summary>
		public static float LayerFadeTime = 0.3f;

		private LetterBox mLetterBox;
		private OnPostRenderer mTopViewRenderer;
		private bool mUseGL = false;

		public static PostRenderManager Instance
		{
			get
			{
				if (mInstance == null)
				{
					GameObject obj = new GameObject("PostRenderManager");
					mInstance = obj.AddComponent<PostRenderManager>();
					GameObject.DontDestroyOnLoad(obj);
				}
				return mInstance;
			}
		}

		private void Awake()
		{
			if (mInstance == null)
			{
				mInstance = this;
			}
		}

		private void LateUpdate()
		{
			if (this == mInstance)
			{
				UpdateLayerFades();
				if (mLetterBox != null)
				{
					mLetterBox.Update();
				}
			}
		}

		/// <summary>
		/// The GUI pass comes after every Update and LateUpdate (panels draw in LateUpdate), so
		/// the frame's list is complete here.
		/// </summary>
		private void OnGUI()
		{
			if (this == mInstance)
			{
				// A frame that drew nothing leaves an empty list.
				EndFrame();
			}
		}

		// ---- screen geometry ----

		/// <summary>Render units per screen pixel (the base screen fits inside the screen).</summary>
		public static float renderingScale
		{
			get
			{
				Vector2 b = SystemManager.BaseScreenSize;
				Vector2 s = SystemManager.ScreenSize;
				if (s.x <= 0 || s.y <= 0 || b.x <= 0 || b.y <= 0)
				{
					return 1.0f;
				}
				return Math.Max(b.x / s.x, b.y / s.y);
			}
		}

		/// <summary>Place of the base screen's corner in render space (the letter-box margin).</summary>
		public static Vector2 offset
		{
			get
			{
				Vector2 b = SystemManager.BaseScreenSize;
				Vector2 s = SystemManager.ScreenSize;
				float rs = renderingScale;
				return new Vector2((s.x * rs - b.x) * 0.5f, (s.y * rs - b.y) * 0.5f);
			}
		}

		/// <summary>The base screen does not fill the screen.</summary>
		public static bool letterBoxEnabled
		{
			get
			{
				Vector2 o = offset;
				return o.x > 0.5f || o.y > 0.5f;
			}
		}

		/// <summary>Share of the screen height (or width) the margins cover.</summary>
		public static float letterBoxCoveredRatio
		{
			get
			{
				Vector2 s = SystemManager.ScreenSize;
				Vector2 o = offset;
				float rs = renderingScale;
				if (s.y <= 0 || s.x <= 0)
				{
					return 0.0f;
				}
				if (o.y > o.x)
				{
					return (o.y * 2.0f) / (s.y * rs);
				}
				return (o.x * 2.0f) / (s.x * rs);
			}
		}

		/// <summary>Screen pixel (y from the top) to render space.</summary>
		public static void CalcRenderingPosition(float x, float y, out float rx, out float ry)
		{
			float rs = renderingScale;
			rx = x * rs;
			ry = y * rs;
		}

		/// <summary>
		/// Render-space point to the engine's input position (pixels, y from the bottom), the
		/// inverse of what TouchInfo does: where to touch to hit that point.
		/// </summary>
		public static Vector2 RenderToInputPosition(float rx, float ry)
		{
			float rs = renderingScale;
			float inv = (rs != 0.0f) ? 1.0f / rs : 1.0f;
			return new Vector2(rx * inv, SystemManager.ScreenSize.y - ry * inv);
		}

		/// <summary>Render-space rect to a screen-pixel rect (y from the top).</summary>
		public static Rect MakeScreenRect(float x, float y, float w, float h)
		{
			float rs = renderingScale;
			float inv = (rs != 0.0f) ? 1.0f / rs : 1.0f;
			return new Rect(x * inv, y * inv, w * inv, h * inv);
		}

		public static Rect MakeScreenRect(float x, float y, float w, float h, ref Rect rect)
		{
			rect = MakeScreenRect(x, y, w, h);
			return rect;
		}

		/// <summary>Rect (render space) overlaps the screen.</summary>
		public static bool IsOnScreen(Rect r)
		{
			Vector2 s = SystemManager.ScreenSize;
			float rs = renderingScale;
			float sw = s.x * rs;
			float sh = s.y * rs;
			if (sw <= 0 || sh <= 0)
			{
				return true;
			}
			return r.x <= sw && r.x + r.width >= 0 && r.y <= sh && r.y + r.height >= 0;
		}

		// ---- objects the views and sprites ask for ----

		/// <summary>uGUI canvas of a draw layer (made on first use).</summary>
		public static Canvas GetCanvas(int layer)
		{
			Canvas c;
			if (!mCanvases.TryGetValue(layer, out c) || c == null)
			{
				GameObject obj = new GameObject("Canvas_" + layer);
				GameObject.DontDestroyOnLoad(obj);
				c = obj.AddComponent<Canvas>();
				mCanvases[layer] = c;
			}
			return c;
		}

		/// <summary>Renderer of the top view (its camera places the touch effects).</summary>
		public OnPostRenderer TopViewRenderer
		{
			get
			{
				if (mTopViewRenderer == null)
				{
					GameObject obj = new GameObject("TopViewRenderer");
					GameObject.DontDestroyOnLoad(obj);
					obj.AddComponent<Camera>();
					mTopViewRenderer = obj.AddComponent<OnPostRenderer>();
				}
				return mTopViewRenderer;
			}
		}

		/// <summary>Sprites go through a GL pass (no GL here: they are only recorded).</summary>
		public bool useGL
		{
			get { return mUseGL; }
			set { mUseGL = value; }
		}

		public void GL_LoadPixelMatrix()
		{
		}

		/// <summary>Shows or hides the bars that cover the screen outside the base screen.</summary>
		public void SetLetterBoxDisplay(bool flag)
		{
			if (mLetterBox == null)
			{
				mLetterBox = new LetterBox();
			}
			mLetterBox.isDisplay = flag;
		}

		/// <summary>Darkens the screen up to a layer: the layer's views stay above the shade.</summary>
		public static void FadeOut(emGuiLayer layer)
		{
			LayerFade(layer).Begin(new Color(0, 0, 0, 0.5f), LayerFadeTime);
		}

		/// <summary>Takes the shade of FadeOut away again.</summary>
		public static void FadeIn(emGuiLayer layer)
		{
			LayerFade(layer).Begin(new Color(0, 0, 0, 0), LayerFadeTime);
		}

		private static UIFade LayerFade(emGuiLayer layer)
		{
			int l = (int)layer;
			UIFade fade;
			if (!mLayerFades.TryGetValue(l, out fade))
			{
				fade = new UIFade();
				// Drawn after every view of the layer below (fades run in LateUpdate), so the
				// shade lies between that layer and this one.
				fade.renderLayer = Math.Max(0, l - 1);
				mLayerFades.Add(l, fade);
			}
			// Ensures LateUpdate runs the fade.
			PostRenderManager inst = Instance;
			return fade;
		}

		private static void UpdateLayerFades()
		{
			if (InputManager.Instance == null)
			{
				return;
			}
			foreach (UIFade f in mLayerFades.Values)
			{
				f.Update();
			}
		}

		// ---- the draw list ----

		/// <summary>Adds a sprite (or other render element) to this frame's list on a layer.</summary>
		public void AddElement(IRenderElement elem, int layer, PostRenderQueue queue)
		{
			if (elem == null)
			{
				return;
			}
			XeSprite sp = elem as XeSprite;
			if (sp != null)
			{
				if (!sp.isDraw || sp.baseColor.a <= 0.0f)
				{
					return;
				}
				Vector2 o = offset;
				Add(new DrawRecord(null, elem, layer, new Rect(sp.X + o.x, sp.Y + o.y, sp.Width, sp.Height), null, null, null, sp.baseColor, queue));
				return;
			}
			Add(new DrawRecord(null, elem, layer, new Rect(0, 0, 0, 0), null, null, null, Color.white, queue));
		}

		/// <summary>Adds what a view shows to this frame's list.</summary>
		public static void AddView(ViewBase view, int layer, Rect place, string text, string image, string pack, Color color)
		{
			Add(new DrawRecord(view, null, layer, place, text, image, pack, color, (text != null) ? PostRenderQueue.TextDraw : PostRenderQueue.SpriteDraw));
		}

		/// <summary>Adds a text that belongs to no view (an overlay such as a web page).</summary>
		public static void AddText(int layer, Rect place, string text)
		{
			Add(new DrawRecord(null, null, layer, place, text, null, null, Color.white, PostRenderQueue.TextDraw));
		}

		private static void Add(DrawRecord rec)
		{
			if (mInstance == null)
			{
				// The manager object closes each frame in its LateUpdate.
				PostRenderManager inst = Instance;
			}
			int frame = TimeWrapper.frameCount;
			if (frame != mCurrentFrame)
			{
				if (mCurrent.Count > 0)
				{
					EndFrame();
				}
				mCurrentFrame = frame;
			}
			rec.Sequence = mSequence++;
			mCurrent.Add(rec);
		}

		/// <summary>
		/// Closes the frame: this frame's records, sorted by layer then draw order, become
		/// LastFrame. Called by the manager's LateUpdate; callable by a host after each frame.
		/// </summary>
		public static void EndFrame()
		{
			List<DrawRecord> done = mCurrent;
			done.Sort((a, b) => (a.Layer != b.Layer) ? a.Layer.CompareTo(b.Layer) : (a.Group != b.Group) ? a.Group.CompareTo(b.Group) : a.Sequence.CompareTo(b.Sequence));
			mLast = done;
			mLastFrame = (mCurrentFrame >= 0) ? mCurrentFrame : TimeWrapper.frameCount;
			mCurrent = new List<DrawRecord>();
			mCurrentFrame = -1;
			mSequence = 0;
		}

		/// <summary>Everything drawn in the last finished frame, back to front.</summary>
		public static IReadOnlyList<DrawRecord> LastFrame
		{
			get { return mLast; }
		}

		/// <summary>Frame number LastFrame belongs to.</summary>
		public static int LastFrameNumber
		{
			get { return mLastFrame; }
		}

		/// <summary>Records of the frame still being drawn.</summary>
		public static IReadOnlyList<DrawRecord> CurrentFrame
		{
			get { return mCurrent; }
		}

		/// <summary>
		/// The top-most touch target under a render-space point in the last frame (a record of an
		/// image view with an id), or null.
		/// </summary>
		public static DrawRecord FindTopAt(float x, float y)
		{
			for (int i = mLast.Count - 1; i >= 0; i--)
			{
				DrawRecord r = mLast[i];
				if (r.View != null && !string.IsNullOrEmpty(r.Id) && ViewBase.RectHas(r.Place, x, y))
				{
					return r;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// One thing drawn in a frame. Place is in render space (see PostRenderManager); Text is set
	/// for a text, Image (and Pack when known) for an image part; Element is set for sprites.
	/// </summary>
	public class DrawRecord
	{
		public ViewBase View;
		public IRenderElement Element;
		public int Layer;
		public Rect Place;
		public string Text;
		public string Image;
		public string Pack;
		public Color Color;
		public PostRenderQueue Queue;
		/// <summary>Draw group within the layer (ImageView.DrawGroup): higher groups draw later.</summary>
		public int Group;
		/// <summary>Group of sprites and other elements: after the views of their layer.</summary>
		public const int SpriteGroup = 1000000;
		public int Sequence;

		public DrawRecord(ViewBase view, IRenderElement elem, int layer, Rect place, string text, string image, string pack, Color color, PostRenderQueue queue)
		{
			View = view;
			Element = elem;
			Layer = layer;
			Place = place;
			Text = text;
			Image = image;
			Pack = pack;
			Color = color;
			Queue = queue;
			ImageView iv = view as ImageView;
			Group = (iv != null) ? iv.DrawGroup : (elem != null) ? SpriteGroup : 0;
		}

		public string Id { get { return (View != null) ? View.ID : null; } }
		public string ExId { get { return (View != null) ? View.EXID : null; } }

		public string LayerName
		{
			get
			{
				if (Enum.IsDefined(typeof(PostRenderManager.emGuiLayer), Layer))
				{
					return ((PostRenderManager.emGuiLayer)Layer).ToString();
				}
				return Layer.ToString();
			}
		}

		/// <summary>
		/// "Kind": text, image or sprite (a fade or letter-box bar) or element.
		/// </summary>
		public string Kind
		{
			get
			{
				if (Text != null)
				{
					return "text";
				}
				if (Image != null)
				{
					return "image";
				}
				return (Element is XeSprite) ? "sprite" : "element";
			}
		}

		/// <summary>
		/// One line: layer, kind, id/exid, place (x,y wxh), then the text or the image part.
		/// </summary>
		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append('[').Append(LayerName).Append("] ").Append(Kind);
			if (View != null)
			{
				sb.Append(' ').Append(View.GetType().Name);
				if (!string.IsNullOrEmpty(View.ID))
				{
					sb.Append(" id=").Append(View.ID);
				}
				if (!string.IsNullOrEmpty(View.EXID))
				{
					sb.Append(" exid=").Append(View.EXID);
				}
			}
			sb.Append(' ').Append(Fmt(Place.x)).Append(',').Append(Fmt(Place.y)).Append(' ').Append(Fmt(Place.width)).Append('x').Append(Fmt(Place.height));
			if (Color.a < 0.999f)
			{
				sb.Append(" alpha=").Append(Color.a.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
			}
			if (Text != null)
			{
				sb.Append(" \"").Append(Text.Replace("\n", "\\n")).Append('"');
			}
			if (Image != null)
			{
				sb.Append(" image=").Append(Image);
				if (Pack != null)
				{
					sb.Append(" pack=").Append(Pack);
				}
			}
			return sb.ToString();
		}

		private static string Fmt(float v)
		{
			return ((int)Math.Round(v)).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
