/*
 * Plays background music, jingles and sound effects through AudioSources that Start adds to this
 * GameObject. BGM uses a loop source, plus an intro source for two-clip tracks. Update enforces
 * optional loop points on it each frame, and moves a fade ratio toward a goal set by PlayBGM,
 * StopBGM or FadeBGM. Sound effects are preloaded into a clip array indexed by eSoundID and played
 * round-robin over eight sources, with SoundRequest handles recording which request owns each
 * source. Jingles load on demand into a single source. Update must run every frame: it applies
 * loops, fades, mute and saved volumes, clears finished IDs, and resumes BGM after
 * OnApplicationPause.
 */
using UnityEngine;
using LandeLor.Game;

namespace LandeLor.Game
{
	public class SoundManager : MonoBehaviour
	{
		// BGM
		public enum eBGMID
		{
			/// <summary>
			/// Values index m_bgmResourceTable, so a new ID needs a table entry at the same
			/// position; BGM_NONE also serves as the nothing-playing state.
			/// </summary>
			BGM_NONE,
			BGM_TITLE,
			BGM_MENU,
			BGM_GATYA,
			BGM_BATTLE0,
			BGM_BATTLE1,
			BGM_BATTLE2,
			BGM_BATTLE3,
			BGM_BATTLE4,
			BGM_RESULT,
			BGM_TALK,
			BGM_BATTLE5,
			BGM_MENU2,
			BGM_MENU3,

			/// <summary>
			/// Count sentinel, not a playable track.
			/// </summary>
			NUM_BGM
		}

		// Jingle
		public enum eJingleID
		{
			/// <summary>
			/// Values index m_jingleResourcePath; PlayJingle ignores NONE.
			/// </summary>
			NONE,
			JINGLE_QUEST_START,				// クエスト開始時に流れるジングル
			JINGLE_BATTLE_WIN,				// 勝利時に流れるジングル
			JINGLE_QUEST_CLEAR,				// クエスト終了時に流れるジングル
			JINGLE_GAMEOVER,				// ゲームオーバー時に流れるジングル
			JINGLE_LEVELUP,					// クエスト終了時にレベルが上がったとき流れるジングル
			JINGLE_CONGRATULATION,			// 成功報酬受け取り後、お祝いムービー再生時に流れるジングル
			JINGLE_KYOKA,					// 強化→成功時に流れるジングル
			JINGLE_SHINKA,					// 進化完了から会話までに流れるジングル
			JINGLE_GACHA,					// ガチャ召喚結果に流れるジングル
			NUM_JINGLE
		}

