/*
 * Drives the arena result screen. clQGuiTourResult is the root: it registers its layout and
 * creates a decide button, a rank-change bar (clQGuiTourResultMRank) and a reward popup
 * (clQGuiTourResultPop). DoUpdate waits for the root's in-animation to finish, then starts the
 * looping animations and calls the popup's In01. The popup's own In does nothing, so it appears
 * only through In01; In02 follows and works only once In01's animation has ended. The rank bar
 * draws the before and after rank images and plays a one-shot up or down child. An arena mode of 0
 * or 1 chooses which title and point textures are used.
 */
using LanbeTix.Gfx;

namespace LandeLor
{

  /// <summary>
  /// 闘技場リザルト全体のコントロール(Manager)
  /// </summary>
  public class clQGuiTourResult : clQGuiBase
  {
    //==========================================================================
    //メンバー変数
    //==========================================================================

    clQGuiButton m_Button;
    /// <summary>
    /// The two child controls are reached from outside through MakaiRankAnimation and
    /// PopUpAnimation, as well as through the forwarding methods below.
    /// </summary>
    clQGuiTourResultMRank m_MRank;
    clQGuiTourResultPop m_ResPop;
    /// <summary>
    /// Cached in Initialize from the "ranktxt" view; SetPlace relies on it.
    /// </summary>
    ImageView m_RankTextView;

    //==========================================================================
    //メソッド
    //==========================================================================
    public clQGuiTourResult( PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.POPUP1 )
      : base( layer )
    {
    }

    //==========================================================
    //ボタン判定

    public bool ButtonTrigger()
    {
      // True on the frame the decide button reports its off edge.
      return m_Button.GetOffEdge();
    }

    //==========================================================
    //魔界ランクバー参照

    public clQGuiTourResultMRank MakaiRankAnimation
    {
      get{
        // Gives callers direct access to the rank bar, for example to call Out or set ranks
        // without going through this class.
        return m_MRank;
      }
    }

    //==========================================================
    //ポップアップ参照

    public clQGuiTourResultPop PopUpAnimation
    {
      get{
        return m_ResPop;
      }
    }

    //==========================================================
    //オーバーライド

    protected override void Awake()
    {
      //リソースを一括登録
      {
        //バンドルファイルのパスを登録
        AssetBundleFileInfo resource = new AssetBundleFileInfo();
        resource.bundle = "Layout_result";
        resource.layout = "result_root_tour_res_layout";
        resource.anim_list.Add( "result_root_tour_res_anim" );
        resource.pack_list.Add( "result_pack" );
        bundle_file_info_list.Add( resource );
      }

      //一括登録
      {
        //バンドルファイルのパスを登録
        AssetBundleFileInfo resource = new AssetBundleFileInfo();
        resource.bundle = "Layout_common_battle";
        resource.pack_list.Add( "common_battle_pack" );
        // The battle common pack is registered through AddBundleFileInfo, while the result layout
        // above goes straight into bundle_file_info_list.
        AddBundleFileInfo( resource );
      }

      //各クラスの生成と設定
      m_Button = new clQGuiButton(PostRenderManager.emGuiLayer.DEFAULT);
      AssetBundleFileInfo File = new AssetBundleFileInfo();
      File.bundle = "Layout_result";
      File.layout = "result_sw_btn_anim_layout";
      File.anim_list.Add( "result_sw_btn_anim_anim" );
      File.pack_list.Add( "result_pack" );
      m_Button.AddBundleFileInfo( File );
      AssetBundleFileInfo File2 = new AssetBundleFileInfo();
      File2.bundle = "Layout_common";
      File2.pack_list.Add( "common_00_pack" );
      m_Button.AddBundleFileInfo( File2 );
      // The decide button uses the same result button layout and animation as the centre button of
      // the floor result popup.
      AddChild( "btn", m_Button );

      m_MRank = new clQGuiTourResultMRank();
      AddChild( "makairank", m_MRank );
      m_ResPop = new clQGuiTourResultPop();
      // The popup overrides In to do nothing, so it stays hidden until DoUpdate calls its In01.
      AddChild( "tour_pop", m_ResPop );
    }

