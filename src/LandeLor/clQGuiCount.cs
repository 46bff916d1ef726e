/*
 * Displays one gem count, limited to 0–9999, as up to four digit images from the "gem_pack"
 * texture pack. SetCount clamps the value and stores it, then GemNumUpdate splits it into decimal
 * digits and maps each digit to a UV key. It then turns on only the digit views the number needs
 * and textures them. ChangeShojiImageText separately swaps the label image. Both read views from
 * the loaded layout, so they can only be called once that layout exists.
 */
using LanbeTix.Gfx;
using LanbeTix;
using LandeLor;

namespace LandeLor
{
	public class clQGuiCount : clQGuiBase
	{
		private const int MAX_FREE_GEM = 9999;

		private const int MAX_CHARGE_GEM = 9999;

		/// <summary>
		/// Current count. Once SetCount has run it always lies between 0 and 9999.
		/// </summary>
		private int m_iGemCount;

		public clQGuiCount() : base(PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo item = new clQGuiBase.AssetBundleFileInfo();
			item.bundle = "Layout_gem";
			item.layout = "gem_sw_count_layout";
			item.pack_list.Add("gem_pack");
			this.bundle_file_info_list.Add(item);
		}

		public void ChangeShojiImageText(string key)
		{
			// The explicit cast throws if the view has another type, so the following type test
			// only guards against a null lookup result.
			LanbeTix.Gfx.ImageView textImage = (LanbeTix.Gfx.ImageView)this.layout.Root.FindViewByExId("sw_count_shojitxt");
			if (textImage is LanbeTix.Gfx.ImageView)
			{
				textImage.SetTexture(this.uvMan.GetTexUVList("gem_pack"), this.uvMan.GetUVData(key));
			}
		}

		private void GemNumUpdate()
		{
			// Only one of these flags is set. If none is set, the count has four digits.
			bool oneDigit = false;
			bool twoDigits = false;
			bool threeDigits = false;
			if (this.m_iGemCount < 10)
			{
				oneDigit = true;
			}
			else if (this.m_iGemCount < 100)
			{
				twoDigits = true;
			}
			else if (this.m_iGemCount < 1000)
			{
				threeDigits = true;
			}
			// Decimal digits of the count. For example, 2047 gives 2, 0, 4 and 7. Because of the
			// clamp, thousands is always a single digit.
			int thousands = this.m_iGemCount / 1000;
			int hundreds = this.m_iGemCount % 1000 / 100;
			int tens = this.m_iGemCount % 100 / 10;
			int ones = this.m_iGemCount % 10;
			// D2 pads each digit to two characters, so 7 becomes the key "sum_shojinum_07".
			string thousandsKey = "sum_shojinum_" + thousands.ToString("D2");
			string hundredsKey = "sum_shojinum_" + hundreds.ToString("D2");
			string tensKey = "sum_shojinum_" + tens.ToString("D2");
			string onesKey = "sum_shojinum_" + ones.ToString("D2");
			LanbeTix.Gfx.ImageView thousandsImage = (LanbeTix.Gfx.ImageView)this.layout.Root.FindViewByExId("sw_shojinum_shojinum_001000");
			LanbeTix.Gfx.ImageView hundredsImage = (LanbeTix.Gfx.ImageView)this.layout.Root.FindViewByExId("sw_shojinum_shojinum_000100");
			LanbeTix.Gfx.ImageView tensImage = (LanbeTix.Gfx.ImageView)this.layout.Root.FindViewByExId("sw_shojinum_shojinum_000010");
			LanbeTix.Gfx.ImageView onesImage = (LanbeTix.Gfx.ImageView)this.layout.Root.FindViewByExId("sw_shojinum_shojinum_000001");
			TexUVList texUVList = this.uvMan.GetTexUVList("gem_pack");
			// Only leading zero places are hidden. Zeros inside the number still show: 2047
			// renders all four views, while 47 renders only tens and ones.
			if (oneDigit)
			{
				thousandsImage.IsRender = false;
				hundredsImage.IsRender = false;
				tensImage.IsRender = false;
				onesImage.IsRender = true;
				onesImage.SetTexture(texUVList, this.uvMan.GetUVData(onesKey));
			}
			else if (twoDigits)
			{
				thousandsImage.IsRender = false;
				hundredsImage.IsRender = false;
				tensImage.IsRender = true;
				onesImage.IsRender = true;
				tensImage.SetTexture(texUVList, this.uvMan.GetUVData(tensKey));
				onesImage.SetTexture(texUVList, this.uvMan.GetUVData(onesKey));
			}
			else if (threeDigits)
			{
				thousandsImage.IsRender = false;
				hundredsImage.IsRender = true;
				tensImage.IsRender = true;
				onesImage.IsRender = true;
				hundredsImage.SetTexture(texUVList, this.uvMan.GetUVData(hundredsKey));
				tensImage.SetTexture(texUVList, this.uvMan.GetUVData(tensKey));
				onesImage.SetTexture(texUVList, this.uvMan.GetUVData(onesKey));
			}
			else
			{
				thousandsImage.IsRender = true;
				hundredsImage.IsRender = true;
				tensImage.IsRender = true;
				onesImage.IsRender = true;
				thousandsImage.SetTexture(texUVList, this.uvMan.GetUVData(thousandsKey));
				hundredsImage.SetTexture(texUVList, this.uvMan.GetUVData(hundredsKey));
				tensImage.SetTexture(texUVList, this.uvMan.GetUVData(tensKey));
				onesImage.SetTexture(texUVList, this.uvMan.GetUVData(onesKey));
			}
		}

		/// <summary>
		/// Clamps out-of-range input before storing it, so 12000 becomes 9999 and -5 becomes 0. The
		/// digits are redrawn at once.
		/// </summary>
		public void SetCount(int gemNum)
		{
			if (gemNum > 9999)
			{
				gemNum = 9999;
			}
			else if (gemNum < 0)
			{
				gemNum = 0;
			}
			this.m_iGemCount = gemNum;
			this.GemNumUpdate();
		}

		/// <summary>
		/// Returns the clamped value that this instance displays.
		/// </summary>
		public int GetChargeCount()
		{
			return this.m_iGemCount;
		}
	}
}
