/*
 * Holds one frame's state of a single touch or mouse press, built through the CreateBegan,
 * CreateMoved and CreateEnded factories or copied from another record. Screen y is flipped against
 * SystemManager.ScreenSize.y, so position has y growing downward while nativePosition keeps the
 * raw point, and renderPosition is derived from position by PostRenderManager. Start time and
 * start position are carried from record to record so the swipe checks can measure the whole
 * gesture.
 */
using UnityEngine;
using LanbeTix.Gfx;

namespace LanbeTix
{
	/// <summary>
	/// 単一タッチ情報を管理するクラス
	/// </summary>
	public class TouchInfo
	{
		// 移動後の座標
		public int    id            { get; private set; }
		public Vector3 position     { get; private set; }
		private Vector3 mRenderPosition;
		public Vector3 prevPosition { get; private set; }
		public Vector3 delta        { get; private set; }
		public Vector3 renderPosition       {   get {return mRenderPosition;}}
		public Vector3 nativePosition       { get; private set; }
		public TouchState state { get; set; }
		public float startTime { get; private set; }
		public Vector3 startPosition { get; private set; }
		public float x { get { return position.x; } }
		public float y { get { return position.y; } }
		public bool used { get; set; }
		
		private TouchInfo() { }
		/// <summary>
		/// Copies every field; InputManager uses it to keep last frame's records and to turn them
		/// into ENDED ones.
		/// </summary>
		internal TouchInfo(TouchInfo info)
		{
			id = info.id;
			position = info.position;
			prevPosition = info.prevPosition;
			delta = info.delta;
			nativePosition = info.nativePosition;
			state = info.state;
			startPosition = info.startPosition;
			startTime = info.startTime;
			mRenderPosition = info.renderPosition;
			used = info.used;
		}
		
		/// <summary>
		/// タッチが始まったときの状態を生成する
		/// マウスが押された時もここを通る
		/// </summary>
		static internal TouchInfo CreateBegan(int _id, Vector3 _newPosi)
		{
			TouchInfo info = new TouchInfo();
			info.id = _id;
			info.state = TouchState.BEGAN;
			info.delta = Vector3.zero;
			info.nativePosition = _newPosi;
			// If ScreenSize.y is 640, a raw y of 100 becomes 540; nativePosition was set before
			// the flip and keeps 100.
			_newPosi.y = SystemManager.ScreenSize.y - _newPosi.y;
			info.position = _newPosi;
			info.prevPosition = _newPosi;
			info.startPosition = _newPosi;
			info.startTime = TimeWrapper.time;
			info.used = false;
			// The backing field is passed because a property cannot be an out argument.
			PostRenderManager.CalcRenderingPosition(info.position.x, info.position.y, out info.mRenderPosition.x, out info.mRenderPosition.y);
			return info;
		}
		
		/// <summary>
		/// タッチの移動状態を生成する
		/// マウスが押された最中もここを通る
		/// </summary>
		static internal TouchInfo CreateMoved(int _id, Vector3 _newPosi, TouchInfo prevInfo)
		{
			// Without an earlier record the touch is built as if it began here, but marked MOVED
			// and with zero delta.
			if (prevInfo == null)
			{
				TouchInfo info = CreateBegan(_id, _newPosi);
				info.state = TouchState.MOVED;
				return info;
			}
			
			TouchInfo ret = new TouchInfo();
			ret.id = _id;
			ret.state = TouchState.MOVED;
			ret.nativePosition = _newPosi;
			_newPosi.y = SystemManager.ScreenSize.y - _newPosi.y;
				
			ret.position = _newPosi;
			ret.prevPosition = prevInfo.position;
			// Movement since the last frame, in flipped coordinates.
			ret.delta = ret.position - ret.prevPosition;
			ret.startTime = prevInfo.startTime;
			ret.startPosition = prevInfo.startPosition;
			ret.used = false;
			PostRenderManager.CalcRenderingPosition(ret.position.x, ret.position.y, out ret.mRenderPosition.x, out ret.mRenderPosition.y);
			return ret;
		}
		
		/// <summary>
		/// タッチの終了状態を生成する
		/// マウスが離れたのもここを通る
		///    注意：呼び出し元で絶対に情報を残しておくようにすること
		/// </summary>
		static internal TouchInfo CreateEnded(int _id, TouchInfo prevInfo)
		{
			// prevInfo is dereferenced, so it must not be null. Position stays at the last known
			// point and delta repeats the last frame's movement, which GetSwipeDirection reads as
			// the release speed.
			TouchInfo info = new TouchInfo();
			info.id = _id;
			info.state = TouchState.ENDED;
			info.nativePosition = prevInfo.nativePosition;
			info.position = prevInfo.position;
			info.prevPosition = prevInfo.prevPosition;
			info.delta = info.position - info.prevPosition;
			info.startPosition = prevInfo.startPosition;
			info.startTime = prevInfo.startTime;
			info.used = false;
			PostRenderManager.CalcRenderingPosition(info.position.x, info.position.y, out info.mRenderPosition.x, out info.mRenderPosition.y);
			return info;
		}
		
		public bool IsBegan { get { return (state == TouchState.BEGAN) ? true : false; } }
		public bool IsMoved { get { return (state == TouchState.MOVED) ? true : false; } }
		public bool IsEnded { get { return (state == TouchState.ENDED) ? true : false; } }
		
		/// <summary>
		/// なぞられた方向を取得する
		/// </summary>
		public TouchSwipeDirection GetSwipeDirection()
		{
			// With swipeVelocity 5 and swipeDistance 50, an ENDED record with a delta magnitude of
			// 8 that lies 60 px right of its start gives Right. The x tests come first, so a
			// diagonal past both thresholds reports Left or Right, and positive y means Down
			// because y is flipped.
			if (state != TouchState.ENDED) return TouchSwipeDirection.None;
			
			float speed = delta.magnitude;
			if (InputManager.swipeVelocity > speed) return TouchSwipeDirection.None;
			
			TouchSwipeDirection ret = TouchSwipeDirection.None;
			Vector3 dist = position - startPosition;
			if (dist.x > InputManager.swipeDistance) {
				ret = TouchSwipeDirection.Right;
			}else if (dist.x < -InputManager.swipeDistance) {
				ret = TouchSwipeDirection.Left;
			}else if (dist.y > InputManager.swipeDistance) {
				ret = TouchSwipeDirection.Down;
			}else if (dist.y < -InputManager.swipeDistance) {
				ret = TouchSwipeDirection.Up;
			}
			
			return ret;
		}
		
		/// <summary>
		/// スワイプが成功したかどうか.
		/// </summary>
		/// <returns><c>true</c> if this instance is swipe; otherwise, <c>false</c>.</returns>
		public bool IsSwipe()
		{
			// Only a touch still in MOVED counts; it succeeds once the straight-line distance from
			// the start exceeds swipeDistance, in any direction.
			if (state != TouchState.MOVED)
			{
				return false;
			}
			float distance = Vector3.Distance(position, startPosition);
			distance = Mathf.Abs(distance);
			return (distance > InputManager.swipeDistance);
		}
	}
}