		// Se
		public enum eSoundID
		{
			/// <summary>
			/// Values index m_resourcePath and m_seClip; PlaySE and StopSE(eSoundID) skip NONE.
			/// </summary>
			NONE,
			SE_ENTER,				// 1		汎用
			SE_CHECK,				// 2		汎用
			SE_CANCEL,				// 3		汎用
			SE_ERROR,				// 4		汎用
			SE_MENU_IN,				// 5		汎用
			SE_MENU_OUT,			// 6		汎用
			SE_POPUP,				// 7		汎用
			SE_GET,					// 8		汎用
			SE_EVENT,				// 9		汎用
			SE_GAUGE_UP,			// 10		汎用
			SE_COUNT_UP,			// 11		汎用
			SE_GAUGE_MAX,			// 12		汎用
			SE_QUIZ_IN,				// 13		汎用
			SE_GENRE,				// 14		汎用
			SE_QUIZ_CORRECT,        // 15       汎用
			/// <summary>
			/// The explicit values repeat the implicit sequence and pin where each group starts;
			/// any gap or reordering would shift which path each ID loads.
			/// </summary>
			SE_QUIZ_INCORRECT = 16,	// 16		汎用	
			SE_ENEMY_APPEAR = 17,			// 17		バトル
			SE_ENEMY_DISAPPEAR,				// 18		バトル
			SE_BOSS_APPEAR,					// 19		バトル
			SE_BOSS_DISAPPEAR,				// 20		バトル
			SE_QUICK_MAGIC,					// 21		バトル
			SE_CHARGE_MAGIC,				// 22		バトル
			SE_ABILITY,						// 23		バトル
			SE_PARTY_APPEAR,				// 24		バトル
			SE_ATTACK,						// 25		バトル
			SE_ATTACK_ENEMY,				// 26		バトル
			SE_HIT_BLOW,					// 27		バトル
			SE_HIT_BLOW2,					// 28		バトル
			SE_HIT_SLASH,					// 29		バトル
			SE_HIT_SLASH2,					// 30		バトル
			SE_HIT_BITE,					// 31		バトル
			SE_HIT_BITE2,					// 32		バトル
			SE_HIT_STAB,					// 33		バトル
			SE_HIT_STAB2,					// 34		バトル
			SE_HIT_MAGIC,					// 35		バトル
			SE_HIT_MAGIC2,					// 36		バトル
			SE_HIT_BREATH,					// 37		バトル
			SE_HIT_BREATH2,					// 38		バトル
			SE_HIT_FIRE,					// 39		バトル
			SE_HIT_FIRE_ALL,				// 40		バトル
			SE_HIT_WATER,					// 41		バトル
			SE_HIT_WATER_ALL,				// 42		バトル
			SE_HIT_TREE,					// 43		バトル
			SE_HIT_TREE_ALL,				// 44		バトル
			SE_TREASURE_POP,				// 45		バトル
			SE_TREASURE_APPEAR,				// 46		バトル
			SE_TREASURE_OPEN,				// 47		バトル
			SE_TREASURE_DISAPPEAR,			// 48		バトル
			SE_PARTY_DIE,					// 49		バトル
			SE_PARTY_RAISE,					// 50		バトル
			SE_HEAL,						// 51		バトル
			SE_STATUS_RECOVER,				// 52		バトル
			SE_BAD_STATUS,					// 53		バトル
			SE_STATUS_UP,					// 54		バトル
			SE_STATUS_DOWN,					// 55		バトル
			SE_STATUS_ETC,					// 56		バトル
			SE_PANEL_CHANGE,				// 57		バトル
			SE_BARRIER,						// 58		バトル
			SE_COUNTER_REFLECT,				// 59		バトル
			SE_CHARGE,						// 60		バトル
			SE_GACHA_BOOK_IN = 61,			// 61		ガチャ
			SE_GACHA_BOOK_OPEN = 62,		// 62		ガチャ
			SE_GACHA_EFFECT_C = 63,			// 63		ガチャ
			SE_GACHA_EFFECT_UC = 64,		// 64		ガチャ
			SE_GACHA_EFFECT_R = 65,			// 65		ガチャ
			SE_GACHA_EFFECT_INS = 66,		// 66		ガチャ
			SE_GACHA_EFFECT_STAR = 67,		// 67		ガチャ
			SE_MAP3_BARRIER_RELEASE = 68,	// 68		マップ3
			SE_MAP3_BARRIER_COLLAPSE = 69,  // 69		マップ3
			SE_MAP3_GATE_OPEN = 70,			// 70		マップ3
			/// <summary>
			/// Start sizes the clip arrays with NUM_SE and reads one path per index, so
			/// m_resourcePath needs at least this many entries.
			/// </summary>
			NUM_SE = 71
		}

		/// <summary>
		/// Handle returned by PlaySE. StopSE compares it by reference against the current owner of
		/// its source, so a handle can only stop its own playback.
		/// </summary>
		public class SoundRequest
		{
			private SoundManager.eSoundID   m_soundId;
			private bool                    m_loop;
			private int                     m_audioSourceIndex;

			public SoundRequest( SoundManager.eSoundID soundId, bool loop )
			{
				m_soundId           = soundId;
				m_loop              = loop;
				// Stays -1 until PlaySE assigns a source slot.
				m_audioSourceIndex  = -1;
			}

			public SoundManager.eSoundID SoundID
			{
				get { return m_soundId; }
				set { m_soundId = value; }
			}

			public bool Loop
			{
				get { return m_loop; }
				set { m_loop = value; }
			}

			public int AudioSourceIndex
			{
				get { return m_audioSourceIndex; }
				set { m_audioSourceIndex = value; }
			}
		}

		/// <summary>
		/// One BGM track: either a single clip in loopPath, or an intro clip followed by a loop
		/// clip. Times are in seconds, and -1 means unset.
		/// </summary>
		private class BGMResource {
			public string introPath;
			public string loopPath;
			public float loopA;
			public float loopB;

			/// <summary>
			/// A non-null resource1 makes resource0 the intro; otherwise resource0 is the only
			/// clip. delay overrides how long PlayBGM waits before starting the loop clip.
			/// </summary>
			public BGMResource(string resource0, string resource1, float delay=-1.0f) {
				if(resource1 != null) {
					introPath = resource0;
					loopPath = resource1;
				}
				else {
					introPath = null;
					loopPath = resource0;
				}
				loopA = delay;
				loopB = -1.0f;
			}

			/// <summary>
			/// Single clip with loop points: Update jumps from loopEnd back to loopStart. A null
			/// second argument binds to the two-path constructor instead, since null cannot convert
			/// to float.
			/// </summary>
			public BGMResource(string resource, float loopStart=-1.0f, float loopEnd=-1.0f) {
				introPath = null;
				loopPath = resource;
				loopA = loopStart;
				loopB = loopEnd;
			}
		}

