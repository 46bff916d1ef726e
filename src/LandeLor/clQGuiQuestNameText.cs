/*
 * Holds a one-line layout for a quest name; SetQuestNameText turns off word wrap on its text view
 * and then writes the name.
 */
namespace LandeLor
{
	public class clQGuiQuestNameText : clQGuiBase
	{
		public clQGuiQuestNameText()
			: base(LanbeTix.Gfx.PostRenderManager.emGuiLayer.DEFAULT)
		{
		}

		protected override void Awake()
		{
			// Base
			{
				AssetBundleFileInfo fi = new AssetBundleFileInfo();
				fi.bundle = "Layout_quest";
				fi.layout = "quest_sw_scrtext_quename_layout";
				AddBundleFileInfo(fi);
			}
		}

		public void SetQuestNameText(string text)
		{
			LanbeTix.Gfx.ViewBase view = layout.Root.FindViewByExId("sw_scrtext_quename_questname");

			if (view is LanbeTix.Gfx.TextView)
			{
				LanbeTix.Gfx.TextView textView = (LanbeTix.Gfx.TextView)view;

				// If the lookup finds no TextView, wrap is left unchanged but SetText still runs.
				textView.WordWrap = false;
			}

			SetText("sw_scrtext_quename_questname", text, true, false);
		}
	}
}
