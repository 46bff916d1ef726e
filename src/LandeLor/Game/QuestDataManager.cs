using System;
using System.Collections.Generic;
using UnityEngine;
using LandeLor.Net;

namespace LandeLor.Game
{
	/// <summary>
	/// What a battle runs on: the quest data, the models of the party and of every enemy, the
	/// battle prefabs, and the quiz questions.
	///
	/// Made on first use (Instance); it then loads the battle prefabs from the bundle
	/// "Effect_ef_battle.xab": one object per eEffectID named like the member (ATTACK_FIRE, ...),
	/// "Shadow", "Item_00".."Item_02" (item models), "Pos_S01".."Pos_L202" (enemy positions, in
	/// ENEMY_POSITION_NAMES order) and "Attack_Anim" (the attack timing animation). An object the
	/// bundle lacks (or all of them, without the bundle) is replaced by an empty one.
	/// SetupQuest(data) adds the models of that quest. State is READY once everything has loaded,
	/// FAILED if a model failed to load.
	///
	/// Questions come in packs from the server (quiz_pack4 with four answers, quiz_pack2 for the
	/// two-choice quiz): QuizRequest asks for more, QuizReady tells when enough are kept, and
	/// GetQuizData takes the next one.
	/// </summary>
	public class QuestDataManager
	{
		public enum eState
		{
			LOADING,
			READY,
			FAILED,
		}

		public enum eEffectID
		{
			UNKNOWN = -1,
			APPEAR,
			APPEAR_PLAYER_NONE,
			APPEAR_PLAYER_FIRE,
			APPEAR_PLAYER_WATER,
			APPEAR_PLAYER_TREE,
			ATTACK_NONE,
			ATTACK_NONE_ALL,
			ATTACK_FIRE,
			ATTACK_FIRE_ALL,
			ATTACK_WATER,
			ATTACK_WATER_ALL,
			ATTACK_TREE,
			ATTACK_TREE_ALL,
			HIT_NORMAL,
			HIT_SLASH,
			HIT_BITE,
			HIT_STAB,
			HIT_MAGIC_NONE,
			HIT_MAGIC_FIRE,
			HIT_MAGIC_WATER,
			HIT_MAGIC_TREE,
			DEATH,
			DEATH_BOSS,
			RAISE,
			SUCTION,
			SUCTION_HIT,
			QM_ACTION_COMMON,
			QM_ACTION_FIRE,
			QM_ACTION_WATER,
			QM_ACTION_TREE,
			NUM,
		}

		/// <summary>One question as the battle script reads it.</summary>
		public class QuizData
		{
			public long Id;
			public long CategoryId;
			public string Question;
			/// <summary>The four answers (empty for the two-choice quiz).</summary>
			public string Answer1 = string.Empty;
			public string Answer2 = string.Empty;
			public string Answer3 = string.Empty;
			public string Answer4 = string.Empty;
			/// <summary>Number of the right answer (1-4; for the two-choice quiz as the server gives it).</summary>
			public long AnswerNo;
			/// <summary>Percent of players who answered right.</summary>
			public long AnsRate;
			public long ColorNum;
			public bool IsTwoChoice;
		}

		public const string BUNDLE_NAME = "Effect_ef_battle.xab";
		public static readonly string[] ENEMY_POSITION_NAMES = {
			"S01", "S02", "S03", "M01", "M02", "M03", "L01", "L02", "L03", "LL01", "SML01",
			"S201", "M201", "L201", "S202", "M202", "L202",
		};
		private const int ITEM_MODEL_NUM = 3;

		private static QuestDataManager m_instance = null;

		public static QuestDataManager Instance
		{
			get
			{
				if (m_instance == null)
				{
					m_instance = new QuestDataManager();
					m_instance.LoadPrefabs();
				}
				return m_instance;
			}
		}

		/// <summary>Drops the manager and its placeholders at the end of the battle.</summary>
		public static void Dispose()
		{
			if (m_instance != null && m_instance.m_holder != null)
			{
				GameObject.Destroy(m_instance.m_holder);
			}
			m_instance = null;
		}

		private AssetBundleRequests m_prefab_requests = new AssetBundleRequests(150);
		private AssetBundleRequests m_requests = new AssetBundleRequests(150);
		private GameObject m_holder;

		private QuestData m_quest_data;

		private Queue<QuizData> m_quiz4 = new Queue<QuizData>();
		private Queue<QuizData> m_quiz2 = new Queue<QuizData>();
		private QuizDataQuizPack4 m_req4;
		private QuizDataQuizPack2 m_req2;
		private bool m_quiz4_failed;
		private bool m_quiz2_failed;

