using UnityEngine;


namespace LanbeTix.Gfx
{
	/// <summary>
	/// SWFキーフレームアニメーションを再生するためのスプライトの基底クラス。 XeSwf2CSで変換したファイルの管理をサポートする
	/// SwfSpriteと、SwfMeshSpriteの実装クラスが用意されている
	/// </summary>
	public abstract class SwfBase
	{
		/// <summary>
		/// 再生方法の種類
		/// </summary>
		protected enum PlayType
		{
			Default,		//!< 前回インスタンスで再生をした時の再生方法
			Frame,			//!< 最後に Play~Frame の名前のついた再生方法で再生をした時の再生方法
			Label,			//!< 最後に Play~Label の名前のついた再生方法で再生をした時の再生方法
		}
		
		/// <summary>
		/// 再生方法の種類を取得および設定する
		/// </summary>
		/// <value>再生方法の種類</value>
		protected PlayType playType { get; private set; }

		/// <summary>
		/// 更新時にフレームが変更されたかどうかを取得および設定する</summary>
		/// <value>
		/// true: フレームが変更された\n
		/// false:	フレームが変更されていない
		/// </value>
		protected bool isChangedFrame { get; private set; }

		/// <summary>
		/// 更新処理を完了しているかどうかを取得および設定する
		/// </summary>
		/// <value>
		/// true : 更新処理を完了している\n
		/// false : 更新処理を未完了状態
		/// </value>
		protected bool updatedThisFrame { get; private set; }	

		/// <summary>
		/// 描画が完了しているかどうかを取得および設定する
		/// </summary>
		/// <value>
		/// true: 描画処理を完了している\n
		/// false: 描画処理が未完了の状態
		/// </value>
		protected bool renderedThisFrame { get; private set; }


		/// <summary>
		/// 現在の再生フレームを少数で取得する
		/// </summary>
		/// <value>現在の再生フレーム値</value>
        protected float currentFloatFrame { get; private set; }

		/// <summary>
		/// 現在の再生フレームの開始地点を少数で取得する
		/// </summary>
		/// <value>現在の再生フレームの開始地点</value>
        protected float beginFloatFrame { get; private set; }

		/// <summary>
		/// 現在の再生フレームの終了地点を少数で取得する
		/// </summary>
		/// <value>現在の再生フレームの終了地点</value>
        protected float endFloatFrame { get; private set; }


		/// <summary>
		/// インスタンスの名前を取得および設定する
		/// </summary>
		/// <value>インスタンスの名前</value>
		public string name { get; set; }

		/// <summary>
		/// 現在の再生フレームを取得する
		/// </summary>
		/// <value>現在の再生フレーム</value>
		public int currentFrame { get; private set; }

		/// <summary>
		/// 現在の再生フレームの開始地点を取得する
		/// </summary>
		/// <value>現在の再生フレームの開始地点</value>
		public int beginFrame { get; private set; }

		/// <summary>
		/// 現在の再生フレームの終了地点を取得する
		/// </summary>
		/// <value>現在の再生フレームの終了地点</value>
		public int endFrame { get; private set; }

		/// <summary>
		/// 前回に再生したフレームを取得する
		/// </summary>
		/// <value>前回に再生したフレーム</value>
		public int prevFrame { get; private set; }

		/// <summary>
		/// 描画処理時の再生フレームを取得および設定する
		/// </summary>
		/// <value>描画処理時の再生フレーム</value>
		public int renderingFrame { get; private set; }

		/// <summary>
		/// 再生速度の倍率を取得および設定する
		/// </summary>
		/// <value>再生速度の倍率</value>
		public float playSpeed { get; private set; }

		/// <summary>
		/// 再生速度を取得および設定する
		/// </summary>
		/// <value>再生速度</value>
		public float frameRate { get; private set; }

		/// <summary>
		/// 再生速度の逆数を取得および設定する
		/// </summary>
		/// <value>再生速度の逆数</value>
		public float frameRateInverse { get; private set; }


