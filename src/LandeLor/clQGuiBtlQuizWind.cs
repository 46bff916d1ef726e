/*
 * Outer quiz window that loads its main layout and holds the question frame as child
 * "sw_quiz_wind_anim". It forwards text, reveal-skip and percent calls to the frame, so callers
 * need no reference to it.
 */
namespace LandeLor
{
	public class clQGuiBtlQuizWind : clQGuiBase
	{
		private clQGuiBtlQuizFrame m_frame;

		public clQGuiBtlQuizWind()
			: base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		protected override void Awake()
		{
			// The frame must exist before AddChild, and every forwarding method relies on Awake
			// having run.
			m_frame = new clQGuiBtlQuizFrame();
			clQGuiBase.AssetBundleFileInfo assetBundleFileInfo = new clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo.bundle = "Layout_battle";
			assetBundleFileInfo.layout = "battle_sw_quiz_wind_main_layout";
			assetBundleFileInfo.anim_list.Add("battle_sw_quiz_wind_main_anim");
			assetBundleFileInfo.pack_list.Add(LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"));
			AddBundleFileInfo(assetBundleFileInfo);
			AddChild("sw_quiz_wind_anim", m_frame);
		}

		public void SetText(string name, string text)
		{
			m_frame.SetText(name, text);
		}

		public void SkipTextAnim()
		{
			m_frame.SkipTextAnim();
		}

		public void SetPercent(float percent, int frame = 0)
		{
			m_frame.SetPercent(percent, frame);
		}
	}
}
