/*
 * Shows a tournament ranking popup: a scrolling list of ranking rows, a title image chosen by
 * situation, and one back button. clQGuiTournamentRanking keeps its rows both in m_List, for index
 * access, and in the "listspace" scroll view, so adding and removing must go through its methods
 * to keep the two in step. Its own DoUpdate drives the phases: it waits for the intro animation,
 * then loops "lo_" animations and forwards touches, and turns off once the exit animation ends.
 * clQGuiTournamentRankingObjectA is a row type that draws a two-digit turn count, a rank image, a
 * rank-change icon and a time text from the regional tournament atlas.
 */
using System;
using System.Collections.Generic;
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;

namespace LandeLor
{
  public class clQGuiTournamentRanking : clQGuiBase
  {
    public clQGuiTournamentRanking( PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.POPUP1 ) : base( layer )
    {
    }

    /// <summary>
    /// Only the window entry names a layout and animation. The other entries register bundles and
    /// packs without a layout, and the banner entry registers only a bundle name.
    /// </summary>
    protected override void Awake()
    {
      //! 共通アトラスのzを設定
      {
        clQGuiBase.AssetBundleFileInfo info = new clQGuiBase.AssetBundleFileInfo();

        info.bundle = "Layout_common";
        info.pack_list.Add( "common_00_pack" );

        bundle_file_info_list.Add( info );
      }
      //! 共通バトルアトラスのzを設定
      {
        clQGuiBase.AssetBundleFileInfo info = new clQGuiBase.AssetBundleFileInfo();

        info.bundle = "Layout_common_battle";
        info.pack_list.Add( "common_battle_pack" );

        AddBundleFileInfo( info );
      }
      //! ウインドウのzを設定
      {
        clQGuiBase.AssetBundleFileInfo info = new clQGuiBase.AssetBundleFileInfo();

        info.bundle = "Layout_tour";
        info.layout = "tour_root_tour_sanka_rank_layout";
        info.anim_list.Add( "tour_root_tour_sanka_rank_anim" );
        // The tournament pack name is passed through TextReplace.AddRegionName, so the pack loaded
        // varies with that region setting. The back button below uses the same call.
        info.pack_list.Add( LanbeTix.Singleton<TextReplace>.Instance.AddRegionName( "tournament_pack" ) );

        bundle_file_info_list.Add( info );
      }
      //! バナーアトラスのzを設定
      {
        clQGuiBase.AssetBundleFileInfo info = new clQGuiBase.AssetBundleFileInfo();

        info.bundle = "Layout_event";

        bundle_file_info_list.Add( info );
      }
      //! 結果アトラスのzを設定
      {
        clQGuiBase.AssetBundleFileInfo info = new clQGuiBase.AssetBundleFileInfo();

        info.bundle = "Layout_result";
        info.pack_list.Add( "result_pack" );

        bundle_file_info_list.Add( info );
      }
      //! もどるボタンのzを設定
      m_Decide = new clQGuiButton( PostRenderManager.emGuiLayer.DEFAULT );
      {
        clQGuiBase.AssetBundleFileInfo info = new clQGuiBase.AssetBundleFileInfo();

        info.bundle = "Layout_tour";
        info.layout = "tour_sw_btn_pop_01_anim_layout";
        info.anim_list.Add( "tour_sw_btn_pop_01_anim_anim" );
        info.pack_list.Add( LanbeTix.Singleton<TextReplace>.Instance.AddRegionName( "tournament_pack" ) );

        m_Decide.AddBundleFileInfo( info );
      }
      m_Decide.ButtonSE = clQGuiButton.BUTTON_SE.eEnter;

      //! もどるボタン登録
      AddChild( "btn_01", m_Decide );

      // The list is created in Awake, so adding or reading rows before Awake has run dereferences
      // null.
      m_List = new List<clQGuiTournamentRankingObjectBase>();
    }

    protected override void DoUpdate()
    {
      // base.DoUpdate is not called. Phases other than the three handled here do nothing in this
      // update.
      switch ( m_phase )
      {
      case emPhase.ANIM_IN:
        // When the intro animation has finished, the looping "lo_" animations start, touch
        // checking is enabled and the phase becomes ON_00.
        if ( layout.Root.CheckAnimation() == false )
        {
          layout.Root.StartAllAnimLoop("lo_");
          EnableTouchCheck( true, true );
          this.m_phase = emPhase.ON_00;
        }
        break;
      case emPhase.ON_00:
        {
          // The layout receives touch input only in ON_00, so nothing is forwarded while the intro
          // or exit animation plays.
          LanbeTix.TouchInfo touchinfo = InputManager.Instance.GetTouchInfo( 0 );
          if ( touchinfo != null )
          {
            layout.Root.TouchUpdate( touchinfo );
          }
        }
        break;
      case emPhase.ANIM_EN:
        if ( layout.Root.CheckAnimation() == false )
        {
          // Off is called only after every exit animation has stopped running.
          Off();
        }
        break;
      }
    }