		/// <summary>
		/// ループステータスを取得および設定する
		/// </summary>
		/// <value>
		/// true: ループ再生\n
		/// false: 1回再生
		/// </value>
		public bool loop { get; protected set; }

		/// <summary>
		///	再生ステータスを取得および設定する
		/// </summary>
		/// <value>
		/// true: 再生中\n
		/// false: 停止
		/// </value>
		public bool isPlaying { get; protected set; }

		/// <summary>
		/// ポーズ状態かどうかを取得および設定する
		/// </summary>
		/// <value>
		/// true: ポーズ中\n
		/// false: ポーズ中ではない
		/// </value>
		public bool isPaused { get; private set; }

		/// <summary>
		/// 再生の向きを取得および設定する
		/// </summary>
		/// <value>
		/// true: 逆再生\n
		/// false: 正再生
		/// </value>
		public bool isReverse { get; private set; }
		
		/// <summary>
		/// テクスチャの設定が完了しているかどうかを取得および設定する
		/// </summary>
		/// <value>
		/// true: テクスチャの設定が完了している\n
		/// false: テクスチャの設定が未完了の状態
		/// </value>
		public bool setupTexture { get; protected set; }

		/// <summary>
		/// SWF データの設定が完了しているかどうかを取得および設定する
		/// </summary>
		/// <value>
		/// true: SWF　データの設定が完了している\n
		/// false: SWF　データの設定が未完了の状態
		/// </value>
		public bool setupSwf { get; protected set; }

		/// <summary>
		/// When false, Update and Render return early. Update still clears renderedThisFrame first.
		/// </summary>
		public bool enabled { get; set; }


		/// <summary>
		/// ユーザ定義のローカル行列を取得する
		/// </summary>
		/// <value>ユーザ定義のローカル行列</value>
		public Matrix23 localMatrix
		{
			get { return mLocalMatrix; }
		}
		private Matrix23 mLocalMatrix = new Matrix23( 1.0f );

		/// <summary>
		/// ユーザ定義のローカル行列を使用して描画をするかどうかを取得および設定する
		/// </summary>
		/// <value>
		/// true: ローカル行列を使用して描画する\n
		/// false: ローカル行列を使用せずに描画する
		/// </value>
		public bool isUseLocalMatrix { get; set; }

		/// <summary>
		/// ユーザ定義のローカル行列の拡縮値を取得および設定する
		/// </summary>
		/// <value>ユーザ定義のローカル行列の拡縮値</value>
		public Vector2 scale { get; private set; }

		/// <summary>
		/// ユーザ定義のローカル行列の移動値を取得および設定する
		/// </summary>
		/// <value>ユーザ定義のローカル行列の移動値</value>
		public Vector3 translation { get; private set; }

		/// <summary>
		/// ユーザ定義のローカル行列のZ軸の角度（度数）を取得および設定する
		/// </summary>
		/// <value>ユーザ定義のローカル行列のZ軸の角度（度数）</value>
		public float rotationZ { get; private set; }

		/// <summary>
		/// ユーザ定義のローカル行列のZ軸の正弦値を取得および設定する
		/// </summary>
		/// <value>ユーザ定義のローカル行列のZ軸の正弦値</value>
        protected float sinZ { get; private set; }

		/// <summary>
		/// ユーザ定義のローカル行列のZ軸余弦値を取得および設定する
		/// </summary>
		/// <value>ユーザ定義のローカル行列のZ軸余弦値</value>
        protected float cosZ { get; private set; }


		/// <summary>
		/// Set once playback passes the end. A loop clears it at each wrap, while one-shot playback
		/// leaves it set.
		/// </summary>
		public bool isEndFrame { get; private set; }

		/// <summary>
		/// Called only when isEndFrame goes from false to true.
		/// </summary>
		public System.Action<SwfBase> endFrameCallback { get; set; }



		/// <summary>
		/// 固有の開放処理
		/// </summary>
		protected abstract void	   	DoRelease();

		/// <summary>
		/// Called at the end of PlayInner, after frame range, direction and loop flags are set.
		/// </summary>
		protected abstract void	   	DoPlay();
			