		/// <summary>
		/// Indexed by (int)eBGMID, so the order must follow the enum. Every entry here is
		/// single-clip, so PlayBGM takes its no-intro branch for all of them.
		/// </summary>
		private BGMResource[] m_bgmResourceTable = {
			new BGMResource(null, null),															//なし
			new BGMResource("Sound/BGM/01_bgm_title", 17.829f, 50.371f),							//タイトル
			new BGMResource("Sound/BGM/02_bgm_menu_00", null),										//メニュー1
			new BGMResource("Sound/BGM/03_bgm_gacha_00", 10.549f, 42.197f),							//ガチャ
			new BGMResource("Sound/BGM/04_bgm_battle_00", 3.233f, 56.406f),							//バトル1
			new BGMResource("Sound/BGM/05_bgm_battle_01", 6.666f, 65.332f),							//2
			new BGMResource("Sound/BGM/06_bgm_battle_02", 11.856f, 57.844f),						//3
			new BGMResource("Sound/BGM/07_bgm_battle_03", 5.454f, 49.090f),							//4
			new BGMResource("Sound/BGM/08_bgm_battle_04", null),									//5
			new BGMResource("Sound/BGM/09_bgm_result_00", 10.869f, 38.695f),						//リザルト
			new BGMResource("Sound/BGM/10_bgm_talk_00", null),										//会話
			new BGMResource("Sound/BGM/11_bgm_battle_05", 19.090f, 79.090f),						//6
			new BGMResource("Sound/BGM/12-1_bgm_menu_01", 2.352f, 58.822f),							//ウィジット1
			new BGMResource("Sound/BGM/12-2_bgm_menu_02", 2.666f, 42.666f),							//ウィジット2
		};

		/// <summary>
		/// PlayBGM compares against this to skip restarting the same track. Update resets it to
		/// BGM_NONE when the loop source stops, so a finished track can be played again.
		/// </summary>
		private eBGMID			m_currentBgmId;
		/// <summary>
		/// Set by PlayJingle and cleared by Update once the jingle source stops.
		/// </summary>
		private eJingleID		m_currentJingleId;

		private AudioSource			m_audioSourceBGM;		// BGM用
		private AudioSource			m_audioSourceBGMIntro;	// BGMのイントロ用

		private AudioSource			m_audioSourceJingle;		// ジングル用

		/// <summary>
		/// Eight sources created in Start and used round-robin by PlaySE.
		/// </summary>
		private AudioSource[]		m_audioSourceSE;			// SE用

		/// <summary>
		/// Parallel to m_audioSourceSE: holds the latest request played on each source, or null
		/// once that source is stopped.
		/// </summary>
		private SoundRequest[]      m_soundRequestSE;
		/// <summary>
		/// The source PlaySE uses next; it wraps around with modulo.
		/// </summary>
		private int					m_audioSourceSEIndex;

		/// <summary>
		/// Preloaded in Start and indexed by eSoundID.
		/// </summary>
		private AudioClip[]			m_seClip;	
		private int[]				m_seClipReady;

		/// <summary>
		/// Applied by Update, which zeroes the BGM, jingle and SE volumes while this is set.
		/// </summary>
		private bool				m_isMute;