    protected override void Initialize()
    {
      // Initialize does not call base.Initialize here, unlike the popup classes.
      m_RankTextView = (ImageView)layout.Root.FindViewById("ranktxt");

      // 背景の上下なんちゃって更新(切れ防止)
      View ViewBuf = layout.Root.FindViewById( "bg" );
      ViewBuf.IsOutScreenUpdate = true;
    }

    protected override void DoUpdate()
    {
      // The phases move in this order: ANIM_IN, then ON_00; later ANIM_EN, then Off. OFF_00 keeps
      // the root disabled every frame.
      switch( m_phase )
      {
      //インアニメ中
      case emPhase.ANIM_IN:
        // When the in-animation ends: start the "lo_" loops, open the popup, and settle in ON_00.
        // The popup's In01 only acts if the popup is still in OFF_00, so this fires once per
        // showing.
        if( !layout.Root.CheckAnimation() )
        {
          layout.Root.StartAllAnimLoop("lo_");
          m_ResPop.In01();
          m_phase = emPhase.ON_00;
        }
        break;

      case emPhase.ON_00:
        // While shown, nothing updates here; the caller drives the next steps through In02 and the
        // rank methods.
        break;

      //アウトアニメ中
      case emPhase.ANIM_EN:
        if( !layout.Root.CheckAnimation() )
        {
          // Once the out-animation stops, Off hands control back to the base class.
          Off();
        }
        break;

      case emPhase.OFF_00:
        layout.Root.enabled = false;
        break;
      }
    }

    //魔界ランクバーの更新
    public void In02()
    {
      // The popup ignores this unless it is in ON_00, that is, until its in_01 animation has
      // finished after DoUpdate opened it.
      m_ResPop.In02();
    }

    //魔界ランクバー表示直結関数
    public void PlayMRankUp()
    {
      m_MRank.PlayMRankUp();
    }
    public void PlayMRankDown()
    {
      m_MRank.PlayMRankDown();
    }

    //モードタイプ
    public void SetArenaMode(int mode)
    {
      // One mode value sets both the rank title on the bar and the point label on the popup. Only
      // 0 and 1 change anything; other values leave both textures as they were.
      m_MRank.SetRankTitleType(mode);
      m_ResPop.SetRankPointType(mode);
    }

    //ランク指定
    public void SetMRankBefore(int rank, int rankcolor)
    {
      m_MRank.SetMRankBefore(rank, rankcolor);
    }
    public void SetMRankAfter(int rank, int rankcolor)
    {
      m_MRank.SetMRankAfter(rank, rankcolor);
    }

    //順位設定
    public void SetPlace(int place)
    {
      // Only places 0 to 15 are shown; any other value leaves the current image. Example: place 3
      // gives "03" from D2, so the UV name is "res_tour_txtrank_03".
      if (place < 0 || place >= 16)
        return;

      // This uses the view cached in Initialize, so it must not be called before the layout is
      // initialized.
      m_RankTextView.SetTexture(
        uvMan.GetTexUVList("result_pack"),
        uvMan.GetUVData("res_tour_txtrank_" + place.ToString("D2"))
      );
    }
  }


  /// <summary>
  /// ポップアップコントロール
  /// </summary>
  public class clQGuiTourResultPop : clQGuiBase
  {
    //==========================================================================
    //メンバー変数
    //==========================================================================
    clQGuiBar m_MRankBar = null;
    /// <summary>
    /// m_MRankBar reuses the exp bar layout; m_MRankMax is the rank-limit pop; m_Chara and m_Item
    /// are the two reward displays, only one of which is enabled at a time.
    /// </summary>
    clQGuiTourResultPopRankMax m_MRankMax;
    clQGuiCharacter m_Chara;
    clQGuiItem m_Item;
    /// <summary>
    /// Label view for the point type, swapped by SetRankPointType.
    /// </summary>
    ImageView m_RankPointView;

    //==========================================================================
    //メソッド
    //==========================================================================
    public clQGuiTourResultPop()
      : base( PostRenderManager.emGuiLayer.DEFAULT )
    {
    }

    //==========================================
    //オーバーライド

