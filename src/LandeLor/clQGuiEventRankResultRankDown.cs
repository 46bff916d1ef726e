/*
 * Provides a rank-down panel that wraps a centred rank counter, and the counter itself, which
 * draws a number through a NumView over image slots found in its layout. The panel's OneShot
 * starts the counter's In before running its own, and SetRankNum only passes the value down.
 */
using UnityEngine;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiEventRankResultRankDown : clQGuiBase
	{
		private clQGuiEventRankResultRankNum m_count;

		public clQGuiEventRankResultRankDown() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
		{}
		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_result";
			info.layout = "result_sw_touev_rankdown_layout";
			info.anim_list.Add("result_sw_touev_rankdown_anim");
			info.pack_list.Add("result_pack");
			AddBundleFileInfo(info);

			m_count = new clQGuiEventRankResultRankNum();
			AddChild("num", m_count);

			nouse = true;
		}
		public override void OneShot()
		{
			m_count.In();

			base.OneShot();
		}
		protected override void Initialize()
		{
			// Centred here; the result popup sets the same counter to false.
			m_count.IsCentering = true;
		}

		public void SetRankNum(int num)
		{
			m_count.SetNum(num);
		}
	}

	internal class clQGuiEventRankResultRankNum : clQGuiBase
	{
		private NumView m_num;

		public clQGuiEventRankResultRankNum() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
		{}
		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo();
			info.bundle = "Layout_result";
			info.layout = "result_sw_touev_rank_num_layout";
			info.pack_list.Add("result_pack");
			AddBundleFileInfo(info);
		}

		protected override void Initialize()
		{
			AbsoluteLayout root = layout.Root;
			// The table has 10 rows and 2 columns. Row i takes the even-named view counting down
			// from 9 and the odd-named view counting down from 8, so row 0 holds rank_ev_num_09
			// and rank_od_num_08.
			ImageView[,] image_list = new ImageView[10,2];
			for( int i = 0; i < 10; ++i)
			{
				// as ImageView leaves a null slot when the id is not found or is not an ImageView.
				image_list[i,0] = root.FindViewById( "rank_ev_num_" + (9 - i).ToString("D2")) as ImageView;
				image_list[i,1] = root.FindViewById( "rank_od_num_" + (8 - i).ToString("D2")) as ImageView;
			}

			string name = "res_num_l_0";
			m_num = new NumView( 10, image_list, uvMan.GetTexUVList( "result_pack"));
			m_num.SetTextureName( name, "res_num_l_10");
		}

		public void SetNum(int value)
		{
			m_num.SetNum( value);
		}
		public bool IsCentering
		{
			get { return m_num.IsCentering; }
			set{ m_num.IsCentering = value; }
		}
	}
}
