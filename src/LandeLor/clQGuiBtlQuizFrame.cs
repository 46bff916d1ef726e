/*
 * Shows the quiz question window. Its own layout holds the question text, and a bar child is built
 * from a second layout. Initialize sets the "quiz_txt" view to reveal its text by animation.
 * Callers can skip that reveal, set text on any named text view, or move the bar through
 * SetPercent.
 */
namespace LandeLor
{
	public class clQGuiBtlQuizFrame : clQGuiBase
	{
		/// <summary>
		/// Bar child built in Awake with its own layout; SetPercent forwards to it.
		/// </summary>
		private clQGuiBar m_bar;

		public clQGuiBtlQuizFrame()
			: base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		protected override void Awake()
		{
			m_bar = new clQGuiBar();
			clQGuiBase.AssetBundleFileInfo assetBundleFileInfo = new clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo.bundle = "Layout_battle";
			assetBundleFileInfo.layout = "battle_sw_quiz_wind_anim_layout";
			assetBundleFileInfo.anim_list.Add("battle_sw_quiz_wind_anim_anim");
			assetBundleFileInfo.pack_list.Add(LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"));
			AddBundleFileInfo(assetBundleFileInfo);
			clQGuiBase.AssetBundleFileInfo assetBundleFileInfo2 = new clQGuiBase.AssetBundleFileInfo();
			assetBundleFileInfo2.bundle = "Layout_battle";
			assetBundleFileInfo2.layout = "battle_sw_frm_quiz_bar_layout";
			assetBundleFileInfo2.anim_list.Add("battle_sw_frm_quiz_bar_anim");
			assetBundleFileInfo2.pack_list.Add(LanbeTix.Singleton<LandeLor.Game.TextReplace>.Instance.AddRegionName("battle_pack"));
			m_bar.AddBundleFileInfo(assetBundleFileInfo2);
			AddChild("sw_frm_quiz_bar", m_bar);
		}

		protected override void Initialize()
		{
			// Reveal speed: at 30 characters per second a 60-character question takes two seconds
			// to appear.
			int textAnimCharacterPerSec = 30;
			LanbeTix.Gfx.ViewBase viewBase = base.layout.Root.FindViewById("quiz_txt");
			if (viewBase is LanbeTix.Gfx.TextView)
			{
				LanbeTix.Gfx.TextView textView = (LanbeTix.Gfx.TextView)(object)viewBase;
				textView.IsAnimText = true;
				textView.TextAnimCharacterPerSec = textAnimCharacterPerSec;
				textView.IsUseHyphenation = true;
			}
		}

		public void SkipTextAnim()
		{
			LanbeTix.Gfx.ViewBase viewBase = base.layout.Root.FindViewById("quiz_txt");
			if (viewBase is LanbeTix.Gfx.TextView)
			{
				LanbeTix.Gfx.TextView textView = (LanbeTix.Gfx.TextView)(object)viewBase;
				textView.SkipAnim();
			}
		}

		public void SetText(string name, string text)
		{
			// A view with that name that is not a text view is ignored without error.
			LanbeTix.Gfx.ViewBase viewBase = base.layout.Root.FindViewById(name);
			if (viewBase is LanbeTix.Gfx.TextView)
			{
				LanbeTix.Gfx.TextView textView = (LanbeTix.Gfx.TextView)(object)viewBase;
				textView.Text = text;
			}
		}

		public void SetPercent(float percent, int frame = 0)
		{
			// frame defaults to 0 and is passed to the bar unchanged.
			m_bar.SetPercent(percent, frame);
		}
	}
}