		public GameObject[] EffectPrefabTable = new GameObject[(int)eEffectID.NUM];
		public GameObject[] EffectAnimationTable = new GameObject[1];
		public GameObject[] EnemyPositionTable = new GameObject[ENEMY_POSITION_NAMES.Length];
		public GameObject[] ItemModelPrefab = new GameObject[ITEM_MODEL_NUM];
		public GameObject ShadowPrefab;

		private QuestDataManager()
		{
		}

		public eState State
		{
			get
			{
				if (m_prefab_requests.IsTrying() || m_requests.IsTrying())
				{
					return eState.LOADING;
				}
				return m_requests.HasError() ? eState.FAILED : eState.READY;
			}
		}

		/// <summary>The quest being played (set by SetupQuest).</summary>
		public QuestData QuestData
		{
			get { return m_quest_data; }
		}

		/// <summary>
		/// Takes the quest whose data has arrived (QuestData.Wait gave 1): makes the enemies' data
		/// from the monster table and loads the models of the party and the enemies. State reads
		/// LOADING until they are in.
		/// </summary>
		public void SetupQuest(QuestData data)
		{
			m_quest_data = data;
			if (data == null)
			{
				return;
			}
			CardData[] party = data.PartyDeckData;
			if (party != null)
			{
				for (int i = 0; i < party.Length; i++)
				{
					if (party[i] != null)
					{
						party[i].LoadModel(m_requests);
					}
				}
			}
			ExcelDataStructure.stMonsterList[] table = LanbeTix.Singleton<BelratorGlobal>.Instance.MonsterTable;
			QuestData.BattleData[] battles = data.BattleDatas;
			if (battles == null)
			{
				return;
			}
			for (int b = 0; b < battles.Length; b++)
			{
				if (battles[b] == null || battles[b].EnemyInfoData == null)
				{
					continue;
				}
				foreach (QuestData.EnemyInfo info in battles[b].EnemyInfoData)
				{
					int no = (int)(info.Id % 10000);
					if (info.Data != null || table == null || no >= table.Length)
					{
						continue;
					}
					info.Data = new EnemyData(table[no], info);
					info.Data.LoadModel(m_requests);
				}
			}
		}

		#region effects
		/// <summary>The effect of that name (an eEffectID member, any case), else UNKNOWN.</summary>
		public eEffectID GetEffectIdByName(string name)
		{
			eEffectID id;
			if (name != null && Enum.TryParse(name, true, out id) && Enum.IsDefined(typeof(eEffectID), id) && id != eEffectID.NUM)
			{
				return id;
			}
			return eEffectID.UNKNOWN;
		}

		/// <summary>The hit effect of an attack: by its kind, and for magic by the element.</summary>
		public eEffectID GetHitEffectId(BelratorGlobal.emElement element, BelratorGlobal.emAttackType attackType)
		{
			switch (attackType)
			{
				case BelratorGlobal.emAttackType.SLASH:	return eEffectID.HIT_SLASH;
				case BelratorGlobal.emAttackType.BITE:	return eEffectID.HIT_BITE;
				case BelratorGlobal.emAttackType.STAB:	return eEffectID.HIT_STAB;
				case BelratorGlobal.emAttackType.MAGIC:
					switch (element)
					{
						case BelratorGlobal.emElement.FIRE:		return eEffectID.HIT_MAGIC_FIRE;
						case BelratorGlobal.emElement.WATER:	return eEffectID.HIT_MAGIC_WATER;
						case BelratorGlobal.emElement.TREE:		return eEffectID.HIT_MAGIC_TREE;
					}
					return eEffectID.HIT_MAGIC_NONE;
			}
			return eEffectID.HIT_NORMAL;
		}

		private void LoadPrefabs()
		{
			// Objects the bundle lacks are empty ones kept under an inactive holder, so copies of
			// them are made active and an effect, shadow or position always exists.
			m_holder = new GameObject("QuestDataManager");
			m_holder.SetActive(false);
			GameObject.DontDestroyOnLoad(m_holder);
			m_prefab_requests.Request(BUNDLE_NAME, PrefabLoadCB, true);
		}

