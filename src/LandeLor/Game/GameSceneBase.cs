using System;
using System.Reflection;
using UnityEngine;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Core;

namespace LandeLor.Game
{
	/// <summary>
	/// Base of the game's scenes and of their sub-screens (LocalSceneBase). On top of the scene
	/// steps of MainSceneBase it gives the shared GUI (popups, caption, background), messages,
	/// sounds, save data, tutorials and touch permission.
	/// </summary>
	public class GameSceneBase : MainSceneBase
	{
		#region 共通定義
		public class clMonsterParam
		{
			/// <summary>Monster kinds a list request selects; the same numbers as the refine filter (fire 1 .. none 4).</summary>
			public enum eREFINE_CODE
			{
				eRefine_Normal = 1,
				eRefine_Positive,
				eRefine_Multi,
				eRefine_Healing,
			}
		}

		public class DEF
		{
			/// <summary>Model kind given to clCharaModel: 0 loads "M" monster models, 1 "C" character models.</summary>
			public static class SAINOU_TYPE
			{
				public const int MONSTER = 0;
				public const int NPC = 1;
			}
		}

		public class GameDefine
		{
			/// <summary>Render layers of the 3-D models: Model is seen by the base camera, Top by the top camera.</summary>
			public enum eLayer
			{
				Model = 20,
				Top = 21,
			}
		}

		/// <summary>Item kinds of ItemIconModel.SetItemId.</summary>
		public enum eCharaKind
		{
			None = 0,
			Monster = 1,
		}

		public class clInfiniteDungeonManager
		{
			/// <summary>Rating of an endless dungeon run.</summary>
			public enum enRank
			{
				GOOD = 0,
				GREAT,
				VERY_GOOD,
			}
		}
		#endregion

		/// <summary>Button touches are taken only while this is true (see PermitBtnTouch).</summary>
		public bool permitBtnTouch = false;

		private bool m_common_gui = false;
		private TalkSubScene m_talk_scene = null;
		private LandeLor.Net.TutorialSave m_tutorial_save = null;

		/// <summary>A sub-screen is driven by its list, not by the scene steps.</summary>
		protected override bool IsRootScene
		{
			get { return !(this is LocalSceneBase); }
		}

		#region scene steps
		protected override void SetupScene()
		{
			Fps = DefaultFps;
			BelratorGlobal global = Singleton<BelratorGlobal>.Instance;
			if (global != null)
			{
				global.CurrentScene = this;
			}
		}