    protected override void Awake()
    {
      //リソースを一括登録
      {
        //バンドルファイルのパスを登録
        AssetBundleFileInfo resource = new AssetBundleFileInfo();
        resource.bundle = "Layout_result";
        resource.layout = "result_sw_tourpop_anim_layout";
        resource.anim_list.Add( "result_sw_tourpop_anim_anim" );
        resource.pack_list.Add( "result_pack" );
        bundle_file_info_list.Add( resource );
      }
      {//これのみ流用
        AssetBundleFileInfo resource = new AssetBundleFileInfo();
        resource.bundle = "Layout_common";
        resource.pack_list.Add( "common_00_pack" );
        bundle_file_info_list.Add( resource );
      }
      {
        AssetBundleFileInfo File = new AssetBundleFileInfo();
        File.bundle = "Layout_tour";
        // The tournament pack name is passed through TextReplace.AddRegionName before
        // registration, so which pack is loaded depends on that call's result.
        File.pack_list.Add(LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("tournament_pack"));
        AddBundleFileInfo( File );
      }

      //各クラスの生成と設定
      m_MRankBar = new clQGuiBar();
      {
        AssetBundleFileInfo File = new AssetBundleFileInfo();
        File.bundle = "Layout_result";
        File.layout = "result_sw_frm_expbar_layout";//※流用
        File.anim_list.Add( "result_sw_frm_expbar_anim" );
        File.pack_list.Add( "result_pack" );
        m_MRankBar.AddBundleFileInfo( File );
      }
      {//これのみ流用
        AssetBundleFileInfo File = new AssetBundleFileInfo();
        File.bundle = "Layout_common";
        File.pack_list.Add( "common_00_pack" );
        m_MRankBar.AddBundleFileInfo( File );
      }
      // The bar uses the child name "expbar", matching the layout it borrows.
      AddChild( "expbar", m_MRankBar );
      m_MRankMax = new clQGuiTourResultPopRankMax();
      AddChild( "max", m_MRankMax );
      //報酬問い合わせ対象追加
      m_Chara = new clQGuiCharacter();
      // The character and item children are both created up front; SetRewardType later decides
      // which one is visible.
      AddChild( "ch", m_Chara );
      m_Item = new clQGuiItem();
      AddChild( "item", m_Item );
    }

    protected override void InitializeChild()
    {
      base.InitializeChild();
    }

    protected override void Initialize()
    {
      base.Initialize();
      // Both reward views start disabled, so nothing shows until SetCharaById, SetItemById or
      // SetRewardType picks one.
      layout.Root.FindViewById("ch").enabled = false;
      layout.Root.FindViewById("item").enabled = false;
      // The ExId lookup result is cast to ImageView and kept for SetRankPointType.
      m_RankPointView = (ImageView)layout.Root.FindViewByExId("sw_tourpop_makaiptstxt_txt");
    }

    /// <summary>
    /// Left empty so that a parent's In cannot open this popup; it opens only through In01.
    /// </summary>
    public override void In()
    {
      //自動的にPP生成されたくないので
    }

    //--------------------------------------------
    //なんちゃってクラス

    //ポップアップ出現アニメ
    public void In01()
    {
      // In01 starts only from OFF_00, so a second call while the popup is open is ignored.
      if( m_phase != emPhase.OFF_00 )
        return;

      layout.Root.enabled = true;
      layout.Root.StartAllAnimGoStop( "in_01" );
      for( int i = 0; i < child_list.Count; i++ )
        child_list[i].In();
      layout.Root.SetActiveGameObject( true );
      LayoutDraw = true;
      m_phase = emPhase.ANIM_IN;
    }

