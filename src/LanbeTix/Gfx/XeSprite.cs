using System;
using UnityEngine;

namespace LanbeTix.Gfx
{
	/// <summary>
	/// A plain coloured rectangle drawn after the views (fades, letter-box bars, status bar).
	/// Its place is in base-screen units (0,0 is the base screen's corner); the draw list moves
	/// it by PostRenderManager.offset into render space.
	/// </summary>
	public class XeSprite : IRenderElement
	{
		private float mX;
		private float mY;
		private float mWidth;
		private float mHeight;
		private Color mBaseColor = Color.white;

		public bool isDraw = true;
		public XeSpriteRenderType renderType = XeSpriteRenderType.Default;

		public XeSprite()
		{
		}

		public float X { get { return mX; } }
		public float Y { get { return mY; } }
		public float Width { get { return mWidth; } }
		public float Height { get { return mHeight; } }

		public Color baseColor
		{
			get { return mBaseColor; }
		}

		public void SetBaseColor(Color col)
		{
			mBaseColor = col;
		}

		public void SetSize(Vector2 size)
		{
			mWidth = size.x;
			mHeight = size.y;
		}

		public void SetSize(float w, float h)
		{
			mWidth = w;
			mHeight = h;
		}

		/// <summary>Places the sprite's corner.</summary>
		public void Update(float x, float y)
		{
			mX = x;
			mY = y;
		}

		public RenderElementType renderElementType
		{
			get { return RenderElementType.Sprite; }
		}

		public void Begin()
		{
		}

		/// <summary>Nothing is rendered; reports whether the sprite would be.</summary>
		public bool Render()
		{
			return isDraw && mBaseColor.a > 0.0f;
		}

		public void End()
		{
		}

		public bool IsChange(IRenderElement nextElement)
		{
			return nextElement == null || nextElement.renderElementType != RenderElementType.Sprite;
		}
	}
}
