/*
 * Shows a damage or heal value as up to four digit images. SetDmgNum clamps the value to 0 to 9999
 * and splits it into decimal digits. It then picks one of two rows of views, depending on whether
 * the digit count is even or odd, and centres the digits within that row. PlayDamage plays the
 * layout once through OneShot.
 */
using UnityEngine;
using LanbeTix.Gfx;

namespace LandeLor
{
	/// <summary>
	/// バトルのダメージ数字
	/// </summary>
	public class clQGuiBtlDmgNum : clQGuiBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public clQGuiBtlDmgNum() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT) { }

		/// <summary>
		/// レイアウトを作る
		/// </summary>
		protected override void Awake()
		{
			// バトル
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_battle";
			info.layout = "battle_sw_ch_num_anim_layout";
			info.anim_list.Add("battle_sw_ch_num_anim_anim");
			info.pack_list.Add(LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"));
			AddBundleFileInfo(info);
				
			AssetBundleFileInfo info0 = new AssetBundleFileInfo();
			info0.bundle = "Layout_common";
			info0.pack_list.Add("common_00_pack");
			AddBundleFileInfo(info0);
		}
		
		/// <summary>
		/// 子の初期化
		/// </summary>
		protected override void InitializeChild()
		{
			base.InitializeChild();
		}
		
		/// <summary>
		/// ダメージ数字のセット
		/// </summary>
		public void SetDmgNum(int value, bool is_heal)
		{
			// Example: -5 becomes 0, and 12000 becomes 9999.
			if(value < 0 || System.Math.Pow(10.0, 4.0) <= value)
			{
				if(value < 0)
				{
					value = 0;
				}
				else
				{
					value = (int)(System.Math.Pow(10.0, 4.0) - 1);
				}
			}
			
			// 数字に使うイメージのビュー
			const int MAX_DIGIT = 4;
			AbsoluteLayout numLayout = layout.FindViewById("num") as AbsoluteLayout;
			// Column 0 holds four views and is used for even digit counts; column 1 holds three
			// and is used for odd counts. The slot [3,1] is null because, after centring, an odd
			// count never reaches the fourth slot.
			ImageView[,] num2DViews = new ImageView[MAX_DIGIT, 2];
			
			num2DViews[0, 0] = numLayout.FindViewById("num3") as ImageView;
			num2DViews[1, 0] = numLayout.FindViewById("num2") as ImageView;
			num2DViews[2, 0] = numLayout.FindViewById("num1") as ImageView;
			num2DViews[3, 0] = numLayout.FindViewById("num0") as ImageView;
			
			num2DViews[0, 1] = numLayout.FindViewById("num6") as ImageView;
			num2DViews[1, 1] = numLayout.FindViewById("num5") as ImageView;
			num2DViews[2, 1] = numLayout.FindViewById("num4") as ImageView;
			num2DViews[3, 1] = null;
			
			// 数字の配列に
			int[] numValue = new int[MAX_DIGIT];
			// Starts at 1, so a value of 0 still shows a single "0" digit.
			int maxDigit = 1;
			// numValue[0] is the ones digit. For example, 305 gives [5,0,3,0] and maxDigit 3,
			// since the highest nonzero digit is at index 2.
			for(int ii=0; ii<MAX_DIGIT; ++ii)
			{
				int index = (int)System.Math.Pow(10.0, ii);
				int num = (value / index) % 10;
				
				if(num != 0)
				{
					maxDigit = ii + 1;	// 最上位の桁
				}
				
				numValue[ii] = num;
			}
			
			// ビュー数字セット
			TexUVList uvList = uvMan.GetTexUVList(LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"));
			string heardTexName = is_heal? "battle_ch_num_recov_" : "battle_ch_num_dmg_";
			int row = 0;
			if((maxDigit % 2) == 0)
			{
				row = 0; // 偶数桁
			}
			else
			{
				row = 1;	// 奇数桁
			}
			// Example: 305 has 3 digits, giving row 1 and offset 0 (slots 0 to 2). 42 has 2
			// digits, giving row 0 and offset 1 (slots 1 and 2).
			int uvIndex = (MAX_DIGIT - maxDigit) / 2;
			
			// Every view is hidden first, so digits left from a longer previous value disappear.
			for(int ii=0; ii<MAX_DIGIT; ++ii)
			{
				if(num2DViews[ii, 0] != null) num2DViews[ii, 0].IsRender = false;
				if(num2DViews[ii, 1] != null) num2DViews[ii, 1].IsRender = false;
			}
			// Digit ii goes into slot ii+uvIndex, so the ones digit lands in the lowest slot used;
			// for 305, the "num6" view gets 5 and "num4" gets 3.
			for(int ii=0; ii<maxDigit; ++ii)
			{
				num2DViews[ii+uvIndex, row].IsRender = true;
				num2DViews[ii+uvIndex, row].SetTexture(uvList, uvMan.GetUVData(heardTexName + numValue[ii].ToString()));
			}
		}

		/// <summary>
		/// ダメージ数字の再生
		/// </summary>
		public void PlayDamage()
		{
			OneShot();
		}
	}
}