		/// <summary>
		/// 更新処理
		/// </summary>
		protected abstract void		DoUpdate();

		/// <summary>
		/// 描画処理
		/// </summary>
		protected abstract void		DoRender();
			
		/// <summary>
		/// SWFデータの初期化処理
		/// </summary>
		/// <param name="swfData">SWF データ</param>
		protected abstract void		DoSetupSwf ( byte[] swfData );
			
		/// <summary>
		/// テクスチャの初期化処理
		/// </summary>
		/// <param name="textures">テクスチャ配列</param>
		protected abstract void		DoSetupTexture ( Texture2D[] textures );


		/// <summary>
		/// ラベルを取得する
		/// </summary>
		/// <param name="index">取得するラベルのインデックス</param>
		/// <returns>指定したインデックスのラベル文字列</returns>
		public abstract string		GetLabelName( int index );

		/// <summary>
		/// ラベルの数を取得する
		/// </summary>
		/// <returns>ラベルの数</returns>
		public abstract int			GetLabelCount();

		/// <summary>
		/// ラベル名からフレーム番号を取得する
		/// </summary>
		/// <param name="label">指定したラベル文字列</param>
		/// <returns>指定したラベルのフレーム番号</returns>
		public abstract int			GetFrameByLabel( string label );

		/// <summary>
		/// 最終フレームを取得する
		/// </summary>
		/// <returns>最終フレーム</returns>
		public abstract int			GetEndFrame();
		
		/// <summary>
		/// 総フレーム数を取得する
		/// </summary>
		/// <returns>総フレーム数</returns>
		public abstract int			GetFrameCount();
		
		/// <summary>
		/// スライスのデータを取得する
		/// </summary>
		/// <param name="name">取得スライスの名前</param>
		/// <returns>指定した名前のスライスデータ</returns>
		public abstract SwfSliceData 	GetSliceData ( string name );

		/// <summary>
		/// スライスデータを差し替える
		/// </summary>
		/// <param name="targetName">差し替えるスライスの名前</param>
		/// <param name="data">新規スライスデータ</param>
		/// <returns>差し替えたスライスデータ</returns>
		public abstract SwfSliceData 	ChangeSlice ( string targetName, SwfSliceData data );

		/// <summary>
		/// 別の SWF インスタンスからスライスデータを差し替える
		/// </summary>
		/// <param name="targetName">差し替え先のスライスの名前</param>
		/// <param name="sourceSwf">差し替え参照する SWF インスタンス</param>
		/// <param name="sourceName">差し替え参照先のスライスの名前</param>
		/// <returns>差し替えたスライスデータ</returns>
		public abstract SwfSliceData ChangeSlice ( string targetName, SwfBase sourceSwf, string sourceName );

		/// <summary>
		/// 差し替えたスライスデータをもとに戻す
		/// </summary>
		public abstract void RestoreSlices ();

		/// <summary>
		///  テクスチャを差し替える
		/// </summary>
		/// <param name="index">差し替えるテクスチャのインデックス</param>
		/// <param name="texture">新規テクスチャ</param>
		/// <returns>差し替えたテクスチャ</returns>
		public abstract Texture2D	ChangeTexture ( int index, Texture2D texture );

		/// <summary>
		/// 差し替えたテクスチャもとに戻す
		/// </summary>
		public abstract void		RestoreTextures ();





		/// <summary>
		/// コンストラクタ （初期化処理は DoSetup よりインスタンスに合わせて行う）
		/// </summary>
		protected SwfBase() : this( string.Empty ){}


