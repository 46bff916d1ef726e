/*
 * Builds an event top screen: a root layout on the POPUP3 layer with one popup child that holds
 * rule, ranking and decide buttons, text fields and an event banner. The top object loads its
 * layout, attaches the popup under "ev_evtop" and plays the "en_" exit animation, and callers
 * reach the popup through Info. The banner needs three things that arrive separately: the banner
 * view found in Initialize, a UV list text requested in Awake, and a texture requested by
 * SetBanner. Each of those paths, plus In, calls trySetBannerTexture, which builds the banner only
 * once all three are present.
 */
using System;
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor
{
  public class clQGuiSagelympicsTop : clQGuiBase
  {
    public clQGuiSagelympicsTop() : base( PostRenderManager.emGuiLayer.POPUP3 )
    {
    }

    public clQGuiSagelympicsTopPopup Info
    {
      get
      {
        return m_Info;
      }
    }

    protected override void Awake()
    {
      //! トップ画面のzを設定
      clQGuiBase.AssetBundleFileInfo info = new clQGuiBase.AssetBundleFileInfo();

      info.bundle = "Layout_event";
      info.layout = "event_root_evtop_layout";
      info.anim_list.Add( "event_root_evtop_anim" );
      info.pack_list.Add( "event_pack" );
      AddBundleFileInfo( info );

      //! トップ画面のポップアップを作成
      m_Info = new clQGuiSagelympicsTopPopup();
      AddChild( "ev_evtop", m_Info );
    }

    /// <summary>
    /// 終了演出
    /// </summary>
    public override void Out()
    {
      // Calling Out on a screen that is already off returns at once, so the exit animation is not
      // restarted.
      if ( IsOff() == true )
      {
        return;
      }

      // Starts every animation whose name begins with "en_" and records the ANIM_EN phase, so the
      // exit animation's progress can be tracked by phase.
      layout.Root.StartAllAnimGoStop( "en_" );
      m_phase = emPhase.ANIM_EN;
    }

    private clQGuiSagelympicsTopPopup m_Info;
  }

  public class clQGuiSagelympicsTopPopup : clQGuiBase
  {
    public clQGuiSagelympicsTopPopup() : base( PostRenderManager.emGuiLayer.DEFAULT )
    {
    }

    protected override void Awake()
    {
      // The buttons are created first so that each one can be given its own layout entry in the
      // blocks below before it is attached.
      m_Rule = new clQGuiButton( PostRenderManager.emGuiLayer.DEFAULT );
      m_DispRank = new clQGuiButton( PostRenderManager.emGuiLayer.DEFAULT );
      m_Decide = new clQGuiButton( PostRenderManager.emGuiLayer.DEFAULT );
      {
        clQGuiBase.AssetBundleFileInfo info = new clQGuiBase.AssetBundleFileInfo();

        info.bundle = "Layout_event";
        info.layout = "event_sw_evtop_03_layout";
        info.pack_list.Add( "event_pack" );

        AddBundleFileInfo( info );
      }
      {
        clQGuiBase.AssetBundleFileInfo info = new clQGuiBase.AssetBundleFileInfo();

        info.bundle = "Layout_common";
        info.pack_list.Add( "common_00_pack" );

        AddBundleFileInfo( info );
      }
      {
        clQGuiBase.AssetBundleFileInfo info = new clQGuiBase.AssetBundleFileInfo();

        info.bundle = "Layout_event";
        info.layout = "event_sw_ev_btn_a_anim_layout";
        info.anim_list.Add( "event_sw_ev_btn_a_anim_anim" );
        info.pack_list.Add( "event_pack" );

        m_DispRank.AddBundleFileInfo( info );
      }
      {
        clQGuiBase.AssetBundleFileInfo info = new clQGuiBase.AssetBundleFileInfo();

        info.bundle = "Layout_event";
        info.layout = "event_sw_ev_btn_a_anim_layout";
        info.anim_list.Add( "event_sw_ev_btn_a_anim_anim" );
        info.pack_list.Add( "event_pack" );

        m_Rule.AddBundleFileInfo( info );
      }
      {
        clQGuiBase.AssetBundleFileInfo info = new clQGuiBase.AssetBundleFileInfo();

        info.bundle = "Layout_event";
        info.layout = "event_sw_ev_btn_bl_anim_layout";
        info.anim_list.Add( "event_sw_ev_btn_bl_anim_anim" );
        info.pack_list.Add( "event_pack" );

        m_Decide.AddBundleFileInfo( info );
        // bundle_file_info_list[1] comes from this popup's own list, so what the decide button
        // gets depends on the order in which entries were registered above; reordering those
        // blocks changes it.
        m_Decide.AddBundleFileInfo( bundle_file_info_list[ 1 ] );
      }
      // Only the decide button is given the enter sound here; the rule and ranking buttons keep
      // whatever clQGuiButton uses by default.
      m_Decide.ButtonSE = clQGuiButton.BUTTON_SE.eEnter;

      // Anchor names tie each button to its slot: rule at "btn_a_01", ranking at "btn_a_00",
      // decide at "btn_bl".
      AddChild( "btn_a_01", m_Rule );
      AddChild( "btn_a_00", m_DispRank );
      AddChild( "btn_bl",m_Decide );

      // The UV list file name includes the language setting, so a setting value L requests
      // "dl_event_pack_uvlist_L.xab". The result arrives in LoadedCommonUVData, and the 0 bound to
      // the callback is passed through but not read there.
      m_common.Request( "dl_event_pack_uvlist_" + Singleton<LandeLor.Game.BelratorGlobal>.Instance.SettingLanguage + ".xab", AssetBundleRequest.CreateCallBack( new AssetBundleRequest.CallBackBind<int>.CallBack( LoadedCommonUVData ), 0 ), true );
    }

    protected override void Initialize()
    {
      // Views are looked up once, after the layout exists. The setters below write through these
      // cached fields, so calling them before Initialize has run dereferences null.
      m_Limit = (TextView)layout.Root.FindViewById( "txt_02" );
      m_ClassPoint = (TextView)layout.Root.FindViewById( "txt_00_num" );
      m_Class = (TextView)layout.Root.FindViewById( "txt_01_num" );
      m_MagicPower = (TextView)layout.Root.FindViewById( "mp_num" );
      m_Title = (TextView)layout.Root.FindViewById( "title_txt" );
      m_Banner = (ImageView)layout.Root.FindViewById( "ev_banner" );
      m_NowRank = (TextView)layout.Root.FindViewById( "txt_03_num" );

      m_Rule.ChengeTexture( "txt", "event_pack", "ev_btn_txt_00" );
      m_DispRank.ChengeTexture( "txt", "event_pack", "ev_btn_txt_01" );
      m_Decide.ChengeTexture( "txt", "event_pack", "ev_btn_bltxt_01" );

      ImageView clatxt = (ImageView)layout.Root.FindViewById( "clatxt" );
      TextView evRank = (TextView)layout.Root.FindViewById( "ev_rank" );
      // The class label and rank text of this layout are hidden from the start.
      clatxt.Show = false;
      evRank.Show = false;

    }

    /// <summary>
    /// 開始演出
    /// </summary>
    public override void In()
    {
      // The banner is tried before the base In because the texture and UV data may have arrived
      // before the banner view was found.
      trySetBannerTexture();
      base.In();
    }

    protected override void DoUpdate()
    {
      base.DoUpdate();
    }

    /// <summary>
    /// ルールボタンが押されているかの取得
    /// </summary>
    /// <returns>押されていればtrue、押されていなければfalse</returns>
    public bool IsPushRule()
    {
      return m_Rule.GetOffEdge();
    }

    /// <summary>
    /// 決定ボタンが押されているかの取得
    /// </summary>
    /// <returns>押されていればtrue、押されていなければfalse</returns>
    public bool IsPushDecide()
    {
      return m_Decide.GetOffEdge();
    }

    public void SetTimeLimit( string limit )
    {
      m_Limit.Text = limit;
    }

    public void SetMagicPower( string text )
    {
      // The magic power text goes into the decide button's "sw_mp_mp_num" element through SetText,
      // not into m_MagicPower.
      m_Decide.SetText( "sw_mp_mp_num", text, true, false );
    }

    public void SetTitle( string text )
    {
      ( (TextView)layout.Root.FindViewById( "title_txt" ) ).Text = text;
    }

    public void SetMTPoint( string point )
    {
      m_ClassPoint.Text = point;
    }

    public void SetMTRank( string rank )
    {
      m_Class.Text = rank;
    }

    public bool IsPushRanking()
    {
      return m_DispRank.GetOffEdge();
    }

    public void SetNowRank( string nowrank )
    {
      m_NowRank.Text = nowrank;
    }

    public void SetBanner( int textureId )
    {
      // For textureId 12 and language setting L the name is "Dl_Tex_event_12_L", and the request
      // adds ".xab".
      string tex_name = getEventTextureName( textureId );

      UnityEngine.Debug.Log( "texture_name : " + tex_name );

      m_bundle.Request( tex_name + ".xab", AssetBundleRequest.CreateCallBack( new AssetBundleRequest.CallBackBind<RequestParam>.CallBack( LoadedBundleTexture ), new RequestParam( tex_name, m_Banner ) ), true );
      // Clearing the flag and the previous texture makes trySetBannerTexture wait until
      // LoadedBundleTexture supplies the texture for this request.
      m_IsSetBanner = false;
      m_Texture = null;      
    }

    private string getEventTextureName( int textureId )
    {
      return "Dl_Tex_event_" + textureId.ToString() + "_" + Singleton<LandeLor.Game.BelratorGlobal>.Instance.SettingLanguage;
    }

    public bool IsLoadedAssetBundle()
    {
      // Returns true only when neither request queue is still trying. For example, if the UV list
      // has loaded but a banner texture is still loading, it returns false.
      return !m_common.IsTrying() && !m_bundle.IsTrying();
    }

    #region AssetBundleRequest

    private void LoadedBundleTexture( AssetBundleRequest request, RequestParam param )
    {
      UnityEngine.Debug.Log( "callback LoadedBundleTexture" );
      // On error m_Texture stays null, so the banner is not applied until a later SetBanner
      // request succeeds.
      if ( request.HasError() )
      {
        return;
      }

      // Only the first loaded object is used. The `as` cast gives null if it is not a Texture2D,
      // and that leaves the banner pending.
      m_Texture = request.Response.Objects[0] as UnityEngine.Texture2D;
      trySetBannerTexture();
    } 
    #endregion

    private void LoadedCommonUVData( AssetBundleRequest request, int index )
    {
      UnityEngine.Debug.Log( "callback LoadedCommonUVData" );
      if ( request.HasError() )
      {
        return;
      }

      UnityEngine.Object obj = request.Response.Objects[0];
      // The asset is kept as its string form; trySetBannerTexture turns it back into UTF-8 bytes
      // for m_UvMan.
      m_uvData = obj.ToString();
      trySetBannerTexture();
    }

    private void trySetBannerTexture()
    {
      // Once m_IsSetBanner is true, further attempts do nothing until SetBanner clears it again.
      if ( m_IsSetBanner )
      {
        return;
      }

      if ( m_Texture != null
        && m_uvData != null
        && m_Banner != null )
      {
        // m_UvMan is initialized again from the current UV text and texture every time all three
        // inputs are present.
        m_UvMan.Initialize( System.Text.Encoding.UTF8.GetBytes( m_uvData ), m_Texture );

        TexUVList texUVList = m_UvMan.GetTexUVList( "dl_event_pack" );
        // The same list and entry names are used for every textureId. Only the texture passed to
        // Initialize changes between banners.
        TexUVData texUVData = texUVList.GetUVData( "event_l_1040001" );

        m_Banner.SetTexture( texUVList, texUVData );
      }
    }

    /// <summary>
    /// Public entry point so callers can retry applying the banner, for example once
    /// IsLoadedAssetBundle reports true.
    /// </summary>
    public void TrySetBannerTexture()
    {
      trySetBannerTexture();
    }

    /// <summary>
    /// Pairs the requested texture name with its target view and is handed back to
    /// LoadedBundleTexture as the callback argument.
    /// </summary>
    private class RequestParam
    {
      public string texname;
      public ImageView image;

      public RequestParam( string texname, ImageView image )
      {
        this.texname = texname;
        this.image = image;
      }
    }

    private clQGuiButton m_Decide;
    protected clQGuiButton m_Rule;
    private clQGuiButton m_DispRank;
    private TextView m_Limit;
    private TextView m_MagicPower;
    private ImageView m_Banner;
    private TextView m_Title;
    private TextView m_ClassPoint;
    private TextView m_Class;
    private TextView m_NowRank;

    /// <summary>
    /// m_common carries the UV list request and m_bundle carries banner texture requests;
    /// IsLoadedAssetBundle checks both.
    /// </summary>
    private AssetBundleRequests m_common = new AssetBundleRequests( 150 );
    private AssetBundleRequests m_bundle = new AssetBundleRequests( 150 );
    private TexUVListManager m_UvMan = new TexUVListManager();
    /// <summary>
    /// m_uvData and m_Texture stay null until their callbacks succeed, and null is what
    /// trySetBannerTexture checks for.
    /// </summary>
    private string m_uvData;
    private UnityEngine.Texture2D m_Texture;
    private bool m_IsSetBanner;
  }
}
