/*
 * Builds a scrolling list screen of help candidates and reports which row was pressed.
 * clQGuiHelpSelectList owns the rows added through AddPanel. Each frame in its ON_00 phase it
 * feeds the touch to its layout and polls each row's two buttons. A press moves it to a phase that
 * waits for that row's animation, then stores the row index for the caller to read through
 * GetPushingListNo or GetPushingButtonNo. Each row, built on clQGuiHelpSelectListItemBase, has a
 * select button and a list button whose content a subclass supplies; the friend row fills it with
 * a status panel of player and monster details.
 */
using System.Collections.Generic;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor;
using LandeLor.Game;

namespace LandeLor
{
	public class clQGuiHelpSelectList : clQGuiBase
	{
		public const int HELPTYPE_OWNER = 0;
		public const int HELPTYPE_FRIEND = 1;
		public const int HELPTYPE_NUM = 2;

		/// <summary>
		/// Index of the row whose press is still animating, or -1 when there is none. The m_last_
		/// fields hold the index stored once that animation ends, and stay -1 until then.
		/// </summary>
		private int m_push_list_no;
		private int m_push_btn_no;
		private int m_last_push_list_no;
		private int m_last_push_btn_no;
		/// <summary>
		/// The position in this list is the index reported to callers; AddPanel appends, so the
		/// first row added is 0.
		/// </summary>
		public List<clQGuiHelpSelectListItemBase> m_panels;

		private clQGuiHelpSelectList() : base( PostRenderManager.emGuiLayer.DEFAULT ){
		}

		/// <summary>
		/// Registers the root list layout plus the common pack before loading, and starts all four
		/// press indices at -1 so nothing reads as pressed. The type argument is not read here.
		/// </summary>
		public clQGuiHelpSelectList( int type, PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.POPUP4 ) : base( layer ){
			m_panels = new List<clQGuiHelpSelectListItemBase>();

			AssetBundleFileInfo layout_file_info = new AssetBundleFileInfo();
			layout_file_info.bundle = "Layout_party2";	//	AssetBundleの名前
			layout_file_info.layout = "party2_root_sel_help_layout";//	AABのファイル名

			layout_file_info.pack_list.Add( "party_pack" );
			bundle_file_info_list.Add( layout_file_info );

			AssetBundleFileInfo Other = new AssetBundleFileInfo();
			Other.bundle = "Layout_common";
			Other.pack_list.Add( "common_00_pack" );
			AddBundleFileInfo( Other );
			m_push_list_no = -1;
			m_last_push_list_no = -1;
			m_push_btn_no = -1;
			m_last_push_btn_no = -1;
		}

		/// <summary>
		/// Returns the row index whose select button finished its press animation, or -1, and plays
		/// the enter sound when it is not -1. The stored index is not cleared here, so it keeps its
		/// value until In() resets it or a later press replaces it.
		/// </summary>
		public int GetPushingButtonNo(){
			if( m_last_push_btn_no != -1 )
			{
				GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER,false);
			}
			return m_last_push_btn_no;
		}

		/// <summary>
		/// Works like GetPushingButtonNo, but for the list button press stored by the ANIM_03
		/// phase.
		/// </summary>
		public int GetPushingListNo(){
			if( m_last_push_list_no != -1 )
			{
				GameManager.Instance.SoundManager.PlaySE(SoundManager.eSoundID.SE_ENTER,false);
			}
			return m_last_push_list_no;
		}
		
		protected override void Awake()
		{
		}

		public override void In()
		{
			base.In();
			((TextView)layout.FindViewById("navi_txt")).Text = MessageManager.Instance.GetMessage("T_Map_Quest","party_sel_navi");
			((TextView)layout.FindViewByExId("root_sel_help_navi_txt")).Text = MessageManager.Instance.GetMessage("T_Map_Quest","party_sel_0000");
			// Reset on each In() so a press from an earlier showing is not reported again.
			m_push_list_no = -1;
			m_last_push_list_no = -1;
			m_push_btn_no = -1;
			m_last_push_btn_no = -1;
		}
		