		/// <summary>
		/// コンストラクタ （初期化処理は DoSetup よりインスタンスに合わせて行う）
		/// </summary>
		/// <param name="name">SWF のインスタンスに設定する名前</param>
		protected SwfBase( string name )
		{
			this.name = name;
			this.loop = false;
			this.currentFrame = 0;
			this.endFrame = 0;
			this.beginFrame = 0;
			// -1 makes the first Update report a changed frame even when playback starts on frame
			// 0.
			this.prevFrame = -1;
			
			//! ローカル行列の初期化
			SetScale( Vector2.one );
			SetTranslation( Vector3.zero );
			SetRotation( 0 );
			isUseLocalMatrix = false;

			this.currentFloatFrame = 0.0f;
			this.beginFloatFrame = 0.0f;
			this.endFloatFrame = 0.0f;
			this.isReverse = false;
			this.isChangedFrame = false;
			this.renderingFrame = 0;
			this.setupTexture = false;
			this.setupSwf = false;

			this.playType = PlayType.Default;
			this.renderedThisFrame = false;
			this.updatedThisFrame = false;
			
			this.enabled = true;
	
			// ポーズの初期化
			this.isPaused = false;
			
			// 再生速度の設定
			this.playSpeed = 1.0f;
			// The default rate of 30 fps gives frameRateInverse = 1/30.
			SetFrameRate( 30.0f );

			isEndFrame = false;

			endFrameCallback = null;
		}
			
			
			
