using UnityEngine;

namespace LanbeTix.Gfx
{
    /// <summary>
    /// ステータスバーを旧端末用に表示する.
    /// </summary>
    internal class ArtificialBar
    {
		private XeSprite	mSprite;

		private float		mSize;

		/// <summary>
		/// Initializes a new instance of the <see cref="ArtificialBar"/> class.
		/// </summary>
		public ArtificialBar()
		{
			mSprite = new XeSprite();
			mSize = 0;
			
			// Hidden until isDisplay is set, unlike LetterBox, which shows by default.
			isDisplay = false;
			color = Color.black;
		}
		
		/// <summary>
		/// ステータスバーを表示するか取得および設定します。
		/// </summary>
		/// <value><c>true</c> 表示するなら。 <c>false</c> 表示しないなら 等。</value>
		public bool isDisplay{ get; set; }
		
		/// <summary>
		/// ステータスバーの表示色を取得および設定します。
		/// </summary>
		/// <value>設定された表示色。</value>
		public Color color{ get; set; }

		/// <summary>
		/// ステータスバーの描画サイズを取得します。
		/// </summary>
		/// <value>設定されたサイズ。</value>
		public float size{ get{ return mSize; } }
		
		
		public void Update()
		{
			if( !isDisplay ) return;
			
			Vector2 size = Vector2.zero;
			
			// The height is read from the native plugin on every Update, so it follows changes to
			// the status bar.
			mSize = NativePlugin.DeviceInfo.GetStatusBarSize().height;

			// The bar overhangs each side by 32 plus the offset, and its height is padded by 8.
			// For example, base width 750 with offset 0 gives 814 wide, starting at x = -32.
			mSprite.SetSize( SystemManager.BaseScreenSize.x + 64 + (PostRenderManager.offset.x * 2), mSize + 8 );
			mSprite.Update( -32 - PostRenderManager.offset.x, 0 );
			
			size.x = SystemManager.BaseScreenSize.x;
			size.y = mSize;

			mSprite.SetBaseColor( color );
			// Queued on layer 7, the same default layer UIFade uses.
			PostRenderManager.Instance.AddElement( mSprite, 7, PostRenderQueue.SpriteDraw );
		}

		/// <summary>
		/// ステータスバーに表示する色を設定する。
		/// </summary>
		/// <param name="col">設定する表示色。</param>
		public void SetColor( Color col )
		{
			color = col;
		}
    }
}
