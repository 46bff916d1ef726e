/*
 * A list panel that holds a category name image, a percentage label and a child performance bar.
 * Awake queues its layout and creates the bar as child "bar". The Change methods and SetBarFrame
 * then write to layout views or forward to that bar, so they expect Awake to have run.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;
using LandeLor.Game.Menu;
using LandeLor.Game.Common;

namespace LandeLor
{
	public class clQGuiPerformancePanel : clQGuiBase
	{
		private clQGuiPerformanceBar m_bar;

		public clQGuiPerformancePanel() : base(PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		// ユーザー状態
		protected override void Awake()
		{
			AssetBundleFileInfo info = new AssetBundleFileInfo ();
			
			info.bundle = "Layout_status";
			info.layout = "status_sw_list_layout";
			info.pack_list.Add ("status_pack");
			bundle_file_info_list.Add (info);

			m_bar = new clQGuiPerformanceBar();

			AddChild("bar",m_bar);
		}

		// 能力カテゴリー
		public void ChangeName(string key)
		{
			ImageView nameTex = (ImageView)layout.Root.FindViewByExId("sw_list_name");
			if(nameTex is ImageView)
			{
				// テクスチャ情報書き換え
				TexUVList list = uvMan.GetTexUVList("status_pack");
				nameTex.SetTexture(list,list.GetUVData(key));
			}
		}

		// バーのテクスチャ変更
		public void ChangeBarTexture(string key)
		{
			// Forwards the key to the child bar, which swaps its image within status_pack.
			m_bar.ChangeTexture(key);
		}

		// 何％まで上がるか
		public void ChangePercent(long percent)
		{
			// Clamps to 0..100 before display, so 130 shows as "100%" and -5 as "0%". The value
			// only becomes text here; SetBarFrame moves the bar separately.
			long abiPer = percent;

			if(abiPer > 100)
			{
				abiPer = 100;
			}
			else if(abiPer < 0)
			{
				abiPer = 0;
			}


			SetText("sw_list_percent_txt",abiPer.ToString() + "%",true,false);

		}

		// バーの目標値設定
		public void SetBarFrame(float target,int frame = 0)
		{
			m_bar.SetPercent(target,frame);
		}
	}
}
