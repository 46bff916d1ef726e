/*
 * Runs the main shop screen, and most of its flow is driven by the Lua script Shop.lua through Lua
 * callbacks such as UpdateEnter, UpdateLeave and CallBackGUIButton. Sub-screens such as the gem
 * shop are pushed onto a LocalSceneList. While one is open it takes updates, the back key and GUI
 * drawing, and on removal BackFromLocalScene restores the main GUI. A coroutine created in DoStart
 * waits for the shared main menu and fills it with player data, and it blocks the rest of the
 * update until it finishes. The script also reaches the recovery and holder-up server requests
 * through paired create, send and running-check methods.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LuaInterface;
using LanbeTix;
using LanbeTix.Gfx;
using LanbeTix.Script;
using LandeLor.Game.Menu;
using System.Reflection;
using LandeLor.Core;
using LandeLor.Net;

namespace LandeLor.Game {
public class ShopScene : GameSceneBase {
	public enum E_STEP {
		eStepMain, 
		eStepRecover, 
		eStepExtention, 
		eStepOut, 
	}
	
	public class ShopButtonDelegate : InputDelegate {
		public ShopButtonDelegate(MainSceneBase parent) : base(parent) {}

		public override bool OffEdgeFunc(params object[] param) {
			ShopScene scene = (ShopScene)ParentScene;
			// Touch is locked when a shop button is pressed and restored in AnimeEndFunc only when
			// no local scene is open.
			scene.m_caption.EnableTouchCheck(false);
			
			Singleton<BelratorGlobal>.Instance.SetMainMenuEnableTouchCheck(false);
			scene.permitBtnTouch = false;
			
			return false;
		}
		
		public override bool AnimeEndFunc(params object[] param) {
			if (param.Length >= 1) {
				ShopScene scene = (ShopScene)ParentScene;
				
				// While a sub-scene is on the stack, taps are neither forwarded to Lua nor
				// followed by touch being unlocked here.
				if (scene.m_local_scene.Count == 0) {
					int n = int.Parse(param[0].ToString());
					LuaFunction CallBackGUIButton = scene.m_lua.GetFunction ("CallBackGUIButton");
					CallBackGUIButton.Call (n);
					scene.m_caption.EnableTouchCheck(true);

					Singleton<BelratorGlobal>.Instance.SetMainMenuEnableTouchCheck(true);
					scene.permitBtnTouch = true;
				}
			}
			return false;
		}
	}
	
	public class CaptionDelegate : InputDelegate {
		public CaptionDelegate(MainSceneBase parent) : base(parent) {}
		
		public override bool AnimeEndFunc(params object[] param) {
			ShopScene scene = (ShopScene)ParentScene;
			
			Singleton<BelratorGlobal>.Instance.SetMainMenuEnableTouchCheck(false);
			// The caption button always goes back to MapScene, turning main-menu touch off first.
			scene.NextScene("MapScene");
			
			return false;
		}
	}
	public override bool PermitBtnTouch()
	{
		return(permitBtnTouch);
	}
	private LocalSceneList m_local_scene;

	private clQGuiShop			m_gui;
	public clQGuiMenuCaption	m_caption;
	private clQGuiBackGround	m_bg;

	private E_STEP m_step;
	public E_STEP MainStep {
		get { return m_step; }
		set { m_step = value; }
	}

	private IEnumerator	m_proc_func = null;
	/// <summary>
	/// Main-menu loading coroutine stepped by DoUpdateMain, and null once it has finished.
	/// </summary>
	private IEnumerator	m_func_enum = null;
	private bool m_gem_shop_destroy_req;
	private GameObject m_gemshop_obj;
	public void CreateGemShopSubScene() {
		if (this.m_gemshop_obj == null) {
			this.m_gemshop_obj = new GameObject("GemShopScene");
		}
		// A new GemShopScene component is added on every call, including when the GameObject is
		// reused; destroying the object removes all of them at once.
		GemShopScene scene = this.m_gemshop_obj.AddComponent<GemShopScene>();
		scene.Init(m_local_scene);
		m_local_scene.PushScene(scene);
	}
	public void DestroyGemShopSubScene() {	
		if (this.m_gemshop_obj != null) {
			Object.Destroy(this.m_gemshop_obj);
			this.m_gemshop_obj = null;
		}
	}

	protected override void DoAwake() {
		GameManager.Instance.LoadingInfo = true;
		// Local Scene
		m_local_scene = new LocalSceneList();
		// When a local scene is removed, BackFromLocalScene runs; the local scene list can also
		// restore button touch through SetPermitBtnTouchParam.
		m_local_scene.RemoveFunc = BackFromLocalScene; 
		m_local_scene.SetReturnPermitBtnTouch = SetPermitBtnTouchParam;
		m_local_scene.DoAwake();

		//	メインGUI
		m_gui = new clQGuiShop();
		m_gui.Load();
		m_gui.SetDelegate(new ShopButtonDelegate(this));

		//	ステップ
		m_step = E_STEP.eStepMain;

		//	ボタンキャプションGUI
		m_caption = Singleton<BelratorGlobal>.Instance.Caption;
		m_caption.SetDelegate(new CaptionDelegate(this));
		
		//	共通ボタンのデリゲートを初期化
		InitializeCommonGui();
	}
	protected override void DoStart() {
		base.DoStart();
		
		InitializeLua("Lua/Shop/Shop.lua");

		if (Singleton<BelratorGlobal>.Instance.CreateMainMenu()) {
			m_func_enum = LoadMainMenuInSubScene();
		}
		m_bg = Singleton<BelratorGlobal>.Instance.BackGround;
	}
	public override bool IsReady() {
		//	準備チェック
		bool result = base.IsReady();
		result &= m_gui.IsReady();
		// Each call that finds everything ready also hides the loading info, shows the background
		// and enables touch.
		if(result)
		{
			GameManager.Instance.LoadingInfo = false;
			m_bg.In();
			Singleton<BelratorGlobal>.Instance.SetMainMenuEnableTouchCheck(true);
			permitBtnTouch = true;

		}
		return(result);
	}
	protected override bool DoUpdateEnter() {
		LuaFunction f = m_lua.GetFunction ("UpdateEnter");
		// The script returns true once the enter phase is finished.
		bool result = (bool)f.Call (Time.deltaTime) [0];
		return result;
	}
	
	protected override void DoUpdateMain() {
		if (m_func_enum != null) {
			// While the menu coroutine runs, Lua, local scenes and the back key are all skipped;
			// only the shared GUI keeps updating.
			if (!m_func_enum.MoveNext()) {
				m_func_enum = null;
			}
			// メニュー下部は処理継続
			GameManager.Instance.QguiManager.Updete();
			return;
		}
		// The gem shop destruction requested by BackFromLocalScene is deferred to this point in
		// the next update.
		if (m_gem_shop_destroy_req) {	
			DestroyGemShopSubScene();
			m_gem_shop_destroy_req = false;
		}

		UpdateLua (Time.deltaTime);
		m_local_scene.DoUpdate();

		// The back key is ignored while a network session runs. Otherwise it goes to the top local
		// scene, or leaves for MapScene when none is open.
		if (InputManager.Instance.EdgeBackButton
		&&	!SingletonMonoBehaviour<NetGameSession>.Instance.IsRun) {
			if (m_local_scene.Count > 0) {
				m_local_scene.Current.PushBackKey();
			}else {
				Singleton<BelratorGlobal>.Instance.SetMainMenuEnableTouchCheck(false);
				NextScene("MapScene");
			}
		}
	}
	protected override void DoOnGUI() {
		m_local_scene.DoOnGui();
	}
	
	protected override bool DoUpdateLeave() {
		LuaFunction f = m_lua.GetFunction("UpdateLeave");
		bool flag = (bool)f.Call(Time.deltaTime)[0];

		//	GUIの追加アニメーションチェック
		GameManager.Instance.QguiManager.Updete();
		
		// The base leave runs only once the script reports that leaving is finished, but the
		// popups are closed on every call.
		if (flag) base.DoUpdateLeave();

		if (GetPopupWindow1() != null) GetPopupWindow1().Out();
		if (GetPopupWindow2() != null) GetPopupWindow2().Out();
		return flag;
	}

	public void CreateLocalScene(string name) {
		Assembly asm = Assembly.GetExecutingAssembly();
		// name is a class in the LandeLor.Game namespace, built through a constructor that takes
		// the LocalSceneList.
		LocalSceneBase scene = (LocalSceneBase)asm.CreateInstance (
				string.Format("LandeLor.Game."+name), false, BindingFlags.CreateInstance, null, new object[] { m_local_scene }, null, null);
		
		m_local_scene.PushScene(scene);
	}
	private IEnumerator LoadMainMenuInSubScene() {
		//	メインメニューのロード待ち
		clQGuiMainMenu main = Singleton<BelratorGlobal>.Instance.MainMenu;
		// Waits until the main menu is ready and no asset bundle data is still loading.
		while (!main.IsReady() || Singleton<DlMessageManager>.Instance.IsLoadingAssetBundleData()) {
			yield return null;
		}
		
		//	メインの設定
		//	表示
		main.In();
		
		//	個人情報反映
		clPlayerInfo player = Singleton<BelratorGlobal>.Instance.PlayerInfo;

		//	― ナンスマ：EXPゲージのパーセンテージ計算
		int ExpPar = 50;
		//	― ナンスマ：EMゲージのパーセンテージ計算
		int MgPar = 0;
		// The guard avoids dividing by zero; e.g. MpNow 30 and MpMax 120 give 30*100/120 = 25
		// percent.
		if(0 < player.MpMax) {
			MgPar = player.MpNow * 100 / player.MpMax;
		}
		main.In();
		main.SetExpGauge(ExpPar, 60);
		main.SetMagicGauge(MgPar, 60);
		main.ChangeLevel(player.Level);
		main.ChangeGemNum(player.Jems);
		main.ChangeCoinNum(player.Coin);
		//	SPからの現在の値と増加時間
		main.ChangeRecoverTime(10, 35);
		main.ChangeMagicPoint(100, 400);
	}

	private void BackFromLocalScene() {
		m_gui.In();
		m_caption.In();
		// The gem shop object is destroyed on the next DoUpdateMain.
		m_gem_shop_destroy_req = true;
	}

	private void SetPermitBtnTouchParam(bool flag)
	{
		permitBtnTouch	= flag;
	}

	public clQGuiPopWin01 GetOneButtonPopup() {
		return GetPopupWindow1();
	}
	public clQGuiPopWin02 GetTwoButtonPopup() {
		return GetPopupWindow2();
	}

	public LocalSceneList GetLocalSceneList() {
		return m_local_scene;
	}

	private ShopRecovery ProtoRecovery;
	public void CreateRecoveryProtocol() {
		// Create must be called before Send or IsRun, since both use the field it sets; the same
		// holds for the holder-up trio.
		ProtoRecovery = new ShopRecovery();
	}
	public void SendRecoveryProtocol() {
		ProtoRecovery.Send();
	}
	public bool IsRunRecoveryProtocol() {
		return ProtoRecovery.IsRun();
	}

	private ShopHolderUp ProtoHolderUp;
	public void CreateHolderUpProtocol() {
		ProtoHolderUp = new ShopHolderUp();
	}
	public void SendHolderUpProtocol() {
		ProtoHolderUp.Send();
	}
	public bool IsRunHolderUpProtocol() {
		return ProtoHolderUp.IsRun();
	}

	public int GetLocalSceneCnt() {
		return m_local_scene.Count;
	}

	public void ReleaseLocalScene() {

		// Releases the top scene before popping it, and does nothing when the stack is empty.
		if (m_local_scene.Count > 0) {
			m_local_scene.Current.Release();
			m_local_scene.PopScene();
		}
	}
}
}