		/// <summary>
		/// Indexed by (int)eSoundID and loaded in full by Start, so its order must match the enum.
		/// </summary>
		private string[]			m_resourcePath = {
			string.Empty,	// なし
			"Sound/SE/01_se_cmn_ent_00",
			"Sound/SE/02_se_cmn_ent_01",
			"Sound/SE/03_se_cmn_can_00",
			"Sound/SE/04_se_cmn_err_00",
			"Sound/SE/05_se_cmn_sli_00",
			"Sound/SE/06_se_cmn_slo_00",
			"Sound/SE/07_se_cmn_pop_00",
			"Sound/SE/08_se_cmn_get_00",
			"Sound/SE/09_se_cmn_evn_00",
			"Sound/SE/10_se_cmn_gup_00",
			"Sound/SE/11_se_cmn_cnt_00",
			"Sound/SE/12_se_cmn_scs_00",
			"Sound/SE/13_se_btl_qiz_pni",
			"Sound/SE/14_se_btl_qiz_jan",
			"Sound/SE/15_se_btl_qiz_anc",
			"Sound/SE/16_se_btl_qiz_anw",
			"Sound/SE/17_se_btl_enm_apr",
			"Sound/SE/18_se_btl_enm_dis",
			"Sound/SE/19_se_btl_bss_apr",
			"Sound/SE/20_se_btl_bss_dis",
			"Sound/SE/21_se_btl_as_put",
			"Sound/SE/22_se_btl_ss_put",
			"Sound/SE/23_se_btl_ab_put",
			"Sound/SE/24_se_btl_atk_str",
			"Sound/SE/25_se_btl_atk_sht",
			"Sound/SE/26_se_btl_atk_enm",
			"Sound/SE/27_se_btl_hit_blw_00",
			"Sound/SE/28_se_btl_hit_blw_01",
			"Sound/SE/29_se_btl_hit_sls_00",
			"Sound/SE/30_se_btl_hit_sls_01",
			"Sound/SE/31_se_btl_hit_bit_00",
			"Sound/SE/32_se_btl_hit_bit_01",
			"Sound/SE/33_se_btl_hit_stb_00",
			"Sound/SE/34_se_btl_hit_stb_01",
			"Sound/SE/35_se_btl_hit_mgc_00",
			"Sound/SE/36_se_btl_hit_mgc_00",
			"Sound/SE/37_se_btl_hit_brs_00",
			"Sound/SE/38_se_btl_hit_brs_00",
			"Sound/SE/39_se_btl_hit_fir_00",
			"Sound/SE/41_se_btl_hit_fir_02",
			"Sound/SE/42_se_btl_hit_wrt_00",
			"Sound/SE/44_se_btl_hit_wrt_02",
			"Sound/SE/45_se_btl_hit_tre_00",
			"Sound/SE/46_se_btl_hit_tre_01",
			"Sound/SE/48_se_btl_box_pop",
			"Sound/SE/49_se_btl_box_apr",
			"Sound/SE/50_se_btl_box_opn",
			"Sound/SE/51_se_btl_box_dis",
			"Sound/SE/52_se_btl_sts_die",
			"Sound/SE/53_se_btl_sts_riv",
			"Sound/SE/54_se_btl_sts_hpc",
			"Sound/SE/55_se_btl_sts_stc",
			"Sound/SE/56_se_btl_sts_bst",
			"Sound/SE/57_se_btl_sts_pru",
			"Sound/SE/58_se_btl_sts_prd",
			"Sound/SE/59_se_btl_sts_spe",
			"Sound/SE/60_se_btl_sts_pnl",
			"Sound/SE/61_se_btl_sts_brr",
			"Sound/SE/62_se_btl_sts_cnt",
			"Sound/SE/63_se_btl_sts_spa",
			"Sound/SE/64_se_gha_bok_ins",
			"Sound/SE/65_se_gha_bok_opn",
			"Sound/SE/66_se_gha_mgc_cmn",
			"Sound/SE/67_se_gha_mgc_ucm",
			"Sound/SE/68_se_gha_mgc_rar",
			"Sound/SE/69_se_gha_mns_ins",
			"Sound/SE/70_se_gha_mns_str",
			"Sound/SE/71_se_map3_bf_rls",
			"Sound/SE/72_se_map3_bf_cls",
			"Sound/SE/73_se_map3_gate_opn"
		};

		/// <summary>
		/// Indexed by (int)eJingleID; PlayJingle loads the clip on each call rather than caching
		/// it.
		/// </summary>
		private string[]			m_jingleResourcePath = {
			string.Empty,	// なし
			"Sound/JINGLE/01_jin_qststr",
			"Sound/JINGLE/02_jin_btlstr",
			"Sound/JINGLE/03_jin_qstclr",
			"Sound/JINGLE/04_jin_gameover",
			"Sound/JINGLE/05_jin_levelup",
			"Sound/JINGLE/06_jin_congrat",
			"Sound/JINGLE/07_jin_kyoka",
			"Sound/JINGLE/08_jin_shinka",
			"Sound/JINGLE/09_jin_gacha"
		};

		private float			  	m_bgmVolume	= 1.0f;
		private float				m_seVolume	= 1.0f;

		/// <summary>
		/// Loop window in seconds for single-clip BGM; -1 in both disables loop handling in Update.
		/// </summary>
		private float				m_bgmLoopA	= -1.0f;
		private float				m_bgmLoopB	= -1.0f;
		/// <summary>
		/// Stays false until playback first passes m_bgmLoopA. Until then Update does not jump, so
		/// the part before the loop start plays only once.
		/// </summary>
		private bool				m_bIntroEnd;

		/// <summary>
		/// Seconds for a full swing of m_bgmFadeRatio between 0 and 1; 0 means no fade is in
		/// progress.
		/// </summary>
		private float				m_bgmFadeTime = 0.0f;
		private float				m_bgmFadeGoal = 1.0f;
		/// <summary>
		/// Multiplier on BGMVolume that Update steps toward m_bgmFadeGoal.
		/// </summary>
		private float				m_bgmFadeRatio = 1.0f;
		/// <summary>
		/// When set, reaching the fade goal stops the BGM entirely.
		/// </summary>
		private bool				m_bgmFadeStopFlag = false;

		/// <summary>
		/// Mirrors OnApplicationPause; Update resumes BGM once this is false and the BGM source is
		/// disabled.
		/// </summary>
		private bool				m_bPause = false;
		/// <summary>
		/// BGM ID and clip saved at pause so that Update can restart them on resume.
		/// </summary>
		private eBGMID				m_suspendBgmId;
		private AudioClip			m_suspendBgmClip;