		/// <summary>
		/// Runs the scene's own set-up method InitializeScene when it has one (the quest scene
		/// keeps it private, as the engine's messages are).
		/// </summary>
		protected override void DoStart()
		{
			MethodInfo init = GetType().GetMethod("InitializeScene", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (init != null)
			{
				init.Invoke(this, null);
			}
		}

		/// <summary>Enter ends when the scene is ready.</summary>
		protected override bool DoUpdateEnter()
		{
			return IsReady();
		}

		/// <summary>
		/// Frees what the scene leaves behind: the GUIs the manager may delete, touch priorities,
		/// then unused assets.
		/// </summary>
		protected override bool DoUpdateLeave()
		{
			permitBtnTouch = false;
			if (GameManager.Instance != null && GameManager.Instance.QguiManager != null)
			{
				GameManager.Instance.QguiManager.DeleteAll();
				GameManager.Instance.QguiManager.ClearTouchPriority();
			}
			System.GC.Collect();
			Resources.UnloadUnusedAssets();
			return true;
		}

		/// <summary>Ready when the shared GUI (if asked for) has loaded and no talk text is loading.</summary>
		public virtual bool IsReady()
		{
			if (m_common_gui && !Singleton<BelratorGlobal>.Instance.IsReadyStaticLayout())
			{
				return false;
			}
			DlTalkManager talk = Singleton<DlTalkManager>.Instance;
			if (talk != null && talk.IsLoadingAssetBundleData())
			{
				return false;
			}
			return true;
		}

		/// <summary>Scenes that take touches override this; the base takes none.</summary>
		public virtual bool PermitBtnTouch()
		{
			return false;
		}

		/// <summary>Leaves for the error scene, whatever scene was asked for before.</summary>
		public void ToErrScene()
		{
			ForceNextScene("ErrScene");
		}
		#endregion

		#region 共通GUI
		/// <summary>Loads the shared layouts (overlay, caption, popups, talk frame, background); IsReady waits for them.</summary>
		public void InitializeCommonGui()
		{
			Singleton<BelratorGlobal>.Instance.CreateStaticLayout();
			m_common_gui = true;
		}

		public clQGuiPopWin01 GetPopupWindow1()
		{
			return Singleton<BelratorGlobal>.Instance.PopWin1;
		}

		public clQGuiPopWin02 GetPopupWindow2()
		{
			return Singleton<BelratorGlobal>.Instance.PopWin2;
		}

		/// <summary>Names as in the enums, e.g. ("POPUP5", "EXCLUSIVE").</summary>
		public void PushTouchPriority(string layer, string priority)
		{
			GameManager.Instance.QguiManager.PushTouchPriority(
				(PostRenderManager.emGuiLayer)Enum.Parse(typeof(PostRenderManager.emGuiLayer), layer),
				(clQGuiManager.emGuiTouchPriority)Enum.Parse(typeof(clQGuiManager.emGuiTouchPriority), priority));
		}

		public void PopTouchPriority()
		{
			GameManager.Instance.QguiManager.PopTouchPriority();
		}
		#endregion

		#region アクセサ
		public GameManager GetGameManager()
		{
			return GameManager.Instance;
		}

		public BelratorGlobal GetGlobal()
		{
			return Singleton<BelratorGlobal>.Instance;
		}

		public clSaveData GetSaveDataInstance()
		{
			return Singleton<clSaveData>.Instance;
		}

		public void DebugLog(string text)
		{
			Debug.Log(GetType().Name + ": " + text);
		}
		#endregion

		#region メッセージ
		public string GetMessage(string bank, string label)
		{
			return Singleton<MessageManager>.Instance.GetMessage(bank, label);
		}

		/// <summary>A message with "{%num_1}", "{%num_2}" .. filled by the numbers given.</summary>
		public string GetMessage(string bank, string label, params int[] nums)
		{
			return Singleton<TextReplace>.Instance.Num(GetMessage(bank, label), nums);
		}

		/// <summary>As above, with any values (their text).</summary>
		public string GetMessage(string bank, string label, params object[] values)
		{
			string[] strs = new string[values.Length];
			for (int i = 0; i < values.Length; i++)
			{
				strs[i] = (values[i] != null) ? values[i].ToString() : string.Empty;
			}
			return Singleton<TextReplace>.Instance.Num(GetMessage(bank, label), strs);
		}

		/// <summary>Text of a NUL-padded ASCII field of the tables (a message label).</summary>
		public string GetStringFromBytes(byte[] data)
		{
			if (data == null)
			{
				return string.Empty;
			}
			int len = Array.IndexOf(data, (byte)0);
			return System.Text.Encoding.ASCII.GetString(data, 0, len < 0 ? data.Length : len);
		}

		public string TextReplaceNum(string text, int num)
		{
			return Singleton<TextReplace>.Instance.Num(text, num);
		}

		public string TextReplace2Nums(string text, int num1, int num2)
		{
			return Singleton<TextReplace>.Instance.Num(text, new int[] { num1, num2 });
		}

		public string TextReplace3Nums(string text, int num1, int num2, int num3)
		{
			return Singleton<TextReplace>.Instance.Num(text, new int[] { num1, num2, num3 });
		}

		public string TextReplace4Nums(string text, int num1, int num2, int num3, int num4)
		{
			return Singleton<TextReplace>.Instance.Num(text, new int[] { num1, num2, num3, num4 });
		}

		public string TextReplace2String(string text, string str1, string str2)
		{
			return Singleton<TextReplace>.Instance.Str(text, new string[] { str1, str2 });
		}
		#endregion

		#region サウンド
		/// <summary>Sounds by enum name, e.g. PlayBGM("BGM_TITLE"); an unknown name plays nothing.</summary>
		public void PlayBGM(string name)
		{
			SoundManager.eBGMID id;
			if (Subst.Enum.TryParse(name, out id))
			{
				GameManager.Instance.SoundManager.PlayBGM(id);
			}
		}

		public void StopBGM()
		{
			GameManager.Instance.SoundManager.StopBGM();
		}

		public void PlaySE(string name)
		{
			SoundManager.eSoundID id;
			if (Subst.Enum.TryParse(name, out id))
			{
				GameManager.Instance.SoundManager.PlaySE(id);
			}
		}

		public void PlayJingle(string name)
		{
			SoundManager.eJingleID id;
			if (Subst.Enum.TryParse(name, out id))
			{
				GameManager.Instance.SoundManager.PlayJingle(id);
			}
		}
		#endregion

		#region チュートリアル
		/// <summary>
		/// Shows tutorial talk id/sub on that list: the talk "tuto_&lt;id D2&gt;_&lt;sub D2&gt;"
		/// (script bundle tuto_10_00.xab with tuto_10_00.lua, text bank msg_tuto_10_00_&lt;lang&gt;.xab).
		/// IsRunLocalScene is true until it closes.
		/// </summary>
		public void CreateTalkSubScene(int id, int sub, LocalSceneList list)
		{
			string name = "tuto_" + id.ToString("D2") + "_" + sub.ToString("D2");
			DlTalkManager talk = Singleton<DlTalkManager>.Instance;
			if (talk != null)
			{
				talk.AddBundleFileInfo(name);
				talk.LoadAssetBundleData();
			}
			m_talk_scene = new TalkSubScene(list, name);
			list.PushScene(m_talk_scene);
		}

		public void CreateTalkSubScene(ulong id, int sub, LocalSceneList list)
		{
			CreateTalkSubScene((int)id, sub, list);
		}

		public bool IsRunLocalScene(LocalSceneList list)
		{
			return m_talk_scene != null && list.Current == m_talk_scene;
		}

		/// <summary>Marks tutorial id as done in the save and sends the tutorial bits to the server.</summary>
		public void TutorialFnish(int id)
		{
			clSaveData save = GetSaveDataInstance();
			save.SetEndTutorial(id);
			save.Export();
			m_tutorial_save = new LandeLor.Net.TutorialSave();
			m_tutorial_save.request_.Param_00 = save.GetTutorial();
			m_tutorial_save.Send();
		}

		public void TutorialFnish(ulong id)
		{
			TutorialFnish((int)id);
		}

		public bool IsRunTutorialSaveProto()
		{
			return m_tutorial_save != null && m_tutorial_save.IsRun();
		}

		public void MetapsTrackTutorialEvent(string name)
		{
			Metaps.TrackEvent("tutorial", name);
		}
		#endregion
	}
}
