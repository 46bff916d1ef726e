using System;
using System.IO;
using System.Text;
using LanbeTix;
using LanbeTix.Gfx;
using UnityEngine;
using Xunit;

namespace LandeLor.Tests
{
	/// <summary>
	/// Layout files as the panels use them: read from the layout cache or from Resources, given
	/// the parts of a uvlist, and touched through the input manager.
	/// </summary>
	public class LayoutTests
	{
		const string Xml =
			"<layout w=\"640\" h=\"960\">" +
			"<ImageView id=\"bg\" w=\"640\" h=\"960\" image=\"bg\"/>" +
			"<AbsoluteLayout id=\"box\" exid=\"sw_box\" x=\"150\" y=\"600\" basex=\"50\">" +
			"<ImageButton id=\"ok\" x=\"10\" y=\"20\" w=\"200\" h=\"80\" image=\"btn_ok\"/>" +
			"<TextView exid=\"sw_box_txt\" w=\"200\" h=\"80\" text=\"OK\"/>" +
			"</AbsoluteLayout>" +
			"</layout>";

		/// <summary>A data root of its own (removed with the tests' folder): each pair is a file under
		/// Assets/Resources and its text.</summary>
		public static string NewRoot(params string[] fileAndText)
		{
			string root = Path.Combine(TestGame.Data, "root-" + Guid.NewGuid().ToString("N"));
			for (int i = 0; i + 1 < fileAndText.Length; i += 2)
			{
				string path = Path.Combine(root, "Assets", "Resources", fileAndText[i]);
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllText(path, fileAndText[i + 1]);
			}
			return root;
		}

		[Fact]
		public void CachedLayoutGivesViewsWithTheirTextAndParts()
		{
			clQGuiBase.layoutXmlCache["tests-fw/cached_layout"] = Encoding.UTF8.GetBytes(Xml);
			TexUVListManager uv = new TexUVListManager();
			uv.Initialize(Encoding.UTF8.GetBytes("tfw_pack,256,128\n# part,x,y,w,h\nbtn_ok,0,64,128,32\nbg,0,0,64,64\n"), null);
			Layout layout = new Layout();
			layout.LoadFromXmlName("tests-fw/cached_layout");
			layout.SettingTexture(uv);

			ImageView ok = Assert.IsType<ImageButton>(layout.FindViewById("ok"));
			Assert.Equal("tfw_pack", ok.UVList.HeaderName);
			Assert.Equal(new[] { 0f, 0.5f, 0.5f, 0.25f }, new[] { ok.UVData.u, ok.UVData.v, ok.UVData.width, ok.UVData.height });
			Assert.Equal("OK", Assert.IsType<TextView>(layout.FindViewByExId("sw_box_txt")).Text);
			Assert.Same(layout.FindViewById("box"), layout.FindViewByExId("sw_box"));
		}

		[Theory]
		[InlineData(300, 650, "ok")]   // the button: 150 + 50 + 10 .. +200, 600 + 20 .. +80
		[InlineData(190, 650, "bg")]   // left of it, on the background
		[InlineData(300, 710, "bg")]   // below it
		public void TouchFindsTheTopmostImageUnderTheFinger(float x, float y, string id)
		{
			EngineHost.Reset();
			EngineHost.Init(NewRoot("Layout/tfw_touch_layout.xml", Xml), 640, 960, null);
			EngineHost.Quiet = true;
			new GameObject("InputManager").AddComponent<InputManager>();
			Layout layout = new Layout();
			layout.LoadFromXmlName("Layout/tfw_touch_layout");
			layout.UpdateAll();

			EngineHost.InjectTouchBegin(x, Screen.height - y);
			EngineHost.RunFrame();
			Assert.Equal(id, layout.TouchUpdate(InputManager.Instance.GetTouchInfo(0)));
		}
	}
}