		// BGM 音量
		public float BGMVolume 
		{ 
			get
			{
				return m_bgmVolume;
			}
			// Update reassigns this from save data every frame, so a value set here lasts only
			// while no save data instance exists.
			set 
			{
				m_bgmVolume = value;
			}
		}

		// SE 音量
		public float SEVolume 
		{ 
			get
			{
				return m_seVolume;
			}
			set 
			{
				m_seVolume = value;
			}
		}

		// 現在鳴っているBGM
		public eBGMID CurrentBGM
		{
			get
			{
				return m_currentBgmId;
			}
		}

		// 現在のBGM状態
		// 0: BGM 再生しておらず
		// 1: イントロを鳴らしている最中
		// 2: ループ部分を鳴らしている最中
		public int CurrentBGMState
		{
			get
			{
				// The intro source is checked first, so while an intro plays with the loop clip
				// scheduled, this reports 1.
				int state=0;
				if( m_audioSourceBGMIntro.isPlaying ) {
					state = 1;
				} else if( m_audioSourceBGM.isPlaying ) {
					state = 2;
				}
				return state;
			}
		}

		// 現在のBGM時間(ループは非対応)
		public float CurrentBGMTime {
			get {
				// Time within whichever clip is playing, intro first. Loop-point jumps move this
				// value back, and it is 0 when nothing plays.
				if(m_audioSourceBGMIntro.isPlaying){
					return m_audioSourceBGMIntro.time;
				} 
				
				if(m_audioSourceBGM.isPlaying){
					return m_audioSourceBGM.time;
				}

				return 0.0f;
			}
		}

		// 現在のBGM時間レングス
		public float CurrentBGMLength {
			get {
				// Length of the clip now playing, not of the whole intro-plus-loop track.
				if(m_audioSourceBGMIntro.isPlaying){
					return m_audioSourceBGMIntro.clip.length;
				} 
				
				if(m_audioSourceBGM.isPlaying){
					return m_audioSourceBGM.clip.length;
				}

				return 0.0f;
			}
		}

		// 現在鳴っているジングル
		public eJingleID CurrentJingle 
		{
			get 
			{
				return m_currentJingleId;
			}
		}

		public eSoundID GetSoundId( string name )
		{
			// Enum.Parse matches member names case-sensitively and throws ArgumentException for an
			// unknown name.
			return (eSoundID) System.Enum.Parse( typeof(eSoundID), name );
		}

		public eBGMID GetBgmId( string name )
		{
			return (eBGMID) System.Enum.Parse( typeof(eBGMID), name );
		}

		public eJingleID GetJingleId( string name )
		{
			return (eJingleID) System.Enum.Parse( typeof(eJingleID), name );
		}

		public void SetMute( bool muteFlag ) 
		{
			// Takes effect on the next Update, which then applies zero volume.
			m_isMute = muteFlag;
		}

		public bool GetMute( ) 
		{
			return m_isMute;
		}

		/// <summary>
		/// BGM再生
		/// </summary>
		/// <param name="bgmId"> bgmID </param>
		/// <param name="loop"> ループするかどうか 最初から最後まで聞く場合に設定</param>
		/// <param name="fadeTime"> フェード時間 </param>
		public void PlayBGM(eBGMID bgmId, bool loop=true, float fadeTime=0.0f ) 
		{
			// Asking for the track that is already current does nothing, so repeated calls neither
			// restart the music nor change a fade.
			if( bgmId != m_currentBgmId ) {
				if(fadeTime >0.0f) {
					// With a fade, the ratio starts at 0 and both sources are silenced now, so
					// nothing is heard at full volume before Update raises it toward 1.
					m_bgmFadeRatio = 0.0f;
					m_bgmFadeTime = fadeTime;
					m_bgmFadeGoal = 1.0f;
					m_audioSourceBGMIntro.volume = 0.0f;
					m_audioSourceBGM.volume = 0.0f;
					m_bgmFadeStopFlag = false;
				} else {
					// Without a fade, full volume is restored and any pending fade-out stop is
					// cancelled.
					m_bgmFadeTime = 0.0f;
					m_bgmFadeRatio = 1.0f;
					m_bgmFadeGoal = 1.0f;
					m_bgmFadeStopFlag = false;

				}

				BGMResource res = m_bgmResourceTable[(int)bgmId];
				if(res.introPath != null) {
					AudioClip introClip = Resources.Load(res.introPath) as AudioClip;
					AudioClip loopClip = Resources.Load(res.loopPath) as AudioClip;
					// The loop clip starts after loopA seconds if that is set, otherwise after the
					// whole intro clip. Loop points are cleared because the loop clip then repeats
					// whole.
					float introTime =(res.loopA >= 0.0f) ? res.loopA : introClip.length;
					m_audioSourceBGMIntro.clip = introClip;
					m_audioSourceBGMIntro.Play();
					m_audioSourceBGMIntro.time = 0.0f;
					m_audioSourceBGMIntro.loop = false;

					m_audioSourceBGM.clip = loopClip;
					m_audioSourceBGM.PlayDelayed(introTime); 
					m_audioSourceBGM.time = 0.0f;
					m_audioSourceBGM.loop = loop;

					m_bgmLoopA = m_bgmLoopB = -1.0f;
				} else {
					AudioClip loopClip = Resources.Load(res.loopPath) as AudioClip;
					// Loop points apply only when looping and at least one of them is positive; a
					// missing end falls back to the clip length. E.g. the title entry (17.829,
					// 50.371) plays its first 17.829 s once, then repeats 17.829 to 50.371 s.
					if(loop && (res.loopA > 0.0f || res.loopB > 0.0f)) {
						m_bgmLoopA  = (res.loopA >= 0.0f) ? res.loopA : 0.0f;
						m_bgmLoopB  = (res.loopB >= 0.0f) ? res.loopB : m_audioSourceBGM.clip.length;
					} else { 
						m_bgmLoopA = m_bgmLoopB = -1.0f;
					}

					// Stops any intro left over from a previous two-clip track.
					m_audioSourceBGMIntro.Stop();
					m_audioSourceBGM.clip = loopClip;
					m_audioSourceBGM.Play();
					m_audioSourceBGM.time = 0.0f;
					m_audioSourceBGM.loop = loop;
				}
				// Reset so that Update waits for playback to pass loopA before it starts jumping.
				m_bIntroEnd = false;
				m_currentBgmId = bgmId;
			}
		}

