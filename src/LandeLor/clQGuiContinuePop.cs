/*
 * Builds the popups shown on a floor result screen. clQGuiContinuePop registers its result layout
 * and the common pack, creates one result-pop child, and passes each indexed item or character
 * setter straight on to it. clQGuiResultPop00 sets up a level-up child, a status child and three
 * buttons. Its In plays the "in_" animations on itself and on every child except the status child,
 * then applies the stored SNS button choice. Callers poll the buttons through IsPushDecide and
 * IsPushPost. clQGuiResultPop00Levelup only animates when Play is called.
 */
using LanbeTix.Gfx;
using LandeLor.Game;

namespace LandeLor
{
	//フロアリザルトのポップアップ継続失敗関係のポップアップ

  /// <summary>
  /// ポップアップコントロール
  /// </summary>
	public class clQGuiContinuePop : clQGuiBase
  {
    //コンティニューポップ本体
    clQGuiResultResPop00 m_respop;

    /// <summary>
    /// The layer is fixed to POPUP1 here, while the other popups in this file take the layer as an
    /// optional argument.
    /// </summary>
    public clQGuiContinuePop()
      : base( PostRenderManager.emGuiLayer.POPUP1 )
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
        // The first bundle entry names a layout, an animation-free root and the result pack; the
        // second entry adds only the shared common pack.
        resource.bundle = "Layout_result";
        resource.layout = "result_root_continue_pos_layout";
        resource.pack_list.Add( "result_pack" );
        bundle_file_info_list.Add( resource );
      }
      {//これのみ流用
        AssetBundleFileInfo resource = new AssetBundleFileInfo();
        resource.bundle = "Layout_common";
        resource.pack_list.Add( "common_00_pack" );
        bundle_file_info_list.Add( resource );
      }