		private void PrefabLoadCB(AssetBundleRequest req)
		{
			AssetObjects objs = req.HasError() ? null : req.Response.Objects;
			for (int i = 0; i < EffectPrefabTable.Length; i++)
			{
				EffectPrefabTable[i] = Find(objs, ((eEffectID)i).ToString());
			}
			EffectAnimationTable[0] = Find(objs, "Attack_Anim");
			for (int i = 0; i < EnemyPositionTable.Length; i++)
			{
				EnemyPositionTable[i] = Find(objs, "Pos_" + ENEMY_POSITION_NAMES[i]);
			}
			for (int i = 0; i < ItemModelPrefab.Length; i++)
			{
				ItemModelPrefab[i] = Find(objs, "Item_" + i.ToString("D2"));
			}
			ShadowPrefab = Find(objs, "Shadow");
		}

		private GameObject Find(AssetObjects objs, string name)
		{
			GameObject obj = (objs != null) ? objs[name] as GameObject : null;
			if (obj == null)
			{
				obj = new GameObject(name);
				obj.transform.parent = m_holder.transform;
			}
			return obj;
		}
		#endregion

		#region quiz
		/// <summary>
		/// 1 when at least numQuiz questions of that kind are kept, 0 while a request runs or none
		/// was made, -1 when the last request failed.
		/// </summary>
		public int QuizReady(bool isTwoChoiseQuiz, int numQuiz)
		{
			UpdateQuiz();
			if ((isTwoChoiseQuiz ? m_quiz2.Count : m_quiz4.Count) >= numQuiz)
			{
				return 1;
			}
			return (isTwoChoiseQuiz ? m_quiz2_failed : m_quiz4_failed) ? -1 : 0;
		}

		/// <summary>
		/// Asks the server for a pack of questions of that kind unless numQuiz are kept already or
		/// a request runs; true when there are enough or a request is on its way.
		/// </summary>
		public bool QuizRequest(bool isTwoChoiseQuiz, int numQuiz)
		{
			UpdateQuiz();
			long questId = (m_quest_data != null) ? m_quest_data.ID : 0;
			if (isTwoChoiseQuiz)
			{
				if (m_quiz2.Count >= numQuiz || m_req2 != null)
				{
					return true;
				}
				m_quiz2_failed = false;
				m_req2 = new QuizDataQuizPack2();
				m_req2.request_.quest_id = questId;
				m_req2.Send();
			}
			else
			{
				if (m_quiz4.Count >= numQuiz || m_req4 != null)
				{
					return true;
				}
				m_quiz4_failed = false;
				m_req4 = new QuizDataQuizPack4();
				m_req4.request_.tournament_flag = (m_quest_data != null && m_quest_data.IsTournament) ? 1 : 0;
				m_req4.request_.quest_id = questId;
				m_req4.Send();
			}
			return true;
		}

		/// <summary>The next kept question of that kind, or null.</summary>
		public QuizData GetQuizData(bool isTwoChoiseQuiz)
		{
			UpdateQuiz();
			Queue<QuizData> q = isTwoChoiseQuiz ? m_quiz2 : m_quiz4;
			return q.Count > 0 ? q.Dequeue() : null;
		}

		/// <summary>Takes in the answers of finished requests.</summary>
		private void UpdateQuiz()
		{
			if (m_req4 != null && !m_req4.IsRun())
			{
				if (m_req4.GetResponseCodeValue() < 0)
				{
					m_quiz4_failed = true;
				}
				else
				{
					foreach (QuizDataQuizPack4.Response.QuestPack4 p in m_req4.response_.QuestPackList)
					{
						QuizData d = new QuizData();
						d.Id = p.Id;
						d.CategoryId = p.CategoryId;
						d.Question = p.Question;
						d.Answer1 = p.Answer1;
						d.Answer2 = p.Answer2;
						d.Answer3 = p.Answer3;
						d.Answer4 = p.Answer4;
						d.AnswerNo = p.AnswerNo;
						d.AnsRate = p.AnsRate;
						d.ColorNum = p.ColorNum;
						m_quiz4.Enqueue(d);
					}
				}
				m_req4 = null;
			}
			if (m_req2 != null && !m_req2.IsRun())
			{
				if (m_req2.GetResponseCodeValue() < 0)
				{
					m_quiz2_failed = true;
				}
				else
				{
					foreach (QuizDataQuizPack2.Response.QuestPack2 p in m_req2.response_.QuestPackList)
					{
						QuizData d = new QuizData();
						d.Id = p.Id;
						d.CategoryId = p.CategoryId;
						d.Question = p.Question;
						d.AnswerNo = p.AnswerNo;
						d.IsTwoChoice = true;
						m_quiz2.Enqueue(d);
					}
				}
				m_req2 = null;
			}
		}
		#endregion
	}
}