		/// <summary>
		/// External overrides of the loop window; Update uses new values on its next frame.
		/// </summary>
		public float BGMLoopA
		{
			get { return m_bgmLoopA; }
			set { m_bgmLoopA = value; }
		}

		public float BGMLoopB
		{
			get { return m_bgmLoopB; }
			set { m_bgmLoopB = value; }
		}

		public void StopBGM(float fadeTime = 0.0f) 
		{
			// A fading stop lowers the ratio to 0 from wherever it is; Update then calls
			// StopBGMImmediate.
			if(fadeTime > 0.0f) {
				m_bgmFadeTime = fadeTime;
				m_bgmFadeGoal = 0.0f;
				m_bgmFadeStopFlag = true;
			} else {
				StopBGMImmediate();
			}
		}

		private void StopBGMImmediate() 
		{
			// Stops both sources and clears loop and fade state, so a later PlayBGM of any ID,
			// including the previous one, starts fresh.
			m_audioSourceBGMIntro.Stop();
			m_audioSourceBGM.Stop();
			m_currentBgmId = eBGMID.BGM_NONE; 
			m_bIntroEnd = false;
			m_bgmLoopA = m_bgmLoopB = -1.0f;
			m_bgmFadeTime = 0.0f;
			m_bgmFadeGoal = 0.0f;
			m_bgmFadeStopFlag = false;
		}

		public void  FadeBGM(float volume, float time) 
		{
			// Moves the volume multiplier toward volume without stopping. time is for a full 0 to
			// 1 swing, so fading from 1 to 0.5 with time 2 takes about 1 second.
			m_bgmFadeTime = time;
			m_bgmFadeGoal = volume;
			m_bgmFadeStopFlag = false;
		}

		// SEを再生
		// 戻り値	成功：	 SoundRequeste
		//			失敗：	null
		public SoundRequest PlaySE( eSoundID id, bool loop = false)
		{
			// Returns null for NONE or for a clip that failed to load in Start.
			if (id != eSoundID.NONE)
			{
				AudioClip audioClip = m_seClip[(int)id];
				if (audioClip != null)
				{
					// Round-robin slot choice: a ninth overlapping call reuses the first source
					// and cuts off whatever it was playing.
					int audioSourceIndex = m_audioSourceSEIndex;
					m_audioSourceSEIndex = (m_audioSourceSEIndex + 1) % m_audioSourceSE.Length;

					m_audioSourceSE[audioSourceIndex].clip = audioClip;
					m_audioSourceSE[audioSourceIndex].Play();
					m_audioSourceSE[audioSourceIndex].loop = loop;

					SoundRequest req		= new SoundRequest( id, loop );
					req.AudioSourceIndex	= audioSourceIndex;

					// Records the new owner of this slot, which makes older handles for it inert.
					m_soundRequestSE[ audioSourceIndex ] = req;

					return req;
				}
			}

			return null;
		}

		/// <summary>
		/// SEの再生を止める
		/// </summary>
		/// <param name="req">SE のリクエスト</param>
		public void StopSE( SoundRequest req )
		{
			int audioSourceIndex = req.AudioSourceIndex;
			// If a later PlaySE has reused the slot, or it was cleared, the call does nothing.
			// E.g. after nine PlaySE calls, the first handle no longer stops anything.
			if( m_soundRequestSE[audioSourceIndex] == req )
			{
				m_audioSourceSE[audioSourceIndex].Stop();
				m_soundRequestSE[audioSourceIndex] = null;
			}
		}