      //各クラスの生成と設定
      m_respop = new clQGuiResultResPop00();
      // Every public setter below dereferences m_respop, which is only assigned here, so none of
      // them may be called before Awake has run.
      AddChild( "respop_01", m_respop );
    }

    protected override void InitializeChild()
    {
      base.InitializeChild();
    }

    protected override void Initialize()
    {
      base.Initialize();
    }

    public override void In()
    {
      base.In();
    }

    //assetbundle化したテクスチャで描画する用
    public void SetItemTextureById(int index, int itemType, int itemId)
    {
      // The index picks the slot inside the child popup; the item type and id are passed on
      // unchanged.
      m_respop.SetItemTextureById(index, itemType, itemId);
    }
    //個数設定用
    public void SetItemNum(int index, int num)
    {
      m_respop.SetItemNum(index, num);
    }

    //属性表示
    public void SetCharaElement(int index, LandeLor.Game.BelratorGlobal.emElement element)
    {
      m_respop.SetCharaElement(index, element);
    }
    //キャラの表示
    //assetbundle化したテクスチャで描画する用
    public void SetCharaTextureById(int index, int monsterId)
    {
      m_respop.SetCharaTextureById(index, monsterId);
    }

    //キャラステータスの▲枠のため
    public void SetCharaFrameType(int index, int type)
    {
      // The type value is forwarded as is; this class does not check its range.
      m_respop.SetCharaFrameType(index, type);
    }

    public void SetItemEnable(int index, bool is_enable)
    {
      // Shows or hides the item slot at this index in the child popup.
      m_respop.SetItemEnable(index, is_enable);
    }
    public void SetCharaEnable(int index, bool is_enable)
    {
      m_respop.SetCharaEnable(index, is_enable);
    }
  }

	//パーツ
	public class clQGuiResultPop00 : clQGuiBase
  {
    //==========================================================
    //メンバー変数
    //==========================================================
    clQGuiResultPop00Levelup m_levelup;
    /// <summary>
    /// m_button is the single centre button; m_toukou (left) and m_ok (right) form the pair used
    /// when SNS posting is offered.
    /// </summary>
    clQGuiButton m_button;
    clQGuiButton m_toukou;
    clQGuiButton m_ok;
    clQGuiResultResPop01 m_respop;
    /// <summary>
    /// Kept so that In can reapply the last choice made through SetSNSPop; it starts as false.
    /// </summary>
    bool m_is_disp_snsbutton; //SNSボタンを表示できるか

    //==========================================
    //メソッド

    public clQGuiResultPop00( PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.POPUP1 )
      : base( layer )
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
        resource.layout = "result_root_res00_pos_layout";
        resource.pack_list.Add( "result_pack" );
        bundle_file_info_list.Add( resource );
      }
      {//これのみ流用
        AssetBundleFileInfo resource = new AssetBundleFileInfo();
        resource.bundle = "Layout_common";
        resource.pack_list.Add( "common_00_pack" );
        bundle_file_info_list.Add( resource );
      }

      //各クラスの生成と設定
      m_levelup = new clQGuiResultPop00Levelup();
      // The flag is cleared only for the level-up child; the buttons below instead get the DEFAULT
      // layer explicitly.
      m_levelup.UseParentLayer = false;
      AddChild( "lvup", m_levelup );
      m_respop = new clQGuiResultResPop01();
      // The status child is registered like the others, but In skips it, so it moves only through
      // In01 and In02.
      AddChild( "res_01", m_respop );

      {
        // SetSNSPop switches the layout views root_res00_pos_btn, _btn_l and _btn_r to choose
        // between this single button and the left/right pair.
        m_button = new clQGuiButton(PostRenderManager.emGuiLayer.DEFAULT);
        AssetBundleFileInfo File = new AssetBundleFileInfo();
        File.bundle = "Layout_result";
        File.layout = "result_sw_btn_anim_layout";
        File.anim_list.Add( "result_sw_btn_anim_anim" );
        File.pack_list.Add( "result_pack" );
        m_button.AddBundleFileInfo( File );
        AssetBundleFileInfo File2 = new AssetBundleFileInfo();
        File2.bundle = "Layout_common";
        File2.pack_list.Add( "common_00_pack" );
        m_button.AddBundleFileInfo( File2 );
        AddChild( "btn", m_button );
      }

      {
        m_toukou = new clQGuiButton(PostRenderManager.emGuiLayer.DEFAULT);
        AssetBundleFileInfo File = new AssetBundleFileInfo();
        File.bundle = "Layout_result";
        File.layout = "result_sw_btn_l_anim_layout";
        File.anim_list.Add( "result_sw_btn_l_anim_anim" );
        File.pack_list.Add( "result_pack" );
        m_toukou.AddBundleFileInfo( File );
        AssetBundleFileInfo File2 = new AssetBundleFileInfo();
        File2.bundle = "Layout_common";
        File2.pack_list.Add( "common_00_pack" );
        m_toukou.AddBundleFileInfo( File2 );
        AddChild( "btn_l", m_toukou );
      }

      {
        m_ok = new clQGuiButton(PostRenderManager.emGuiLayer.DEFAULT);
        AssetBundleFileInfo File = new AssetBundleFileInfo();
        File.bundle = "Layout_result";
        File.layout = "result_sw_btn_r_anim_layout";
        File.anim_list.Add( "result_sw_btn_r_anim_anim" );
        File.pack_list.Add( "result_pack" );
        m_ok.AddBundleFileInfo( File );
        AssetBundleFileInfo File2 = new AssetBundleFileInfo();
        File2.bundle = "Layout_common";
        File2.pack_list.Add( "common_00_pack" );
        m_ok.AddBundleFileInfo( File2 );
        AddChild( "btn_r", m_ok );
      }
    }

    protected override void InitializeChild()
    {
      base.InitializeChild();
    }

    protected override void Initialize()
    {
      base.Initialize();
    }

    //=========================================
    //パブリックメソッド

    public override void In()
    {
      // Only a popup in OFF_00 starts; calls made while it is animating in or already shown are
      // ignored.
      if( m_phase != emPhase.OFF_00 )
        return;

      layout.Root.enabled = true;
      layout.Root.StartAllAnimGoStop( "in_" );
      for( int i = 0; i < child_list.Count; i++ )
      {
        //ステータスだけは動かない
        if( child_list[i] == m_respop )
          continue;

        // Each child other than the status child is started here, including the level-up child and
        // all three buttons.
        child_list[i].In();
      }
      LayoutDraw = true;
      m_phase = emPhase.ANIM_IN;

      // Runs after the children are started so the enabled state of the button views matches the
      // stored flag. Until SetSNSPop(true) is called, only the centre button is shown.
      SetSNSPop( m_is_disp_snsbutton );
    }

    public void SetSNSPop(bool flag)
    {
      // All three lookups use the ExId form and cast the result to AbsoluteLayout.
      AbsoluteLayout btn      = (AbsoluteLayout)layout.Root.FindViewByExId("root_res00_pos_btn");
      AbsoluteLayout btn_l    = (AbsoluteLayout)layout.Root.FindViewByExId("root_res00_pos_btn_l");
      AbsoluteLayout btn_r    = (AbsoluteLayout)layout.Root.FindViewByExId("root_res00_pos_btn_r");
      // Exactly one arrangement is enabled at a time: flag true shows the left and right pair, and
      // false shows only the centre button.
      if( flag )
      {
        btn.enabled = false;
        btn_l.enabled = true;
        btn_r.enabled = true;
      }
      else
      {
        btn.enabled = true;
        btn_l.enabled = false;
        btn_r.enabled = false;
      }

      m_is_disp_snsbutton = flag;
    }

    public void SetQuestText(string bank, string label)
    {
      // The bank and label are resolved to text through the MessageManager singleton, then shown
      // through the string overload.
      SetQuestText(LanbeTix.Singleton<LanbeTix.MessageManager>.Instance.GetMessage(bank, label));
    }

    //名前の表示
    //クエストのエリア名の位置に表示します
    public void SetQuestText( string text )
    {
      // The text goes into the area-name view, so the quest name replaces the area name on this
      // popup.
      SetText( "sw_areaname_areaname", text, true, false );
    }

    //==========================================
    //なんちゃってクラス

    public void In01()
    {
      // These two calls are the only way the status child animates, because In skips it.
      m_respop.In01();
    }
    public void In02()
    {
      m_respop.In02();
    }

    public void SetExpBarPercent( int percent, int frame = 0 )
    {
      m_respop.SetExpBarPercent( percent, frame );
    }

    //==========================================
    //なんちゃってクラス(描画関係)

    //FindViewByIdだとバグるので
    /// <summary>
    /// 獲得コイン数
    /// </summary>
    public void SetCoinNum( string numstr )
    {
      m_respop.SetCoinNum( numstr );
    }
    /// <summary>
    /// 獲得経験値数
    /// </summary>
    public void SetExpNum( string numstr )
    {
      m_respop.SetExpNum( numstr );
    }
    /// <summary>
    /// 次のレベルまでの経験値
    /// </summary>
    public void SetNextExpNum( string numstr )
    {
      m_respop.SetNextExpNum( numstr );
    }

    //========================================
    //なんちゃってクラス(アニメ用)

    public void PlayLevelUp()
    {
      // Plays the level-up child's "st_" animations; no phase is changed.
      m_levelup.Play();
    }

    //押した判定
    public bool IsPushDecide()
    {
      // Both buttons count as "decide" because only one of them is visible at a time, depending on
      // the SNS flag.
      return m_button.GetOffEdge() || m_ok.GetOffEdge();
    }

    //投降押した判定
    public bool IsPushPost()
    {
      // Only the left button of the SNS pair counts as "post".
      return m_toukou.GetOffEdge();
    }
	}

  //======================================================================
  //レベルアップ

	internal class clQGuiResultPop00Levelup : clQGuiBase
  {
    //==========================================
    //メソッド

    public clQGuiResultPop00Levelup(
      PostRenderManager.emGuiLayer layer = PostRenderManager.emGuiLayer.POPUP1 )
      : base( layer )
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
        resource.layout = "result_sw_lvup_layout";
        resource.anim_list.Add( "result_sw_lvup_anim" );
        resource.pack_list.Add( "result_pack" );
        // The level-up layout brings its own animation set, which Play starts by the "st_" prefix.
        AddBundleFileInfo( resource );
      }
      {//これのみ流用
        AssetBundleFileInfo resource = new AssetBundleFileInfo();
        resource.bundle = "Layout_common";
        resource.pack_list.Add( "common_00_pack" );
        AddBundleFileInfo( resource );
      }
    }

    //==========================================

    public void Play()
    {
      // No phase guard and no phase change: each call restarts the "st_" animations.
      layout.Root.StartAllAnimGoStop( "st_" );
    }
	}
}
