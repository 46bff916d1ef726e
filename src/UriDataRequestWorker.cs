/*
 * Runs coroutines in named queues that cap how many may run at once. StartWorker wraps the
 * caller's iterator in Init. Init waits while the queue is full or a worker with the same id hash
 * is running, marks the handle Run, yields the iterator, then marks it End. A Coro.Controler steps
 * all coroutines from Update. Queues are created on first use with a limit of 1.
 */
using System.Collections;
using System.Collections.Generic;
using LanbeTix;
using LanbeTix.Coro;
using UnityEngine;

public class UriDataRequestWorker : SingletonMonoBehaviour<UriDataRequestWorker> {
	private const string LogTag = "[dr worker] ";
	public enum Stat {
		Idle,
		Wait,
		Run,
		End,
		Stop,
	}
	public class Handle {
		public Stat		Stat;
		public string	Tag;
		public int		HashId;
		public Coro.Handle	CoroHandle;
	};
	public class Queue {
		public int			Waits;
		public int			Limits = 1;
		public HashSet<int>	Set = new HashSet<int>();

		public int			Runs {
			get {
				return Set.Count;
			}
		}
	};

	public const int		ReserveQueues = 10;

	public Dictionary<string, Queue>	Queues = new Dictionary<string, Queue>(ReserveQueues);

	private Coro.Controler		Controler = new Coro.Controler(ReserveQueues);

	/// <summary>
	/// 登録処理数の許容個数を指定する.
	/// </summary>
	/// <param name="qtag">Qtag.</param>
	/// <param name="run_limits">Run limits.</param>
	public void Set(string qtag, int run_limits) {
		Queue q = QueueInfomation(qtag);
		q.Limits = run_limits;
	}

	// リセットなら,すべて流したい
	public void Reset(string qtag)
	{
		if (false == Queues.ContainsKey(qtag)) { return; }
		
		// Init coroutines already started keep the removed Queue object, while later workers for
		// the tag start on a new queue with limit 1.
		Queues.Remove(qtag);
	}
	/// <summary>
	/// 全停止 破棄してInitUpdateから呼ばれても大丈夫.
	/// </summary>
	public void ResetAll() {
		Queues.Clear();
	}
	// 処理を登録する
	public Handle StartWorker(string qtag, string id, IEnumerator entry) {
		Handle hn = new Handle();
		hn.Tag = qtag;
		// Ids are compared only by hash code, so two ids with equal hashes wait on each other like
		// duplicates.
		hn.HashId = id.GetHashCode();

		// Step1 -> Initがループ外で回ります
		hn.CoroHandle	= StartCoro(Init(hn, entry));

		return hn;
	}
	// 処理していれば破棄する
	public void StopWorker(Handle hn) {
		// Counters change only when the controller reports that it stopped the coroutine; a handle
		// in End or Idle changes nothing.
		if (false == StopCoro(hn.CoroHandle)) {
			return;
		}
		
		hn.CoroHandle = null;

		Queue q = QueueInfomation(hn.Tag);
		switch (hn.Stat) {
		case Stat.Wait: {
			q.Waits--;
			hn.Stat = Stat.Stop;
		}
			break;
		case Stat.Run: {
			// 処理していれば破棄する
			q.Set.Remove(hn.HashId);
			hn.Stat = Stat.Stop;
		}
			break;
		default:
			// 何もしません.
			break;
		}
	}
	public int WorkerCount(string qtag) {
		Queue q = QueueInfomation(qtag);

		// With limit 2 and three workers of different ids, two run and one waits, giving 3. An
		// unknown tag creates an empty queue and gives 0.
		return q.Runs + q.Waits;
	}
	public Coro.Handle StartCoro(IEnumerator startup, object obj = null) {
		return Controler.Start(startup);
	}
	public bool StopCoro(Coro.Handle handle) {
		return Controler.Stop(handle);
	}
	private IEnumerator Init(Handle hn, IEnumerator startup) {
		Queue q = QueueInfomation(hn.Tag);

		// あなたは、順番待ち！
		if (q.Runs >= q.Limits || q.Set.Contains(hn.HashId)) {
			hn.Stat = Stat.Wait;
			q.Waits++;

			while (q.Runs >= q.Limits || q.Set.Contains(hn.HashId)) {
				yield return 0;
			}
			q.Waits--;
		}
		// Step2 -> Initの戻り値以下、startupを実行
		hn.Stat = Stat.Run;
		q.Set.Add(hn.HashId);
		
		// Step3 -> Handleチェック・キャンセルのシ
		yield return startup;

		// あなたは、もう処理終了、通過です
		q.Set.Remove(hn.HashId);
		hn.Stat = Stat.End; // --- 終了

		yield break;
	}

	private Queue QueueInfomation(string tag) {
		if (false == Queues.ContainsKey(tag)) {
			Queues.Add(tag, new Queue());
			return Queues[tag];
		}
		return Queues[tag];
	}

	void Update() {
		Controler.Run();
	}
}
