/*
 * Provides the user policy screens of the title flow: a text viewer with a back button, and an
 * agreement dialog with view-policy, agree and decline buttons. Each screen is a root layout that
 * attaches one popup and passes its queries on to that popup. Button queries also play feedback
 * sounds. The viewer's popup plays the cancel sound itself, while the agreement root plays enter
 * for view and agree and cancel for decline around its popup's plain queries. Policy text is
 * supplied as text parts appended to the popup's "listspace" scroll view.
 */
namespace LandeLor
{
  class clQGuiUserPolicy : clQGuiBase
  {
    public clQGuiUserPolicy() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
    {
    }

    protected override void Awake()
    {
      {
        clQGuiBase.AssetBundleFileInfo info = new clQGuiBase.AssetBundleFileInfo();

        info.bundle = "Layout_title";
        info.layout = "title_root_tit_typ2_layout";
        info.anim_list.Add( "title_root_tit_typ2_anim" );
        info.pack_list.Add( "title_pack" );

        // The root layout carries the frame animation, and the popup with the text and back button
        // is attached under "typ_2".
        bundle_file_info_list.Add( info );
      }
      m_pop = new clQGuiUserPolicyPop();

      AddChild( "typ_2", m_pop );
    }

    public void SetPolicyText( clQGuiTextPart text )
    {
      m_pop.SetPolicyText( text );
    }

    public bool IsPushBack()
    {
      // The cancel sound is played inside the popup's IsPushBack, so this wrapper adds none.
      return m_pop.IsPushBack();
    }

    private clQGuiUserPolicyPop m_pop;
  }

  class clQGuiUserPolicyPop : clQGuiBase
  {
    public clQGuiUserPolicyPop() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
    {
    }

    protected override void Awake()
    {
      {
        clQGuiBase.AssetBundleFileInfo info = new clQGuiBase.AssetBundleFileInfo();

        info.bundle = "Layout_title";
        info.layout = "title_sw_tit_typ2_kiyakutxt_layout";
        info.pack_list.Add( "title_pack" );

        bundle_file_info_list.Add( info );
      }
      {
        clQGuiBase.AssetBundleFileInfo info = new clQGuiBase.AssetBundleFileInfo();

        info.bundle = "Layout_common";
        info.pack_list.Add( "common_00_pack" );

        bundle_file_info_list.Add( info );
      }
      {
        clQGuiBase.AssetBundleFileInfo info = new clQGuiBase.AssetBundleFileInfo();

        // The event bundle is registered by name only, with no layout or pack.
        info.bundle = "Layout_event";

        bundle_file_info_list.Add( info );
      }

      m_Back = new clQGuiButton( LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT );
      {
        clQGuiBase.AssetBundleFileInfo info = new clQGuiBase.AssetBundleFileInfo();

        info.bundle = "Layout_title";
        info.layout = "title_sw_back_btn_layout";
        info.anim_list.Add( "title_sw_back_btn_anim" );
        info.pack_list.Add( "title_pack" );

        m_Back.AddBundleFileInfo( info );
      }

      AddChild( "btn_back", (clQGuiBase)m_Back );
    }

    protected override void DoUpdate()
    {
      // Touch input is forwarded on every update before the phase is checked, so the layout also
      // receives touches while animating in or out and while off.
      LanbeTix.TouchInfo touchinfo = LanbeTix.InputManager.Instance.GetTouchInfo( 0 );
      if ( touchinfo != null )
      {
        layout.Root.TouchUpdate(touchinfo);
      }

      switch ( m_phase )
      {
      case emPhase.ANIM_IN:
        // Once the intro animation ends, the "lo_" loops start, touch checking is enabled and the
        // phase moves to ON_00.
        if ( layout.Root.CheckAnimation() == false )
        {
          layout.Root.StartAllAnimLoop("lo_");
          EnableTouchCheck( true, true );
          this.m_phase = emPhase.ON_00;
        }
        break;
      case emPhase.ON_00:
        break;
      case emPhase.ANIM_EN:
        if ( layout.Root.CheckAnimation() == false )
        {
          Off();
        }
        break;
      case emPhase.OFF_00:
        // While off, the root is disabled again on every update. base.DoUpdate is not called in
        // any phase.
        layout.Root.enabled = false;
        break;
      }
    }

    public void SetPolicyText( clQGuiTextPart text )
    {
      // Each call appends another part; nothing already in the scroll view is removed.
      AddInScrollViewY( "listspace", text );
    }

    public bool IsPushBack()
    {
      // The button state is read once and reused both to decide on the sound and as the return
      // value.
      bool ret = m_Back.GetOffEdge();

      if ( ret == true )
      {
        // Every call that returns true plays the cancel sound once.
        LandeLor.Game.GameManager.Instance.SoundManager.PlaySE( LandeLor.Game.SoundManager.eSoundID.SE_CANCEL, false );
      }
      return ret;
    }

    private clQGuiButton     m_Back;
  }

  class clQGuiUserPolicyAgreement : clQGuiBase
  {
    public clQGuiUserPolicyAgreement() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
    {
    }