    protected override void DoUpdate()
    {
      switch( m_phase )
      {
      //インアニメ中
      case emPhase.ANIM_IN:
        // When in_01 stops, the popup enters ON_00, the state both In02 and IsEnterRankPointBar
        // check.
        if( !layout.Root.IsAnimation() )
        {
          m_phase = emPhase.ON_00;
        }
        break;

      case emPhase.ON_00:
        break;

        //アウトアニメ中
      case emPhase.ANIM_EN:
        if( !layout.Root.CheckAnimation() )
        {
          Off();
        }
        break;

      //リザルト表示アニメ中
      case emPhase.ANIM_01:
        // The in_02 animation started by In02 ends in ON_01, a state that no method in this class
        // checks.
        if( !layout.Root.CheckAnimation() )
        {
          m_phase = emPhase.ON_01;
        }
        break;

      case emPhase.OFF_00:
        // The root is disabled each frame while the popup is off.
        layout.Root.enabled = false;
        break;
      }
    }
    public void In02()
    {
      // Accepted only in ON_00: too early while in_01 is still playing, and ignored after In02 has
      // run once.
      if( m_phase != emPhase.ON_00 )
        return;

      layout.Root.enabled = true;
      layout.Root.StartAllAnimGoStop( "in_02" );
      // Children are sent In again; those that start only from OFF_00, such as the rank-max pop,
      // ignore this second call.
      for( int i = 0; i < child_list.Count; i++ )
        child_list[i].In();
      m_phase = emPhase.ANIM_01;
    }

    //魔界ランクポイント
    //進行中判定
    public bool IsEnterRankPointBar()
    {
      // True only between the end of the in_01 animation and the call to In02.
      return m_phase == emPhase.ON_00;
    }

    public void SetRankPointBarPercent( int percent, int frame = 0 )
    {
      // The percent and frame are passed to the bar as they are; frame defaults to 0.
      m_MRankBar.SetPercent( percent, frame );
    }

    //FindViewByIdだとバグるので
    /// <summary>
    /// 獲得コイン数
    /// </summary>
    public void SetCoinNum( string numstr )
    {
      // The view is looked up by id on every call and cast to TextView. The string is shown
      // exactly as the caller formatted it.
      TextView NumView  = (TextView)layout.FindViewById( "coin_num" );
      NumView.Text = numstr;
    }

    //指定文字の表示
    public void SetRankPointType(int type)
    {
      TexUVList texlist = uvMan.GetTexUVList("result_pack");
      TexUVData uvdata = null;
      // Type 0 selects "res_txt_00" and type 1 selects "res_txt_04"; any other type leaves uvdata
      // null, so the label is not touched.
      switch (type)
      {
        //魔界ランク
        case 0:
          uvdata = uvMan.GetUVData( "res_txt_00" );
          break;

        //荒闘ポイント
        case 1:
          uvdata = uvMan.GetUVData( "res_txt_04" );
          break;
      }

      if (uvdata != null)
      {
        m_RankPointView.SetTexture(texlist, uvdata);
      }
    }

    public void SetRankPointNum( string numstr, bool is_minus )
    {
      TextView NumView  = (TextView)layout.FindViewById( "makaipts_num" );
      TextView NumView2  = (TextView)layout.FindViewById( "makaipts_num_minus" );
      // Both views get the same text, but only one is shown. For example, ("5", true) shows "5" in
      // the minus view and hides the normal one.
      NumView.Text = numstr;
      NumView.Show = !is_minus;
      NumView2.Text = numstr;
      NumView2.Show = is_minus;
    }

    public void SetDispRankPointMax( bool is_disp )
    {
      // True plays the rank-max pop's entry animation; false turns it off.
      if( is_disp )
        m_MRankMax.PlayEnter();
      else
        m_MRankMax.Off();
    }

    //報酬セット
    public void SetItemNum( int num )
    {
      m_Item.SetItemNum( num );
    }

    public void SetItemTexture( TexUVList uvlist, TexUVData uvdata )
    {
      m_Item.SetItemTexture( uvlist, uvdata );
    }

    public void SetItemById( int item_type, int item_id )
    {
      // The reward type is switched to item before the item is set; SetCharaById does the same
      // steps in the opposite order.
      SetRewardType( 1 );
      m_Item.SetItemById( item_type, item_id );
    }

    public void SetNextExpNum( string numstr )
    {
      TextView NumView  = (TextView)layout.FindViewById( "next_num" );
      NumView.Text = numstr;
    }

    public void SetCharaElement( LandeLor.Game.BelratorGlobal.emElement element )
    {
      m_Chara.SetCharaElement( element );
    }
    public void SetCharaElement( int element )
    {
      // Only values 1 to 4 are converted; 0 and anything 5 or above are ignored. Example: 2 is
      // cast through byte to (emElement)2 and then passed to the character child.
      if (element <= 0 || element >= 5)
        return;

      LandeLor.Game.BelratorGlobal.emElement elem = (LandeLor.Game.BelratorGlobal.emElement)(byte)element;
      SetCharaElement(elem);
    }

