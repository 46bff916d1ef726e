using System.Collections.Generic;
using UnityEngine;

namespace LandeLor.Game
{
	/// <summary>
	/// The stack of sub-screens (local scenes) of a scene. Only the top one runs: DoUpdate and
	/// DoOnGui go to it. Pushing puts the top to Sleep; popping finalizes the top, then Resumes
	/// the one below (a talk, TalkSubScene, is shown over the screen below without either), and
	/// RemoveFunc runs once the stack is empty again. The sub-screens hand values back to their
	/// owner through the SetReturn* callbacks.
	/// </summary>
	public class LocalSceneList
	{
		public delegate void ReturnPermitBtnTouch(bool flag);
		public delegate void ReturnValue(string str);
		public delegate void ReturnValueInt4(int value1, int value2, int value3, int value4);
		public delegate void ReturnValueStr1(string str);
		public delegate void Remove();

		/// <summary>Told when the top screen allows or stops button touches.</summary>
		public ReturnPermitBtnTouch SetReturnPermitBtnTouch;
		/// <summary>A result string from a screen to its owner.</summary>
		public ReturnValue SetReturnValueFunc;
		/// <summary>A party choice (party, helper unique id, helper user id, follow kind).</summary>
		public ReturnValueInt4 SetReturnValueInt4Func;
		/// <summary>The chosen helper's user name.</summary>
		public ReturnValueStr1 SetReturnValueStr1Func;
		/// <summary>Runs when the last screen has been popped.</summary>
		public Remove RemoveFunc;

		private List<LocalSceneBase> m_list = new List<LocalSceneBase>();
		private GameSceneBase m_owner;

		public LocalSceneList()
		{
		}

		public LocalSceneList(GameSceneBase owner)
		{
			m_owner = owner;
		}

		/// <summary>The scene the screens belong to (null when made without one).</summary>
		public GameSceneBase Owner
		{
			get { return m_owner; }
		}

		public int Count
		{
			get { return m_list.Count; }
		}

		/// <summary>The top screen, or null when there is none.</summary>
		public LocalSceneBase Current
		{
			get { return m_list.Count > 0 ? m_list[m_list.Count - 1] : null; }
		}

		public void DoAwake()
		{
			m_list.Clear();
		}

		/// <summary>The new screen runs its DoAwake on its first DoUpdate.</summary>
		public void PushScene(LocalSceneBase scene)
		{
			if (scene == null)
			{
				Debug.LogWarning("LocalSceneList: no such local scene");
				return;
			}
			// A talk is shown over the screen below, which stays as it is (no Sleep, no Resume).
			if (Current != null && !(scene is TalkSubScene))
			{
				Current.Sleep();
			}
			m_list.Add(scene);
		}

		public void PopScene()
		{
			LocalSceneBase top = Current;
			if (top == null)
			{
				return;
			}
			m_list.RemoveAt(m_list.Count - 1);
			top.DoFinalize();
			if (Current != null)
			{
				if (!(top is TalkSubScene))
				{
					Current.Resume();
				}
			}
			else if (RemoveFunc != null)
			{
				RemoveFunc();
			}
		}

		public void DoUpdate()
		{
			if (Current != null)
			{
				Current.DoUpdate();
			}
		}

		public void DoOnGui()
		{
			if (Current != null)
			{
				Current.OnGuiUpdate();
			}
		}
	}
}
