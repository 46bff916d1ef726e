/*
 * Shows the quest reward popup. DoAwake loads the Lua script and creates the result popup on
 * POPUP4 above its own background overlay on POPUP3. IsReady waits for both before enabling button
 * touch. DoFinalize deletes and nulls both before the base cleanup, and GetBGGUI exposes the
 * overlay.
 */
using UnityEngine;
using LanbeTix.Gfx;

namespace LandeLor.Game
{
	public class QuestRewardScene : LocalSceneBase
	{
		private clQGuiResultPop02 m_gui;
		private clQGuiBackGroundOverlay m_qgui_overlay;

	public QuestRewardScene( LocalSceneList parent ) : base( parent ){}
	public int LOCAL{
		get;
		set;
	}
	public override void DoAwake()
	{
		InitializeLua( "Lua/Map/QuestReward.lua" );
		m_gui = new clQGuiResultPop02( PostRenderManager.emGuiLayer.POPUP4 );
		m_gui.Load();
		m_qgui_overlay = new clQGuiBackGroundOverlay( PostRenderManager.emGuiLayer.POPUP3 );
		m_qgui_overlay.Load();
	}
	public override void DoFinalize()
	{
		if( m_gui != null ){
			m_gui.Delete();
			m_gui = null;
		}
		if( m_qgui_overlay != null ){
			m_qgui_overlay.Delete();
			m_qgui_overlay = null;
		}
		base.DoFinalize();
	}
	public clQGuiBackGroundOverlay GetBGGUI()
	{
		return m_qgui_overlay;
	}
	public override bool IsReady()
	{
		if( !base.IsReady() ){
			return false;
		}
		if( m_gui == null || !m_gui.IsReady() ){
			return false;
		}
		if( m_qgui_overlay == null || !m_qgui_overlay.IsReady() ){
			return false;
		}
		SetPermitBtnTouch( true );
		return true;
	}
	}
}