		/// <summary>
		/// SEの再生を止める
		/// </summary>
		/// <param name="id">SE のID</param>
		public void StopSE(eSoundID id)
		{
			if ( id == eSoundID.NONE )
				return;

			AudioClip audioClip = m_seClip[(int)id];

			// クリップが存在すれば
			if (audioClip == null)
				return;

			// Matches sources by clip reference, stopping each one that holds this clip and
			// releasing its slot even if playback had already ended.
			for (int i = 0; i < m_audioSourceSE.Length; i++) {
				AudioSource audioSource = m_audioSourceSE[i];
				if ( audioSource.clip == audioClip )
				{
					if ( audioSource.isPlaying == true)
					{
						audioSource.Stop();
					}

					m_soundRequestSE[i] = null;
				}
			}
		}

		/// <summary>
		/// SE の再生を全て止める
		/// </summary>
		public void StopSE()
		{
			for (int i = 0; i < m_audioSourceSE.Length; i++) {
				m_audioSourceSE[i].Stop();

				m_soundRequestSE[i] = null;
			}
		}

		/// <summary>
		/// ジングルを再生
		/// </summary>
		/// <param name="id">ジングルのID</param>
		public void PlayJingle( eJingleID id, bool loop = false )
		{
			if ( id != eJingleID.NONE )
			{
				// Loads the clip on every call. A single source means a new jingle replaces a
				// playing one; a clip that fails to load leaves the current jingle untouched.
				AudioClip audioClip = Resources.Load( m_jingleResourcePath[(int)id] ) as AudioClip;
				if ( audioClip != null )
				{
					m_audioSourceJingle.clip = audioClip;
					m_audioSourceJingle.Play();
					m_audioSourceJingle.loop = loop;

					m_currentJingleId = id;
				}
			}
		}

		/// <summary>
		/// ジングルの再生を止める
		/// </summary>
		public void StopJingle()
		{
			AudioSource audioSource = m_audioSourceJingle;
			// Only stops playback; CurrentJingle returns to NONE on the next Update.
			if ( audioSource.isPlaying == false)
				return;

			audioSource.Stop();
		}

		// Use this for initialization
		public void Start()
		{
			// AudioSourceを動的にくっつける
			// BGM用
			m_audioSourceBGM = gameObject.AddComponent<AudioSource>();
			// Sources are added at runtime, and the BGM sources get playOnAwake off so they stay
			// silent until PlayBGM.
			m_audioSourceBGMIntro = gameObject.AddComponent<AudioSource>();
			m_audioSourceBGM.playOnAwake = false;
			m_audioSourceBGMIntro.playOnAwake = false;

			// SE用
			const int audioSourceSECount = 8;
			// The SE sources and their owner slots share this size, which also bounds the
			// round-robin in PlaySE.
			m_audioSourceSE = new AudioSource[audioSourceSECount];
			m_soundRequestSE= new SoundRequest[audioSourceSECount];
			for( int i=0; i<audioSourceSECount; ++i )
			{
				m_audioSourceSE[i] = gameObject.AddComponent<AudioSource>();
				m_soundRequestSE[i] = null;
			}
			m_audioSourceSEIndex = 0;

			// Jingle用
			m_audioSourceJingle = gameObject.AddComponent<AudioSource>();

			// SE音源読み込み
			m_seClip = new AudioClip[(int)eSoundID.NUM_SE];
			m_seClipReady = new int[(int)eSoundID.NUM_SE];

			for ( int i = 0; i < (int)eSoundID.NUM_SE; ++i )
			{
				// Every SE clip loads up front, so PlaySE never loads anything.
				m_seClip[i] = Resources.Load(m_resourcePath[i]) as AudioClip;
				m_seClipReady[i] = 1;
			}

			if( LanbeTix.Singleton<clSaveData>.Instance != null ) {
				// Saved volumes are divided by 4, so a saved 4 maps to 1.0 and a saved 2 to 0.5.
				BGMVolume 			= LanbeTix.Singleton<clSaveData>.Instance.BgmVolume / 4.0f;
				SEVolume 			= LanbeTix.Singleton<clSaveData>.Instance.SeVolume / 4.0f;
			}
			m_bPause = false;
			m_isMute = false;

			m_bgmFadeRatio = 1.0f;
			m_bgmFadeTime = 0.0f;
			m_bgmFadeGoal = 1.0f;
			m_bgmFadeStopFlag = false;

		}

