/*
 * Experience and coin panel for the result screen that loads its own animated layout and an
 * animated experience bar child named "expbar". It is revealed in two steps. In01 plays "in_01"
 * from the fully off phase. In02 runs only once the phase has reached ON_00, plays "in_02" and
 * calls In on each child so the bar comes in with it. The text setters write the coin, experience
 * and next-level numbers into nested views looked up by name on each call.
 */
using LandeLor.Game.Menu;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	public class clQGuiResultResPop01 : clQGuiBase
	{
		/// <summary>
		/// The bar keeps its own bundle list; SetExpBarPercent passes straight through to it.
		/// </summary>
		private clQGuiBar m_expbar;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="LandeLor.clQGuiResultResPop01"/> class.
		/// </summary>
		public clQGuiResultResPop01( ) : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}

		/// <summary>
		/// Awake this instance.
		/// </summary>
		protected override void Awake()
		{
			AssetBundleFileInfo fileInfo;

			fileInfo = new AssetBundleFileInfo();
			fileInfo.bundle = "Layout_result";
			fileInfo.layout = "result_sw_respop_01_layout";
			fileInfo.anim_list.Add("result_sw_respop_01_anim");
			fileInfo.pack_list.Add( "result_pack" );
			bundle_file_info_list.Add( fileInfo );

			fileInfo = new AssetBundleFileInfo();
			fileInfo.bundle = "Layout_common";
			fileInfo.pack_list.Add( "common_00_pack" );
			bundle_file_info_list.Add( fileInfo );

			m_expbar = new clQGuiBar();
			fileInfo = new AssetBundleFileInfo();
			fileInfo.bundle = "Layout_result";
			fileInfo.layout = "result_sw_frm_expbar_layout";
			fileInfo.anim_list.Add("result_sw_frm_expbar_anim");
			fileInfo.pack_list.Add( "result_pack" );
			m_expbar.AddBundleFileInfo( fileInfo );

			fileInfo = new AssetBundleFileInfo();
			fileInfo.bundle = "Layout_common";
			fileInfo.pack_list.Add( "common_00_pack" );
			bundle_file_info_list.Add( fileInfo );

			AddChild( "expbar", m_expbar );
		}


		/// <summary>
		/// Initializes the child.
		/// </summary>
		protected override void InitializeChild()
		{
			base.InitializeChild();
		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			// Runs after base.Initialize, then replaces the next-level label image with the
			// "res_txt_02" entry from the result pack.
			ImageView img = (ImageView)layout.Root.FindViewByExId( "sw_nextlv_txt" );
			img.SetTexture( uvMan.GetTexUVList("result_pack"), uvMan.GetUVData( "res_txt_02" ) );
		}

		public void In01()
		{
			// Ignored unless fully off, so repeated calls do not restart the entry animation.
			if ( m_phase != emPhase.OFF_00 )
			{
				return;
			}

			layout.Root.enabled = true;
			layout.Root.StartAllAnimGoStop( "in_01" );	// ←アニメーションファイル内のセットの名前を指定する
			LayoutDraw = true;
			m_phase = emPhase.ANIM_IN;
		}

		public void In02()
		{
			// Proceeds only from ON_00, so the first step must have finished and the phase
			// advanced before this has any effect.
			if ( m_phase != emPhase.ON_00 )
			{
				return;
			}

			layout.Root.enabled = true;
			layout.Root.StartAllAnimGoStop( "in_02" );	// ←アニメーションファイル内のセットの名前を指定する
			// Children are brought in here rather than in In01, so the bar appears with the second
			// animation.
			for( int i = 0; i < child_list.Count; i++ )
			{
				child_list[i].In();
			}
			m_phase = emPhase.ANIM_01;
		}

		/// <summary>
		/// 経験値バーの%指定.
		/// </summary>
		/// <param name="percent">Percent.</param>
		public void SetExpBarPercent( int percent, int frame = 0 )
		{
			// frame is passed through unchanged and defaults to 0.
			m_expbar.SetPercent( percent, frame );
		}

		public void SetCoinNum( string numstr )
		{
			// Finds the number through its parent group on each call; nothing is cached between
			// calls.
			TextView  text = (TextView)((AbsoluteLayout)(this.layout.FindViewById( "coin" ))).FindViewById( "coin_num" );
			text.Text = numstr;
		}

		public void SetExpNum( string numstr )
		{
			TextView  text = (TextView)((AbsoluteLayout)(this.layout.FindViewById( "exp" ))).FindViewById( "exp_num" );
			text.Text = numstr;
		}


		public void SetNextExpNum( string numstr )
		{
			// Unlike the coin and exp setters, the inner lookup here goes by ex-id.
			TextView text = (TextView)((AbsoluteLayout)(this.layout.FindViewById( "nextlv" ))).FindViewByExId( "sw_nextlv_next_num" );
			text.Text = numstr;
		}

	}

}
