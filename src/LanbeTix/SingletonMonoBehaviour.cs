using UnityEngine;
/// <summary>
/// MonoBehaviour型staticインターフェース
/// </summary>


namespace LanbeTix {
	public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour {
		protected SingletonMonoBehaviour () {}              // 他のクラスからのインスタンスの生成を禁止する
		
		static T mInstance;						// Singleton インスタンス
		static bool mApplicationIsQuitting = false;
		
		public static T Instance {                   // T クラスの唯一のインスタンスを返す
			get {
				// アプリケーション終了時は、Managerを殺しているので、以下のアクセスは呼ばれないので無視
				if (mApplicationIsQuitting) {
					return null;
				}
				if( null == mInstance ) {           // 唯一のインスタンスが生成されていない場合

					mInstance = (T)FindObjectOfType( typeof( T ) );         // インスタンスの検索
					if( 1 < FindObjectsOfType( typeof( T ) ).Length){ // Managerが残っている場合
						return mInstance;
					}
					if( null == mInstance ) {       // インスタンスが見つからない場合
						var obj = new GameObject();
						mInstance = obj.AddComponent<T>();
						mInstance.name = "(singleton)" + typeof( T ).ToString();
						DontDestroyOnLoad(mInstance);

					}
				}
				return mInstance;  
			}
		}    

		public static void Release() {
			#if UNITY_5
			GameObject.Destroy( SingletonMonoBehaviour<T>.mInstance.gameObject );						// 継承クラスのゲームオブジェクトも破棄する
			#else
			GameObject.Destroy( SingletonMonoBehaviour<T>.mInstance );						// 継承クラスのゲームオブジェクトも破棄する
			#endif
		}
		
		
		// アプリケーションが終了するときは、シングルトンのMonoBehaviourは新規生成しない
		void OnApplicationQuit () {
			mApplicationIsQuitting = true;
		}

		void OnDestroy () {
			if (mInstance == this) {
				mInstance = null;
			}
		}
		
		
	}
}
