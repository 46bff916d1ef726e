/*
 * Steps a stack of nested IEnumerators without threads. A yielded IEnumerator is pushed and
 * entered at once, and a finished one is popped so its parent resumes within the same Run call.
 */
using System.Collections.Generic;
using System.Collections;

namespace LanbeTix {
namespace Coro {
	//========================================
	//コルーチンで暇つぶし
	//
	//入れ子の IEnumerator をスタックに積んで順に進める。
	//スレッドは使わない。
	//========================================
	public partial class Coro {
		List<IEnumerator> Routines = new List<IEnumerator>(2);
	
		public Coro(IEnumerator startup) {
			Routines.Add(startup);
		}
		public bool Run() {
			for( /*set*/ ;; /*go*/) {
				if(TopRoutine.MoveNext()) {
					if(TopRoutine.Current is IEnumerator ) {
						Routines.Add( (IEnumerator) TopRoutine.Current );
						continue;
					}
					// Any other yielded value, null included, ends this step with true.
					return true;
				}
				//とにかく止まった
				//これ以上進められないので、積まれているのをすてる
				Routines.RemoveAt(Routines.Count -1);//スタックから順に消えていく。
				if(Routines.Count == 0 ) {
					return false;
				}//まだ次があるかもしれないので続ける
			}
		}

		IEnumerator TopRoutine {
			get {
				return Routines[Routines.Count -1];
			}
		}
	}

}
}
