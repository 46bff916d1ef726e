/*
 * Summon buttons that draw a price as one texture per digit, plus caption and label textures, in
 * two layout variants. SetNormalButton, SetGemButton and SetSelectButton each call HideTextures
 * first, so digits or labels from an earlier call never remain, and then show the pieces for their
 * own mode. The _A and _B subclasses differ only in the layout they list in Awake and the TYPE
 * value they store.
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiSummonDoubleButton:clQGuiButton
	{
		/// <summary>
		/// Set by the subclasses' Awake: 0 for _A and 1 for _B.
		/// </summary>
		protected int TYPE;
		public clQGuiSummonDoubleButton()
			:base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
		{}

		public void SetNormalButton(long price,bool isFree,bool isCollect)
		{
			HideTextures();
			// Digit count of the price, taken before the loop divides it; e.g. 305 gives 3.
			int size = price.ToString().Length;
			
			ImageView iv;
			// Slots fill from the rightmost digit leftward: the loop writes price % 10 into
			// nums[0] and divides by 10. For 305, "_5" gets 5, "_4" gets 0 and "_3" gets 3, while
			// "_2" and "_1" stay hidden; digits past the fifth are not drawn.
			string[] nums = {"swtex_shoji_num_num5_5",
							"swtex_shoji_num_num5_4",
							"swtex_shoji_num_num5_3",
							"swtex_shoji_num_num5_2",
							"swtex_shoji_num_num5_1"};
			
			// A free button shows the "muryo" view and no digits; otherwise "muryo" is hidden and
			// the caption and digits are drawn.
			if(isFree){
				iv = (ImageView)layout.Root.FindViewById("muryo");
				iv.Show = true;
			}else{
				iv = (ImageView)layout.Root.FindViewById("muryo");
				iv.Show = false;
				iv = (ImageView)layout.Root.FindViewByExId("swtex_shoji_num_shoji");
				iv.Show = true;
				iv.SetTexture(uvMan.GetTexUVList("summon_02_pack") ,uvMan.GetUVData("sum_shojitxt_c_00"));
				for(int i=0;i<size;i++){
					if(i>=nums.Length){
						break;
					}
					iv = (ImageView)layout.Root.FindViewByExId(nums[i]);
					iv.Show = true;
					iv.SetTexture(uvMan.GetTexUVList("summon_02_pack") ,uvMan.GetUVData("sum_shojinum_0"+price%10)); 
					price = price / 10;
				}
			}
			
			// isCollect only picks which texture goes on "btntxt"; the view is shown in both
			// branches.
			if(isCollect){
				iv = (ImageView)layout.Root.FindViewById("btntxt");
				iv.Show = true;
				iv.SetTexture(uvMan.GetTexUVList("summon_02_pack") ,uvMan.GetUVData("sum_btn_01_01"));
			}else{
				iv = (ImageView)layout.Root.FindViewById("btntxt");
				iv.Show = true;
				iv.SetTexture(uvMan.GetTexUVList("summon_02_pack") ,uvMan.GetUVData("sum_btn_02_02")); 
			}
		}

		public void SetGemButton(long price,bool isCollect)
		{
			HideTextures();
			// Same digit scheme as SetNormalButton but with four "num4" slots, so only the lowest
			// four digits appear; e.g. 12345 shows 2345.
			string[] nums = {"swtex_shoji_num_num4_4",
							"swtex_shoji_num_num4_3",
							"swtex_shoji_num_num4_2",
							"swtex_shoji_num_num4_1"};
			
			int size = price.ToString().Length;
			ImageView iv = (ImageView)layout.Root.FindViewByExId("swtex_shoji_num_shoji");
			iv.Show = true;
			iv.SetTexture(uvMan.GetTexUVList("summon_02_pack") ,uvMan.GetUVData("sum_shojitxt_c_01"));
			for(int i=0;i<size;i++){
				if(i>=nums.Length){
					break;
				}
				iv = (ImageView)layout.Root.FindViewByExId(nums[i]);
				iv.Show = true;
				iv.SetTexture(uvMan.GetTexUVList("summon_02_pack") ,uvMan.GetUVData("sum_shojinum_0"+price%10)); 
				price = price / 10;
			}

			if(isCollect){
				iv = (ImageView)layout.Root.FindViewById("btntxt");
				iv.Show = true;
					iv.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("sum_btn_01_02"));	
			}else{
				iv = (ImageView)layout.Root.FindViewById("btntxt");
				iv.Show = true;
				iv.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("sum_btn_02_02"));
			}
		}

		/// <summary>
		/// Only the label is shown; type 0 picks one summon_04_pack texture and every other value
		/// picks the other.
		/// </summary>
		public void SetSelectButton(int type)
		{
			HideTextures();
			ImageView iv = (ImageView)layout.Root.FindViewById("btntxt");
			iv.Show = true;
			if(type == 0){
				iv.SetTexture(uvMan.GetTexUVList("summon_04_pack") ,uvMan.GetUVData("sum_btn_02_00"));
			}else{
				iv.SetTexture(uvMan.GetTexUVList("summon_04_pack") ,uvMan.GetUVData("sum_btn_01_00"));
			}
		}
		
		/// <summary>
		/// Resets the caption, "btntxt", "muryo" and both the five-slot and four-slot digit sets,
		/// so whichever setter runs next starts from a blank button.
		/// </summary>
		private void HideTextures()
		{
			ImageView iv = (ImageView)layout.Root.FindViewByExId("swtex_shoji_num_shoji");
			iv.Show = false;
			iv = (ImageView)layout.Root.FindViewById("btntxt");
			iv.Show = false;
			for(int i =1 ; i<=5 ; i++)
			{
				iv = (ImageView)layout.Root.FindViewByExId("swtex_shoji_num_num5_"+i);
				iv.Show = false;
			}
			for(int i =1 ; i<=4 ; i++)
			{
				iv = (ImageView)layout.Root.FindViewByExId("swtex_shoji_num_num4_"+i);
				iv.Show = false;
			}
			iv = (ImageView)layout.Root.FindViewById("muryo");
			iv.Show = false;
		}
	}

	public class clQGuiSummonDoubleButton_A:clQGuiSummonDoubleButton
	{
		public clQGuiSummonDoubleButton_A()
		{}
		
		//==================================================
		//生成
		protected override void Awake()
		{
			TYPE = 0;
			//============
			AssetBundleFileInfo sw = new AssetBundleFileInfo();
			sw.bundle = "Layout_summon";
			sw.layout = "summon_sw_btn_b_anim_layout";
			sw.anim_list.Add("summon_sw_btn_b_anim_anim");
			sw.pack_list.Add("summon_02_pack"); 
			sw.pack_list.Add("summon_04_pack"); 
			this.bundle_file_info_list.Add(sw);

			AssetBundleFileInfo common = new AssetBundleFileInfo();
			common.bundle = "Layout_common";
			common.pack_list.Add("common_00_pack");
			this.bundle_file_info_list.Add(common);
		}
	}
	
	public class clQGuiSummonDoubleButton_B:clQGuiSummonDoubleButton
	{
		public clQGuiSummonDoubleButton_B()
		{}
		
		//==================================================
		//生成
		protected override void Awake()
		{
			TYPE = 1;
			//============
			AssetBundleFileInfo sw = new AssetBundleFileInfo();
			sw.bundle = "Layout_summon";
			sw.layout = "summon_sw_btn_b2_anim_layout";
			sw.anim_list.Add("summon_sw_btn_b2_anim_anim");
			sw.pack_list.Add("summon_02_pack"); 
			sw.pack_list.Add("summon_04_pack"); 
			this.bundle_file_info_list.Add(sw);

			AssetBundleFileInfo common = new AssetBundleFileInfo();
			common.bundle = "Layout_common";
			common.pack_list.Add("common_00_pack");
			this.bundle_file_info_list.Add(common);

		}
	}
}
