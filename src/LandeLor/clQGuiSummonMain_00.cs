/*
 * Drives a summon screen variant with two possession slots. Each slot has a price base, a caption
 * image, a currency icon and up to six digit images. SetPossessionNum is the entry point: it calls
 * HideTextures to blank both slots and both description images, picks caption and icon textures
 * for the pay type, then passes both counts to SetNumber to draw the digits. Every later step only
 * switches images on, so the hide pass must come first or images from an earlier call stay
 * visible. Awake queues this variant's layout and attaches the banner, and AddButton attaches
 * buttons under names built from their position.
 */
using UnityEngine;

using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiSummonMain_00 : clQGuiSummonMain
	{
		//========================================================================================
		//	Define
		//========================================================================================
		private const int BUTTON_NUM = 2;

		public clQGuiSummonMain_00()
		{
		}

		protected override void Awake()
		{
			base.Awake();

			AssetBundleFileInfo info;
			info = new AssetBundleFileInfo();
			info.bundle	= "Layout_summon";
			info.layout	= "summon_root_summon_00_layout";
			
			// Appended after base.Awake has run, so this entry lands after any entries the base
			// class added to the list.
			bundle_file_info_list.Add(info);

			AddChild("banner", m_bunner);
		}

		public override void AddButton(int pos, clQGuiButton button)
		{
			m_Buttons.Add(button);
			// The child name is "btn_b_0" followed by pos, so pos 1 gives "btn_b_01" and pos 10
			// would give "btn_b_010"; m_Buttons keeps buttons in call order, not by pos.
			AddChild("btn_b_0" + pos, button);
		}

		public override void SetPossessionNum(int type, int num, int num_sub)
		{
			// Resets both slots and both description images before anything is shown, because the
			// cases below only switch images on.
			HideTextures();
			AbsoluteLayout	base_absolute = null;
			AbsoluteLayout	base_absolute_sub = null;
			ImageView		base_image = null;
			ImageView		base_image_sub = null;

			base_absolute = (AbsoluteLayout)layout.Root.FindViewByExId("sw_shoji_00_shoji_0");
			base_absolute_sub = (AbsoluteLayout)layout.Root.FindViewByExId("sw_shoji_00_shoji_1");
			base_image = (ImageView)base_absolute.FindViewByExId("sw_shoji_pricebase");
			// The first slot's price base is shown for every type, including values that fall
			// through to default.
			base_image.Show = true;
			// The second slot's price base is fetched here but is only shown by the three pay
			// types that fill both slots.
			base_image_sub = (ImageView)base_absolute_sub.FindViewByExId("sw_shoji_pricebase");
			switch (type)
			{
				// ST_GEM and ST_FRIEND fill only the first slot, using caption and icon index 00
				// and 01 respectively.
				case (int)mdlQuest.PAY_TYPE.ST_GEM:
					base_image = (ImageView)base_absolute.FindViewByExId("sw_shoji_shojitxt");
					base_image.Show = true;
					base_image.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("sum_shojitxt_00"));
					base_image = (ImageView)base_absolute.FindViewByExId("sw_shoji_shojiicon");
					base_image.Show = true;
					base_image.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("sum_shouhi_ic_00"));
					break;
				case (int)mdlQuest.PAY_TYPE.ST_FRIEND:
					base_image = (ImageView)base_absolute.FindViewByExId("sw_shoji_shojitxt");
					base_image.Show = true;
					base_image.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("sum_shojitxt_01"));
					base_image = (ImageView)base_absolute.FindViewByExId("sw_shoji_shojiicon");
					base_image.Show = true;
					base_image.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("sum_shouhi_ic_01"));
					break;
				// The two-currency types fill both slots, using an even index for the first slot
				// and the next odd one for the second: ST_ANY 02/03, FZ_SPECIAL_PIECE 04/05,
				// FZ_SPECIAL_TICKET 06/07, for both caption and icon.
				case (int)mdlQuest.PAY_TYPE.ST_ANY:
					base_image = (ImageView)base_absolute.FindViewByExId("sw_shoji_shojitxt");
					base_image.Show = true;
					base_image.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("sum_shojitxt_02"));
					base_image = (ImageView)base_absolute.FindViewByExId("sw_shoji_shojiicon");
					base_image.Show = true;
					base_image.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("sum_shouhi_ic_02"));

					// Showing the sub price base here is what makes the second slot appear for
					// this type.
					base_image_sub.Show = true;
					base_image = (ImageView)base_absolute_sub.FindViewByExId("sw_shoji_shojitxt");
					base_image.Show = true;
					base_image.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("sum_shojitxt_03"));
					base_image = (ImageView)base_absolute_sub.FindViewByExId("sw_shoji_shojiicon");
					base_image.Show = true;
					base_image.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("sum_shouhi_ic_03"));
					break;
				case (int)mdlQuest.PAY_TYPE.FZ_SPECIAL_PIECE:
					base_image = (ImageView)base_absolute.FindViewByExId("sw_shoji_shojitxt");
					base_image.Show = true;
					base_image.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("sum_shojitxt_04"));
					base_image = (ImageView)base_absolute.FindViewByExId("sw_shoji_shojiicon");
					base_image.Show = true;
					base_image.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("sum_shouhi_ic_04"));

					base_image_sub.Show = true;
					base_image = (ImageView)base_absolute_sub.FindViewByExId("sw_shoji_shojitxt");
					base_image.Show = true;
					base_image.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("sum_shojitxt_05"));
					base_image = (ImageView)base_absolute_sub.FindViewByExId("sw_shoji_shojiicon");
					base_image.Show = true;
					base_image.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("sum_shouhi_ic_05"));
					break;
				case (int)mdlQuest.PAY_TYPE.FZ_SPECIAL_TICKET:
					base_image = (ImageView)base_absolute.FindViewByExId("sw_shoji_shojitxt");
					base_image.Show = true;
					base_image.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("sum_shojitxt_06"));
					base_image = (ImageView)base_absolute.FindViewByExId("sw_shoji_shojiicon");
					base_image.Show = true;
					base_image.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("sum_shouhi_ic_06"));

					base_image_sub.Show = true;
					base_image = (ImageView)base_absolute_sub.FindViewByExId("sw_shoji_shojitxt");
					base_image.Show = true;
					base_image.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("sum_shojitxt_07"));
					base_image = (ImageView)base_absolute_sub.FindViewByExId("sw_shoji_shojiicon");
					base_image.Show = true;
					base_image.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("sum_shouhi_ic_07"));
					break;
				// An unrecognised type leaves caption and icon hidden, but the first price base
				// stays on and SetNumber still draws the counts.
				default:
					break;
			}
			// Digits are drawn for any count of zero or more, whatever the type. A negative count
			// leaves that slot's digits hidden.
			SetNumber(num, num_sub);
		}

		public void SetSetumeiTexture(int type)
		{
			ImageView sumon_setumei1 = (ImageView)layout.Root.FindViewByExId("root_summon_00_btn_setumei_00");
			ImageView sumon_setumei2 = (ImageView)layout.Root.FindViewByExId("root_summon_00_btn_setumei_01");

			// PR shows only the first description image, TICKET shows only the second, and any
			// other value hides both. HideTextures also hides both, so this must run after
			// SetPossessionNum for its result to stay on screen.
			switch (type)
			{
				case (int)SUMMON.SETUMEI_TYPE_00.PR:
					sumon_setumei1.Show = true;
					sumon_setumei2.Show = false;
					break;
				case (int)SUMMON.SETUMEI_TYPE_00.TICKET:
					sumon_setumei1.Show = false;
					sumon_setumei2.Show = true;
					break;
				default:
					sumon_setumei1.Show = false;
					sumon_setumei2.Show = false;
					break;
			}
		}

		protected override void HideTextures()
		{
			Debug.Log("HideTextures start");
			AbsoluteLayout	base_absolute = null;
			ImageView		base_image = null;

			// Each slot holds nine images, all switched off here: the price base, six digit
			// positions from ones up to hundred-thousands, the caption and the icon.
			base_absolute = (AbsoluteLayout)layout.Root.FindViewByExId("sw_shoji_00_shoji_0");
			base_image = (ImageView)base_absolute.FindViewByExId("sw_shoji_pricebase");
			base_image.Show = false;
			base_image = (ImageView)base_absolute.FindViewByExId("sw_shojinum_shojinum_000001");
			base_image.Show = false;
			base_image = (ImageView)base_absolute.FindViewByExId("sw_shojinum_shojinum_000010");
			base_image.Show = false;
			base_image = (ImageView)base_absolute.FindViewByExId("sw_shojinum_shojinum_000100");
			base_image.Show = false;
			base_image = (ImageView)base_absolute.FindViewByExId("sw_shojinum_shojinum_001000");
			base_image.Show = false;
			base_image = (ImageView)base_absolute.FindViewByExId("sw_shojinum_shojinum_010000");
			base_image.Show = false;
			base_image = (ImageView)base_absolute.FindViewByExId("sw_shojinum_shojinum_100000");
			base_image.Show = false;
			base_image = (ImageView)base_absolute.FindViewByExId("sw_shoji_shojitxt");
			base_image.Show = false;
			base_image = (ImageView)base_absolute.FindViewByExId("sw_shoji_shojiicon");
			base_image.Show = false;

			// Same pass for the second slot.
			base_absolute = (AbsoluteLayout)layout.Root.FindViewByExId("sw_shoji_00_shoji_1");
			base_image = (ImageView)base_absolute.FindViewByExId("sw_shoji_pricebase");
			base_image.Show = false;
			base_image = (ImageView)base_absolute.FindViewByExId("sw_shojinum_shojinum_000001");
			base_image.Show = false;
			base_image = (ImageView)base_absolute.FindViewByExId("sw_shojinum_shojinum_000010");
			base_image.Show = false;
			base_image = (ImageView)base_absolute.FindViewByExId("sw_shojinum_shojinum_000100");
			base_image.Show = false;
			base_image = (ImageView)base_absolute.FindViewByExId("sw_shojinum_shojinum_001000");
			base_image.Show = false;
			base_image = (ImageView)base_absolute.FindViewByExId("sw_shojinum_shojinum_010000");
			base_image.Show = false;
			base_image = (ImageView)base_absolute.FindViewByExId("sw_shojinum_shojinum_100000");
			base_image.Show = false;
			base_image = (ImageView)base_absolute.FindViewByExId("sw_shoji_shojitxt");
			base_image.Show = false;
			base_image = (ImageView)base_absolute.FindViewByExId("sw_shoji_shojiicon");
			base_image.Show = false;

			// The description images are hidden too, which undoes any earlier SetSetumeiTexture
			// call.
			ImageView sumon_setumei1 = (ImageView)layout.Root.FindViewByExId("root_summon_00_btn_setumei_00");
			sumon_setumei1.Show = false;
			ImageView sumon_setumei2 = (ImageView)layout.Root.FindViewByExId("root_summon_00_btn_setumei_01");
			sumon_setumei2.Show = false;
			Debug.Log("HideTextures end");
		}

		protected override void SetNumber(int num, int num_sub)
		{
			// Digit image names run from the ones place upward, so index i holds the digit worth
			// 10^i.
			string[] texturename ={
				"sw_shojinum_shojinum_000001",
				"sw_shojinum_shojinum_000010",
				"sw_shojinum_shojinum_000100",
				"sw_shojinum_shojinum_001000",
				"sw_shojinum_shojinum_010000",
				"sw_shojinum_shojinum_100000"
			};

			// A negative value skips this slot entirely. Zero still draws a single "0", because
			// "0" has length 1.
			if (num >= 0)
			{
				AbsoluteLayout	base_absolute = (AbsoluteLayout)layout.Root.FindViewByExId("sw_shoji_00_shoji_0");
				ImageView		image		  = (ImageView)base_absolute.FindViewByExId("sw_shoji_pricebase");
				image.Show = true;				
				// The digit count comes from the decimal string, so 305 gives 3.
				int count = num.ToString().Length;

				for (int i = 0; i < count; i++)
				{
					// Numbers with more than six digits keep only their lowest six: 1234567 shows
					// as 234567.
					if (i >= texturename.Length)
						break;
					image = (ImageView)base_absolute.FindViewByExId(texturename[i]);
					image.Show = true;
					// Writes the current lowest digit, then divides it off. For 305, i=0 draws 5
					// into the ones image, i=1 draws 0 and i=2 draws 3, with keys such as
					// "summon_num_a_05". Higher digit images are never hidden here, so a shorter
					// number relies on the earlier HideTextures pass.
					image.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("summon_num_a_0"+num%10));
					num = num/10;
				}
			}

			// Same digit placement for the second slot's count.
			if (num_sub >= 0)
			{
				AbsoluteLayout base_absolute_sub = (AbsoluteLayout)layout.Root.FindViewByExId("sw_shoji_00_shoji_1");
				ImageView	   image			 = (ImageView)base_absolute_sub.FindViewByExId("sw_shoji_pricebase");
				image.Show = true;
				int count = num_sub.ToString().Length;

				for (int i = 0; i < count; i++)
				{
					if (i >= texturename.Length)
						break;
					image = (ImageView)base_absolute_sub.FindViewByExId(texturename[i]);
					image.Show = true;
					image.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("summon_num_a_0"+num_sub%10));
					num_sub = num_sub/10;
				}
			}
		}
	}
}
