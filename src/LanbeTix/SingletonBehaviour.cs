/*
 * Base for MonoBehaviour singletons that already live in the scene. Instance looks up an existing
 * T lazily, and Awake registers the first component to wake while destroying any later duplicates.
 */
using UnityEngine;

namespace LanbeTix {
	public abstract class SingletonBehaviour<T>  : MonoBehaviour where T : MonoBehaviour // シングルトンクラスに共通の処理を集めた親クラス
	{
		protected SingletonBehaviour () {}              // 他のクラスからのインスタンスの生成を禁止する
		
		static T mInstance;						// Singleton インスタンス
		
		public static T Instance {                   // T クラスの唯一のインスタンスを返す
			get {
				if( null == mInstance ) {           // 唯一のインスタンスが生成されていない場合
					// Returns null when no active T exists, because this getter never creates one.
					mInstance = (T)FindObjectOfType( typeof( T ) );         // インスタンスの検索
				}
				return mInstance;  
			}
		}        

		protected virtual void Awake() {                        // MonoBehaviour.Awake
			CheckInstance();                                    // インスタンスのチェック
		}
		
		protected bool CheckInstance () {                       // インスタンスがセットされているかチェック
			if( mInstance == this ) {                           // インスタンスがセットされてる場合はそのまま
				return true;
			}
			if( null == mInstance ) {                           // インスタンスがセットされていない場合はセット
				// Registering here lets later Instance calls skip the scene search.
				mInstance = this as T;
				return true;
			}
			Destroy( this );                                    // 複数生成されていた場合は、ゲームオブジェクトにアタッチされているスクリプトを取る
			return false;
		}			
	}
}
