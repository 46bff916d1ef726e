/*
 * Drives a single-slot summon screen variant: one possession slot with a price base, caption,
 * currency icon and six digit images, plus one description image. SetPossessionNum hides
 * everything through HideTextures, chooses caption and icon for the pay type, decides which of its
 * two counts to display, and passes that count to SetNumber. For two-currency pay types, the slot
 * shows the first currency while num is above zero and otherwise switches to the second currency
 * and num_sub.
 */
using UnityEngine;

using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiSummonMain_01 : clQGuiSummonMain
	{
		public clQGuiSummonMain_01()
		{
		}

		protected override void Awake()
		{
			base.Awake();

			AssetBundleFileInfo info;
			info = new AssetBundleFileInfo();
			info.bundle	= "Layout_summon";
			info.layout	= "summon_root_summon_01_layout";

			bundle_file_info_list.Add(info);

			AddChild("banner", m_bunner);
		}

		public override void AddButton(int pos, clQGuiButton button)
		{
			m_Buttons.Add(button);
			// Every button goes under the same "btn_c" child name whatever pos is; m_Buttons still
			// keeps them in call order.
			AddChild("btn_c", button);
		}

		public override void SetPossessionNum(int type, int num, int num_sub)
		{
			HideTextures();
			AbsoluteLayout	base_absolute = null;
			ImageView		base_image = null;

			base_absolute = (AbsoluteLayout)layout.Root.FindViewByExId("sw_shoji_01_shoji");
			base_image = (ImageView)base_absolute.FindViewByExId("sw_shoji_pricebase");
			base_image.Show = true;
			// Stays 0 for an unrecognised type, so the default case still draws a single "0"
			// digit.
			int count = 0;
			switch (type)
			{
				// ST_GEM and ST_FRIEND always display num, with caption and icon 00 and 01.
				case (int)mdlQuest.PAY_TYPE.ST_GEM:
					base_image = (ImageView)base_absolute.FindViewByExId("sw_shoji_shojitxt");
					base_image.Show = true;
					base_image.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("sum_shojitxt_00"));
					base_image = (ImageView)base_absolute.FindViewByExId("sw_shoji_shojiicon");
					base_image.Show = true;
					base_image.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("sum_shouhi_ic_00"));
					count = num;
					break;
				case (int)mdlQuest.PAY_TYPE.ST_FRIEND:
					base_image = (ImageView)base_absolute.FindViewByExId("sw_shoji_shojitxt");
					base_image.Show = true;
					base_image.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("sum_shojitxt_01"));
					base_image = (ImageView)base_absolute.FindViewByExId("sw_shoji_shojiicon");
					base_image.Show = true;
					base_image.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("sum_shouhi_ic_01"));
					count = num;
					break;
				case (int)mdlQuest.PAY_TYPE.ST_ANY:
					base_image = (ImageView)base_absolute.FindViewByExId("sw_shoji_shojitxt");
					base_image.Show = true;
					// num decides the currency: above zero shows the first currency with num, and
					// zero or negative falls back to num_sub. For ST_ANY with num 0 and num_sub
					// 12, caption 03 and icon 05 appear beside "12".
					if (num > 0)
					{
						base_image.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("sum_shojitxt_02"));
						count = num;
					}
					else
					{
						base_image.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("sum_shojitxt_03"));
						count = num_sub;
					}
					// The icon test repeats the caption test and sets the same count, so caption,
					// icon and number always describe the same currency.
					base_image = (ImageView)base_absolute.FindViewByExId("sw_shoji_shojiicon");
					base_image.Show = true;
					if (num > 0)
					{
						base_image.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("sum_shouhi_ic_02"));
						count = num;
					}
					else
					{
						base_image.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("sum_shouhi_ic_05"));
						count = num_sub;
					}
					break;
				// Caption indices match the two-slot screen (04/05 here, 06/07 for the ticket
				// type), but the icons pair differently: 03/06 for the piece type and 04/07 for
				// the ticket type.
				case (int)mdlQuest.PAY_TYPE.FZ_SPECIAL_PIECE:
					base_image = (ImageView)base_absolute.FindViewByExId("sw_shoji_shojitxt");
					base_image.Show = true;
					if (num > 0)
					{
						base_image.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("sum_shojitxt_04"));
						count = num;
					}
					else
					{
						base_image.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("sum_shojitxt_05"));
						count = num_sub;
					}
					base_image = (ImageView)base_absolute.FindViewByExId("sw_shoji_shojiicon");
					base_image.Show = true;
					if (num > 0)
					{
						base_image.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("sum_shouhi_ic_03"));
						count = num;
					}
					else
					{
						base_image.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("sum_shouhi_ic_06"));
						count = num_sub;
					}
					break;
				case (int)mdlQuest.PAY_TYPE.FZ_SPECIAL_TICKET:
					base_image = (ImageView)base_absolute.FindViewByExId("sw_shoji_shojitxt");
					base_image.Show = true;
					if (num > 0)
					{
						base_image.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("sum_shojitxt_06"));
						count = num;
					}
					else
					{
						base_image.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("sum_shojitxt_07"));
						count = num_sub;
					}
					base_image = (ImageView)base_absolute.FindViewByExId("sw_shoji_shojiicon");
					base_image.Show = true;
					if (num > 0)
					{
						base_image.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("sum_shouhi_ic_04"));
						count = num;
					}
					else
					{
						base_image.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("sum_shouhi_ic_07"));
						count = num_sub;
					}
					break;
				default:
					break;
			}
			// count holds the chosen value, and SetNumber below renders it into the one slot.
			SetNumber(count, num_sub);
		}

		public void SetSetumeiTexture(int type)
		{
			ImageView sumon_setumei = (ImageView)layout.Root.FindViewByExId("root_summon_01_btn_setumei");

			switch (type)
			{
				// Only PE shows the description image. Any other value leaves it unchanged, which
				// after SetPossessionNum means hidden.
				case (int)SUMMON.SETUMEI_TYPE_01.PE:
					sumon_setumei.Show = true;
					break;
				default:
					break;
			}
		}

		protected override void HideTextures()
		{
			AbsoluteLayout	base_absolute = null;
			ImageView		base_image = null;

			base_absolute = (AbsoluteLayout)layout.Root.FindViewByExId("sw_shoji_01_shoji");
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

			// Because this hides the description image, SetSetumeiTexture has to run after
			// SetPossessionNum.
			ImageView sumon_setumei = (ImageView)layout.Root.FindViewByExId("root_summon_01_btn_setumei");
			sumon_setumei.Show = false;
		}

		protected override void SetNumber(int num, int num_sub)
		{
			string[] texturename ={
				"sw_shojinum_shojinum_000001",
				"sw_shojinum_shojinum_000010",
				"sw_shojinum_shojinum_000100",
				"sw_shojinum_shojinum_001000",
				"sw_shojinum_shojinum_010000",
				"sw_shojinum_shojinum_100000"
			};
			// Uses the same placement as the two-slot screen: the lowest digit goes into the ones
			// image first, at most six digits are drawn, and a negative value draws nothing.
			if (num >= 0)
			{
				AbsoluteLayout	base_absolute = (AbsoluteLayout)layout.Root.FindViewByExId("sw_shoji_01_shoji");
				ImageView		image = (ImageView)base_absolute.FindViewByExId("sw_shoji_pricebase");
				image.Show = true;
				// For example, 42 gives count 2: "2" goes to the ones image, then "4" to the tens
				// image.
				int count = num.ToString().Length;
				for (int i = 0; i < count; i++)
				{
					if (i >= texturename.Length)
						break;
					image = (ImageView)base_absolute.FindViewByExId(texturename[i]);
					image.Show = true;
					image.SetTexture(uvMan.GetTexUVList("summon_02_pack"),uvMan.GetUVData("summon_num_a_0"+num%10));
					num = num/10;
				}
			}
		}
	}
}
