/*
 * Tracks materials created from shaders in a stack of levels, so that materials made after a Push
 * can be destroyed all together by the matching Pop. Each material is recorded twice: in one
 * dictionary covering all live materials, and in the dictionary for the level that was current
 * when it was allocated. Alloc registers a material in both places. Free, Pop and FreeAll remove
 * it from both and destroy it. Sixteen level dictionaries are created up front, and level 0 is
 * never popped.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using LanbeTix;

namespace LanbeTix.Gfx
{

	public class MaterialManager : Singleton<MaterialManager>, IDisposable
	{
		/// <summary>
		/// Pairs a created material with the stack level it was allocated at, so Free can find the
		/// right level dictionary without searching.
		/// </summary>
		private class MaterialInfo : IDisposable
		{
			public MaterialInfo(Shader shd, int currentLevel)
			{
				material = new Material(shd);
				level = currentLevel;
			}

			public Material material { get; private set; }
			public int level { get; private set; }

			public void Dispose()
			{
				MonoBehaviour.Destroy(material);
			}

			public int GetInstanceID() { return material.GetInstanceID(); }
		}

		/// <summary>
		/// Holds every live material keyed by instance ID across all levels. mStackAllocTable holds
		/// one dictionary per level, indexed by level number.
		/// </summary>
		private Dictionary<int, MaterialInfo> mDic;
		private List<Dictionary<int, MaterialInfo>> mStackAllocTable;
		private int mStackLevel;

		public MaterialManager()
		{
			mStackAllocTable = new List<Dictionary<int, MaterialInfo>>(16);
			for(int i = 0; i < mStackAllocTable.Capacity; ++i)
			{
				Dictionary<int, MaterialInfo> newDic = new Dictionary<int, MaterialInfo>(128);
				mStackAllocTable.Add(newDic);
			}

			mDic = new Dictionary<int, MaterialInfo>(1024);

			mStackLevel = 0;
		}

		public void Dispose()
		{
			FreeAll();
			for (int i = 0; i < mDic.Count; ++i)
			{
				mStackAllocTable[i] = null;
			}
			mStackAllocTable.Clear();
			mStackAllocTable = null;
			mDic = null;
		}

		public void Push()
		{
			// With sixteen preallocated levels the highest reachable level is 15. Further Push
			// calls are ignored, so later allocations stay in level 15 and the next Pop releases
			// them together.
			if (mStackLevel + 1 >= mStackAllocTable.Capacity) { return; }
			++mStackLevel;
		}

		public void Pop()
		{
			if (0 >= mStackLevel) { return; }
			// Only the top level is released. Materials allocated at lower levels stay alive.
			Dictionary<int, MaterialInfo> stackDir = GetStackDic(mStackLevel);
			foreach (KeyValuePair<int, MaterialInfo> item in stackDir)
			{
				MaterialInfo mi = item.Value;

				mDic.Remove(mi.GetInstanceID());
				mi.Dispose();
			}

			stackDir.Clear();

			--mStackLevel;
		}

		public Material Alloc(string shaderName)
		{
			Shader shd = Shader.Find(shaderName);
			return Alloc(shd);
		}
		public Material Alloc(Shader shd)
		{
			MaterialInfo newInfo = new MaterialInfo(shd, mStackLevel);

			// The new material joins the current top level and is destroyed when the Pop that
			// drops this level runs.
			Dictionary<int, MaterialInfo> currentStackDic = GetStackDic(mStackLevel);
			currentStackDic.Add(newInfo.GetInstanceID(), newInfo);

			mDic.Add(newInfo.GetInstanceID(), newInfo);

			return newInfo.material;
		}

		public void Free(Material target)
		{
			int instanceID = target.GetInstanceID();
			// The indexer throws KeyNotFoundException for a material not allocated here or already
			// freed. Because the level is stored, a material can be freed from any level, not only
			// the top.
			MaterialInfo targetInfo = mDic[instanceID];

			Dictionary<int, MaterialInfo> currentStackDic = GetStackDic(targetInfo.level);
			currentStackDic.Remove(instanceID);

			targetInfo.Dispose();
			mDic.Remove(instanceID);
		}

		public void FreeAll()
		{
			// まずスタック内の全てのDicionaryがfreeの対象になるので空にする
			for (int stack = 0; stack < mStackAllocTable.Count; ++stack)
			{
				Dictionary<int, MaterialInfo> curentStackDic = GetStackDic(stack);
				curentStackDic.Clear();
			}

			// Destruction goes through mDic because it still lists every live material after the
			// level dictionaries were emptied above.
			foreach (KeyValuePair<int, MaterialInfo> item in mDic)
			{
				item.Value.Dispose();
			}
			mDic.Clear();
			mStackLevel = 0;
		}

		[System.Diagnostics.Conditional("LANBETIX_DEBUG")]
		public void DisplayDebugText(float sx, float sy)
		{
			DebugText.SetBasePosition(sx, sy);
			DebugText.DrawNext("Stack : " + mStackLevel);
			for (int i = 0; i <= mStackLevel; ++i)
			{
				Dictionary<int, MaterialInfo> curentStackDic = GetStackDic(i);
				DebugText.DrawNext("  [" + i + "] " + curentStackDic.Count);
			}
		}

		[System.Diagnostics.Conditional("LANBETIX_DEBUG")]
		public void DisplayDebugLog()
		{
			for (int i = 0; i <= mStackLevel; ++i)
			{
				Dictionary<int, MaterialInfo> curentStackDic = GetStackDic(i);
			}
		}

		private Dictionary<int, MaterialInfo> GetStackDic(int level)
		{
			return mStackAllocTable[level];
		}
	}

}
