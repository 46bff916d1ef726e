/*
 * Single summon button that draws a "sw_btn_c_btntxt" texture, a "swtex_shoji_num_shoji" caption
 * and up to four price digits for the ticket, relot and select gacha modes. Each setter calls
 * HideTextures first, so pieces left by an earlier mode are cleared before the new ones are shown.
 * The rightmost digit goes to "swtex_shoji_num_num4_4" and each further digit one slot to the
 * left.
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiSummonSingleButton:clQGuiButton
	{
		public clQGuiSummonSingleButton()
			:base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
		{}
		
		//==================================================
		//生成
		protected override void Awake()
		{
			//============
			AssetBundleFileInfo sw = new AssetBundleFileInfo();
			sw.bundle = "Layout_summon";
			sw.layout = "summon_sw_btn_c_anim_layout";
			sw.anim_list.Add("summon_sw_btn_c_anim_anim");
			sw.pack_list.Add("summon_02_pack"); 
			this.bundle_file_info_list.Add(sw);

			AssetBundleFileInfo common = new AssetBundleFileInfo();
			common.bundle = "Layout_common";
			common.pack_list.Add("common_00_pack");
			this.bundle_file_info_list.Add(common);

		}


		public void SetTicketGacha(int type,bool sub,long price)
		{
			string[] nums = {"swtex_shoji_num_num4_4",
							"swtex_shoji_num_num4_3",
							"swtex_shoji_num_num4_2",
							"swtex_shoji_num_num4_1"};

			ImageView iv;

			// Counted before the loop divides price; e.g. 250 gives 3 digits, filling slots _4, _3
			// and _2 with 0, 5 and 2.
			int size = price.ToString().Length;
			
			HideTextures();
			// Types 0, 1 and 2 each choose a pair of caption textures, with sub picking the second
			// of the pair; any other type leaves the caption hidden by HideTextures.
			switch(type){
				case 0:
					iv = (ImageView)layout.Root.FindViewByExId("swtex_shoji_num_shoji");
					iv.Show = true;
					if(sub){
						iv.SetTexture(uvMan.GetTexUVList("summon_02_pack") ,uvMan.GetUVData("sum_shojitxt_c_03"));
					}else{
						iv.SetTexture(uvMan.GetTexUVList("summon_02_pack") ,uvMan.GetUVData("sum_shojitxt_c_02"));
					}
					break;
					
				case 1:
					iv = (ImageView)layout.Root.FindViewByExId("swtex_shoji_num_shoji");
					iv.Show = true;
					if(sub){
						iv.SetTexture(uvMan.GetTexUVList("summon_02_pack") ,uvMan.GetUVData("sum_shojitxt_c_05"));
					}else{
						iv.SetTexture(uvMan.GetTexUVList("summon_02_pack") ,uvMan.GetUVData("sum_shojitxt_c_04"));
					}
					break;
					
				case 2:
					iv = (ImageView)layout.Root.FindViewByExId("swtex_shoji_num_shoji");
					iv.Show = true;
					if(sub){
						iv.SetTexture(uvMan.GetTexUVList("summon_02_pack") ,uvMan.GetUVData("sum_shojitxt_c_07"));
					}else{
						iv.SetTexture(uvMan.GetTexUVList("summon_02_pack") ,uvMan.GetUVData("sum_shojitxt_c_06"));
					}
					break;
					
			}
			// This "sw_btn_c_btntxt" texture is the same for every ticket type.
			iv = (ImageView)layout.Root.FindViewByExId("sw_btn_c_btntxt");
			iv.Show = true;
			iv.SetTexture(uvMan.GetTexUVList("summon_02_pack") ,uvMan.GetUVData("sum_btn_03_02"));

			// Five or more digits are cut to the lowest four; e.g. 12345 shows 2345.
			for(int i = 0 ; i<size ; i++)
			{
				if(i>= nums.Length){
					break;
				}
				iv= (ImageView)layout.Root.FindViewByExId(nums[i]);
				iv.Show = true;
				iv.SetTexture(uvMan.GetTexUVList("summon_02_pack") ,uvMan.GetUVData("sum_shojinum_0"+price%10)); 
				price = price/10;
			}
		}
		
		/// <summary>
		/// Uses the same caption texture as SetSelectGacha and differs from it only in the
		/// "sw_btn_c_btntxt" texture.
		/// </summary>
		public void SetRelotGacha(long price)
		{
			string[] nums = {"swtex_shoji_num_num4_4",
							"swtex_shoji_num_num4_3",
							"swtex_shoji_num_num4_2",
							"swtex_shoji_num_num4_1"};
			
			ImageView iv;
			
			int size = price.ToString().Length;
			
			HideTextures();
			iv = (ImageView)layout.Root.FindViewByExId("sw_btn_c_btntxt");
			iv.Show = true;
			iv.SetTexture(uvMan.GetTexUVList("summon_02_pack") ,uvMan.GetUVData("sum_btn_03_00"));

			iv = (ImageView)layout.Root.FindViewByExId("swtex_shoji_num_shoji");
			iv.Show = true;
			iv.SetTexture(uvMan.GetTexUVList("summon_02_pack") ,uvMan.GetUVData("sum_shojitxt_c_01"));

			for(int i = 0 ; i<size ; i++)
			{
				if(i>= nums.Length){
					break;
				}
				iv= (ImageView)layout.Root.FindViewByExId(nums[i]);
				iv.Show = true;
				iv.SetTexture(uvMan.GetTexUVList("summon_02_pack") ,uvMan.GetUVData("sum_shojinum_0"+price%10)); 
				price = price/10;
			}
		}

		/// <summary>
		/// Takes an int rather than a long, but draws the digits the same way as the other setters.
		/// </summary>
		public void SetSelectGacha(int price)
		{
			string[] nums = {"swtex_shoji_num_num4_4",
							"swtex_shoji_num_num4_3",
							"swtex_shoji_num_num4_2",
							"swtex_shoji_num_num4_1"};
			
			ImageView iv;
			
			int size = price.ToString().Length;
			
			HideTextures();
			iv = (ImageView)layout.Root.FindViewByExId("sw_btn_c_btntxt");
			iv.Show = true;
			iv.SetTexture(uvMan.GetTexUVList("summon_02_pack") ,uvMan.GetUVData("sum_btn_03_01"));
			
			iv = (ImageView)layout.Root.FindViewByExId("swtex_shoji_num_shoji");
			iv.Show = true;
			iv.SetTexture(uvMan.GetTexUVList("summon_02_pack") ,uvMan.GetUVData("sum_shojitxt_c_01"));
			
			for(int i = 0 ; i<size ; i++)
			{
				if(i>= nums.Length){
					break;
				}
				iv= (ImageView)layout.Root.FindViewByExId(nums[i]);
				iv.Show = true;
				iv.SetTexture(uvMan.GetTexUVList("summon_02_pack") ,uvMan.GetUVData("sum_shojinum_0"+price%10)); 
				price = price/10;
			}
		}

		/// <summary>
		/// Hides both digit sets, five-slot and four-slot, though the setters in this class only
		/// fill the four-slot one; this version has no "muryo" view to reset.
		/// </summary>
		private void HideTextures()
		{
			ImageView iv = (ImageView)layout.Root.FindViewByExId("sw_btn_c_btntxt");
			iv.Show = false;
			iv = (ImageView)layout.Root.FindViewByExId("swtex_shoji_num_shoji");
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
		}
	}
}