    public void SetCharaTexture( TexUVList uvlist, TexUVData uvdata )
    {
      m_Chara.SetCharaTexture( uvlist, uvdata );
    }

    //キャラステータスの▲枠のため
    public void SetCharaFrameType( int type )
    {
      m_Chara.SetCharaFrame( type );
    }

    public void SetCharaById( int monster_id )
    {
      m_Chara.SetCharacter( monster_id );
      // Showing a character reward also hides the item, because type 0 disables the item view.
      SetRewardType( 0 );
    }

    public void SetRewardType( int type )
    {
      // Type 0 shows the character with its checkbox, favorite, loading, status and rarity hidden;
      // type 1 shows the item. Other values change nothing.
      switch( type )
      {
      case 0:
        {
          layout.Root.FindViewById("ch").enabled = true;
          layout.Root.FindViewById("item").enabled = false;
          m_Chara.SetEnable(true);
          m_Item.SetEnable(false);
          m_Chara.SetDispCheckbox(false);
          m_Chara.SetDispFavorite(false);
          m_Chara.SetDispLoading(false);
          m_Chara.HideStatus();
          m_Chara.HideRarity();
        }
        break;

      case 1:
        {
          layout.Root.FindViewById("ch").enabled = false;
          layout.Root.FindViewById("item").enabled = true;
          m_Chara.SetEnable(false);
          m_Item.SetEnable(true);
        }
        break;
      }
    }
  }

  //========================================================
  //ランク限界値ポップ

  internal class clQGuiTourResultPopRankMax : clQGuiBase
  {
    //==========================================================================
    //メソッド
    //==========================================================================
    public clQGuiTourResultPopRankMax()
      : base( PostRenderManager.emGuiLayer.DEFAULT )
    {
    }

    //==========================================
    //オーバーライド

    protected override void Awake()
    {
      //リソースを一括登録
      {
        //バンドルファイルのパスを登録
        AssetBundleFileInfo resource = new AssetBundleFileInfo();
        resource.bundle = "Layout_result";
        resource.layout = "result_sw_tour_max_layout";
        resource.anim_list.Add( "result_sw_tour_max_anim" );
        resource.pack_list.Add( "result_pack" );
        bundle_file_info_list.Add( resource );
      }
    }
    public override void In()
    {
      // In only activates the game object and moves to ANIM_IN, without enabling the root or
      // drawing; the pop becomes visible only through PlayEnter.
      if( m_phase != emPhase.OFF_00 )
        return;

      layout.Root.SetActiveGameObject( true );
      m_phase = emPhase.ANIM_IN;
    }
    public void PlayEnter()
    {
      // PlayEnter has no phase guard and goes straight to ON_00, so calling it again restarts
      // in_01.
      layout.Root.enabled = true;
      layout.Root.StartAllAnimGoStop("in_01");
      LayoutDraw = true;
      m_phase = emPhase.ON_00;
    }
  }

  //=========================================================
  //魔界ランクバー

  public class clQGuiTourResultMRank : clQGuiBase
  {
    /// <summary>
    /// Rank colours run from 0 to 4; a caller value outside that range makes the rank setters
    /// return without changing anything.
    /// </summary>
    const int COLOR_MAX = 5;

    //==========================================================================
    //メンバー変数
    //==========================================================================
    clQGUITourResultMRankUp m_MRankUp;
    clQGUITourResultMRankDown m_MRankDown;
    AbsoluteLayout m_MRankBefore;
    AbsoluteLayout m_MRankAfter;

    //==========================================================================
    //メソッド
    //==========================================================================
    public clQGuiTourResultMRank()
      : base( PostRenderManager.emGuiLayer.DEFAULT )
    {
    }

    //==========================================
    //オーバーライド

    protected override void Awake()
    {
      //リソースを一括登録
      {
        //バンドルファイルのパスを登録
        AssetBundleFileInfo resource = new AssetBundleFileInfo();
        resource.bundle = "Layout_result";
        resource.layout = "result_sw_makairank_change_anim_layout";
        resource.anim_list.Add( "result_sw_makairank_change_anim_anim" );
        resource.pack_list.Add( "result_pack" );
        bundle_file_info_list.Add( resource );
      }

      m_MRankUp = new clQGUITourResultMRankUp();
      AddChild( "up", m_MRankUp );
      m_MRankDown = new clQGUITourResultMRankDown();
      AddChild( "down", m_MRankDown );
    }