		/// <summary>
		/// 更新
		/// </summary>
		public void Update()
		{
			if ( !setupSwf ) {
				// SetupSwf must run before Update and Render. After Release both throw again.
				throw new System.Exception( "SwfBase.Update : SWF data isn't set" );
			}

			// Update advances at most once until Render clears this flag, so repeated calls in one
			// frame do not speed up playback.
			if ( updatedThisFrame == true ) {
				return;
			}
				
			// Cleared before the enabled check, so a disabled instance can still render once it is
			// enabled again.
			renderedThisFrame = false;

			if ( !enabled ) {
				return;
			}
			

			// 更新処理
			if ( true == isPlaying ) {
				if ( isUseLocalMatrix ) {
					MakeLocalMatrix ();
				}
				
				// 表示するフレーム番号を設定
				renderingFrame = currentFrame;
				if ( currentFrame != prevFrame ) {
					isChangedFrame = true;
				} else {
					isChangedFrame = false;
				}
				
				// 前回再生したフレームを更新
				prevFrame = currentFrame;
							
				// Runs before UpdateTime, so the subclass sees this frame's isChangedFrame and
				// renderingFrame.
				DoUpdate ();

				// 再生方法による仮想関数の切り替え
				UpdateTime ();

				// Set only while playing, so a stopped instance never reaches DoRender.
				updatedThisFrame = true;
			}
		}
		
		
		/// <summary>
		/// 描画
		/// </summary>
		public void Render()
		{
			if ( !setupSwf ) {
				throw new System.Exception( "SwfBase.Render : SWF data isn't set" );
			}

			if ( !enabled ) {
				return;
			}

			if ( !isPlaying ) {
				return;
			}
			
			if ( !updatedThisFrame ) {
				return;
			}	
			if ( renderedThisFrame ) {
				return;
			}
				
				
			// 更新をリセット
			updatedThisFrame = false;
			// 描画済み
			renderedThisFrame = true;
			
			if ( enabled ) {
				// 描画
				DoRender ();
			}
		}
		
		
		/// <summary>
		/// 開放処理
		/// </summary>
		public void Release()
		{
			DoRelease ();

			// Cleared after DoRelease, so Update and Render throw until SetupSwf runs again.
			setupSwf = false;
			setupTexture = false;
		}
		
		
		/// <summary>
		/// 再生速度の設定
		/// </summary>
		/// <param name="scale">再生速度</param>
		public void SetPlaySpeed ( float scale )
		{
			playSpeed = scale;
		}
		
		
		/// <summary>
		/// フレームレートの設定
		/// </summary>
		/// <param name="frameRate">フレームレート</param>
		public void SetFrameRate ( float frameRate )
		{
			this.frameRate = frameRate;
			// A frame rate of 0 makes this infinite, so UpdateTime advances by 0 and playback
			// freezes.
			frameRateInverse = 1f / frameRate;
		}
		
		
		/// <summary>
		/// 現在のフレームを設定する
		/// </summary>
		public void SetCurrentFrame ( int frame )
		{
			// フレームの最大値を取得
			int maxFrame = GetEndFrame ();
		
			// フレーム数がMAXより大きい 
			if ( maxFrame < frame ) {
				// Wraps only once. With 60 frames and end frame 59, 65 becomes 5 and -3 becomes
				// 57, but 130 stays out of range.
				frame -= GetFrameCount ();
			}
			// フレーム数が0より小さい
			if ( 0 > frame ) {
				frame += GetFrameCount ();
			}
		
		
			// フレーム数を更新
			currentFrame      = frame;
			currentFloatFrame = (float)frame;

			// 再生停止
			Pause ();
		}
		
		
		/// <summary>
		/// 1回再生
		/// </summary>
		public void PlayOnce ()
		{
			PlayInner ( false, 0, GetEndFrame(), PlayType.Default );
		}
		
		
		/// <summary>
		/// ループ再生
		/// </summary>
		public void PlayLoop ()
		{
			PlayInner ( true, 0, GetEndFrame(), PlayType.Default );
		}
			
		
		/// <summary>
		/// 1回再生 : 指定したフレームの範囲を再生
		/// </summary>
		public void PlayOnceByFrame ( int beginFrame, int endFrame )
		{
			PlayInner ( false, beginFrame, endFrame, PlayType.Frame );
		}
		
		
		/// <summary>
		/// 1回再生 : 指定したフレーム番号までを再生
		/// </summary>
		public void PlayOnceByEndFrame ( int endFrame )
		{
			PlayInner ( false, 0, endFrame, PlayType.Frame );
		}
		
		
		/// <summary>
		/// ループ再生 : 指定したフレームの範囲を再生
		/// </summary>
		public void PlayLoopByFrame ( int beginFrame, int endFrame )
		{
			PlayInner ( true, beginFrame, endFrame, PlayType.Frame );
		}
		
		
		/// <summary>
		/// ループ再生 : 指定したフレーム番号までを再生
		/// </summary>
		public void PlayLoopByEndFrame ( int endFrame )
		{
			PlayInner ( true, 0, endFrame, PlayType.Frame );
		}
		
		
		/// <summary>
		/// 1回再生 : ラベル名の範囲を再生
		/// </summary>
		public void PlayOnceByLabel ( string beginLabel, string endLabel )
		{
			// A label that is not found yields whatever GetFrameByLabel returns for it, and that
			// value is used as-is.
			int frameBegin = GetFrameByLabel( beginLabel );
			int frameEnd   = GetFrameByLabel( endLabel );
			
			PlayInner ( false, frameBegin, frameEnd, PlayType.Label );
		}
		
		
		/// <summary>
		/// 1回再生 : ラベル名まで再生
		/// </summary>
		public void PlayOnceByEndLabel ( string endLabel )
		{
			int frameEnd   = GetFrameByLabel( endLabel );
			
			PlayInner ( false, 0, frameEnd, PlayType.Label );
		}
		
		
		/// <summary>
		/// ループ再生 : ラベル名の範囲を再生
		/// </summary>
		public void PlayLoopByLabel ( string beginLabel, string endLabel )
		{
			int frameBegin = GetFrameByLabel( beginLabel );
			int frameEnd   = GetFrameByLabel( endLabel );
			
			PlayInner ( true, frameBegin, frameEnd, PlayType.Label );
		}
		
		
		/// <summary>
		/// ループ再生 : ラベル名まで再生
		/// </summary>
		public void PlayLoopByEndLabel ( string endLabel )
		{
			int frameEnd   = GetFrameByLabel( endLabel );
			
			PlayInner ( true, 0, frameEnd, PlayType.Label );
		}
		
		
		/// <summary>
		/// 停止
		/// </summary>
		public void Stop ()
		{
			// Stop keeps the current frame. Pause and Continue are ignored until a Play call runs.
			isPlaying = false;
		}
		
		
		/// <summary>
		/// ポーズ
		/// </summary>
		public void Pause ()
		{
			if ( !isPlaying ) return;
			
			isPaused = true;
		}
		
		
		/// <summary>
		/// 再生再開
		/// </summary>
		public void Continue ()
		{
			if ( !isPlaying ) return;
			
			isPaused = false;
		}

		
		/// <summary>
		/// 時間から再生フレーム数を取得する
		/// </summary>
		/// <param name="time">時間</param>
		/// <returns>時間から求められた再生フレーム数</returns>
		public int ConvertTime2Frame ( float time )
		{
			// Truncates toward zero. At 30 fps, 1.5 s gives 45 and 0.05 s gives 1.
			return (int)( time * frameRate );
		}