		protected override void DoUpdate(){
			switch( m_phase ){
				case emPhase.ANIM_ST:
					if( layout.Root.CheckAnimation() == false ){
						// Once the start animation ends, the screen turns itself off.
						Off();
					}
					break;
				case emPhase.ANIM_IN:
					if( layout.Root.CheckAnimation() == false ){
						// Touch is enabled only after the intro animation ends, so presses during
						// it are not checked.
						layout.Root.StartAllAnimLoop( "lo_" );
						EnableTouchCheck( true, true );
						m_phase = emPhase.ON_00;
					}
					break;
				case emPhase.ON_00:
					{	//	in
						TouchInfo touch_info = InputManager.Instance.GetTouchInfo(0);
						if (touch_info != null)
						{
							layout.Root.TouchUpdate( touch_info );
						}

						// A list press records the row but keeps scanning, so a later row's list
						// press overwrites it. A select press stops the scan and its ANIM_04 phase
						// wins. IsPushList is false for a row whose select button was pressed, so
						// one row never sets both.
						for( int i = 0;i < m_panels.Count;++i )
						{
							if( m_panels[i].IsPushList() )
							{
								m_push_list_no = i;
								m_phase = emPhase.ANIM_03;
							}

							if( m_panels[i].IsPushSelect() )
							{
								m_push_btn_no = i;
								m_phase = emPhase.ANIM_04;
								break;
							}
						}
					}
					break;

				// Waits for the pressed row's own animation, then stores its index and returns to
				// ON_00 so further presses are read.
				case emPhase.ANIM_03:
				{
					bool is_anim = m_panels[m_push_list_no].IsAnim();
					if( is_anim == false )
					{
						m_last_push_list_no = m_push_list_no;
						m_push_list_no = -1;
						m_phase = emPhase.ON_00;
					}
				}
					break;
				case emPhase.ANIM_04:
					{
						bool is_anim = m_panels[m_push_btn_no].IsAnim();
						if( is_anim == false )
						{
							m_last_push_btn_no = m_push_btn_no;
							m_push_btn_no = -1;
							m_phase = emPhase.ON_00;
						}
					}
					break;
				case emPhase.ANIM_GO:
					if( layout.Root.CheckAnimation() == false ){
						// m_go_target picks the loop set and the next phase: for a target of 3
						// this starts the "lo_03" loops and moves to ANIM_EN + 4.
						layout.Root.StartAllAnimLoop( "lo_" + m_go_target.ToString("D02") );
						m_phase = emPhase.ANIM_EN + 1 + m_go_target;
					}
					break;
				case emPhase.ANIM_EN:
					if( layout.Root.CheckAnimation() == false ){
						Off();
					}
					break;
				case emPhase.OFF_00:
					// In the off state the root is kept disabled every frame.
					layout.Root.enabled = false;
					break;
			}
		}//	DoUpdate()