    protected override void Initialize()
    {
      // rank_00 holds the rank before the change and rank_01 the rank after; both setters below
      // depend on these being set.
      m_MRankBefore = (AbsoluteLayout)layout.FindViewById("rank_00");
      m_MRankAfter = (AbsoluteLayout)layout.FindViewById("rank_01");
    }

    public void SetRankTitleType(int type)
    {
      ImageView view1 = (ImageView)m_MRankBefore.FindViewById("name");
      ImageView view2 = (ImageView)m_MRankAfter.FindViewById("name");
      TexUVList list = uvMan.GetTexUVList("result_pack");
      TexUVData data = null;

      // Mode 0 and mode 1 select different title textures; any other value leaves both views
      // unchanged.
      switch (type)
      {
        //いつもの魔界ランク
        case 0:
          data = uvMan.GetUVData( "res_tour_makairank_name" );
          break;

        //どう見ても荒野ランク
        case 1:
          data = uvMan.GetUVData( "res_tour_makairank_name2" );
          break;
      }

      if (data != null)
      {
        view1.SetTexture(list, data);
        view2.SetTexture(list, data);
      }
    }

    //======================================
    //なんちゃってクラス

    public override void Out()
    {
      // Animations are stopped before the base class handles the phase for Out.
      layout.Root.StopAllAnim();
      base.Out();
    }

    public void PlayMRankUp()
    {
      // The rank-up one-shot plays on its child, and the shared "go_00_01" transition plays on
      // this layout.
      m_MRankUp.OneShot();

      m_go_target = 1;
      layout.Root.enabled = true;
      layout.Root.StartAllAnimGoStop("go_00_01");
      LayoutDraw = true;
      m_phase = emPhase.ANIM_GO;
    }
    public void PlayMRankDown()
    {
      // Identical to PlayMRankUp except that the rank-down child plays its one-shot.
      m_MRankDown.OneShot();

      m_go_target = 1;
      layout.Root.enabled = true;
      layout.Root.StartAllAnimGoStop("go_00_01");
      LayoutDraw = true;
      m_phase = emPhase.ANIM_GO;
    }

    /// <summary>
    /// 魔界ランクの前を設定
    /// </summary>
    public void SetMRankBefore( int rank, int rankcolor )
    {
      // The colour is checked first, but ranks 1 to 22 then overwrite it, so the caller's colour
      // is used only for other ranks. Example: rank 10 with colour 0 becomes colour 1, so the
      // textures are "res_tour_mkiranktxt_10" and "res_tour_makairank_01".
      if( rankcolor < 0 || rankcolor >= COLOR_MAX )
        return;

      TexUVList uvlist = uvMan.GetTexUVList( "result_pack" );
      ImageView numImage = (ImageView)m_MRankBefore.FindViewById( "ranktxt" );
      numImage.SetTexture( uvlist, uvMan.GetUVData( "res_tour_mkiranktxt_" + rank.ToString( "D2" ) ) );

      //ランクによって色変更
      switch (rank)
      {
        case 1: case 2: case 3: case 4:
        case 5: case 6: case 7: case 8:
          rankcolor = 0;
        break;

        case 9: case 10: case 11: case 12:
          rankcolor = 1;
        break;

        case 13: case 14: case 15: case 16:
          rankcolor = 2;
        break;

        case 17: case 18: case 19: case 20:
          rankcolor = 3;
        break;

        case 21: case 22:
          rankcolor = 4;
        break;
      }

      ImageView rankImage = (ImageView)m_MRankBefore.FindViewById( "rank" );
      rankImage.SetTexture( uvlist, uvMan.GetUVData( "res_tour_makairank_" + rankcolor.ToString( "D2" ) ) );
    }

