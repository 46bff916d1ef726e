/*
 * A DebugMenu titled Test that holds only the built-in Back and spacer entries.
 */
using System;
using UnityEngine;
using LanbeTix;

namespace LandeLor.Game
{
	[Serializable]
	public sealed class DebugTestMenu : DebugMenu
    {
#pragma warning disable 169
		public int mTest;

		public DebugTestMenu() :
			base("Test")
		{
		}
	}
}
