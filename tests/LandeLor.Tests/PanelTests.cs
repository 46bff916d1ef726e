using System.IO;
using System.Text;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Core;
using UnityEngine;
using Xunit;

namespace LandeLor.Tests
{
	/// <summary>
	/// The popup the network session shows on an error: a panel with a body and a button panel
	/// inside, loaded from in-app layouts, on a scene root as the program starts one.
	/// </summary>
	public class PanelTests
	{
		const string Pop = "Layout/com/pop_w2/pop_w2_";

		[Fact]
		public void ErrorPopupLoadsShowsItsTextAndItsButtonAnswers()
		{
			string root = LayoutTests.NewRoot(
				"GameManager.prefab", "LandeLor.Game.GameManager {\"fontManagerPrefab\": \"@Font\"}",
				"Font.prefab", "LanbeTix.FontManager {\"fontTable\": [{\"size\": 20}, {\"size\": 24}, {\"size\": 28}]}",
				// what the GameManager's loading overlays load
				"Layout/com/load/load_pack.png", "-", "Layout/com/load/load_pack_uvlist.txt", "load_pack",
				"Layout/com/load/load_sw_load2_anim_layout.xml", "<layout/>",
				"Layout/com/load/load_sw_load3_anim_layout.xml", "<layout/>",
				"Layout/com/load/load_root_bg01_layout.xml", "<layout/>",
				// the popup, its body and its button
				Pop + "pack_JP.png", "-", Pop + "pack_JP_uvlist.txt", "pop_w2_pack,64,64\nbtn_c1,0,0,32,32",
				Pop + "sw_pop_anim_layout.xml", "<layout><AbsoluteLayout id=\"pop_pos\" x=\"120\" y=\"300\"/></layout>",
				Pop + "sw_poptype_00_layout.xml", "<layout><TextView exid=\"sw_poptype_00_poptxt_00\" w=\"400\" h=\"100\"/>"
					+ "<AbsoluteLayout id=\"btn_00\" x=\"100\" y=\"200\"/></layout>",
				Pop + "sw_btn_pop_c1_anim_layout.xml", "<layout><ImageButton id=\"btn\" w=\"200\" h=\"80\" image=\"btn_c1\"/></layout>");
			EngineHost.Reset();
			clQGuiBase.layoutXmlCache.Clear();   // as in a new process: no layouts of earlier tests
			EngineHost.Init(root, 640, 960, Path.Combine(root, "data"));
			EngineHost.Quiet = true;
			EngineHost.RegisterScene("TfwPanel", typeof(MainSceneBase));
			EngineHost.LoadScene("TfwPanel");
			// The in-app bank (BelratorGlobal.LoadPowerOnData); the downloaded "Net_err" bank is not there yet.
			Singleton<MessageManager>.Instance.RegisterBank("InApp", Encoding.UTF8.GetBytes("tfw_lost\tConnection lost.\\nRetry?\n"));

			clQGuiInAppPopWin01 pop = new clQGuiInAppPopWin01(PostRenderManager.emGuiLayer.SYSTEM);
			pop.ManagerCanDestroy = false;
			pop.UseInAppResource = true;
			pop.Load();
			Assert.True(EngineHost.RunUntil(pop.IsReady, 30));
			pop.SetText("Net_err", "tfw_lost");
			pop.In();
			Assert.True(EngineHost.RunUntil(pop.IsOn, 60));
			EngineHost.RunFrame();   // what was drawn closes with the frame after
			Assert.Contains(PostRenderManager.LastFrame, r => r.ExId == "sw_poptype_00_poptxt_00" && r.Text == "Connection lost.\nRetry?");

			EngineHost.Tap(100, Screen.height - 100);
			Assert.False(EngineHost.RunUntil(() => pop.GetTouchButton() >= 0, 10));
			EngineHost.Tap(320, Screen.height - 540);   // the button: 120 + 100 .. +200, 300 + 200 .. +80
			Assert.True(EngineHost.RunUntil(() => pop.GetTouchButton() == 0, 10));
			Assert.Empty(EngineHost.Errors);
		}
	}
}