    /// <summary>
    /// 魔界ランクの後を設定
    /// </summary>
    public void SetMRankAfter( int rank, int rankcolor )
    {
      // Same rules as SetMRankBefore, applied to the after view. Example: rank 0 with colour 3
      // keeps colour 3 and shows "res_tour_makairank_03".
      if( rankcolor < 0 || rankcolor >= COLOR_MAX )
        return;

      TexUVList uvlist = uvMan.GetTexUVList( "result_pack" );
      ImageView numImage = (ImageView)m_MRankAfter.FindViewById( "ranktxt" );
      numImage.SetTexture( uvlist, uvMan.GetUVData( "res_tour_mkiranktxt_" + rank.ToString( "D2" ) ) );

      //ランクによって色変更
      switch (rank)
      {
        case 1: case 2: case 3: case 4:
        case 5: case 6: case 7: case 8:
          rankcolor = 0;
        break;

        case 9: case 10: case 11: case 12:
          rankcolor = 1;
        break;

        case 13: case 14: case 15: case 16:
          rankcolor = 2;
        break;

        case 17: case 18: case 19: case 20:
          rankcolor = 3;
        break;

        case 21: case 22:
          rankcolor = 4;
        break;
      }

      ImageView rankImage = (ImageView)m_MRankAfter.FindViewById( "rank" );
      rankImage.SetTexture( uvlist, uvMan.GetUVData( "res_tour_makairank_" + rankcolor.ToString( "D2" ) ) );
    }
  }

  //===========================================================
  //アニメ停止中ランクアップ

  internal class clQGUITourResultMRankUp : clQGuiBase
  {
    //==========================================================================
    //メソッド
    //==========================================================================
    public clQGUITourResultMRankUp()
      : base( PostRenderManager.emGuiLayer.DEFAULT )
    {
    }

    //==========================================
    //オーバーライド

    protected override void Awake()
    {
      //リソースを一括登録
      {
        //バンドルファイルのパスを登録
        AssetBundleFileInfo resource = new AssetBundleFileInfo();
        resource.bundle = "Layout_result";
        resource.layout = "result_sw_makairank_up_layout";
        resource.anim_list.Add( "result_sw_makairank_up_anim" );
        resource.pack_list.Add( "result_pack" );
        bundle_file_info_list.Add( resource );
      }
    }
    public override void In()
    {
      // In only activates the game object; nothing is drawn until OneShot runs.
      if( m_phase != emPhase.OFF_00 )
        return;

      layout.Root.SetActiveGameObject(true);
      m_phase = emPhase.ANIM_IN;
    }
    /// <summary>
    /// OneShot has no phase guard: each call restarts the "st_" animations and sets ANIM_ST.
    /// </summary>
    public override void OneShot()
    {
      layout.Root.enabled = true;
      layout.Root.StartAllAnimGoStop("st_");
      LayoutDraw = true;
      m_phase = emPhase.ANIM_ST;
    }
  }

  //===========================================================
  //アニメ停止中ランクダウン

  internal class clQGUITourResultMRankDown : clQGuiBase
  {
    //==========================================================================
    //メソッド
    //==========================================================================
    public clQGUITourResultMRankDown()
       : base( PostRenderManager.emGuiLayer.DEFAULT )
    {
    }

    //==========================================
    //オーバーライド

    protected override void Awake()
    {
      //リソースを一括登録
      {
        //バンドルファイルのパスを登録
        AssetBundleFileInfo resource = new AssetBundleFileInfo();
        resource.bundle = "Layout_result";
        resource.layout = "result_sw_makairank_down_layout";
        resource.anim_list.Add( "result_sw_makairank_down_anim" );
        resource.pack_list.Add( "result_pack" );
        bundle_file_info_list.Add( resource );
      }
    }
    public override void In()
    {
      if( m_phase != emPhase.OFF_00 )
        return;


      // As with the rank-up child, In only activates the object; the visible animation comes from
      // OneShot.
      layout.Root.SetActiveGameObject(true);
      m_phase = emPhase.ANIM_IN;
    }

    /// <summary>
    /// Each call restarts the "st_" animations with no phase check.
    /// </summary>
    public override void OneShot()
    {
      layout.Root.enabled = true;
      layout.Root.StartAllAnimGoStop("st_");
      LayoutDraw = true;
      m_phase = emPhase.ANIM_ST;
    }
  }
}
