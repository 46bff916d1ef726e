/*
 * Shows a count of up to three digits as digit images on a "numbase" backdrop. Awake registers the
 * layout and texture packs. SetNum hides every digit view and then shows only the group that
 * matches the number's length: one view for one digit, two views for two, three views for three.
 * Zero hides the backdrop as well.
 */
using LanbeTix.Gfx;

namespace LandeLor
{
	internal class clQGuiSummonMenuButtonCount : clQGuiBase
	{
		
		public clQGuiSummonMenuButtonCount() : base(PostRenderManager.emGuiLayer.DEFAULT)
		{
		}
		
		
		protected override void Awake()
		{
			base.Awake();
			global::LandeLor.clQGuiBase.AssetBundleFileInfo assetBundleFileInfo = new global::LandeLor.clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo.bundle = "Layout_summon";
			assetBundleFileInfo.layout = "summon_sw_sumlist_num_layout";
			assetBundleFileInfo.pack_list.Add("summon_01_pack");
			this.bundle_file_info_list.Add(assetBundleFileInfo);
			global::LandeLor.clQGuiBase.AssetBundleFileInfo assetBundleFileInfo2 = new global::LandeLor.clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo2.bundle = "Layout_common";
			assetBundleFileInfo2.pack_list.Add("common_00_pack");
			this.bundle_file_info_list.Add(assetBundleFileInfo2);
		}
		
		
		public void SetNum(int value)
		{
			// The order is significant: index 0 is the one-digit slot, 1–2 the two-digit group and
			// 3–5 the three-digit group. Units come first in each group.
			string[] numViews = new string[] { "num_1", "num_01", "num_10", "num_001", "num_010", "num_100" };
			// Zero hides everything, backdrop included, so no "0" is ever drawn.
			if (value == 0)
			{
				for (int i = 0; i < numViews.Length; i++)
				{
					ImageView imageView = (ImageView)base.layout.FindViewById(numViews[i]);
					imageView.Show = false;
				}
				((ImageView)base.layout.FindViewById("numbase")).Show = false;
				return;
			}
			((ImageView)base.layout.FindViewById("numbase")).Show = true;
			TexUVList texUVList = this.uvMan.GetTexUVList("summon_01_pack");
			string uvPrefix = "sum_num_0";
			int length = value.ToString().Length;
			int rest = value;
			for (int i = 0; i < numViews.Length; i++)
			{
				ImageView imageView = (ImageView)base.layout.FindViewById(numViews[i]);
				imageView.Show = false;
			}
			// Each loop writes units first and moves left: 305 puts 5 in num_001, 0 in num_010 and
			// 3 in num_100. A value with four or more digits matches no case, so only the backdrop
			// shows.
			switch (length)
			{
			case 1:
				for (int i = 0; i < 1; i++)
				{
					ImageView imageView = (ImageView)base.layout.FindViewById(numViews[i]);
					imageView.Show = true;
					imageView.SetTexture(texUVList, this.uvMan.GetUVData(uvPrefix + rest % 10));
				}
				break;
			case 2:
				for (int i = 1; i < 3; i++)
				{
					ImageView imageView = (ImageView)base.layout.FindViewById(numViews[i]);
					imageView.Show = true;
					imageView.SetTexture(texUVList, this.uvMan.GetUVData(uvPrefix + rest % 10));
					rest /= 10;
				}
				break;
			case 3:
				for (int i = 3; i < 6; i++)
				{
					ImageView imageView = (ImageView)base.layout.FindViewById(numViews[i]);
					imageView.Show = true;
					imageView.SetTexture(texUVList, this.uvMan.GetUVData(uvPrefix + rest % 10));
					rest /= 10;
				}
				break;
			}
		}
	}
}