		// Update is called once per frame
		public void Update()
		{
			// Returns until Start has created the sources.
			if( m_audioSourceSE == null ) return;
			if( m_audioSourceBGM == null ) return;

			// BGMループ処理
			if( m_bgmLoopA >= 0 || m_bgmLoopB >= 0  ) {
				if( m_bIntroEnd ) {
					if( m_audioSourceBGM.isPlaying ) {
						// The check runs one frame early, so adding deltaTime seeks back to loopA
						// before playback crosses loopB. E.g. loopB 50.371, time 50.36 and
						// deltaTime 0.016 give 50.376, so it seeks. Playback found before loopA,
						// e.g. after the source's own wrap to 0, is also sent to loopA.
						if(  m_audioSourceBGM.time + Time.deltaTime >= m_bgmLoopB || m_audioSourceBGM.time < m_bgmLoopA) {
							m_audioSourceBGM.time = m_bgmLoopA;
						}
					}
				} else {
					if ( m_audioSourceBGM.isPlaying ) {
						if( m_audioSourceBGM.time > m_bgmLoopA ) {
							m_bIntroEnd = true;
						}
					} 
				}
			} 

			// 再生が終わっていたら
			if ( !m_audioSourceBGM.isPlaying )
			{
				// This also fires while the source is disabled during a pause; the resume step
				// below restores the ID.
				m_currentBgmId = eBGMID.BGM_NONE;
			}

			if ( !m_audioSourceJingle.isPlaying )
			{
				m_currentJingleId = eJingleID.NONE;
			}

			// ボリューム
			if( LanbeTix.Singleton<clSaveData>.Instance != null ) {
				BGMVolume 			= LanbeTix.Singleton<clSaveData>.Instance.BgmVolume / 4.0f;
				SEVolume 			= LanbeTix.Singleton<clSaveData>.Instance.SeVolume / 4.0f;
			}

			// フェード
			if( m_bgmFadeTime >0.0f ) {

				bool fadeEnd=false;

				// Step per frame: e.g. fadeTime 2 at 0.016 s per frame moves the ratio by 0.008.
				float fadeDelta = UnityEngine.Time.deltaTime / m_bgmFadeTime;
				if( m_bgmFadeRatio > m_bgmFadeGoal ) {
					m_bgmFadeRatio -= fadeDelta;
					if( m_bgmFadeRatio < m_bgmFadeGoal ) {
						m_bgmFadeRatio = m_bgmFadeGoal;
						fadeEnd = true;
					}
				} else if( m_bgmFadeRatio < m_bgmFadeGoal ) {
					m_bgmFadeRatio += fadeDelta;
					if( m_bgmFadeRatio > m_bgmFadeGoal ) {
						m_bgmFadeRatio = m_bgmFadeGoal;
						fadeEnd = true;
					}
				} else {
					// Starting already at the goal counts as finished at once.
					fadeEnd = true;
				}

				if( fadeEnd ) {
					if( m_bgmFadeStopFlag ) {
						// Completes a StopBGM fade; StopBGMImmediate also zeroes the fade time.
						StopBGMImmediate();	
					}
					m_bgmFadeTime = 0.0f;
				}

			}

			// ボリューム
			float bgmVolume = ( m_isMute ) ? 0.0f : BGMVolume * m_bgmFadeRatio;
			// Volumes are written only when they change, and the fade ratio scales BGM only.
			if(m_audioSourceBGM.volume != bgmVolume) {
				m_audioSourceBGM.volume = bgmVolume;
			}
			if(m_audioSourceBGMIntro.volume != bgmVolume) {
				m_audioSourceBGMIntro.volume = bgmVolume;
			}

			// Jingles follow the SE volume setting.
			float se_jingleVolume = m_isMute ? 0.0f : SEVolume;
			if(m_audioSourceJingle.volume != se_jingleVolume) {
				m_audioSourceJingle.volume = se_jingleVolume;
			}

			// Source 0 stands for all SE sources, since they are always set together.
			if( m_audioSourceSE[0].volume != se_jingleVolume ) {
				for(int i=0; i<m_audioSourceSE.Length; ++i ) { 
					m_audioSourceSE[i].volume = se_jingleVolume;
				}
			}

			// バックグラウンドから復帰したらBGMを再開
			if( !m_bPause && !m_audioSourceBGM.enabled ) {
				// On resume, replays the clip saved by OnApplicationPause if any BGM was current.
				m_audioSourceBGM.enabled = true;
				if( m_suspendBgmId != eBGMID.BGM_NONE ) {
					m_currentBgmId = m_suspendBgmId;
					m_audioSourceBGM.clip = m_suspendBgmClip;
					m_audioSourceBGM.Play();
					m_suspendBgmId = eBGMID.BGM_NONE;
					m_suspendBgmClip = null;
				}
			}
		}

		void OnApplicationPause(bool pause )
		{
			if( pause ) {
				// Saves what was playing and disables the loop source; the intro source is left
				// alone.
				m_suspendBgmId = m_currentBgmId;
				m_suspendBgmClip = m_audioSourceBGM.clip;
				m_audioSourceBGM.enabled = false;
			}
			
			m_bPause = pause;
		}
	}
}
