/*
 * Brings local save data in line with server map progress for maps 1 to 3, one map at a time.
 * DoUpdate steps the AsyncMapFunc coroutine once per frame. When a pass ends, the next map is
 * started only if its entry in the last map response is Running; otherwise the scene leaves. Each
 * pass marks pending map animations as finished and sets save flags from area and quest states,
 * exporting after every change.
 */
namespace LandeLor.Game
{
	public class RemakeRecodeScene : LocalSceneBase
	{
		public RemakeRecodeScene(LocalSceneList parent) : base(parent)
		{
		}

		public override void DoAwake()
		{
			m_async_func = this.AsyncMapFunc(mMapId);
		}

		public override void DoUpdate()
		{
			switch(SceneState){
			case LocalSceneBase.STATE.eState_Awake:
				DoAwake();
				SceneState = LocalSceneBase.STATE.eState_Update;
				break;	
			case LocalSceneBase.STATE.eState_Update:
				// Worked example: after map 1 finishes, mMapId becomes 2 and MapInfoList[1] of map
				// 1's response decides whether map 2 runs. After map 3, mMapId is 4, m_async_func
				// is cleared and the next frame calls Leave.
				if (m_async_func != null) {
					if (!m_async_func.MoveNext()) {
						++mMapId;
						if (mMapId <= 3 && m_req_map != null
							&& m_req_map.response_.MapInfoList[mMapId-1].MapState == (long)LandeLor.GameCommon.ClientMapState.ClientMapState_Running) {
							m_async_func = this.AsyncMapFunc(mMapId);
						} else {
							m_async_func = null;
						}
					}
				} else {
					this.Leave();
				}
				break;
			}
		}

		public override void Sleep()
		{
		}
	
		public override void Resume()
		{
		}

		public override void Leave()
		{
			Release();
			Parent.PopScene();
		}
	
		public override void Release()
		{
		}

