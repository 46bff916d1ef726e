/*
 * Shows a confirmation popup, then downloads the missing asset bundles batch by batch with a
 * progress bar. DoUpdate first steps AsyncInit until the GUI is loaded and the popup is up. Phase
 * 0 waits for the answer, phase 1 runs AsyncToDownLoad to fetch the needed names and build batches
 * with MakeList, and phase 2 issues the next batch each time the previous one stops while updating
 * the progress display. Leave restores the frame rate and sleep timeout and pops the scene.
 */
using System.Collections.Generic;
using LanbeTix;

namespace LandeLor.Game
{
	/// <summary>
	/// Asks the player to confirm, then downloads the missing bundles in batches whose total
	/// extract size stays under 70 MiB (a larger single bundle gets its own batch), one batch at a time.
	/// </summary>
	public class ResourceDownLoadScene : LocalSceneBase
	{
		private const int BUNDLE_LOAD_MAX = 150;

		public ResourceDownLoadScene(LocalSceneList parent) : base(parent)
		{
		}

        public override void DoAwake()
        {
			m_gui = new clQGuiDataDownload(1);
            m_gui.Load();
			m_pop_2 = LanbeTix.Singleton<BelratorGlobal>.Instance.PopWin2;
			m_async_func = AsyncInit ();
		}
		
		public override bool IsReady()
		{
            if (!m_gui.IsReady()) {
                return false; // まだ準備が整っていない
            }
			return (true);
		}

        public override void DoUpdate()
		{
			switch (SceneState)
			{
				case STATE.eState_Awake:
                    // The first Awake frame only calls DoAwake; later frames step AsyncInit until
                    // it ends.
                    if (m_async_func == null) {
                        DoAwake();
                    } else if (!m_async_func.MoveNext()) {
						m_async_func = null;
						SceneState = STATE.eState_Update;
					}
					break;
				case STATE.eState_Update:
					switch (m_phase) {
					// Button 0 starts the download at 300 fps; button 1 closes the popup and
					// leaves.
					case 0:
						if (m_pop_2.GetTouchButton () == 0) {
							m_pop_2.Out ();
							m_phase ++;
							Fps = 300;
						}
						if (m_pop_2.GetTouchButton () == 1) {
							m_pop_2.Out ();
							Leave ();
						}
						break;
					case 1:
						if (m_async_func == null) {
							m_async_func = AsyncToDownLoad ();
						} else if (!m_async_func.MoveNext ()) {
							m_async_func = null;
							m_phase ++;
						}
						break;
					case 2:
						// Cancel calls Leave, whose Release nulls reqs, so the reqs check below
						// skips issuing a batch on that frame.
						if (m_gui.IsPushCancel()) {
							int t = reqs.TryCancel ();
							Leave ();
						}

						// 前回分終了を待つ
						if (reqs != null && !reqs.IsTrying ()) {
							System.GC.Collect ();
							UnityEngine.Resources.UnloadUnusedAssets ();
							
							// m_idx counts batches already issued, so Leave runs on the first idle
							// check after the last batch; with 3 batches, that is once m_idx has
							// reached 3.
							if (m_idx < dl_block_list.Count) {
								bundle_list = reqs.Request (dl_block_list [m_idx], null, true);
								LanbeTix.SingletonMonoBehaviour<AssetBundleProgress>.Instance.Add (bundle_list);
								LanbeTix.SingletonMonoBehaviour<AssetBundleProgress>.Instance.Swap ();
								++m_idx;
							} else {
								Leave ();
							}
						}
						
						int per = LanbeTix.SingletonMonoBehaviour<AssetBundleProgress>.Instance.Per;
						m_gui.SetProgressText (per.ToString () + "%");
						m_gui.SetProgressBar (per, 0);
						m_gui.SetText00 (TextReplace2Nums (LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage ("T_Title", "Data_Loading_02"), m_idx, dl_block_list.Count));
						break;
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
			Fps = DefaultFps;
			GameManager.Instance.SleepTimeoutOn();
			Release();

			Parent.PopScene();
		}

		/// <summary>
		/// Release nulls the request objects and swaps the progress tracker before collecting
		/// garbage and unloading unused assets; the GUI itself is deleted later in DoFinalize.
		/// </summary>
		public override void Release()
		{
            if (m_gui != null) {
                m_gui.Out();
            }
			reqs = null;
			bundle_list = null;
			LanbeTix.SingletonMonoBehaviour<AssetBundleProgress>.Instance.Swap();
			System.GC.Collect ();
			UnityEngine.Resources.UnloadUnusedAssets ();
		}

		public override void DoFinalize () {
			if (m_gui != null) {
				m_gui.Delete();
			}
		}

        private System.Collections.IEnumerator AsyncInit()
        {
            while (!m_gui.IsReady()) {
                yield return null;
            }
			m_pop_2.SetText (LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage ("T_Title", "Data_Loading_04"));
			m_pop_2.In ();
		}

		private System.Collections.IEnumerator AsyncToDownLoad()
		{
			// The sleep timeout stays off during the download; Leave turns it back on.
			GameManager.Instance.SleepTimeoutOff(true);

			while(m_pop_2.IsAnim()){
				yield return null;
			}
			need_to_dl_names = LanbeTix.SingletonMonoBehaviour<DataCacheControler>.Instance.GetName();

			MakeList();

			m_gui.SetText00 (string.Empty);
			m_gui.SetText01 (LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage ("T_Title", "Data_Loading_03"));
			m_gui.In();
		}

		/// <summary>
		/// Greedy packing: each pass takes, in order, every remaining name that still fits under 70
		/// MiB. A single file of 70 MiB or more is placed alone in its own batch.
		/// </summary>
		private void MakeList()
		{
			// Worked example with names A 40 MiB, B 50 MiB, C 20 MiB: the first pass takes A,
			// skips B (total would be 90 MiB) and takes C (60 MiB); the second pass takes B alone.
			// need_to_dl_names is emptied in the process.
			while (need_to_dl_names.Count != 0)
			{
				//	リストに入れていく
				List<string>	temp_list = new List<string> ();

				int count = 0;
				string name;
				uint total = 0;

				while (need_to_dl_names.Count > count)
				{
					name = need_to_dl_names [count];
					if (temp_list.Count == 0 || total + LanbeTix.SingletonMonoBehaviour<DataCacheControler>.Instance.GetExtractLength(name) < 70 * 1024 * 1024)
					{
						total += LanbeTix.SingletonMonoBehaviour<DataCacheControler>.Instance.GetExtractLength(name);
						temp_list.Add(name);
						// After RemoveAt the next name shifts into index count, so count advances
						// only on a skip.
						need_to_dl_names.RemoveAt(count);
					}
					else
					{
						count++;
					}
				}
				dl_block_list.Add (temp_list);
			}
		}

		private System.Collections.IEnumerator m_async_func;
	    List<string> need_to_dl_names;	// ダウンロードする必要のあるデータ名称
		private AssetBundleRequests reqs = new AssetBundleRequests(BUNDLE_LOAD_MAX);
		private List<List<string>> dl_block_list = new List<List<string>>();
		private List<AssetBundleRequest> bundle_list;
		private int m_idx = 0;
		private int m_phase = 0;
		private clQGuiPopWin02 m_pop_2;			// モーダル画面
		private clQGuiDataDownload  m_gui;		// プログレスバー
    }

}	// namespace LandeLor.Game
