/*
 * Shows the interrupt popup and reports which of its buttons was touched. Awake queues the popup
 * layout and a child animation panel that is loaded at once. DoUpdate waits for the entry
 * animation to end, switches to looping lo_ animations, and while in ON_00 copies the child's
 * touched button each frame. After the exit animation it gives input back and turns itself off.
 */
using LanbeTix;
using LanbeTix.Gfx;

namespace LandeLor {
  public class clQGuiInterrupt : clQGuiBase {
    private clQGuiInterruptAnim m_anim;
    private int m_iTouchButton = -1;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public clQGuiInterrupt() : base(PostRenderManager.emGuiLayer.DEFAULT) { }

    /// <summary>
    /// ロード
    /// </summary>
    protected override void Awake() {
      AssetBundleFileInfo info = new AssetBundleFileInfo();
      info.bundle = "Layout_pop_w";
      info.layout = "pop_w_root_interrupt_layout";
      info.pack_list.Add("pop_w_pack");

      bundle_file_info_list.Add(info);

      m_anim = new clQGuiInterruptAnim();
      m_anim.Load();
      AddChild("interrupt", m_anim);
    }
    /// <summary>
    /// 更新
    /// </summary>
    protected override void DoUpdate() {
      switch (m_phase) {
        case emPhase.ANIM_IN:
          if (!layout.Root.CheckAnimation()) {
            layout.Root.StartAllAnimLoop("lo_");
            m_phase = emPhase.ON_00;
          }
          // Outside ON_00 the result is reset every frame, so GetTouchButton only reports a touch
          // while the popup is fully shown.
          m_iTouchButton = -1;
          break;
        case emPhase.ON_00:
          m_iTouchButton = m_anim.GetTouchButton();
          break;
        case emPhase.ANIM_EN:
          if (!layout.Root.CheckAnimation()) {
            // Once the exit animation has ended, the touch priority is popped and the back key is
            // re-enabled before Off.
            LandeLor.Game.GameManager.Instance.QguiManager.PopTouchPriority();
            InputManager.Instance.BackKeyAble = true; 
            Off();
          }
          m_iTouchButton = -1;
          break;
      }
    }

    /// <summary>
    /// ポップテキスト設定
    /// </summary>
    public void SetPopText(string str) {
      m_anim.SetPopText(str);
    }

    public int GetTouchButton() {
      return m_iTouchButton;
    }

    public void ClearTouchButton() {
      // Both values are cleared; otherwise the next ON_00 update would copy the child's old button
      // again.
      m_iTouchButton = -1;
      m_anim.ClearTouchButton();
    }
  }
}