		/// <summary>
		/// 再生フレーム数から時間を取得する
		/// </summary>
		/// <param name="frame">再生フレーム数</param>
		/// <returns>再生フレーム数から求められた時間</returns>
		public float ConvertFrame2Time ( int frame )
		{
			return (float)frame / frameRate;
		}


		/// <summary>
		/// SWF データの初期化
		/// </summary>
		/// <param name="swfData">SWF データ</param>
		public void SetupSwf( byte[] swfData )
		{
			// DoSetupSwf must come first because PlayLoop asks GetEndFrame for the clip length.
			// Loading data always starts a full loop.
			DoSetupSwf( swfData );
			setupSwf = true;
			PlayLoop();
		}
			
		
		/// <summary>
		/// テクスチャの初期化
		/// </summary>
		/// <param name="textures">テクスチャ配列</param>
		public void SetupTexture ( Texture2D[] textures )
		{
			DoSetupTexture( textures );
			setupTexture = true;
		}
		/// <summary>
		/// テクスチャの初期化
		/// </summary>
		/// <param name="texture">テクスチャ</param>
		public void SetupTexture ( Texture2D texture )
		{
			Texture2D[] textures = { texture };
			SetupTexture ( textures );
		}


		/// <summary>
		/// ユーザ定義のローカル行列を設定する
		/// </summary>
		/// <remarks>行列計算の順番  乗算を行うクラスは この操作を行った後 各スライス情報の 行列、 ユーザ定義のローカル行列、 座標定義の行列</remarks>
		/// <param name="scale">スケール</param>
		public void SetScale( Vector2 scale )
		{
			isUseLocalMatrix = true;
			this.scale = scale;
		}
		/// <summary>
		/// ユーザ定義のローカル行列を設定する
		/// </summary>
		/// <remarks>行列計算の順番  乗算を行うクラスは この操作を行った後 各スライス情報の 行列、 ユーザ定義のローカル行列、 座標定義の行列</remarks>
		/// <param name="scaleX">水平スケール</param>
		/// <param name="scaleY">垂直スケール</param>
		public void SetScale( float scaleX, float scaleY )
		{
			SetScale( new Vector2( scaleX, scaleY ) );
		}


		/// <summary>
		/// ユーザ定義のローカル行列に移動値を設定する
		/// </summary>
		/// <remarks>行列計算の順番  乗算を行うクラスは この操作を行った後 各スライス情報の 行列、 ユーザ定義のローカル行列、 座標定義の行列</remarks>
		/// <param name="position">移動値</param>
		public void SetTranslation( Vector3 position )
		{
			isUseLocalMatrix = true;
			translation = position;
		}
		/// <summary>
		/// ユーザ定義のローカル行列に移動値を設定する
		/// </summary>
		/// <remarks>行列計算の順番  乗算を行うクラスは この操作を行った後 各スライス情報の 行列、 ユーザ定義のローカル行列、 座標定義の行列</remarks>
		/// <param name="x">水平値</param>
		/// <param name="y">垂直値</param>
		public void SetTranslation( float x, float y )
		{
			SetTranslation( new Vector3( x, y, 0.0f ) );
		}
		
		
		/// <summary>
		/// ユーザ定義のローカル行列に回転値を設定する
		/// </summary>
		/// <remarks>行列計算の順番  乗算を行うクラスは この操作を行った後 各スライス情報の 行列、 ユーザ定義のローカル行列、 座標定義の行列</remarks>
		/// <param name="angle">回転値 度数形式</param>
		public void SetRotation( float angle )
		{
			isUseLocalMatrix = true;
			rotationZ = angle;
			// The constant is pi/180, converting degrees to radians. For example, 90 degrees gives
			// sin 1 and cos 0.
			sinZ = Mathf.Sin( 0.01745329251994329576923690768489f * angle );
			cosZ = Mathf.Cos( 0.01745329251994329576923690768489f * angle );
		}



