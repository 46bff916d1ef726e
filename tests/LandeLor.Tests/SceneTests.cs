using LandeLor.Core;
using LandeLor.Game;
using UnityEngine;
using Xunit;

namespace LandeLor.Tests
{
	/// <summary>
	/// Scene roots on the engine stand-in, their sub-screen stack and their Lua scripts.
	/// </summary>
	public class SceneTests
	{
		/// <summary>
		/// xUnit makes a new instance for each test, so every test gets its own engine with scene
		/// A.
		/// </summary>
		public SceneTests()
		{
			TestGame.NewEngine();
		}

		[Fact]
		public void SceneRootMakesOneGameManagerAndMovesOnNextScene()
		{
			GameManager manager = GameManager.Instance;
			Assert.NotNull(manager);
			GameObject.Find("A").GetComponent<MainSceneBase>().NextScene("B");
			Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "B", 100));
			EngineHost.RunFrame();
			Assert.Null(GameObject.Find("A"));
			Assert.NotNull(GameObject.Find("B").GetComponent<MainSceneBase>());
			// Moving to scene B keeps the one GameManager; it does not create a second one.
			Assert.Single(Object.FindObjectsOfType(typeof(GameManager)));
			Assert.Same(manager, GameManager.Instance);
		}

		[Fact]
		public void CallLuaFunctionRunsTheScriptWithTheSceneAsGlobal()
		{
			TestGame.LoadScripts();
			LocalSceneBase screen = new LocalSceneBase(new LocalSceneList());
			screen.InitializeLua("Lua/TestsNet/Probe.lua");
			screen.CallLuaFunction("Twice", 21);
			Assert.Equal(42.0, screen.GetLua()["result"]);
			Assert.False(screen.enableFade);
		}

		[Fact]
		public void LocalSceneListRunsTheTopScreenAndPopsInOrder()
		{
			TestGame.LoadScripts();
			LocalSceneList list = new LocalSceneList();
			int removed = 0;
			list.RemoveFunc = () => removed++;
			LocalSceneBase first = new LocalSceneBase(list), second = new LocalSceneBase(list);
			first.InitializeLua("Lua/TestsNet/Probe.lua");
			second.InitializeLua("Lua/TestsNet/Probe.lua");
			list.PushScene(first);
			list.PushScene(second);
			list.DoUpdate();
			Assert.Same(second, list.Current);
			Assert.Equal(1.0, second.GetLua()["updates"]);
			// Only the top screen is updated, so first has no updates count yet.
			Assert.Null(first.GetLua()["updates"]);

			list.PopScene();
			Assert.Null(second.GetLua());
			Assert.Same(first, list.Current);
			list.DoUpdate();
			Assert.Equal(1.0, first.GetLua()["updates"]);
			// RemoveFunc is not called while a screen remains. It runs once the list empties on
			// the second pop.
			Assert.Equal(0, removed);
			list.PopScene();
			Assert.Equal(0, list.Count);
			Assert.Equal(1, removed);
		}
	}
}
