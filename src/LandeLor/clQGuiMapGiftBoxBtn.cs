/*
 * Draws the map's gift-box button in one of two looks, gift or info, chosen at construction and
 * applied in In, plus a small count badge built from digit images. Initialize hides all six badge
 * images. SetNumber clamps its input to 0..100 and turns on only the images the count needs,
 * setting each shown digit from a "map_giftnum_" texture in the map_com_pack list.
 */
using LandeLor.Game;
using LandeLor.Game.Common;
using LandeLor.Game.Menu;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	/// <summary>
	/// マップ画面で使われるプレゼントボックス表示ボタン.
	/// </summary>
	public class clQGuiMapGiftBoxBtn : clQGuiButton
    {
		/// <summary>
		/// Selects which button texture In applies.
		/// </summary>
		public enum BTN_TYPE
		{
			GIFT = 0,
			INFO
		}

		private BTN_TYPE m_type;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public clQGuiMapGiftBoxBtn( BTN_TYPE type ) : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
			m_type = type;
        }

		/// <summary>
		/// 初期化.
		/// </summary>
		protected override void Awake()
		{
			//=== öCæêáÖòA ò`å`ÉtÉ@ÉCÉã ===//
			//--- 1 åÖ ---
			clQGuiBase.AssetBundleFileInfo file_list_data	= new clQGuiBase.AssetBundleFileInfo();
			file_list_data.bundle = "Layout_map";
			file_list_data.layout = "map_sw_btn_gift_anim_layout";
			file_list_data.anim_list.Add( "map_sw_btn_gift_anim_anim" );
			file_list_data.pack_list.Add( "map_com_pack" );
			AddBundleFileInfo( file_list_data );
		}

		protected override void Initialize()
		{
			layout.Root.FindViewByExId( "sw_btn_gift_num_1" ).enabled = false;
			layout.Root.FindViewByExId( "sw_btn_gift_num_01" ).enabled = false;
			layout.Root.FindViewByExId( "sw_btn_gift_num_10" ).enabled = false;
			layout.Root.FindViewByExId( "sw_btn_gift_num_100" ).enabled = false;
			layout.Root.FindViewByExId( "sw_btn_gift_num_010" ).enabled = false;
			layout.Root.FindViewByExId( "sw_btn_gift_num_001" ).enabled = false;
		}

		public override void In()
		{
			// The texture is set before base.In so the button opens with the right face.
			ImageView root = (ImageView)layout.Root.FindViewByExId( "sw_btn_gift_btn" );
			TexUVList list = uvMan.GetTexUVList( "map_com_pack" );
			if (m_type == BTN_TYPE.GIFT)
			{
				TexUVData data = uvMan.GetUVData( "map_btn_gift" );
				root.SetTexture( list, data );
			}
			else
			{
				TexUVData data = uvMan.GetUVData( "map_btn_info" );
				root.SetTexture( list, data );
			}
			base.In();
		}

		public void SetNumber( int no )
		{
			// Clamped to 0..100; e.g. -3 shows nothing and 250 is drawn as the 100 case.
			int tmp = no;
			if (tmp < 0) {
				tmp = 0;
			}
			if (tmp > 100) {
				tmp = 100;
			}
			// Variable names and element ids differ: fig_10 is element "sw_btn_gift_num_01",
			// fig_100 is "sw_btn_gift_num_10", and so on; the code below goes by the variables.
			ImageView fig_1 = (ImageView)layout.Root.FindViewByExId("sw_btn_gift_num_1");
			ImageView fig_10 = (ImageView)layout.Root.FindViewByExId("sw_btn_gift_num_01");
			ImageView fig_100 = (ImageView)layout.Root.FindViewByExId("sw_btn_gift_num_10");
			ImageView fig_1000 = (ImageView)layout.Root.FindViewByExId("sw_btn_gift_num_100");
			ImageView fig_10000 = (ImageView)layout.Root.FindViewByExId("sw_btn_gift_num_010");
			ImageView fig_100000 = (ImageView)layout.Root.FindViewByExId("sw_btn_gift_num_001");

			// Zero hides every image, so no badge is shown.
			if (tmp == 0) {
				fig_1.enabled = false;
				fig_10.enabled = false;
				fig_100.enabled = false;
				fig_1000.enabled = false;
				fig_10000.enabled = false;
				fig_100000.enabled = false;
			} else if (tmp < 10) {
				fig_1.enabled = true;
				fig_10.enabled = false;
				fig_100.enabled = false;
				fig_1000.enabled = false;
				fig_10000.enabled = false;
				fig_100000.enabled = false;
				int ones = tmp % 10;
				fig_1.SetTexture (uvMan.GetTexUVList ("map_com_pack"), uvMan.GetUVData ("map_giftnum_" + ones.ToString ("D02")));
			} else if (tmp < 100) {
				fig_1.enabled = false;
				fig_10.enabled = true;
				fig_100.enabled = true;
				fig_1000.enabled = false;
				fig_10000.enabled = false;
				fig_100000.enabled = false;
				int tens = tmp / 10;
				int ones = tmp % 10;
				fig_100.SetTexture (uvMan.GetTexUVList ("map_com_pack"), uvMan.GetUVData ("map_giftnum_" + tens.ToString ("D02")));
				fig_10.SetTexture (uvMan.GetTexUVList ("map_com_pack"), uvMan.GetUVData ("map_giftnum_" + ones.ToString ("D02")));

			} else {
				// For 100, fig_1000, fig_10000 and fig_100000 are shown; the last two get the "09"
				// digit and fig_1000 keeps the texture its layout gives it.
				fig_1.enabled = false;
				fig_10.enabled = false;
				fig_100.enabled = false;
				fig_1000.enabled = true;
				fig_10000.enabled = true;
				fig_100000.enabled = true;

				fig_10000.SetTexture (uvMan.GetTexUVList ("map_com_pack"), uvMan.GetUVData ("map_giftnum_09"));
				fig_100000.SetTexture (uvMan.GetTexUVList ("map_com_pack"), uvMan.GetUVData ("map_giftnum_09"));
			}

		}
	}
}