    public override void Out()
    {
      // All animations, including the "lo_" loops started in DoUpdate, are stopped before the base
      // Out runs.
      layout.Root.StopAllAnim();
      base.Out();
    }

    protected override void Initialize()
    {
      m_TitleView = (ImageView)layout.Root.FindViewById( "titletxt" );

      layout.Root.FindViewById( "bg" ).IsOutScreenUpdate = true;
    }

    public void AddRankingObject( clQGuiTournamentRankingObjectBase item )
    {
      // The row goes into m_List first and then into the scroll view, so its index matches the
      // order of addition.
      m_List.Add( item );
      AddInScrollViewY( "listspace", item );
    }

    public clQGuiTournamentRankingObjectBase GetRankingObject( int index )
    {
      // Out-of-range indexes return null instead of throwing. With 3 rows, index 3 or -1 gives
      // null.
      if ( index < 0
        || index >= m_List.Count )
      {
        return null;
      }

      return m_List[index];
    }

    public void RemoveRankingObject( clQGuiTournamentRankingObjectBase item )
    {
      // If the item is not in m_List, List.Remove just returns false, and the scroll view removal
      // still runs.
      m_List.Remove( item );
      RemoveFromScrollView( "listspace", item, true );
    }

    public void RemoveRankingObject( int index )
    {
      if ( index < 0
        || index >= m_List.Count )
      {
        return;
      }

      // The index is turned into its row and passed to the object overload, so both stores are
      // updated the same way.
      clQGuiTournamentRankingObjectBase rankingObject = m_List[index];
      RemoveRankingObject( rankingObject );
    }

    /// <summary>
    /// もどるボタンが押されているかの取得
    /// </summary>
    /// <returns>押されていればtrue、押されていなければfalse</returns>
    public bool IsPushDecide()
    {
      return m_Decide.GetOffEdge();
    }


    public void SetTitleText( string text )
    {
    }

    public void SetSituation( int type )
    {
      // The atlas is looked up before the switch. A type outside 0 to 3 leaves the title image
      // unchanged; type 2, for example, selects "tour_titletxt_02".
      var uvList = uvMan.GetTexUVList( Singleton<TextReplace>.Instance.AddRegionName( "tournament_pack" ) );
      switch ( type )
      {
      case 0:
        m_TitleView.SetTexture( uvList, uvMan.GetUVData( "tour_titletxt_00" ) );
        break;
      case 1:
        m_TitleView.SetTexture( uvList, uvMan.GetUVData( "tour_titletxt_01" ) );
        break;
      case 2:
        m_TitleView.SetTexture( uvList, uvMan.GetUVData( "tour_titletxt_02" ) );
        break;
      case 3:
        m_TitleView.SetTexture( uvList, uvMan.GetUVData( "tour_titletxt_03" ) );
        break;
      }
    }

    private clQGuiButton m_Decide;
    private ImageView m_TitleView;

    private List<clQGuiTournamentRankingObjectBase> m_List;
  }

  public class clQGuiTournamentRankingObjectA : clQGuiTournamentRankingObjectBase
  {
    private const int RANK_NUM = 15;    //!< ランクの表示数
    private const int TRANSITION_NUM = 4; //!< ランクの上下のパターン数

    public clQGuiTournamentRankingObjectA()
    {
    }

    protected override void doAwake()
    {
      m_BaseLayoutName = "sw_tour_player_a";

      {
        clQGuiBase.AssetBundleFileInfo info = new clQGuiBase.AssetBundleFileInfo();

        info.bundle = "Layout_tour";
        info.layout = "tour_sw_tour_player_a_layout";
        info.pack_list.Add( LanbeTix.Singleton<TextReplace>.Instance.AddRegionName( "tournament_pack" ) );
                 
        AddBundleFileInfo( info );
      }
      {
        clQGuiBase.AssetBundleFileInfo info = new clQGuiBase.AssetBundleFileInfo();

        info.bundle = "Layout_result";
        info.pack_list.Add( "result_pack" );

        AddBundleFileInfo( info );
      }
      {
        clQGuiBase.AssetBundleFileInfo info = new clQGuiBase.AssetBundleFileInfo();

        info.bundle = "Layout_common";
        info.pack_list.Add( "common_00_pack" );

        AddBundleFileInfo( info );
      }
    }

    public override void DoInitialize()
    {
      m_ClearTimeView = (TextView)layout.Root.FindViewById( "time_num" );
      m_RankView = (ImageView)layout.Root.FindViewById( "rank" );
      m_RankTransitionView = (ImageView)layout.Root.FindViewById( "rankicon" );
    }

