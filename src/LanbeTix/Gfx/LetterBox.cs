/*
 * Draws two bars that fill the area between the base screen and the device screen when their
 * aspect ratios differ: above and below it for the Width direction, left and right of it
 * otherwise. Update recomputes each bar's thickness every call and either queues both sprites
 * itself or hands one bar's dimensions to a custom renderer, while IsEnabled repeats the same
 * display and aspect checks without drawing anything.
 */
using UnityEngine;

namespace LanbeTix.Gfx
{
    /// <summary>
    /// LetterBox.
    /// </summary>
    internal class LetterBox
    {
		/// <summary>
		/// In the Width direction this is the upper bar; in the other direction the same sprite is
		/// the left bar.
		/// </summary>
		private XeSprite	mSpriteTop;
		private XeSprite	mSpriteBottom;

		/// <summary>
		/// Thickness of one bar in drawing space; it keeps its last computed value whenever Update
		/// returns early.
		/// </summary>
		private float		mSize;

		/// <summary>
		/// Initializes a new instance of the <see cref="LetterBox.LetterBox"/> class.
		/// </summary>
		public LetterBox()
		{
			mSpriteTop = new XeSprite();
			mSpriteBottom = new XeSprite();
			mSize = 0;
			
			isDisplay = true;
			color = Color.black;
			renderer = null;
		}
		
		/// <summary>
		/// When set, Update calls this with one bar's dimensions instead of queuing its own
		/// sprites.
		/// </summary>
		public LetterBoxRenderer renderer{ get; set; }

		/// <summary>
		/// レターボックスを表示するか取得および設定します。
		/// </summary>
		/// <value><c>true</c> 表示するなら。 <c>false</c> 表示しないなら 等。</value>
		public bool isDisplay{ get; set; }
		
		/// <summary>
		/// レターボックスの表示色を取得および設定します。
		/// </summary>
		/// <value>設定された表示色。</value>
		public Color color{ get; set; }

		/// <summary>
		/// レターボックスの描画サイズを取得します。
		/// </summary>
		/// <value>設定されたサイズ。</value>
		public float size{ get{ return mSize; } }
		
		
		public void Update()
		{
			if( !isDisplay ) return;
			
			Vector2 size = Vector2.zero;

			if( LandeLor.AppEnv.letterBoxDirection == LandeLor.LetterBoxDirection.Width )
			{
				// No bars are needed when the device is at least as wide, relative to its height,
				// as the base layout.
				if( SystemManager.BaseAspect <= SystemManager.ScreenAspect ) return;

				// アスペクト比を使用して、基準画面サイズに対する端末画面サイズの幅を割り出す
				float screenWidthToBase = SystemManager.ScreenSize.x / SystemManager.BaseAspect;

				// 割り出された画面幅と、端末画面の高さの差（画面からのはみ出し幅ピクセル）
				mSize = Mathf.Abs( SystemManager.ScreenSize.y - screenWidthToBase ) * 0.5f;

				// 描画倍率を乗算して描画空間用のサイズへ。
				mSize *= SystemManager.AdjustInvScale.x;
				
				// 上下レターボックスを生成し、配置する
				mSpriteTop.SetSize( SystemManager.BaseScreenSize.x, mSize );
				// Drawn at a negative y so the bar sits just above the base area; the bottom bar
				// starts right at the base height.
				mSpriteTop.Update( 0, -mSize );
				
				mSpriteBottom.SetSize( SystemManager.BaseScreenSize.x, mSize );
				mSpriteBottom.Update( 0, SystemManager.BaseScreenSize.y );

				// Local vector handed to the custom renderer, holding one bar's width and
				// thickness.
				size.x = SystemManager.BaseScreenSize.x;
				size.y = mSize;
			}
			else
			{	
				// This branch uses the opposite test, so bars appear only when the device is
				// relatively wider than the base layout.
				if( SystemManager.BaseAspect >= SystemManager.ScreenAspect ) return;

				// アスペクト比を使用して、基準画面サイズに対する端末画面サイズの高さを割り出す
				float screenHeightToBase = SystemManager.ScreenSize.y * SystemManager.BaseAspect;

				// 割り出された画面高さと、端末画面の高さの差（画面からのはみ出し高さピクセル）
				mSize = Mathf.Abs( SystemManager.ScreenSize.x - screenHeightToBase ) * 0.5f;

				// 描画倍率を乗算して描画空間用のサイズへ。
				mSize *= SystemManager.AdjustInvScale.y;
				
				// 左右レターボックスを生成し、配置する
				mSpriteTop.SetSize( mSize, SystemManager.BaseScreenSize.y );
				mSpriteTop.Update( -mSize, 0 );
				
				mSpriteBottom.SetSize( mSize, SystemManager.BaseScreenSize.y );
				mSpriteBottom.Update( SystemManager.BaseScreenSize.x, 0 );

				size.x = mSize;
				size.y = SystemManager.BaseScreenSize.y;
			}
			
			// Without a renderer both bars are drawn on layer 0 in the stored color; with one, the
			// sprites are placed but never queued.
			if( renderer == null )
			{
				mSpriteTop.SetBaseColor( color );
				mSpriteBottom.SetBaseColor( color );
				PostRenderManager.Instance.AddElement( mSpriteTop, 0, PostRenderQueue.SpriteDraw );
				PostRenderManager.Instance.AddElement( mSpriteBottom, 0, PostRenderQueue.SpriteDraw );
			}
			else
			{
				renderer.Invoke( size );
			}
		}
		
		
		
		/// <summary>
		/// レターボックスの表示が有効かどうかを判定する。
		/// </summary>
		/// <returns>表示が有効かどうか。</returns>
		public bool IsEnabled()
		{
			// These checks match the early returns in Update, so this returns true exactly when
			// Update would lay out bars.
			if( !isDisplay ) return false;
			
			if( LandeLor.AppEnv.letterBoxDirection == LandeLor.LetterBoxDirection.Width )
			{
				if( SystemManager.BaseAspect <= SystemManager.ScreenAspect ) return false;
			}
			else
			{
				if( SystemManager.BaseAspect >= SystemManager.ScreenAspect ) return false;
			}
			
			return true;
		}

		
		/// <summary>
		/// レターボックスに表示する色を設定する。
		/// </summary>
		/// <param name="col">設定する表示色。</param>
		public void SetColor( Color col )
		{
			color = col;
		}
    }
}
