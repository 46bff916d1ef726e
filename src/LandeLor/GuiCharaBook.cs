/*
 * Builds the UI parts for a character list screen and for a character detail screen, each loaded
 * from an asset bundle layout plus the shared common_00_pack texture set that every Awake here
 * registers. The character book shows panels in a two-column scroll view and passes touch input to
 * its layout. The favorite button runs a per-frame phase machine that switches between an off and
 * an on idle state through transition animations, swapping two images to match. The skill button
 * holds either a skill panel or an ability panel, chosen by the type given at construction, and
 * passes each setter to whichever one it holds; both panels embed a detail button.
 */
using System.Collections.Generic;
using UnityEngine;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	/// <summary>
	/// Scrolling list of character panels; Awake registers the layout before anything else, and
	/// Initialize must run once the layout exists because it looks up views in it.
	/// </summary>
	public class clQGuiCharaBook : clQGuiBase
	{
		/// <summary>
		/// Every panel handed to AddPanel, in the order it was added; created in Awake, so AddPanel
		/// must not run before Awake.
		/// </summary>
		List<clQGuiCharaListPanel>	m_list;
		public clQGuiCharaBook() : base( LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT )
		{
			
		}
		protected override void Awake(){
			//テクスチャ設定
			var	info	= new AssetBundleFileInfo();
			info.bundle		= "Layout_party2";
			info.layout		= "party2_root_characterbook_layout";
			info.pack_list.Add( "party_pack" );
			bundle_file_info_list.Add( info );
			
			//共通テクスチャ
			var	common	= new AssetBundleFileInfo();
			common.bundle	= "Layout_common";
			common.pack_list.Add( "common_00_pack" );
			bundle_file_info_list.Add( common );
			
			m_list	= new List<clQGuiCharaListPanel>();
		}
		
		public void Initialize(){
			//スクロールビュー設定
			LanbeTix.Gfx.ScrollView	scroll	= (LanbeTix.Gfx.ScrollView)layout.Root.FindViewById( "sozai_ch" );
			scroll.WrapContent	= 2;		//2列に変更
		}
		
		public void SetCharacterNum( int num ){
			// Shows the count in plain decimal form, so 12 becomes "12"; the final true argument
			// goes to SetText as given.
			SetText( "sw_kyo_num_num", num.ToString(), true );
		}
		
		protected override void DoUpdate(){
			// Only touch index 0 is read, and the root layout gets it every frame whatever the
			// phase, so views update their touch state even during the intro animation.
			TouchInfo	info	= InputManager.Instance.GetTouchInfo( 0 );
			if( info != null ){
				layout.Root.TouchUpdate( info );
			}
			
			switch( m_phase ){
			case emPhase.ANIM_IN:
				// Touch stays off until the entry animation finishes, so taps during ANIM_IN are
				// not acted on.
				if( layout.Root.CheckAnimation() == false ){
					EnableTouchCheck( true, true );
					m_phase		= emPhase.ON_00;
				}
				break;
			case emPhase.ON_00:
				break;
			case emPhase.ANIM_TOUCH:
				break;
			}
		}
		
		public void AddPanel( clQGuiCharaListPanel panel ){
			// The panel is placed in the "sozai_ch" scroll view, which Initialize set to wrap at
			// two per row.
			AddInScrollViewX( "sozai_ch", panel );
			m_list.Add( panel );
		}
		InputDelegate	m_delegate;
		public void SetDelegate( InputDelegate clDelegate ){
			m_delegate	= clDelegate;	
		}
		clQGuiButton	m_TouchButton;
	}
	
	/// <summary>
	/// Toggle button with two idle states: ON_00 shows the off image and ON_02 shows the on image.
	/// Pressing starts a Go transition; ON_01/ON_03 track a press begun from off/on, and
	/// ON_04/ON_05 are the released states that return to idle without toggling.
	/// </summary>
	public class clQGuiFavoriteButton : clQGuiButton{
		public clQGuiFavoriteButton() : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}
		
		protected override void Awake(){
			AssetBundleFileInfo	info	= new AssetBundleFileInfo();
			info.bundle	= "Layout_chara_det";
			info.layout	= "chara_det_sw_btn_favorite_layout";
			info.anim_list.Add( "chara_det_sw_btn_favorite_anim" );
			info.pack_list.Add( "chara_det_pack" );
			bundle_file_info_list.Add( info );
			
			//共通テクスチャ
			var	common	= new AssetBundleFileInfo();
			common.bundle	= "Layout_common";
			common.pack_list.Add( "common_00_pack" );
			bundle_file_info_list.Add( common );
		}
		
		protected override void DoUpdate(){
			TouchInfo	info	= InputManager.Instance.GetTouchInfo( 0 );
			// Touch state is refreshed before the phase switch so the edge and hold checks below
			// see this frame's input.
			UpdateTouchStat();
			
			// The guard covers frames before Initialize has found the two images; OnView and
			// OffView have no such guard.
			if(m_on != null &&m_off != null){
				DebugText.DrawUL( "ON  : " + m_on.Show );
				DebugText.DrawUL( "Off : " + m_off.Show );
			}
			
			switch( m_phase ){
			case emPhase.ANIM_IN:
				if( layout.Root.CheckAnimation() == false ){
					layout.Root.StartAllAnimLoop( "lo_" );
					EnableTouchCheck( true, true );
					m_phase		= emPhase.ON_00;
				}
				break;
			case emPhase.ON_00:
				// A new press from the off idle state starts transition 1, which later settles in
				// ON_01.
				if( GetOnEdge() ){
					Go( 1 );
				}
				break;
			case emPhase.ON_01:
				// Once the touch is gone or has left the button, transition 2 runs, which ends in
				// the on idle state ON_02.
				if( IsNone() || GetOffEdge() ){
					Go( 2 );
				}
				if( IsRelease() ){
					m_phase	= emPhase.ON_04;
				}
				break;
			case emPhase.ON_02:
				if( GetOnEdge() ){
					Go( 3 );
				}
				break;
			case emPhase.ON_03:
				if( IsNone() || GetOffEdge() ){
					Go( 0 );
				}
				if( IsRelease() ){
					m_phase	= emPhase.ON_05;
				}
				break;
			//ret
			case emPhase.ON_04:
				// Holding again returns to the pressed state; if the touch ends instead, the off
				// loop restarts and the button goes back to idle without changing state.
				if( IsHold() ){
					m_phase	= emPhase.ON_01;
				}
				if( IsNone() ){
					layout.Root.StartAllAnimLoop( "lo_" );
					m_phase	= emPhase.ON_00;
				}
				break;
			case emPhase.ON_05:
				if( IsHold() ){
					m_phase	= emPhase.ON_03;
				}
				if( IsNone() ){
					// Mirror of ON_04 for a press started from the on state: the "lo_02" loop
					// restarts and the button stays on.
					layout.Root.StartAllAnimLoop( "lo_02" );
					m_phase	= emPhase.ON_02;
				}
				break;
			case emPhase.ANIM_GO:
				if( layout.Root.CheckAnimation() == false ){
					// The target picks both the loop and the phase, e.g. target 2 gives loop
					// "lo_02" and phase ON_00 + 2, which is ON_02. This only lands correctly if
					// the ON_ values are consecutive in emPhase.
					layout.Root.StartAllAnimLoop( "lo_" + m_go_target.ToString("D02") );
					//各状態へ
					m_phase	= emPhase.ON_00 + m_go_target;
					// Only targets 0 and 2 change the images; the pressed states 1 and 3 keep
					// whatever image was showing.
					if( m_phase == emPhase.ON_00 ){
						OffView();
					}else if( m_phase == emPhase.ON_02 ){
						OnView();
					}
				}
				break;
			case emPhase.ANIM_EN:
				if( layout.Root.CheckAnimation() == false ){
					// When the exit animation finishes, touch is turned off before Off is called.
					EnableTouchCheck( false, true );
					Off();
				}
				break;
			case emPhase.OFF_00:
				break;
			}
		}
		/// <summary>
		/// True only in the two idle states, so a button in the middle of a press or transition
		/// does not count as waiting.
		/// </summary>
		public override bool IsWaiting(){
			return m_phase == emPhase.ON_00 || m_phase == emPhase.ON_02;
		}
		/// <summary>
		/// Jumps straight to the on idle state without running a transition. Initialize must have
		/// run first, because OnView uses m_on and m_off.
		/// </summary>
		public void SetOnButton(){
			layout.Root.StartAllAnimLoop( "lo_02" );
			OnView();
			m_phase	= emPhase.ON_02;
		}
		
		/// <summary>
		/// Counterpart of SetOnButton: goes directly to the off idle state and restarts the "lo_"
		/// loop.
		/// </summary>
		public void SetOffButton(){
			layout.Root.StartAllAnimLoop( "lo_" );
			OffView();
			
			m_phase	= emPhase.ON_00;
		}
		
		void OnView(){
			m_on.Show	= true;
			m_off.Show	= false;
		}
		
		void OffView(){
			m_on.Show	= false;
			m_off.Show	= true;
		}
		
		ImageView	m_on;
		ImageView	m_off;
		
		/// <summary>
		/// Must run after the layout is loaded and before any call that shows or hides the images;
		/// both casts assume ImageView views.
		/// </summary>
		public void Initialize(){
				m_on		= (ImageView)layout.Root.FindViewByExId( "favorite_on_btn" );
				m_off		= (ImageView)layout.Root.FindViewByExId( "favorite_off_btn" );
		}
	}
	public class clQGuiCharaForumButton : clQGuiButton{
		public clQGuiCharaForumButton() : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}
		
		protected override void Awake(){
			AssetBundleFileInfo	info	= new AssetBundleFileInfo();
			info.bundle	= "Layout_chara_det";
			info.layout	= "chara_det_sw_btn_forum_layout";
			info.anim_list.Add( "chara_det_sw_btn_forum_anim" );
			info.pack_list.Add( "chara_det_pack" );
			bundle_file_info_list.Add( info );
			
			//共通テクスチャ
			var	common	= new AssetBundleFileInfo();
			common.bundle	= "Layout_common";
			common.pack_list.Add( "common_00_pack" );
			bundle_file_info_list.Add( common );
		}
	}
	/// <summary>
	/// Detail button; Show and Hide switch the "det_btn" image inside both its button layout and
	/// its light layout together.
	/// </summary>
	public class clQGuiDetailButton : clQGuiButton{
		public clQGuiDetailButton() : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}
		
		protected override void Awake(){
			
			AssetBundleFileInfo	info	= new AssetBundleFileInfo();
			info.bundle	= "Layout_chara_det";
			info.layout	= "chara_det_sw_btn_det_layout";
			info.anim_list.Add( "chara_det_sw_btn_det_anim" );
			info.pack_list.Add( "chara_det_pack" );
			bundle_file_info_list.Add( info );
			
			//共通テクスチャ
			var	common	= new AssetBundleFileInfo();
			common.bundle	= "Layout_common";
			common.pack_list.Add( "common_00_pack" );
			bundle_file_info_list.Add( common );
		}
		public void Show(){
			AbsoluteLayout	btn		= (AbsoluteLayout)layout.Root.FindViewById( "btn" );
			AbsoluteLayout	light	= (AbsoluteLayout)layout.Root.FindViewById( "light" );
			
			ImageView	btnImage		= (ImageView)btn.FindViewByExId( "det_btn" );
			btnImage.Show	= true;
			ImageView	lightImage	= (ImageView)light.FindViewByExId( "det_btn" );
			lightImage.Show	= true;
		}
		public void Hide(){
			AbsoluteLayout	btn		= (AbsoluteLayout)layout.Root.FindViewByExId( "sw_btn_det_btn" );
			AbsoluteLayout	light	= (AbsoluteLayout)layout.Root.FindViewByExId( "sw_btn_det_light" );
			
			ImageView	btnImage		= (ImageView)btn.FindViewByExId( "det_btn" );
			btnImage.Show	= false;
			ImageView	lightImage	= (ImageView)light.FindViewByExId( "det_btn" );
			lightImage.Show	= false;
		}
	}
	
	/// <summary>
	/// m_type 0 means a skill panel and any other value means an ability panel. SetButtonType must
	/// be called before the setters, or they dereference a null panel.
	/// </summary>
	public class clQGuiCharaSkillButton : clQGuiButton{
		clQGuiCharaSkillPanel	m_skill;
		clQGuiCharaAbilityPanel	m_ability;
		int	m_type;
		/// <summary>
		/// Kind given to SetSkillKind: the skill panel shows ch_det_txt_00/01/02 for 0/1/2.
		/// </summary>
		public enum emSkillType{
			QuickMagic,
			BurstMagic,
			Ability,
		}
		/// <summary>
		/// The layer argument is accepted, but base always gets DEFAULT.
		/// </summary>
		public clQGuiCharaSkillButton( int type = 0, PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.DEFAULT ) : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
			m_type	= type;
		}
		
		protected override void Awake(){
			AssetBundleFileInfo	info	= new AssetBundleFileInfo();
			info.bundle	= "Layout_chara_det";
			info.layout	= "chara_det_sw_btn_skill_layout";
			info.anim_list.Add( "chara_det_sw_btn_skill_anim" );
			info.pack_list.Add( "chara_det_pack" );
			bundle_file_info_list.Add( info );
			
			//共通テクスチャ
			var	common	= new AssetBundleFileInfo();
			common.bundle	= "Layout_common";
			common.pack_list.Add( "common_00_pack" );
			bundle_file_info_list.Add( common );
		}
		
		/// <summary>
		/// Creates the panel and attaches it under the "skill" slot; calling this twice creates and
		/// attaches a second panel.
		/// </summary>
		public void	SetButtonType(){
			if( m_type == 0 ){
				m_skill	= new clQGuiCharaSkillPanel();
				AddChild( "skill", m_skill );
			}else{
				m_ability	= new clQGuiCharaAbilityPanel();
				AddChild( "skill", m_ability );
				
			}
		}
		
		public void SetSkillName( string name ){
			if( m_type == 0 ){
				m_skill.SetSkillName( name );
			}else{
				m_ability.SetSkillName( name );
			}
		}
		public void SetSkillKind( int kind ){
			if( m_type == 0 ){
				m_skill.SetSkillKind( kind );
			}else{
				m_ability.SetSkillKind( kind );
			}
		}
		public void SetSkillText( string text ){
			if( m_type == 0 ){
				m_skill.SetSkillText( text );
			}else{
				m_ability.SetSkillText( text );
			}
		}
		public void SetPanelShow( bool show ){
			if( m_type == 0 ){
				m_skill.SetPanelShow( show );
			}else{
				m_ability.SetPanelShow( show );
			}
		}
		/// <summary>
		/// The setters for hiding, lock level and selection only affect ability panels; with m_type
		/// 0 they do nothing.
		/// </summary>
		public void SetHidePanel( bool hide ){
			if( m_type == 0 ){
			}else{
				m_ability.SetPanelForceHide( hide );
			}
		}
		public void SetLockLevel( int lv ){
			if( m_type == 0 ){
			}else{
				m_ability.SetLockLevel( lv );
			}
		}
		public void SetSelectable( bool isSelectable ){
			if( m_type == 0 ){
			}else{
				m_ability.SetSelectable( isSelectable );
			}
		}
		public void SetAbilityChara( int id ){
			if( m_type == 0 ){
				m_skill.SetAbilityChara( id );
			}else{
				m_ability.SetAbilityChara( id );
			}
		}
		public void SetShowDetailButton( bool show ){
			if( m_type == 0 ){
				m_skill.SetShowDetailButton( show );
			}else{
				m_ability.SetShowDetailButton( show );
			}
		}
	}
	/// <summary>
	/// Shows a skill's name, kind icon and description, with a detail button created in Awake.
	/// </summary>
	public class clQGuiCharaSkillPanel : clQGuiBase{
		clQGuiDetailButton	m_button;
		public clQGuiCharaSkillPanel() : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}
		
		protected override void Awake(){
			AssetBundleFileInfo	info	= new AssetBundleFileInfo();
			info.bundle	= "Layout_chara_det";
			info.layout	= "chara_det_sw_skill_layout";
			info.pack_list.Add( "chara_det_pack" );
			bundle_file_info_list.Add( info );
			
			//共通テクスチャ
			var	common	= new AssetBundleFileInfo();
			common.bundle	= "Layout_common";
			common.pack_list.Add( "common_00_pack" );
			bundle_file_info_list.Add( common );
			
			m_button	= new clQGuiDetailButton();
			AddChild( "btn_det", m_button );
		}
		
		public void SetSkillName( string name ){
			SetText( "sw_skill_skill", name, true );
		}
		
		public void SetSkillKind( int kind ){
			// Kinds 0 to 2 select the ch_det_txt_00/01/02 image from chara_det_pack; any other
			// value leaves the current image in place.
			ImageView	image	= (ImageView)layout.Root.FindViewByExId( "sw_skill_txt_q" );
			switch( kind ){
			case 0:
				image.SetTexture( uvMan.GetTexUVList( "chara_det_pack" ), uvMan.GetUVData( "ch_det_txt_00" ) );
				break;
			case 1:
				image.SetTexture( uvMan.GetTexUVList( "chara_det_pack" ), uvMan.GetUVData( "ch_det_txt_01" ) );
				break;
			case 2:
				image.SetTexture( uvMan.GetTexUVList( "chara_det_pack" ), uvMan.GetUVData( "ch_det_txt_02" ) );
				break;
			}
		}
		
		public void SetSkillText( string text ){
			SetText( "sw_skill_txt", text, true );
		}
		
		/// <summary>
		/// Switches the base, kind icon, description, kind label and name views on or off together,
		/// so they are always visible as a group.
		/// </summary>
		public void SetPanelShow( bool show ) {
			ImageView	base_image	= (ImageView)layout.Root.FindViewByExId( "sw_skill_base" );
			base_image.Show	= show;
			ImageView	q_image	= (ImageView)layout.Root.FindViewByExId( "sw_skill_txt_q" );
			q_image.Show	= show;
			TextView	text	= (TextView)layout.Root.FindViewByExId( "sw_skill_txt" );
			text.Show	= show;
			TextView	kind	= (TextView)layout.Root.FindViewByExId( "sw_skill_skill_kind" );
			kind.Show	= show;
			TextView	skill	= (TextView)layout.Root.FindViewByExId( "sw_skill_skill" );
			skill.Show	= show;
		}
		public void SetAbilityChara( int id ){}
		
		public void SetShowDetailButton( bool show ){
			if( show ){
				m_button.Show();
			}else{
				m_button.Hide();
			}
		}
	}
	/// <summary>
	/// Shows an ability's name and text next to a character icon and a detail button, both attached
	/// as children in Awake.
	/// </summary>
	public class clQGuiCharaAbilityPanel : clQGuiBase{
		clQGuiCharacter		m_character;
		clQGuiDetailButton	m_button;
		public clQGuiCharaAbilityPanel() : base( PostRenderManager.emGuiLayer.DEFAULT )
		{
		}
		protected override void Awake(){
			
			AssetBundleFileInfo	info	= new AssetBundleFileInfo();
			info.bundle	= "Layout_chara_det";
			info.layout	= "chara_det_sw_abi_layout";
			info.pack_list.Add( "chara_det_pack" );
			bundle_file_info_list.Add( info );
			
			//共通テクスチャ
			var	common	= new AssetBundleFileInfo();
			common.bundle	= "Layout_common";
			common.pack_list.Add( "common_00_pack" );
			bundle_file_info_list.Add( common );
			
			m_character		= new clQGuiCharacter();
			AddChild( "ch", m_character );
			
			m_button		= new clQGuiDetailButton();
			AddChild( "btn_det", m_button );
			
		}
		
		public void SetSkillName( string name ) {
			SetText( "sw_abi_abi", name, true );
			// Unlike the skill panel, setting the name also makes the name view visible, so a
			// panel force-hidden earlier shows its name again.
			TextView	text	= (TextView)layout.Root.FindViewByExId( "sw_abi_abi" );
			text.Show	= true;
		}
		public void SetSkillKind( int kind ){}
		
		public void SetSkillText( string text ) {
			SetText( "sw_abi_txt", text, true );
			TextView	message	= (TextView)layout.Root.FindViewByExId( "sw_abi_txt" );
			message.Show	= true;
		}
		
		/// <summary>
		/// Hiding clears the character's icon data. Showing does not restore it: it hides only the
		/// rarity and status, leaving the icon visible without those extras.
		/// </summary>
		public void SetPanelShow( bool show ){
			if( show == false ){
				m_character.HideIconData();
			}else{
				m_character.HideRarity();
				m_character.HideStatus();
			}
		}
		
		/// <summary>
		/// Hides or shows the base, text, name and name shadow together, then applies the matching
		/// icon state and detail-button state.
		/// </summary>
		public void SetPanelForceHide( bool hide ) {
			ImageView	base_image	= (ImageView)layout.Root.FindViewByExId( "sw_abi_base" );
			base_image.Show	= !hide;
			TextView	text	= (TextView)layout.Root.FindViewByExId( "sw_abi_txt" );
			text.Show	= !hide;
			
			TextView	shadow	= (TextView)layout.Root.FindViewByExId( "sw_abi_abi_shadow" );
			shadow.Show	= !hide;
			TextView	name	= (TextView)layout.Root.FindViewByExId( "sw_abi_abi" );
			name.Show	= !hide;
			
			if(hide){
				m_character.HideIconData();
				m_button.Hide();
			}else{
				m_character.HideRarity();
				m_character.HideStatus();
				m_button.Show();
			}
		}
		
		public void SetLockLevel( int lv ){
			// Takes the "party_org_ability_msg" text from the "T_Party" message set, runs it and
			// the level through TextReplace.Num, and shows the result as the ability text. Because
			// SetSkillText makes that view visible, it appears even if it was hidden.
			string message	= LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.Num(
				LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage( "T_Party", "party_org_ability_msg" ), lv );
			SetSkillText( message );
		}
		
		public void SetSelectable( bool isSelectable ) {
			m_character.SetSelectable( isSelectable );
		}
		
		public void SetAbilityChara( int id ) {
			// Only positive ids set a character; 0 or a negative id clears the icon instead.
			if( id > 0 ) {
				m_character.SetCharacter( id );
			}else{
				m_character.HideIconData();
			}
		}
		public void SetShowDetailButton( bool show ){
			if( show ){
				m_button.Show();
			}else{
				m_button.Hide();
			}
		}
	}
}
