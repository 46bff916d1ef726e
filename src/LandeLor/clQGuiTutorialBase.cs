/*
 * Shared base for tutorial steps on the POPUP5 layer: it owns three talk text slots, a skip button
 * and the root talk layout, and tracks which numbered marker is shown. Callers drive a step with
 * EnterTutorial and LeaveTutorial, which call the subclass's doEnter and doLeave and record the
 * types being entered and left. DoUpdate clears those records once isPlaying turns false, so
 * IsAnim is true only while a switch animates. Text calls go to the slot chosen by m_TextPos.
 */
using UnityEngine;
using LandeLor.Game.Common;
using LandeLor.Game.Adx;
using LandeLor.Game.Menu;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
	internal abstract class clQGuiTutorialBase : clQGuiBase
	{
		/// <summary>
		/// -1 marks no type; subclasses map 0 and up to their markers.
		/// </summary>
		protected const int	TUTORIALTYPE_NOTPLAY = -1;
		protected const int TUTORIAL_TEXTPOS_DEFAULT	= 0;
		protected const int TUTORIAL_TEXTPOS_BOTTOM		= 1;
		protected const int TUTORIAL_TEXTPOS_TOP		= 2;
		private const int TUTORIAL_TEXTPOS_NUM = 3;
		/// <summary>
		/// m_DispType is the type now shown; m_EnterType and m_LeaveType hold types whose in or out
		/// animation has not yet been seen to finish.
		/// </summary>
		protected int m_DispType = TUTORIALTYPE_NOTPLAY;
		protected int m_EnterType = TUTORIALTYPE_NOTPLAY;
		protected int m_LeaveType = TUTORIALTYPE_NOTPLAY;

		private clQGuiTutorialBase()
			: base( PostRenderManager.emGuiLayer.DEFAULT )
		{

		}
		public clQGuiTutorialBase(int TalkTextPos)
			: base(PostRenderManager.emGuiLayer.POPUP5) {
			m_TextPos = TalkTextPos;
			// One talk text per position, indexed by the TUTORIAL_TEXTPOS values and attached
			// under base, base2 and base3.
			m_Text = new clQGuiTalkText[TUTORIAL_TEXTPOS_NUM];
			for ( int i =0; i< TUTORIAL_TEXTPOS_NUM; i++){
				m_Text[i] = new clQGuiTalkText();
				string basename = "base";
				switch (i) {
					case TUTORIAL_TEXTPOS_DEFAULT: basename = "base"; break;
					case TUTORIAL_TEXTPOS_BOTTOM: basename = "base2"; break;
					case TUTORIAL_TEXTPOS_TOP: basename = "base3"; break;
				}
				AddChild(basename, m_Text[i]);
			}
		}

		public clQGuiTalkText[] Text
		{
			get
			{
				return m_Text;
			}
		}

		clQGuiTalkText[] m_Text;
		clQGuiTalkSkipButton m_button;
		int m_TextPos;

		/// 生成時処理
		protected sealed override void Awake()
		{
			AssetBundleFileInfo file = new AssetBundleFileInfo();
			file.bundle	= "Layout_talk";
			file.layout = "talk_root_talk_layout";
			file.pack_list.Add( "talk_pack" ); // パック情報（テキスト情報）

			AddBundleFileInfo( file );

			m_button = new clQGuiTalkSkipButton();
			AddChild("skip", m_button);

			// Runs last, so subclass markers are added after the root layout and the skip button.
			doAwake();
		}
		protected abstract void doAwake(); //オーバーライド想定

		/// 初期化
		protected override void Initialize()
		{
			(layout.Root.FindViewById("pos1") as ImageView).IsRender = false;
			(layout.Root.FindViewById("pos2") as ImageView).IsRender = false;
			(layout.Root.FindViewById("pos3") as ImageView).IsRender = false;
			(layout.Root.FindViewById("pos4") as ImageView).IsRender = false;
			(layout.Root.FindViewById("pos5") as ImageView).IsRender = false;
			(layout.Root.FindViewById("pos6") as ImageView).IsRender = false;
			(layout.Root.FindViewById("pos7") as ImageView).IsRender = false;
			(layout.Root.FindViewById("pos8") as ImageView).IsRender = false;
			(layout.Root.FindViewById("pos9") as ImageView).IsRender = false;
		}


		/// 更新
		protected override void DoUpdate()
		{
			switch( m_phase ) 	//状態別更新
			{
				case emPhase.ANIM_IN:
					if ( !layout.Root.CheckAnimation() ) {
						m_phase = emPhase.ON_00;
					}
					break;
				case emPhase.ON_00:
					break;
				case emPhase.ANIM_EN:
					if ( !layout.Root.CheckAnimation() ) {
						Off();
					}
					break;
				// Reaching OFF_00 forgets every tracked type, so the next EnterTutorial enters
				// even the type that was last shown.
				case emPhase.OFF_00:
					m_DispType = TUTORIALTYPE_NOTPLAY;
					m_EnterType = TUTORIALTYPE_NOTPLAY;
					m_LeaveType = TUTORIALTYPE_NOTPLAY;
					layout.Root.enabled = false;
					break;
			}

			// Drops the enter and leave records once the subclass says their animation is done;
			// IsAnim reads these same fields.
			if (m_EnterType != TUTORIALTYPE_NOTPLAY)
			{
				if (!isPlaying( m_EnterType) ) {
					m_EnterType = TUTORIALTYPE_NOTPLAY;
				}
			}
			if ( m_LeaveType != TUTORIALTYPE_NOTPLAY )
			{
				if (!isPlaying( m_LeaveType ) ) {
					m_LeaveType = TUTORIALTYPE_NOTPLAY;
				}
			}
		}

		/// インアニメーション開始
		public	override void	In()
		{
			// Starts only from OFF_00, so repeated calls during or after the slide-in do nothing.
			if ( m_phase != emPhase.OFF_00 ) return;
			if (nouse){ return; }	//非表示

			layout.Root.enabled = true;							// レイアウトを有効にする
			layout.Root.StartAllAnimGoStop( "in_" );					// インアニメの再生
			layout.Root.SetActiveGameObject( true );					// ゲームオブジェクトのアクティブを有効にする(ゲームオブジェクトをそれぞれアクティブ化で設定した場合にはコールが必要)
			LayoutDraw = true;

			m_phase = emPhase.ANIM_IN;
		}

		public void SetTextPos(int pos){
			// pos must be 0 to 2. The old slot slides out even when pos is unchanged, and the new
			// one then slides in.
			m_Text[m_TextPos].Out ();
			m_TextPos = pos;
			m_Text[m_TextPos].In ();
		}

		public void EnterBaseText()
		{
			m_Text[m_TextPos].In();
		}
		public void LeaveBaseText()
		{
			m_Text[m_TextPos].Out();
		}
		public void SetBaseText(string text)
		{
			m_Text[m_TextPos].SetBaseText(text);
		}
		public void SetBaseText(string bank, string label)
		{
			string message = LanbeTix.MessageManager.Instance.GetMessage(bank, label);
			SetBaseText(message);
		}
		public void SetBaseTextAlign(int align)
		{
			m_Text[m_TextPos].SetBaseTextAlign(align);
		}


		/// <summary>
		/// The name goes to all three slots, so it survives a later SetTextPos.
		/// </summary>
		public void SetNameText(string text) {
			foreach (var t in m_Text) {
				if (t != null) {
					t.SetNameText (text);
				}
			}
		}
		public void SetNameText(string bank, string label)
		{
			string message = LanbeTix.MessageManager.Instance.GetMessage(bank, label);
			SetNameText(message);
		}
		/// 移動エッジでの移動検知
		public override bool GetOffEdge()
		{
			return m_Text[m_TextPos].GetOffEdge();
		}
		public bool IsTextAnim(){
			return m_Text[m_TextPos].IsTextAnim ();
		}

		public void SkipText(){
			m_Text[m_TextPos].SkipText ();
		}

		/// <summary>
		/// Example: with type 0 shown, EnterTutorial(1) calls doLeave(0) and doEnter(1); if both
		/// succeed, m_LeaveType=0, m_EnterType=1 and m_DispType=1. Calling it again with 1 does
		/// nothing. If doEnter fails, nothing is recorded as shown, though the leave still stands.
		/// </summary>
		public void EnterTutorial(int tutrial_type)
		{
			if ( m_DispType != tutrial_type ) {
				if (m_DispType != TUTORIALTYPE_NOTPLAY)
				{
					if (doLeave( m_DispType ) ) {
						m_LeaveType = m_DispType;
					}
				}
				if (doEnter( tutrial_type ) ) {
					m_EnterType = tutrial_type;
					m_DispType = tutrial_type;
				}else {
					m_DispType = TUTORIALTYPE_NOTPLAY;
				}
			}
		}

		public void LeaveTutorial()
		{
			// If doLeave fails, the type stays shown.
			if ( m_DispType != TUTORIALTYPE_NOTPLAY ) {
				if (doLeave( m_DispType ) ) {
					m_LeaveType = m_DispType;
					m_DispType = TUTORIALTYPE_NOTPLAY;
				}
			}
		}

		public override bool IsAnim()
		{
			bool result = false;
			if ( m_EnterType != TUTORIALTYPE_NOTPLAY ) {
				result |= isPlaying(m_EnterType);
			}
			if( m_LeaveType != TUTORIALTYPE_NOTPLAY ){
				result |= isPlaying(m_LeaveType);
			}
			return result;
		}


		public void EndAction()
		{
			m_Text[m_TextPos].Out();
			doEndAction();
		}

		public bool IsFinishable()
		{
			// With nothing shown this passes -1; the base default and each override's default case
			// return true for it.
			return isFinishable(m_DispType);
		}

		public bool IsSkip()
		{
			return m_button.GetOffEdge();
		}

		public void EnterSkipButton()
		{
			m_button.In();
		}
		public void LeaveSkipButton()
		{
			m_button.Out();
		}

		protected abstract bool doEnter( int type );
		protected abstract bool isPlaying( int type );
		protected abstract bool doLeave( int type );
		protected virtual void doEndAction()
		{

		}
		/// <summary>
		/// Default for steps that never wait on a marker.
		/// </summary>
		protected virtual bool isFinishable( int type )
		{
			return true;
		}
	}
}