    public void SetTurnNum( int value )
    {
      // Draws the turn count with digit images: one digit in a single centred view, two digits in
      // a tens/ones pair.
      TexUVList uvList = uvMan.GetTexUVList( Singleton<TextReplace>.Instance.AddRegionName( "tournament_pack" ) );

      const string turnStringHead = "tour_rank_turnnum_0";

      //! 桁数
      const int DIGIT_NUM = 2;

      // Row 0 holds the two-digit pair in tens then ones order. Row 1 holds the single view, with
      // a null second column.
      ImageView[,] turnNumImageView ={
                                      { (ImageView)layout.FindViewById( "turnnum_10" ), (ImageView)layout.FindViewById( "turnnum_1" ) },
                                      { (ImageView)layout.FindViewById( "turnnum_01" ),  null },
                                    };

      //! 100以上で表示できない場合は99を表示する
      if ( ( value < 0 )
        || ( System.Math.Pow(10.0,(double)DIGIT_NUM) <= value ) )
      {
        if ( value < 0 )
        {
          value = 0;
        }
        else
        {
          value = (int)( System.Math.Pow( 10.0, (double)DIGIT_NUM ) - 1);
        }
      }

      // Index 0 holds the ones digit and index 1 the tens digit, so 47 gives {7, 4} and 5 gives
      // {5, 0}.
      int[] outputValue ={
                  value / (int)( System.Math.Pow( 10.0, (double)0 ) ) % 10,
                  value / (int)( System.Math.Pow( 10.0, (double)1 ) ) % 10
                };

      //! 桁数
      int digitNum = 1;
      // digitNum is the position of the highest non-zero digit, with a minimum of 1. So 0 and 5
      // give 1, while 10 and 47 give 2.
      for ( int i = 0; i < outputValue.Length; i++ )
      {
        if ( outputValue[i] != 0 )
        {
          digitNum = i + 1;
        }
      }

      //! 偶数、奇数で縦位置が変わるのでその処理
      int tmpOddEven;
      // The digit count's parity picks the row: one digit uses row 1, two digits use row 0.
      if ( digitNum % 2 == 0 )
      {
        tmpOddEven = 0;
      }
      else
      {
        tmpOddEven = 1;
      }

      // With DIGIT_NUM of 2, both (2-1)/2 and (2-2)/2 are 0 under integer division, so the offset
      // does not shift any column.
      int offset = ( DIGIT_NUM - digitNum ) / 2;

      //! 初期化
      for ( int i = 0; i < DIGIT_NUM; i++ )
      {
        if ( turnNumImageView[i, 0] != null )
        {
          turnNumImageView[i, 0].IsRender = false;
        }
        if ( turnNumImageView[i, 1] != null )
        {
          turnNumImageView[i, 1].IsRender = false;
        }
      }

      // For 47, i=0 puts "tour_rank_turnnum_07" in row 0 column 1 and i=1 puts "_04" in column 0.
      // For 5, only row 1 column 0 shows "_05".
      for ( int i = 0; i < digitNum; i++ )
      {
        // One digit uses row 1 (the centred view), two digits use row 0 with the tens digit in column 0.
        turnNumImageView[tmpOddEven, digitNum - 1 - i + offset].IsRender = true;
        turnNumImageView[tmpOddEven, digitNum - 1 - i + offset].SetTexture( uvList, uvMan.GetUVData( turnStringHead + outputValue[i].ToString() ) );
      }
    }

    public void SetRank( int rank )
    {
      // Valid ranks are 0 to 14. Other values return early and leave the previous rank image in
      // place.
      if ( ( 0 > rank )
        || ( RANK_NUM <= rank ) )
      {
        return;
      }

      // D2 pads to two digits, so rank 3 selects "tour_ranking_03".
      m_RankView.SetTexture( uvMan.GetTexUVList( Singleton<TextReplace>.Instance.AddRegionName( "tournament_pack" ) ),
                             uvMan.GetUVData( "tour_ranking_" + rank.ToString("D2") ) );
    }

    public void SetRankTransition( int type )
    {
      // Valid types are 0 to 3. Type 2, for example, selects "tour_rankicon_02", and other values
      // leave the icon unchanged.
      if ( ( 0 > type )
        || ( TRANSITION_NUM <= type ) )
      {
        return;
      }

      m_RankTransitionView.SetTexture( uvMan.GetTexUVList( Singleton<TextReplace>.Instance.AddRegionName( "tournament_pack" ) ),
                                       uvMan.GetUVData( "tour_rankicon_" + type.ToString( "D2" ) ) );
    }

    public void SetTimeNum( string time )
    {
      // The time is written by element name through SetText rather than through m_ClearTimeView.
      SetText( "sw_tour_player_a_time_num", time, true, false );
    }

    public void SetBaseType( int type )
    {
      SetBaseType( type, 1 );
    }

    private TextView m_ClearTimeView;
    private ImageView m_RankView;
    private ImageView m_RankTransitionView;
  }
}
