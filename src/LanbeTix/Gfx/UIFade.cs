/*
 * Runs a timed color fade on one sprite that covers the base screen plus the offset margin on
 * every side. Begin records the start and target colors and restarts a timer, and each Update call
 * blends between them, blocks touch input while the fade runs, and queues the sprite on
 * renderLayer. The sprite stays queued after a fade finishes, so a fade to an opaque color keeps
 * covering the screen until Reset or another Begin call.
 */
using UnityEngine;
using LanbeTix.Gfx;

namespace LanbeTix.Gfx
{
	/// <summary>
	/// UI用に使える白黒フェードクラス
	/// @see PostRenderManager
	/// </summary>
	public class UIFade
	{
        XeSprite mSprite;


        public UIFade()
        {
            mSprite = new XeSprite();
            elapsedTimer = new ElapsedTimer();

            renderLayer = 7;

            // The offset is added on both sides, so the sprite spans the base screen plus both
            // margins; moving it by minus the offset makes it cover those margins too.
            var scale = new Vector2(
                SystemManager.BaseScreenSize.x + PostRenderManager.offset.x * 2,
                SystemManager.BaseScreenSize.y + PostRenderManager.offset.y * 2
            );
            mSprite.SetSize(scale);
            mSprite.Update(-PostRenderManager.offset.x, -PostRenderManager.offset.y);

            // Starts out fully transparent black and not fading.
            this.Reset(new Color(0, 0, 0, 0));

        }


        /// <summary>
        /// Color the current fade begins from, set by Begin and Reset.
        /// </summary>
        public Color startColor { get; private set; }
			
		/// <summary>
		/// フェード先の色を取得および設定する
		/// </summary>
		/// <value>フェード先の色</value>
        public Color targetColor { get; private set; }
		
		/// <summary>
		/// 経過時間を計測するクラスを取得および設定する
		/// </summary>
		/// <value>経過時間を計測するクラス</value>
        private ElapsedTimer elapsedTimer { get; set; }

		/// <summary>
		/// フェードを開始しているかどうかを取得および設定する
		/// </summary>
		/// <value>フェードを開始しているならばtrue</value>
        public bool isExecuting { get; private set; }

		/// <summary>
		/// フェード完了までの時間を取得および設定する
		/// </summary>
		/// <value>フェード完了までの時間</value>
        private float fadeTime { get; set; }

        /// <summary>
        /// 描画レイヤーを取得または設定する
        /// </summary>
        public int renderLayer { get; set; }

 		
		/// <summary>
		/// フェードのスプライトの更新処理
		/// </summary>
		public void Update()
        {
            if ( isExecuting )
            {
                // Size and position are rebuilt on every frame of a fade, so a change in the
                // offset during the fade is picked up.
                Vector2 scale = new Vector2(
                    SystemManager.BaseScreenSize.x + PostRenderManager.offset.x * 2,
                    SystemManager.BaseScreenSize.y + PostRenderManager.offset.y * 2
                );
                mSprite.SetSize( scale );
                mSprite.Update( -PostRenderManager.offset.x, -PostRenderManager.offset.y );

                // Set on every frame of the fade and cleared only when it completes or when Reset
                // is called.
                InputManager.Instance.TouchCutOff = true;

                float elapsed = elapsedTimer.ElapsedRate( fadeTime );

                // Clamping keeps an overshoot on the last frame, such as 1.2, from going past the
                // target color; 1.2 becomes 1 and the sprite ends exactly on targetColor.
                elapsed = Mathf.Clamp01(elapsed);
                
                mSprite.SetBaseColor(Color.Lerp(startColor, targetColor, elapsed));

                if ( elapsed >= 1.0f )
                {
                    isExecuting = false;
                    InputManager.Instance.TouchCutOff = false;
                    
                    // After a fade to full transparency the sprite stops drawing, although it is
                    // still queued below.
                    if ( mSprite.baseColor.a <= 0 )
                    {
                        mSprite.isDraw = false;
                    }
                }
            }

            // Runs on every call, including when no fade is active, so the last color keeps
            // showing.
            PostRenderManager.Instance.AddElement( mSprite, renderLayer, PostRenderQueue.SpriteDraw );
        }

		/// <summary>
		/// フェードの開始を行います。
		/// </summary>
		/// <param name="startColor">フェードの開始時の色</param>
		/// <param name="targetColor">フェードの到達時の色</param>
		/// <param name="t">フェード完了までの時間</param>
		public void Begin( Color startColor, Color targetColor, float t )
        {   
            isExecuting = true;
            this.startColor = startColor;
            this.targetColor = targetColor;
            fadeTime = t;
            // Turns drawing back on in case an earlier fade to transparency switched it off.
            mSprite.isDraw = true;
            elapsedTimer.Begin();
        }
		
		/// <summary>
		/// フェードの開始を行います（現在のスプライトの色からフェードを開始）
		/// </summary>
		/// <param name="targetColor">フェード先の色</param>
		/// <param name="t">フェード完了までの時間</param>
		public void Begin( Color targetColor, float t )
        {
            // Taking the sprite's current color lets a fade started partway through another fade
            // continue from the blended color without a jump.
            this.Begin( mSprite.baseColor, targetColor, t );
        }
		
		/// <summary>
		/// フェードを初期化します
		/// </summary>
		/// <param name="resetColor">リセット時の色</param>
		public void Reset( Color resetColor )
		{
			// Touch input is released only when a fade was running, since that is the only time
			// Update sets the cutoff.
			if ( isExecuting )
			{
				InputManager.Instance.TouchCutOff = false;
			}
			isExecuting = false;
            mSprite.SetBaseColor(resetColor);
            startColor = resetColor;
            targetColor = resetColor;
            mSprite.isDraw = true;
		}
    }
}