		private System.Collections.IEnumerator AsyncMapFunc(int mapId)
		{
			m_req_map = new LandeLor.Net.QuestMap();
			m_req_map.request_.MapId = mapId;
			m_req_map.Send();
			while(m_req_map.IsRun()){
				yield return null;
			}

			// The animation loops below end only when the lookup returns -1, so they depend on
			// SetMapAnimEnd removing each id from what GetNeadToDoMapAnimId returns.
			int anim_id = LanbeTix.Singleton<BelratorGlobal>.Instance.GetNeadToDoMapAnimId(mapId, 0, m_req_map.response_.MapAreaInfoList);

			switch(mapId){
				case 1:
					// ここから演出
					while(anim_id != -1)
					{
						LanbeTix.Singleton<clSaveData>.Instance.SetMapAnimEnd(anim_id);
						LanbeTix.Singleton<clSaveData>.Instance.Export();

						anim_id = LanbeTix.Singleton<BelratorGlobal>.Instance.GetNeadToDoMapAnimId(mapId, 0, m_req_map.response_.MapAreaInfoList);
					}

					// 序章クリア済
					if(m_req_map.response_.MapAreaInfoList[0].AreaState == (long)LandeLor.GameCommon.eMapAreaState.OpendClear
						|| m_req_map.response_.MapAreaInfoList[0].AreaState == (long)LandeLor.GameCommon.eMapAreaState.CloseClear){

						// プロローグのクエスト情報取得	
						m_req_quest = new LandeLor.Net.QuestShow();
						m_req_quest.request_.MapId = mapId;
						m_req_quest.request_.AreaId = m_req_map.response_.MapAreaInfoList[0].AreaId;	// プロローグのエリアID
						m_req_quest.Send();
						while(m_req_quest.IsRun()){
							yield return null;
						}

						// Only the first quest in the prologue area's list decides the prologue
						// flag.
						if(m_req_quest.response_.QuestInfoLst[0].State == (long)LandeLor.GameCommon.eQuestState.Cleared){	// クリア済み
							LanbeTix.Singleton<clSaveData>.Instance.SetPrologueEnd(true);
							LanbeTix.Singleton<clSaveData>.Instance.Export();
						}
					}

					// 復刻クリア済
					if(m_req_map.response_.MapAreaInfoList[1].AreaState == (long)LandeLor.GameCommon.eMapAreaState.OpendClear
						|| m_req_map.response_.MapAreaInfoList[1].AreaState == (long)LandeLor.GameCommon.eMapAreaState.CloseClear){
						
						// 復刻のクエスト情報はいらない				
 						LanbeTix.Singleton<clSaveData>.Instance.SetReviewEnd(true);
						LanbeTix.Singleton<clSaveData>.Instance.Export();
					}

					// フレイム島再謳歌ドラマ再生済みならツアーマップ再生
					if(LanbeTix.Singleton<clSaveData>.Instance.IsEndTutorial(19))
					{
						LanbeTix.Singleton<clSaveData>.Instance.SetTourPlay(true);
						LanbeTix.Singleton<clSaveData>.Instance.Export();
					}
					break;

				case 2:

					// Starts true, so an empty area list also counts as all cleared; only
					// CloseClear counts here, not OpendClear.
					bool all_clear = true;	// 全部クリア
					for(int ii=0; ii<m_req_map.response_.MapAreaInfoList.Count; ++ii){
					
						if((long)GameCommon.eMapAreaState.CloseClear != m_req_map.response_.MapAreaInfoList[ii].AreaState)
						{
							all_clear = false;
						}
					}

					if(all_clear == true)		// 全部クリア
					{
						if(false == LanbeTix.Singleton<clSaveData>.Instance.IsEndTutorial(25))		// フレイム島再開ドラマ最後のセリフ
						{
							LanbeTix.Singleton<clSaveData>.Instance.SetApperIslandDrama(true);
							LanbeTix.Singleton<clSaveData>.Instance.Export();
						}
					}
					break;

				case 3:

					// Map 3 first marks animation 2 as finished unless the drama flag from map 2
					// is set. It then clears pending animations with second argument 0 and then 1.
					if(false == LanbeTix.Singleton<clSaveData>.Instance.IsApperIslandDrama()){
						LanbeTix.Singleton<clSaveData>.Instance.SetMapAnimEnd(2);					//	フレイム島再開演出
						LanbeTix.Singleton<clSaveData>.Instance.Export();
					}

					// ここから演出
					while(anim_id != -1)
					{
						LanbeTix.Singleton<clSaveData>.Instance.SetMapAnimEnd(anim_id);
						LanbeTix.Singleton<clSaveData>.Instance.Export();

						anim_id = LanbeTix.Singleton<BelratorGlobal>.Instance.GetNeadToDoMapAnimId(mapId, 0, m_req_map.response_.MapAreaInfoList);
					}

					anim_id = LanbeTix.Singleton<BelratorGlobal>.Instance.GetNeadToDoMapAnimId(mapId, 1, m_req_map.response_.MapAreaInfoList);
					while(anim_id != -1)
					{
						LanbeTix.Singleton<clSaveData>.Instance.SetMapAnimEnd(anim_id);
						LanbeTix.Singleton<clSaveData>.Instance.Export();

						anim_id = LanbeTix.Singleton<BelratorGlobal>.Instance.GetNeadToDoMapAnimId(mapId, 1, m_req_map.response_.MapAreaInfoList);
					}

					break;
			}

			yield break;
		}

		private System.Collections.IEnumerator m_async_func;

		private LandeLor.Net.QuestMap m_req_map;
		/// <summary>
		/// Map currently being processed, starting at 1; DoUpdate advances it after each pass.
		/// </summary>
		private int mMapId = 1;		// マップの検索ＩＤ

		private LandeLor.Net.QuestShow	m_req_quest;
	}

}	// namespace LandeLor.Game