    protected override void Awake()
    {
      {
        clQGuiBase.AssetBundleFileInfo info = new clQGuiBase.AssetBundleFileInfo();

        info.bundle = "Layout_title";
        info.layout = "title_root_tit_typ1_layout";
        info.anim_list.Add( "title_root_tit_typ1_anim" );
        info.pack_list.Add( "title_pack" );

        bundle_file_info_list.Add( info );
      }
      m_pop = new clQGuiUserPolicyAgreementPop();

      AddChild( "typ_1", m_pop );
    }

    public override void Out()
    {
      // Out on an already-off dialog returns at once; otherwise the "en_" animations start and the
      // phase becomes ANIM_EN.
      if ( IsOff() )
      {
        return;
      }
      layout.Root.StartAllAnimGoStop("en_");
      m_phase = emPhase.ANIM_EN;
    }

    public bool IsPushUserPolicy()
    {
      // Viewing the policy and agreeing play the enter sound, while declining plays the cancel
      // sound.
      bool ret = m_pop.IsPushUserPolicy();

      if ( ret == true )
      {
        LandeLor.Game.GameManager.Instance.SoundManager.PlaySE( LandeLor.Game.SoundManager.eSoundID.SE_ENTER, false );
      }
      return ret;
    }

    public bool IsPushAgree()
    {
      bool ret = m_pop.IsPushAgree();

      if ( ret == true )
      {
        LandeLor.Game.GameManager.Instance.SoundManager.PlaySE( LandeLor.Game.SoundManager.eSoundID.SE_ENTER, false );
      }
      return ret;
    }

    public bool IsPushDecline()
    {
      bool ret = m_pop.IsPushDecline();

      if ( ret == true )
      {
        LandeLor.Game.GameManager.Instance.SoundManager.PlaySE( LandeLor.Game.SoundManager.eSoundID.SE_CANCEL, false );
      }
      return ret;
    }

    private clQGuiUserPolicyAgreementPop m_pop;
  }

  class clQGuiUserPolicyAgreementPop : clQGuiBase
  {
    public clQGuiUserPolicyAgreementPop() : base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
    {
    }

    protected override void Awake()
    {
      {
        clQGuiBase.AssetBundleFileInfo info = new clQGuiBase.AssetBundleFileInfo();

        info.bundle = "Layout_title";
        info.layout = "title_sw_tit_typ1_kiyaku_layout";
        info.pack_list.Add( "title_pack" );

        bundle_file_info_list.Add( info );
      }

      m_DispUserPolicy = new clQGuiButton( LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT );
      {
        clQGuiBase.AssetBundleFileInfo info = new clQGuiBase.AssetBundleFileInfo();

        info.bundle = "Layout_title";
        info.layout = "title_sw_tit_btn_b_anim_layout";
        info.anim_list.Add( "title_sw_tit_btn_b_anim_anim" );
        info.pack_list.Add( "title_pack" );

        m_DispUserPolicy.AddBundleFileInfo( info );
      }

      // Anchors tie each button to its slot: view policy at "btn_b", agree at "btn_a_01", decline
      // at "btn_a_00".
      AddChild( "btn_b", (clQGuiBase)m_DispUserPolicy );

      m_Agree = new clQGuiButton( LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT );
      {
        clQGuiBase.AssetBundleFileInfo info = new clQGuiBase.AssetBundleFileInfo();

        info.bundle = "Layout_title";
        info.layout = "title_sw_tit_btn_a_anim_layout";
        info.anim_list.Add( "title_sw_tit_btn_a_anim_anim" );
        info.pack_list.Add( "title_pack" );

        m_Agree.AddBundleFileInfo( info );
      }

      AddChild( "btn_a_01", (clQGuiBase)m_Agree );

      m_Decline = new clQGuiButton( LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT );
      {
        clQGuiBase.AssetBundleFileInfo info = new clQGuiBase.AssetBundleFileInfo();

        info.bundle = "Layout_title";
        info.layout = "title_sw_tit_btn_a2_anim_layout";
        info.anim_list.Add( "title_sw_tit_btn_a2_anim_anim" );
        info.pack_list.Add( "title_pack" );

        m_Decline.AddBundleFileInfo( info );
      }

      AddChild( "btn_a_00", (clQGuiBase)m_Decline );
    }

    protected override void Initialize()
    {
      // The title text is set in Initialize because the layout element exists only from then on.
      SetText( "sw_tit_typ1_kiyaku_kiyaku",   "T_Title",   "Agreement_Title",  true );
    }

    public bool IsPushUserPolicy()
    {
      return m_DispUserPolicy.GetOffEdge();
    }

    public bool IsPushAgree()
    {
      return m_Agree.GetOffEdge();
    }

    public bool IsPushDecline()
    {
      return m_Decline.GetOffEdge();
    }

    private clQGuiButton m_DispUserPolicy;
    private clQGuiButton m_Agree;
    private clQGuiButton m_Decline;
  }
}
