/*
 * Keeps coroutines under integer ids: Start wraps an IEnumerator in a Coro, a Block and a Handle,
 * files it by id and appends it to a run list, and Run steps every listed Coro once per call. Stop
 * only detaches the Coro from its Block, and the entry leaves the list and dictionary on the next
 * Run. That Run also resets the Handle id to Nil, so later Stop calls on it return true. Globalton
 * holds one Controler and calls Run from Unity's Update.
 */
using System.Collections.Generic;
using System.Collections;

namespace LanbeTix {
namespace Coro {
	public partial class Coro {
		//制御対象のコルーチンを現す。
		public class Handle {
			public const int Nil = 0;
			public int Id;
			public Block ControleBlock;
		}
		
		//稼働制御はすべてこちらで行う。
		public class Block {
			public Handle Handle;
			public Coro Coro;
		}
		
		//コルーチンにアクセスするための管理情報ブロック
		public class Controler {
			//起動時に確保する容量。
			//足りなければ自動で増える。
			public Controler(int reserve=Reserve) {
				Alls = new Dictionary<int, Block>(reserve);
				RunQueues = new List<Block>(reserve);
			}
		
			//============================================================
			//外部インターフェイス
			//============================================================
			//暇つぶし開始
			public Handle Start(IEnumerator startup) {
		
				NextId();

				Handle hn = new Handle();
				Block cb = new Block();
				
				hn.Id = LastId;
				hn.ControleBlock = cb;

				cb.Handle= hn;
				cb.Coro = new Coro(startup);
		
				Alls.Add(LastId,cb);
				RunQueues.Add(cb);

				return hn;
			}
		
			//暇つぶし終了
			public bool Stop(Handle hn) {

				if(hn.Id == Handle.Nil) {
					//ダミーのハンドルなので、止めるものはない。
					return true;
				}
				
				Block cb = hn.ControleBlock;
		
				if(cb == null || cb.Coro == null) {
					//既に終了済み扱いなので、もう止める必要なし
					return true;
				}

				// This is reached only while the handle still holds a Block, so an id missing here
				// means a handle this Controler does not track, such as one from another
				// Controler.
				if(Alls.ContainsKey(hn.Id) == false) {
					//Handleが間違っているので、目的である終了ができない。
					//すぐ停めることは失敗したことになる
					return false;
				}
		
				cb.Coro = null;
				hn.ControleBlock = null;
				
				return true;
			}

			// 進める
			public void Run() {

				if(RunQueues.Count == 0) {
					return;
				}

				for(int i=0 ;i < RunQueues.Count ;i++) {

					Block cb = RunQueues[i];

					if(cb.Coro == null || cb.Coro.Run() == false) {
						//終わった
						//ハンドルを無効扱いにする
						RunQueues.RemoveAt(i--);
						Alls.Remove(cb.Handle.Id);
						cb.Handle.Id = Handle.Nil;
						cb.Handle.ControleBlock= null;
						cb.Handle = null;
						cb.Coro = null;
					}
				}

			}

			//============================================================
			//内部
			//============================================================
			private void NextId() {
				//使用中の番号と0を使わないように回す
				do {
					// Skips 0, which Handle.Nil reserves, and any id still live in Alls, so two
					// live handles never share an id.
					LastId ++;
				}while(LastId == 0 || Alls.ContainsKey(LastId));
			}

			//============================================================
			//内部データ
			//============================================================

			const int Reserve = 10;//予約数
			int LastId;		// 識別のための通し番号。0を使わない
			//識別子から稼働制御用データを引くためのもの
			Dictionary<int,Block> Alls; //通し番号管理辞書
			
			//稼働中の実行キュー
			List<Block> RunQueues;
		}
		
		//Global Controler のインスタンス化のためのもの
		public class Globalton: SingletonMonoBehaviour<Globalton> {
			Controler Controler = new Controler();
			//暇つぶし開始指示
			public Handle Start(IEnumerator startup,object obj= null) {
				return Controler.Start(startup);
			}
			//止める
			public bool Stop(Handle hn) {
				return Controler.Stop(hn);
			}

			void Update() {
				Controler.Run();
			}
		}


	}
}
}
