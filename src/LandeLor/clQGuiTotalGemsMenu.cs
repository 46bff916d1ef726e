/*
 * Gem total screen with two count children in the "count1" and "count2" slots. SetGemCount sends
 * the free amount to the first and the charged amount to the second, and each child clamps and
 * draws its own digits. Two text views are filled from message banks, and each count gets its own
 * label image.
 */
using System.Collections.Generic;
using LanbeTix.Gfx;
using LanbeTix;
using LandeLor;

namespace LandeLor
{
	public class clQGuiTotalGemsMenu : clQGuiBase
	{
		private List<clQGuiCount> m_Counts;

		private InputDelegate m_delegate;

		public clQGuiTotalGemsMenu() : base(PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo item = new clQGuiBase.AssetBundleFileInfo();
			item.bundle = "Layout_gem";
			item.layout = "gem_root_gem_layout";
			item.pack_list.Add("gem_pack");
			this.bundle_file_info_list.Add(item);
			this.m_Counts = new List<clQGuiCount>();
			this.m_Counts.Add(new clQGuiCount());
			this.m_Counts.Add(new clQGuiCount());
			base.AddChild("count1", this.m_Counts[0]);
			base.AddChild("count2", this.m_Counts[1]);
		}

		public void SetDelegate(InputDelegate clDelegate)
		{
			this.m_delegate = clDelegate;
		}

		public void ChangeTextTop(string bank, string key)
		{
			LanbeTix.Gfx.TextView textView = (LanbeTix.Gfx.TextView)this.layout.Root.FindViewByExId("root_gem_txt1");
			if (textView is LanbeTix.Gfx.TextView)
			{
				string message = Singleton<MessageManager>.Instance.GetMessage(bank, key);
				textView.Text = message;
			}
		}

		public void ChangeTextBottom(string bank, string key)
		{
			LanbeTix.Gfx.TextView textView = (LanbeTix.Gfx.TextView)this.layout.Root.FindViewByExId("root_gem_txt2");
			if (textView is LanbeTix.Gfx.TextView)
			{
				string message = Singleton<MessageManager>.Instance.GetMessage(bank, key);
				textView.Text = message;
			}
		}

		public void ChangeShojiImageText()
		{
			// Index 0 is the free count and index 1 the charged count, matching SetGemCount.
			this.m_Counts[0].ChangeShojiImageText("gem_koumoku_00");
			this.m_Counts[1].ChangeShojiImageText("gem_koumoku_01");
		}

		public void SetGemCount(int free, int charge)
		{
			this.m_Counts[0].SetCount(free);
			this.m_Counts[1].SetCount(charge);
		}
	}
}