		/// <summary>
		/// Puts the row into the "help" vertical scroll view and records it so its index can be
		/// reported.
		/// </summary>
		public void AddPanel(clQGuiHelpSelectListItemBase view)
		{
			AddInScrollViewY( "help" , view );
			m_panels.Add(view);
		}
	}

	/// <summary>
	/// Base for one list row. Awake loads the row layout, creates the select and list buttons as
	/// children "btn_sel" and "btn_help", and only then calls AddChildToListButton so the subclass
	/// can attach its content after both buttons exist.
	/// </summary>
	public abstract class clQGuiHelpSelectListItemBase : clQGuiBase
	{
		protected clQGuiButton	m_SelectButton;
		protected clQGuiButton	m_ListButton;

		protected clQGuiHelpSelectListItemBase() : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}

		protected override void Awake()
		{
			AssetBundleFileInfo layout_file_info = new AssetBundleFileInfo();
			layout_file_info.bundle = "Layout_party2";	//	AssetBundleの名前
			layout_file_info.layout = "party2_sw_sel_help_list_layout";//	AABのファイル名

			layout_file_info.pack_list.Add( "party_pack" );
			bundle_file_info_list.Add( layout_file_info );
			
			m_SelectButton = new clQGuiButton(PostRenderManager.emGuiLayer.DEFAULT);
			AssetBundleFileInfo sel_info = new AssetBundleFileInfo();
			sel_info.bundle = "Layout_party2";
			sel_info.layout = "party2_sw_sel_btn_anim_layout";
			sel_info.anim_list.Add("party2_sw_sel_btn_anim_anim");
			sel_info.pack_list.Add( "party_pack" );
			m_SelectButton.AddBundleFileInfo( sel_info );
			AddChild("btn_sel",m_SelectButton);
			
			m_ListButton = new clQGuiButton(PostRenderManager.emGuiLayer.DEFAULT);
			AssetBundleFileInfo help_info = new AssetBundleFileInfo();
			help_info.bundle = "Layout_party2";
			help_info.layout = "party2_sw_sel_help_anim_layout";
			help_info.anim_list.Add("party2_sw_sel_help_anim_anim");
			help_info.pack_list.Add( "party_pack" );
			m_ListButton.AddBundleFileInfo( help_info );
			AddChild("btn_help",m_ListButton);

			AddChildToListButton();
		}

		/// <summary>
		/// Called at the end of Awake, when m_SelectButton and m_ListButton are already created and
		/// attached.
		/// </summary>
		protected abstract void AddChildToListButton();

		protected override void Initialize()
		{
			base.Initialize();
			SetOutScreenUpdate( true );
		}

		public bool IsPushSelect()
		{
			return m_SelectButton.GetOffEdge();
		}

		/// <summary>
		/// A select press takes priority: when both buttons report an edge, only IsPushSelect is
		/// true.
		/// </summary>
		public bool IsPushList()
		{
			if( IsPushSelect() )
			{
				return false;
			}
			return m_ListButton.GetOffEdge();
		}
	}

	public class clQGuiHelpSelectListItemFriend : clQGuiHelpSelectListItemBase
	{
		private clQGuiHelpSelectListItemFriendStatus m_infomation;

		public clQGuiHelpSelectListItemFriend()
		{
		}

		/// <summary>
		/// Null until Awake has run AddChildToListButton.
		/// </summary>
		public clQGuiHelpSelectListItemFriendStatus Info
		{
			get { return m_infomation; }
		}

		protected override void AddChildToListButton()
		{
			m_infomation = new clQGuiHelpSelectListItemFriendStatus();
			AddChild("help_me",m_infomation);
		}
	}

	/// <summary>
	/// Status panel placed on the friend row's list button. Initialize caches the text and image
	/// views from its layout, and the Set methods write player and monster details into them.
	/// </summary>
	public class clQGuiHelpSelectListItemFriendStatus : clQGuiButton
	{
		private clQGuiCharacter m_Chara;
		private TextView	m_PlayerLv;
		private TextView	m_PlayerName;
		private TextView	m_NoteText;
		private ImageView	m_Forrower;
		private TextView	m_Lv;

		public clQGuiHelpSelectListItemFriendStatus() : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}
		
		protected override void Awake()
		{
			AssetBundleFileInfo layout_file_info = new AssetBundleFileInfo();
			layout_file_info.bundle = "Layout_party2";	//	AssetBundleの名前
			layout_file_info.layout = "party2_sw_sel_help_layout";//	AABのファイル名

			layout_file_info.pack_list.Add( "party_pack" );
			bundle_file_info_list.Add( layout_file_info );
			
			AssetBundleFileInfo Other = new AssetBundleFileInfo();
			Other.bundle = "Layout_common";
			Other.pack_list.Add( "common_00_pack" );
			bundle_file_info_list.Add( Other );

			m_Chara = new clQGuiCharacter();
			AddChild( "ch", m_Chara );
		}
		
		protected override void Initialize()
		{
			m_PlayerLv = (TextView)layout.FindViewById("lvpl");
			m_PlayerName = (TextView)layout.FindViewById("name");
			m_NoteText = (TextView)layout.FindViewById("txt");
			m_Forrower = (ImageView)layout.FindViewById("sougo");
			m_Lv = (TextView)layout.FindViewById("lv");

			m_Chara.SetDispFavorite( false );
			m_Chara.SetDispCheckbox( false );
		}

		public void SetCharaTexture( TexUVList list, TexUVData data )
		{
		}

		/// <summary>
		/// The monster table entry is used only for rarity. The character view gets the id, and its
		/// favourite mark and checkbox are hidden again.
		/// </summary>
		public void SetMonsterState( int level, int monster_id ){
			m_Lv.Text = "Lv." + level;

			var m = BelratorGlobal.Instance.GetExcelMonsterData( monster_id );
			{
				m_Chara.SetCharacter( monster_id );
				m_Chara.SetRarity( m.m_rarity );
				m_Chara.SetDispCheckbox( false );
				m_Chara.SetDispFavorite( false );
			}
		}

		/// <summary>
		/// Only the level text is written; the other arguments are not read.
		/// </summary>
		public void SetMonsterState( int level, int rare , bool favorite , BelratorGlobal.emElement element ){
			m_Lv.Text = "Lv." + level;
		}

		public void SetPlayerState( int level, string name, string note, int forrower ){
			m_PlayerLv.Text = TextReplace.Instance.Num(MessageManager.Instance.GetMessage("T_Map_Quest","party_sel_list_lv"),level);
			TextView v = (TextView)layout.FindViewByExId("sw_sel_help_name");
			// Room per character decides the last SetText argument. A view 200 wide with a
			// 10-character name gives 20, which is below a text size of 24, so true is passed.
			float w = v.Width / name.Length;
			if( w < v.TextSize ){
				SetText("sw_sel_help_name",name,false,true);
			}else{
				SetText("sw_sel_help_name",name,false,false);
			}
			m_NoteText.Text = note;

			// Values 1 to 3 show the matching follow icon from the common pack that Awake
			// registered; any other value hides the image.
			switch( forrower ){
				case 1:
					m_Forrower.enabled = true;
					m_Forrower.SetTexture( uvMan.GetTexUVList( "common_00_pack" ), uvMan.GetUVData( "common_icon_follow_1" ) );
					break;
				case 2:
					m_Forrower.enabled = true;
					m_Forrower.SetTexture( uvMan.GetTexUVList( "common_00_pack" ), uvMan.GetUVData( "common_icon_follow_2" ) );
					break;
				case 3:
					m_Forrower.enabled = true;
					m_Forrower.SetTexture( uvMan.GetTexUVList( "common_00_pack" ), uvMan.GetUVData( "common_icon_follow_3" ) );
					break;
				default:
					m_Forrower.enabled = false;
					break;
			}
		}

		public void SetCostOver( bool is_disp ){
		}
	}
}
