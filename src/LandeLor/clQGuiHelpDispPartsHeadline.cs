/*
 * Help headline whose text comes from the "T_Help" message bank. An id passed at construction is
 * applied in Initialize, right after the text view "txt" is found. Any later SetText or
 * SetTextByID call also needs Initialize to have run.
 */
using LanbeTix;
using LanbeTix.Gfx;
using LandeLor.Game;

namespace LandeLor
{
	public class clQGuiHelpDispPartsHeadline : clQGuiHelpDispPartsBase
	{
		private string m_textid;

		private LanbeTix.Gfx.TextView m_TextView;

		public clQGuiHelpDispPartsHeadline(string text)
		{
			this.m_textid = text;
		}

		public clQGuiHelpDispPartsHeadline()
		{
			// With no id, Initialize leaves the layout's own text in place.
			this.m_textid = null;
		}

		protected override void Awake()
		{
			clQGuiBase.AssetBundleFileInfo item = new clQGuiBase.AssetBundleFileInfo();
			item.bundle = "Layout_help";
			item.layout = "help_sw_b_sub_parts00_layout";
			item.pack_list.Add("help_pack");
			base.AddBundleFileInfo(item);
		}

		protected override void Initialize()
		{
			this.m_TextView = (LanbeTix.Gfx.TextView)this.layout.Root.FindViewById("txt");
			if (this.m_textid != null)
			{
				this.SetTextByID(this.m_textid);
			}
		}

		/// <summary>
		/// m_TextView is assigned in Initialize, so calling this earlier dereferences null.
		/// </summary>
		public void SetText(string text)
		{
			this.m_TextView.Text = text;
		}

		/// <summary>
		/// Resolves the id in the "T_Help" bank and then shows the message.
		/// </summary>
		public void SetTextByID(string id)
		{
			string message = Singleton<MessageManager>.Instance.GetMessage("T_Help", id);
			this.SetText(message);
		}

		public override void DoResourceInitialized()
		{
		}
	}
}
