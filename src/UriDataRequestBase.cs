using System.Collections;
using LanbeTix;
using LanbeTix.Coro;
using System;

/// <summary>
/// Base for one data request. State goes from Idle to Trying through TryAnd, and from Trying to
/// Cancel through TryCancel; StopWorker sets Cancel from any state.
/// </summary>
public abstract class UriDataRequestBase : IDisposable {
	public const int LengthUnlimited = 0;

	protected enum StateType {
		Idle,
		Trying,
		Finish,
		Cancel,
	}

	protected StateType		State;
	protected int			Percentage_;

	private bool Disposed;

	/// <summary>
	/// データ取得でエラーが発生したか.
	/// </summary>
	/// <returns>true エラー発生.</returns>
	public abstract bool HasError();
	/// <summary>
	/// エラーの内容.
	/// </summary>
	/// <returns>エラーの種類.</returns>
	public abstract DataError GetError();
	/// <summary>
	/// startコールバックで呼び出されるコルーチンが
	/// 戻り値で返す.
	/// </summary>
	/// <returns>コルーチンを実装しているインスタンス.</returns>
	public abstract IEnumerator Coroutine();
	/// <summary>
	/// Errorを解析し,内部変数へコピーする.
	/// </summary>
	/// <returns>true 正常終了.</returns>
	protected abstract bool CopyResponse();
	protected abstract void OnCancel();
	protected abstract void OnComplate();
	protected abstract void OnFailure();
	/// <summary>
	/// 管理しているメモリ領域を解放します.
	/// </summary>
	protected abstract void FreeManaged();
	/// <summary>
	/// 管理していないメモリ領域を解放します.
	/// </summary>
	protected abstract void FreeUnManaged();

	/// <summary>
	/// 実行していますか.
	/// </summary>
	/// <returns>true 実行中.</returns>
	public bool IsTrying() {
		return State == StateType.Trying;
	}
	/// <summary>
	/// キャンセルを要求する.
	/// </summary>
	/// <returns>true 実行キャンセル要求成立.</returns>
	public bool TryCancel() {
		if (false == IsTrying()) { return false; }

		State = StateType.Cancel;

		return true;
	}
	/// <summary>
	/// このクラスで一般的なロード進捗を取得します。
	/// 0以上、100以下の値がパーセンテージで格納されます。
	/// </summary>
	/// <value>The per.</value>
	public int Per {
		get {
			return Percentage_;
		}
		set {
			// Only the upper end is limited: a value of 130 is stored as 100.
			Percentage_ = Math.Min(100, value);
		}
	}
	/// <summary>
	/// 実行する.
	/// 先約が実行していればスキップする.
	/// </summary>
	/// <returns>true 実行する.</returns>
	/// <param name="cb">処理.</param>
	public delegate void CallBack();
	/// <summary>
	/// The callback runs only when the state was Idle, and after it has become Trying, so a second
	/// TryAnd made inside the callback returns false.
	/// </summary>
	public bool TryAnd(CallBack cb = null) {
		if (StateType.Idle != State) { return false; }

		State = StateType.Trying;

		if (null != cb) { cb();	}

		return true;
	}
	/// <summary>
	/// 処理を登録する.
	/// </summary>
	/// <returns>登録した処理のハンドル.</returns>
	/// <param name="tag">タグ.</param>
	/// <param name="id">ＩＤ.</param>
	/// <param name="startup">処理.</param>
	public UriDataRequestWorker.Handle StartWorker(string tag, string id, IEnumerator startup) {
		
		return SingletonMonoBehaviour<UriDataRequestWorker>.Instance.StartWorker(tag, id, startup);
	}
	/// <summary>
	/// 処理のキャンセルをする.
	/// </summary>
	/// <param name="hn">キャンセルハンドル</param>
	public void StopWorker(UriDataRequestWorker.Handle hn) {
		SingletonMonoBehaviour<UriDataRequestWorker>.Instance.StopWorker(hn);

		State = StateType.Cancel;
	}
	/// <summary>
	/// 独立したコールスタック上で処理します.
	/// </summary>
	/// <returns>コルーチンのハンドル.</returns>
	/// <param name="startup">メソッド</param>
	public static Coro.Handle StartCoro(IEnumerator startup) {

		return SingletonMonoBehaviour<UriDataRequestWorker>.Instance.StartCoro(startup);
	}
	/// <summary>
	/// StartCoro()で処理している内容をキャンセルを要求します.
	/// </summary>
	/// <returns>true 実行キャンセル要求成立.</returns>
	/// <param name="hn">StartCoro()の戻り値</param>
	public static bool StopCoro(Coro.Handle hn) {

		return SingletonMonoBehaviour<UriDataRequestWorker>.Instance.StopCoro(hn);
	}
	/// <summary>
	/// The finalizer path frees only unmanaged resources, since managed objects may already have
	/// been collected.
	/// </summary>
	~UriDataRequestBase() {
		Dispose(false);
	}
	public void Dispose() {
		Dispose(true);

        // Suppressed after cleanup so the finalizer does not run FreeUnManaged a second time.
        GC.SuppressFinalize(this);
	}
	protected void Dispose(bool disposing) {
		if (Disposed) {
			return;
		}

		if (disposing) {
			// コンテナのDispose()でこの処理が走る.第三者がDispose()
			// することはない
			FreeManaged();
		}

		// finalizerで生成されたリソースを開放される
		FreeUnManaged();

		// Set last, so a repeated Dispose or a later finalizer returns at the top without freeing
		// again.
		Disposed = true;
	}
}
