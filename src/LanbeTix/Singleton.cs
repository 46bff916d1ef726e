using System;

namespace LanbeTix
{
	/// <summary>
	/// シングルトン
	/// </summary>
	public abstract class Singleton<T> where T : class, IDisposable, new()
	{
		/// <summary>
		/// Stays null until Create. Release requires a prior Create and must not run twice, because
		/// it dereferences instance.
		/// </summary>
		protected static T instance;

		protected Singleton()
		{
		}

		/// <summary>
		/// インスタンス
		/// </summary>
		/// <value>The instance.</value>
		public static T Instance{
			get{
				return instance;
			}
		}

		/// <summary>
		/// 作成
		/// </summary>
		/// <returns></returns>
		public static T Create()
		{
			// Repeated calls return the same object; T is constructed only on the first call.
			if( instance == null )
			{
				instance = new T();
			}
			
			return instance;
		}

		/// <summary>
		/// 解放
		/// </summary>
		public static void Release()
		{
			instance.Dispose();
			instance = null;
		}
	}
}
