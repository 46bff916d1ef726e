/*
 * Shows a rules popup with two panels attached at the same "evrule" anchor and two toggle buttons
 * that choose between them. m_Buttons and m_Panel use the same indexes: 0 is the left clear-reward
 * button and the first panel, 1 is the right rank-reward button and the second panel. Each update
 * polls both buttons and calls SetDispType. That sets the chosen button's toggle state to 1 and
 * brings its panel in, while the other button is set to 0 and its panel is sent out.
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
  public class clQGuiSagelympicsRule : clQGuiBase
  {
    public const int PANEL_NUM = 2;

    public clQGuiSagelympicsRule() : base( PostRenderManager.emGuiLayer.POPUP3 )
    {
    }

    public clQGuiEventRulePanel[] Panel
    {
      get
      {
        return m_Panel;
      }
    }

    protected override void Awake()
    {
      //! ランク報酬ボタンを生成
      m_Right = new clQGuiEventPartsToggleButtonRightLarge();
      m_Right.ButtonSE = clQGuiButton.BUTTON_SE.eEnter;

      //! クリア報酬ボタンを生成
      m_Left = new clQGuiEventPartsToggleButtonLeftLarge();
      m_Left.ButtonSE = clQGuiButton.BUTTON_SE.eEnter;

      //! ルールパネルのzを設定
      clQGuiBase.AssetBundleFileInfo info = new clQGuiBase.AssetBundleFileInfo();

      info.bundle = "Layout_event";
      info.layout = "event_root_evrulerewa_02_layout";
      info.anim_list.Add( "event_root_evrulerewa_02_anim" );
      info.pack_list.Add( "event_pack" );
      AddBundleFileInfo( info );

      //! ルールパネルを作成
      m_Panel = new clQGuiEventRulePanel[PANEL_NUM];
      for ( int i = 0; i < PANEL_NUM; ++i )
      {
        m_Panel[i] = new clQGuiEventRulePanel();
        // Both panels share the "evrule" anchor, so the In and Out calls in SetDispType are what
        // separate them.
        AddChild( "evrule", m_Panel[i] );
      }

      //! クリア報酬ボタンを登録
      AddChild( "btn_cl_0", m_Left );

      //! ランク報酬ボタンを登録
      AddChild( "btn_c_1", m_Right );

      // The order of this array must match m_Panel, because SetDispType uses one index for both.
      m_Buttons = new clQGuiEventPartsToggleButtonBase[2];
      m_Buttons[0] = m_Left;
      m_Buttons[1] = m_Right;
    }

    protected override void Initialize()
    {
      //! /clQGuiEventPartsToggleButtonベースクラスのStateの設定に反映されてしまうのでずらす
      m_Left.SetTextType( 2 );
      m_Right.SetTextType( 4 );
    }

    /// <summary>
    /// 終了演出
    /// </summary>
    public override void Out()
    {
      if ( IsOff() == true )
      {
        return;
      }

      layout.Root.StartAllAnimGoStop( "en_" );
      m_phase = emPhase.ANIM_EN;
    }

    /// <summary>
    /// 開始演出
    /// </summary>
    public override void In()
    {
      // In works only from OFF_00. It brings in the toggle buttons but not the panels, which
      // SetDispType handles.
      if ( m_phase != emPhase.OFF_00 )
      {
        return;
      }

      layout.Root.enabled = true;
      layout.Root.StartAllAnimGoStop( "in_" );
      m_Right.In();
      m_Left.In();
      layout.Root.SetActiveGameObject( true );
      LayoutDraw = true;
      m_phase = emPhase.ANIM_IN;
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    protected override void DoUpdate()
    {
      // If both buttons report a press in the same update, SetDispType(1) runs last and the rank
      // reward panel is the one shown.
      if ( IsPushClearReward() == true )
      {
        SetDispType( 0 );
      }

      if ( IsPushRankReward() == true )
      {
        SetDispType( 1 );
      }

      base.DoUpdate();
    }

    /// <summary>
    /// クリア報酬ボタンが押されているかの取得
    /// </summary>
    /// <returns>押されていればtrue、押されていなければfalse</returns>
    public bool IsPushClearReward()
    {
      return m_Left.GetOffEdge();
    }

    /// <summary>
    /// ランク報酬ボタンが押されているかの取得
    /// </summary>
    /// <returns>押されていればtrue、押されていなければfalse</returns>
    public bool IsPushRankReward()
    {
      return m_Right.GetOffEdge();
    }

    public void SetDispType( int type )
    {
      // Types outside 0 to PANEL_NUM-1 are ignored, leaving the current toggle and panel states as
      // they are.
      if ( ( type < 0 ) || ( type >= PANEL_NUM ) )
      {
        return;
      }

      // For type 0, button 0 gets state 1 and panel 0 comes in, while button 1 gets state 0 and
      // panel 1 goes out.
      for ( int i = 0; i < PANEL_NUM; i++ )
      {
        if ( type == i )
        {
          m_Buttons[i].SetToggleState( 1 );
          m_Panel[i].In();
        }
        else
        {
          m_Buttons[i].SetToggleState( 0 );
          m_Panel[i].Out();
        }
      }
    }

    clQGuiEventPartsToggleButtonRightLarge m_Right;
    clQGuiEventPartsToggleButtonLeftLarge m_Left;

    clQGuiEventPartsToggleButtonBase[] m_Buttons;
    clQGuiEventRulePanel[] m_Panel;
  }
}