		/// <summary>
		/// ローカル行列を作る
		/// </summary>
		private void MakeLocalMatrix ()
		{
			// Read as rows [0..2] and [3..5], this is rotation times scale, with translation in
			// the last column. It is rebuilt only during Update while playing.
			mLocalMatrix[0] = cosZ * scale.x;
			mLocalMatrix[1] = -sinZ * scale.y;
			mLocalMatrix[2] = translation.x;
			mLocalMatrix[3] = sinZ * scale.x;
			mLocalMatrix[4] = cosZ * scale.y;
			mLocalMatrix[5] = translation.y;
		}


		/// <summary>
		/// 再生 共通処理
		/// </summary>
		/// <param name="loop">true : ループ再生, false : 1回再生 </param>
		/// <param name="beginFrame">開始フレーム</param>
		/// <param name="endFrame">終了フレーム</param>
		private void PlayInner ( bool loop, int beginFrame, int endFrame, PlayType type )
		{
			// 再生ステータスの更新
			this.loop          = loop;
			isPlaying          = true;
			isPaused           = false;
			// 開始フレーム
			currentFrame       = beginFrame;
			this.beginFrame    = beginFrame;
			// 終了フレーム	 
			this.endFrame      = endFrame;
			// 開始フレーム	 
			currentFloatFrame  = (float)beginFrame;
			beginFloatFrame    = (float)beginFrame;
			// 終了フレーム	 
			endFloatFrame      = (float)endFrame;	
			// フレーム変更	 
			isChangedFrame = true;
			isEndFrame = false;
			
			// 再生方向
			if ( beginFrame > endFrame ) {
				// Equal begin and end play forward. In reverse, the end test uses currentFrame <
				// endFrame.
				isReverse = true;
			} else {
				isReverse = false;
			}
				
			
			DoPlay();
		}


		/// <summary>
		/// 再生時間を更新
		/// </summary>
		protected void UpdateTime ()
		{
			// 経過時間を取得
            float delta = TimeWrapper.deltaTime;
				
			// Dividing by the inverse gives the frames elapsed. At 30 fps with delta 0.016 that is
			// 0.48 frames, or 0.96 at playSpeed 2.
			float diff = delta / frameRateInverse;
			
			// 再生速度を算出
			diff *= playSpeed;
			
			// 更新した時の再生フレームを少数で保存
			bool flashCurrentFrame=false;
			
			// While paused the frame does not move and the end check cannot fire, but DoUpdate
			// still runs each Update.
			if ( !isPaused ) {
				if ( isReverse ) {
					currentFloatFrame -= diff;
					// The int cast truncates toward zero, so reversing toward frame 0 is detected
					// only once the float reaches -1.
					currentFrame = (int)currentFloatFrame;
					
					if( currentFrame < endFrame ){
						flashCurrentFrame = true;
					}
				}
				else {
					currentFloatFrame += diff;
					currentFrame = (int)currentFloatFrame;
					
					if( currentFrame > endFrame ){
						flashCurrentFrame = true;
						
					}
				}
			}
			
			// 終了フレームに達した場合
			if( flashCurrentFrame ){

				// The callback runs before the frame is wrapped or clamped, so it sees
				// currentFrame past the end.
				if(!isEndFrame && endFrameCallback != null){
					endFrameCallback(this);
				}
				isEndFrame = true;

				// ループ再生
				if( this.loop ){
					// Fractional overshoot is dropped, and the loop restarts exactly at
					// beginFrame.
					currentFrame = beginFrame;
					
					isEndFrame = false;
				}
				// それ以外
				else {
					// One-shot playback stays on endFrame with isPlaying still true, so it keeps
					// rendering the last frame.
					currentFrame = endFrame;
				}
				
				currentFloatFrame = (float)currentFrame;
			}
		}
	}
}
